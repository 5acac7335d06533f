using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace Launcher.Service
{
    /// <summary>
    /// The running processes of a program, by process name; under Mono a program's process is named after the
    /// runtime, so there it is found by the program file in its command line.
    /// </summary>
    public static class UiProcesses
    {
        public static Process[] Get(string name)
        {
            var processes = Process.GetProcessesByName(name);
            if (processes.Any() || Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                return processes;
            }

            return Process.GetProcesses().Where(x => CommandLine(x.Id).Any(arg => Path.GetFileName(arg) == name + ".exe")).ToArray();
        }

        private static string[] CommandLine(int id)
        {
            try
            {
                return File.ReadAllText("/proc/" + id + "/cmdline").Split('\0');
            }
            catch (Exception)
            {
                return new string[0];
            }
        }
    }
}
