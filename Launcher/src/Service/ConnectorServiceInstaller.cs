using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.ServiceProcess;
using System.Threading;
using Launcher.Service;

namespace Connector.UI.Service
{
    /// <summary>
    /// Controls the service through the Windows service manager or, where that is not implemented
    /// (Mono), through Mono's mono-service host: the service runs while the process whose id stands
    /// in its lock file is alive. Never throws.
    /// </summary>
    public static class ConnectorServiceInstaller
    {
        private const string ServiceExeName = "service.exe";
        private static readonly TimeSpan StopTimeout = TimeSpan.FromSeconds(60);
        private static readonly bool IsWindows = Environment.OSVersion.Platform == PlatformID.Win32NT;

        /// <summary>
        /// The installation folder: the parent of the Launcher folder.
        /// </summary>
        private static string ProgramFolder => Directory.GetParent(Assembly.GetExecutingAssembly().Location).Parent.FullName;

        public static ServiceState GetServiceStatus(string serviceName)
        {
            var state = ServiceState.NotInstalled;
            if (ByServiceManager(serviceName, controller => state = (ServiceState)controller.Status))
            {
                return state;
            }

            try
            {
                if (!File.Exists(Path.Combine(ProgramFolder, ServiceExeName)))
                {
                    return ServiceState.NotInstalled;
                }
                return HostProcessId(serviceName) != null ? ServiceState.Running : ServiceState.Stopped;
            }
            catch (Exception)
            {
                return ServiceState.Unknown;
            }
        }

        public static void StartService(string serviceName)
        {
            if (ByServiceManager(serviceName, controller => controller.Start()))
            {
                return;
            }

            try
            {
                var lockFile = LockFile(serviceName);
                // mono-service refuses to start while a lock file exists, even one left by a dead host.
                if (HostProcessId(serviceName) == null && File.Exists(lockFile))
                {
                    File.Delete(lockFile);
                }
                var startInfo = new ProcessStartInfo("mono-service", $"-l:{lockFile} \"{Path.Combine(ProgramFolder, ServiceExeName)}\"")
                {
                    UseShellExecute = false,
                    WorkingDirectory = ProgramFolder
                };
                using (var process = Process.Start(startInfo))
                {
                    process.WaitForExit();
                }
            }
            catch (Exception)
            {
            }
        }

        public static void StopService(string serviceName)
        {
            if (ByServiceManager(serviceName, controller => controller.Stop()))
            {
                return;
            }

            try
            {
                var processId = HostProcessId(serviceName);
                if (processId == null)
                {
                    return;
                }
                using (var kill = Process.Start(new ProcessStartInfo("kill", $"-TERM {processId}") { UseShellExecute = false }))
                {
                    kill.WaitForExit();
                }
                var stopwatch = Stopwatch.StartNew();
                while (IsAlive(processId.Value) && stopwatch.Elapsed < StopTimeout)
                {
                    Thread.Sleep(500);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// False when the service manager is not implemented here (outside Windows), so the caller
        /// turns to the mono-service host; on Windows its errors are swallowed.
        /// </summary>
        private static bool ByServiceManager(string serviceName, Action<ServiceController> action)
        {
            try
            {
                using (var controller = new ServiceController(serviceName))
                {
                    action(controller);
                }
                return true;
            }
            catch (Exception)
            {
                return IsWindows;
            }
        }

        private static string LockFile(string serviceName) => $"/tmp/{serviceName}.lock";

        private static int? HostProcessId(string serviceName)
        {
            var lockFile = LockFile(serviceName);
            return File.Exists(lockFile) && int.TryParse(File.ReadAllText(lockFile).Trim(), out var id) && IsAlive(id) ? id : (int?)null;
        }

        private static bool IsAlive(int processId)
        {
            try
            {
                using (var process = Process.GetProcessById(processId))
                {
                    return !process.HasExited;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
