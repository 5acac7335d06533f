/*
 * Tests for the service host. The first starts ConnectorService and uses Quartz's scheduler
 * registry to check that four named schedulers start and then shut down. The second runs
 * UpdateWatcherProcess against an UpdateServer.exe process that serves version folders from a
 * temporary directory.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Connector.Common.Settings;
using Quartz.Impl;
using Service;
using Service.UpdateWatcher;
using Xunit;

namespace Connector.Tests
{
	public class ServiceTests
	{
		[Fact]
		public void Service_starts_the_bound_platforms_and_the_update_watcher_and_stops_them()
		{
			var source = new CancellationTokenSource();
			var service = new ConnectorService(source.Token, source);
			service.StartToRunLoops();
			var names = new[] { "Courier", "EdiExpress", "EdiDalnerix", "UpdateWatcher" };
			// GetAllSchedulers covers every scheduler in the process. Filtering by name keeps
			// schedulers from other code out of the count.
			var schedulers = new StdSchedulerFactory().GetAllSchedulers().GetAwaiter().GetResult().Where(x => names.Contains(x.SchedulerName)).ToList();
			Assert.Equal(names.Length, schedulers.Count(x => x.IsStarted && !x.IsShutdown));

			// Loops are stopped, the token is cancelled, and only then does the test wait for the
			// loops to finish before checking for shutdown.
			service.StopToRunLoops();
			source.Cancel();
			service.WaitForLoopsToComplete();
			Assert.All(schedulers, x => Assert.True(x.IsShutdown));
		}

		[Fact]
		public void Update_watcher_downloads_a_newer_version_and_leaves_an_equal_one()
		{
			var root = StaticSettings.Paths.Root;
			var data = Path.Combine(Path.GetTempPath(), "updates-" + Guid.NewGuid().ToString("N"));
			var current = typeof(UpdateWatcherProcess).Assembly.GetName().Version;
			var newer = new Version(current.Major, current.Minor + 1, 0, 0).ToString();
			void Put(string version, string name, string text)
			{
				var path = Path.Combine(data, version, name);
				Directory.CreateDirectory(Path.GetDirectoryName(path));
				File.WriteAllText(path, text);
			}
			Put(current.ToString(), "a.txt", "current");

			// Binding to port 0 lets the OS choose a free port. The listener is stopped right away
			// so that the server process can take that port.
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			var port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			var start = new ProcessStartInfo(Path.Combine(root, "UpdateServer.exe"), $"{port} \"{data}\"") { UseShellExecute = false, RedirectStandardOutput = true };
			using (var server = Process.Start(start))
			{
				try
				{
					// Blocks until the server prints its first line of output before any request
					// is made.
					server.StandardOutput.ReadLine();
					// The watcher finds the server through this file in the root folder.
					File.WriteAllText(Path.Combine(root, "UpdateServer.txt"), $"http://127.0.0.1:{port}/");
					var settings = new ConnectorSettings { AutoUpdate = true };

					new UpdateWatcherProcess(settings).Execute(false, CancellationToken.None);
					// While only the current version is offered, nothing is downloaded and no
					// Update folder appears.
					Assert.False(Directory.Exists(Path.Combine(root, "Update")));

					Put(newer, "a.txt", "newer");
					Put(newer, "x64/b.txt", "x64");
					Put(newer, "Launcher/Other.txt", "not copied");
					File.Copy(start.FileName, Path.Combine(data, newer, "Launcher", "Launcher.exe"));
					new UpdateWatcherProcess(settings).Execute(false, CancellationToken.None);

					// The newer version is unpacked into Update/version with its subfolders, and
					// the downloaded zip is removed.
					Assert.Equal("newer", File.ReadAllText(Path.Combine(root, "Update", newer, "a.txt")));
					Assert.Equal("x64", File.ReadAllText(Path.Combine(root, "Update", newer, "x64", "b.txt")));
					Assert.False(File.Exists(Path.Combine(root, "Update", newer + ".zip")));
					// Only Launcher.exe is copied from the Launcher folder of the update, so
					// Other.txt is left out.
					Assert.Equal(new[] { "Launcher.exe" }, Directory.GetFiles(Path.Combine(root, "Launcher")).Select(Path.GetFileName));
				}
				finally
				{
					// Runs even when an assertion fails, so the server is killed and the root is
					// left without update folders for later runs.
					server.Kill();
					File.Delete(Path.Combine(root, "UpdateServer.txt"));
					foreach (var folder in new[] { data, Path.Combine(root, "Update"), Path.Combine(root, "Launcher") })
						if (Directory.Exists(folder))
							Directory.Delete(folder, true);
				}
			}
		}
	}
}
