using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Resources;

namespace CourierPlatform.Properties
{
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [DebuggerNonUserCode]
    internal class Resources
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal Resources()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("CourierPlatform.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static Bitmap courier_logo
        {
            get { return (Bitmap)ResourceManager.GetObject("courier-logo", resourceCulture); }
        }

        internal static Bitmap delete_icon
        {
            get { return (Bitmap)ResourceManager.GetObject("delete_icon", resourceCulture); }
        }

        internal static Bitmap edit_icon
        {
            get { return (Bitmap)ResourceManager.GetObject("edit_icon", resourceCulture); }
        }
    }
}
