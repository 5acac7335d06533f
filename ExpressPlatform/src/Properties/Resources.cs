/*
 * Serves assembly resources through a ResourceManager subclass so the typed properties below read
 * as strings or bitmaps. A name maps to the manifest resource "<namespace>.<name>" plus an
 * extension. GetObject tries ".png" and decodes it into a Bitmap, and otherwise falls back to
 * GetString, which reads a ".sql" resource as text. The culture argument is ignored, and a name
 * with neither resource yields null.
 */
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Resources;

namespace ExpressPlatform.Properties
{
    /// <summary>
    /// Ресурсы модуля: логотип, значок удаления и SQL-скрипты локальной базы. Хранятся в сборке как
    /// файлы (ExpressPlatform.Properties.&lt;имя&gt;.png / .sql).
    /// </summary>
    internal static class Resources
    {
        private sealed class FileResourceManager : ResourceManager
        {
            /// <summary>
            /// Builds the name from the namespace of Resources, so "EcodSchema" with ".sql" becomes
            /// "ExpressPlatform.Properties.EcodSchema.sql"; a missing resource gives a null stream.
            /// </summary>
            private static Stream Open(string name, string extension) =>
                Assembly.GetExecutingAssembly().GetManifestResourceStream(typeof(Resources).Namespace + "." + name + extension);

            public override object GetObject(string name) => GetObject(name, null);

            public override object GetObject(string name, CultureInfo culture)
            {
                using (var stream = Open(name, ".png"))
                {
                    if (stream == null)
                        return GetString(name, culture);
                    // The PNG goes into a MemoryStream that is left open, because a GDI+ Bitmap
                    // keeps reading its source stream and the manifest stream is disposed when the
                    // using block ends.
                    var memory = new MemoryStream();
                    stream.CopyTo(memory);
                    return new Bitmap(memory);
                }
            }

            public override string GetString(string name) => GetString(name, null);

            public override string GetString(string name, CultureInfo culture)
            {
                using (var stream = Open(name, ".sql"))
                {
                    // The whole script comes back as one string.
                    return stream == null ? null : new StreamReader(stream).ReadToEnd();
                }
            }
        }

        /// <summary>
        /// One shared instance serves every property, so every lookup goes through the same
        /// extension logic.
        /// </summary>
        internal static ResourceManager ResourceManager { get; } = new FileResourceManager();

        internal static string EcodSchema => ResourceManager.GetString(nameof(EcodSchema));

        internal static string MigrationToUserVersion1 => ResourceManager.GetString(nameof(MigrationToUserVersion1));

        internal static string MigrationToUserVersion3 => ResourceManager.GetString(nameof(MigrationToUserVersion3));

        /// <summary>
        /// Null when neither a PNG nor an SQL resource has this name.
        /// </summary>
        internal static Bitmap delete_icon => (Bitmap)ResourceManager.GetObject(nameof(delete_icon));
    }
}
