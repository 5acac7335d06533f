using System;
using System.IO;

namespace Connector.Common.Settings
{
    /// <summary>
    /// Version of the product and its well-known folders. Every folder is created when read.
    /// </summary>
    public static class StaticSettings
    {
        /// <summary>
        /// Version of the connector assemblies, e.g. "24.1.0.0".
        /// </summary>
        public static string Version => typeof(StaticSettings).Assembly.GetName().Version.ToString();

        /// <summary>
        /// The same version without its last part, e.g. "24.1.0".
        /// </summary>
        public static string ProductVersion => typeof(StaticSettings).Assembly.GetName().Version.ToString(3);

        public static class Paths
        {
            /// <summary>
            /// The program folder; the Courier platform's settings name the same folders under it.
            /// </summary>
            public static string Root => AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);

            /// <summary>
            /// Licence files (Keys, as the Courier platform's licence folder).
            /// </summary>
            public static string License => Create("Keys");

            /// <summary>
            /// Data of the EDI accounts, one folder per login.
            /// </summary>
            public static string EDI => Create("EDI");

            public static string Courier => Create("Courier");

            private static string Create(string name)
            {
                var path = Path.Combine(Root, name);
                Directory.CreateDirectory(path);
                return path;
            }
        }
    }
}
