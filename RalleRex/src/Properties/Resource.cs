using System.Drawing;
using System.IO;
using System.Resources;

namespace RalleRex.Properties
{
    /// <summary>
    /// Resources of the module: the logo "Dalnerix" (a blank placeholder image) and the schema of the local
    /// store (EcodSchema.sql, embedded).
    /// </summary>
    internal static class Resource
    {
        internal static ResourceManager ResourceManager { get; } = new Manager();

        internal static string EcodSchema
        {
            get
            {
                using (var reader = new StreamReader(typeof(Resource).Assembly.GetManifestResourceStream("RalleRex.Properties.EcodSchema.sql")))
                    return reader.ReadToEnd();
            }
        }

        private sealed class Manager : ResourceManager
        {
            private readonly Image _logo = new Bitmap(120, 40);

            public override object GetObject(string name) => name == "Dalnerix" ? _logo : null;
        }
    }
}
