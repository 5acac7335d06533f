/*
 * Builds a fake installation in a temporary root, runs Launcher.exe under mono as a child process,
 * and checks the files it leaves after update and recovery runs. The constructor waits for any
 * process named in the service lock file to exit. It then copies the launcher into a Launcher
 * subfolder and lays out old binaries, configs and settings, and each test adds an Update or
 * Backup folder before Run. The real xunit.assert.dll serves as the new binary whose assembly
 * version must appear in the binding redirects.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using Xunit;

namespace Connector.Tests
{
	/// <summary>
	/// Runs Launcher.exe with mono in a temporary installation; the service there is stopped
	/// (an empty service.exe), so the state checks pass through the real ConnectorServiceInstaller.
	/// </summary>
	public class LauncherTests : IDisposable
	{
		private readonly string _root = Path.Combine(Path.GetTempPath(), "LauncherTests_" + Guid.NewGuid().ToString("N"));
		/// <summary>
		/// This is a real assembly from the test output. The installed copy is plain text, so only
		/// an update can make the two byte-identical.
		/// </summary>
		private readonly string _dll = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "xunit.assert.dll");

		public LauncherTests()
		{
			// A host started by an earlier test on the empty service.exe holds the lock for a moment.
			var watch = Stopwatch.StartNew();
			// Polls every 200 ms for at most 10 seconds; if the process still runs, the assertion
			// below fails.
			while (ServiceRuns() && watch.ElapsedMilliseconds < 10000)
			{
				Thread.Sleep(200);
			}
			Assert.False(ServiceRuns(), "ElrotorConnectorService is running; stop it before these tests.");
			var bin = AppDomain.CurrentDomain.BaseDirectory;
			Directory.CreateDirectory(Path.Combine(_root, "Launcher"));
			foreach (var name in new[] { "Launcher.exe", "NLog.dll" })
			{
				File.Copy(Path.Combine(bin, name), Path.Combine(_root, "Launcher", name));
			}
			// The launcher doubles as Connector.UI.exe so that file has a real file version, which
			// names the backup folder.
			File.Copy(Path.Combine(bin, "Launcher.exe"), Path.Combine(_root, "Connector.UI.exe"));
			Write("service.exe", "");
			foreach (var exe in new[] { "service.exe", "Connector.UI.exe" })
			{
				// Both configs start with an empty assemblyBinding, so any redirect found later
				// was written by the launcher.
				Write(exe + ".config", "<configuration><runtime><assemblyBinding xmlns=\"urn:schemas-microsoft-com:asm.v1\" /></runtime></configuration>");
			}
			Write("settings.xml", "<ElrotorConnectorSettings><General><AutoUpdate>true</AutoUpdate></General></ElrotorConnectorSettings>");
			Write("xunit.assert.dll", "old");
			Write("x64/a.so", "old64");
			Write("x86/a.so", "old86");
			// A successful update removes this empty RalleRex.dll; a failed one leaves it.
			Write("RalleRex.dll", "");
		}

		public void Dispose() => Directory.Delete(_root, true);

		[Fact]
		public void Update_replaces_files_keeps_backup_and_writes_binding_redirects()
		{
			// Write creates the folder and an empty file, and File.Copy then overwrites it with
			// the real assembly.
			File.Copy(_dll, Write("Update/24.9.0/xunit.assert.dll", ""), true);
			Write("Update/24.9.0/x64/a.so", "new64");
			Write("Update/24.9.0/x86/a.so", "new86");
			var backup = Path.Combine(_root, "Backup", FileVersionInfo.GetVersionInfo(Path.Combine(_root, "Connector.UI.exe")).FileVersion);

			Run();

			Assert.Equal(File.ReadAllBytes(_dll), File.ReadAllBytes(Path.Combine(_root, "xunit.assert.dll")));
			Assert.Equal("old", File.ReadAllText(Path.Combine(backup, "xunit.assert.dll")));
			Assert.Equal("new64", File.ReadAllText(Path.Combine(_root, "x64/a.so")));
			Assert.Equal("old86", File.ReadAllText(Path.Combine(backup, "x86/a.so")));
			// A completed update deletes the Update folder, and the backup keeps the replaced
			// files under the old file version.
			Assert.False(Directory.Exists(Path.Combine(_root, "Update")));
			Assert.False(File.Exists(Path.Combine(_root, "RalleRex.dll")));
			var version = AssemblyName.GetAssemblyName(_dll).Version;
			foreach (var config in new[] { "service.exe.config", "Connector.UI.exe.config" })
			{
				var text = File.ReadAllText(Path.Combine(_root, config));
				Assert.Contains("<assemblyIdentity name=\"xunit.assert\"", text);
				Assert.Contains($"oldVersion=\"0.0.0.0-{version}\" newVersion=\"{version}\"", text);
			}
		}

		[Fact]
		public void Update_with_an_empty_x64_folder_fails_and_keeps_the_update()
		{
			Write("Update/24.9.0/b.txt", "b");
			// An empty x64 folder makes the whole update fail. Nothing is copied, not even the
			// valid x86 file, and the Update folder stays.
			Directory.CreateDirectory(Path.Combine(_root, "Update/24.9.0/x64"));
			Write("Update/24.9.0/x86/a.so", "new86");

			Run();

			Assert.True(File.Exists(Path.Combine(_root, "Update/24.9.0/x86/a.so")));
			Assert.Equal("old86", File.ReadAllText(Path.Combine(_root, "x86/a.so")));
			Assert.True(File.Exists(Path.Combine(_root, "RalleRex.dll")));
		}

		[Fact]
		public void Recovery_restores_backup_removes_old_modules_and_turns_off_auto_update()
		{
			Write("Backup/23.1.0/xunit.assert.dll", "v23");
			Write("Backup/23.1.0/x64/a.so", "v23x64");
			Write("Backup/23.1.0/x86/a.so", "v23x86");
			Write("Connector.Modules.Test.dll", "");

			// The second argument is the target version, restored from Backup under that name.
			Run("recovery", "23.1.0");

			Assert.Equal("v23", File.ReadAllText(Path.Combine(_root, "xunit.assert.dll")));
			Assert.Equal("v23x64", File.ReadAllText(Path.Combine(_root, "x64/a.so")));
			// Module DLLs absent from the backup are deleted and AutoUpdate is set to false.
			Assert.False(File.Exists(Path.Combine(_root, "Connector.Modules.Test.dll")));
			Assert.Contains("<AutoUpdate>false</AutoUpdate>", File.ReadAllText(Path.Combine(_root, "settings.xml")));
		}

		[Fact]
		public void Recovery_to_a_version_without_backup_leaves_the_installation_as_it_is()
		{
			Write("Connector.Modules.Test.dll", "");

			// With no backup for this version, recovery changes nothing: the module file stays and
			// AutoUpdate remains true.
			Run("recovery", "23.1.0");

			Assert.True(File.Exists(Path.Combine(_root, "Connector.Modules.Test.dll")));
			Assert.Contains("<AutoUpdate>true</AutoUpdate>", File.ReadAllText(Path.Combine(_root, "settings.xml")));
		}

		/// <summary>
		/// Creates parent folders first and returns the full path so callers can use it as a copy
		/// target.
		/// </summary>
		private string Write(string relativePath, string text)
		{
			var path = Path.Combine(_root, relativePath);
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllText(path, text);
			return path;
		}

		private void Run(params string[] args)
		{
			// The launcher path is quoted so spaces survive. Extra arguments are joined with
			// single spaces and passed unquoted.
			var startInfo = new ProcessStartInfo("mono", $"\"{Path.Combine(_root, "Launcher", "Launcher.exe")}\" {string.Join(" ", args)}")
			{
				UseShellExecute = false,
				RedirectStandardInput = true,
				RedirectStandardOutput = true
			};
			using (var process = Process.Start(startInfo))
			{
				// Closing stdin makes any read by the launcher hit end of input instead of
				// waiting, and draining stdout keeps a full pipe from blocking it.
				process.StandardInput.Close();
				process.StandardOutput.ReadToEndAsync();
				// Gives up after two minutes instead of hanging the test run.
				Assert.True(process.WaitForExit(120000), "Launcher did not finish");
			}
		}

		private static bool ServiceRuns()
		{
			try
			{
				// The lock file holds a process id. A missing file, an unparsable id or no such
				// process each throw, and all of them count as not running.
				using (Process.GetProcessById(int.Parse(File.ReadAllText("/tmp/ElrotorConnectorService.lock").Trim())))
				{
					return true;
				}
			}
			catch (Exception)
			{
				return false;
			}
		}
	}
}
