/*
 * Supplies fixed folder names and working paths under the application's startup folder, plus the
 * entry assembly version. Folders holds only name constants. Paths combines them with Root, and
 * most of its getters create the directory before returning it, so callers get a folder that
 * exists. The public getters build a new Paths object on each call, since Paths keeps no state.
 */
namespace CourierPlatform.Settings
{
    using Connector.Common;
    using System;
    using IO = System.IO;
    using UI = System.Windows.Forms;

    public class StaticSettings : IStaticSettings
    {
        /// <summary>
        /// Only subfolder names are held here; Paths turns them into full paths.
        /// </summary>
        public class Folders
        {
            public const string IncorrectLicense = "IncorrectLicenses";
            public const string License = "Keys";
            public const string Log = "Log";
            public const string SendedFile = "Sent";

            /// <summary>
            /// Subfolder names used under the courier folder. The ErrorSent and Sent names match
            /// the literals that DocumentAtributeDataProvider uses for moved files.
            /// </summary>
            public class Courier
            {
                public const string Base = "Courier";
                public const string ByDbf = "ByDbf";
                public const string ErrorSendDoc = "ErrorSent";
                public const string InDoc = "IN";
                public const string NotStructDocByName = "NotStructByName";
                public const string NotStructDocByXMLCard = "NotStructByCard";
                public const string OutDoc = "OUT";
                public const string Factoring = "Factoring";
                public const string StructDoc = "Struct";
                public const string WithSignature = "WithSignature";
                public const string ByZip = "ByZip";
            }
        }

        public class Paths
        {
            /// <summary>
            /// Gives Root plus "Courier", for example &lt;startup&gt;\Courier. Every read creates
            /// the folder if it is missing; Directory.CreateDirectory does nothing when the folder
            /// already exists.
            /// </summary>
            public string Courier
            {
                get
                {
                    var path = IO.Path.Combine(Root, Folders.Courier.Base);
                    IO.Directory.CreateDirectory(path);
                    return path;
                }
            }

            /// <summary>
            /// Built on the License property, so reading it also creates the Keys folder. The
            /// result is &lt;startup&gt;\Keys\IncorrectLicenses.
            /// </summary>
            public string IncorrectLicense
            {
                get
                {
                    var path = IO.Path.Combine(License, Folders.IncorrectLicense);
                    IO.Directory.CreateDirectory(path);
                    return path;
                }
            }

            public string License
            {
                get
                {
                    var path = IO.Path.Combine(Root, Folders.License);
                    IO.Directory.CreateDirectory(path);
                    return path;
                }
            }

            public string Log
            {
                get
                {
                    var path = IO.Path.Combine(Root, Folders.Log);
                    IO.Directory.CreateDirectory(path);
                    return path;
                }
            }

            /// <summary>
            /// The Windows Forms startup folder, that is the executable's directory. Unlike the
            /// other properties, it creates nothing.
            /// </summary>
            public string Root => UI.Application.StartupPath;
        }

        public string Version => System.Reflection.Assembly.GetEntryAssembly().GetName().Version.ToString();

        /// <summary>
        /// Returns the root without creating any directory.
        /// </summary>
        public string GetPathsRoot()
        {
            return new Paths().Root;
        }

        /// <summary>
        /// Unlike GetPathsRoot, this creates the Keys folder on the way.
        /// </summary>
        public string GetLicenseFolder()
        {
            return new Paths().License;
        }

        /// <summary>
        /// Creates the Courier folder if needed and returns its full path.
        /// </summary>
        public string GetPathCourier()
        {
            return new Paths().Courier;
        }
    }
}
