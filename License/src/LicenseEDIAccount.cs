/*
 * EDI license account that is also a Ninject module: OnLoad binds ILicenseEDIAccount to this class
 * and keeps the kernel in a static property, and each account holds login, password, exchange
 * platform and the working directory that the database path is built from.
 */
using Connector.Common;
using Ninject;
using Ninject.Infrastructure;
using Ninject.Modules;

namespace License
{
    public class LicenseEDIAccount : LicenseAccountBase, ILicenseEDIAccount, INinjectModule
    {
        public static IKernel Kernel { get; set; }
        IKernel IHaveKernel.Kernel => Kernel;
        public string Name => "Класс EDI лицензий";

        /// <summary>
        /// Путь к файлу базы документов для ЭДО
        /// </summary>
        /// <remarks>Файл EcodDb.sqlite3 в папке .config внутри <see cref="Directory"/>.</remarks>
        public string EcodDbName
        {
            get
            {
                // The getter creates Directory\.config on every read (CreateDirectory does nothing
                // if it exists), so callers can open the file at once.
                string file = Directory + @"\.config\EcodDb.sqlite3";
                System.IO.Directory.CreateDirectory(Directory + @"\.config");
                return file;
            }
        }

        public string Directory { get; set; }
        public ExchangePlatform ExchangePlatform { get; set; }
        public string Login { get; set; }
        public string Password { get; set; }

        public void OnLoad(IKernel kernel)
        {
            Kernel = kernel;
            kernel.Bind<ILicenseEDIAccount>().To<LicenseEDIAccount>();
        }

        public void OnUnload(IKernel kernel)
        {
        }

        public void OnVerifyRequiredModules()
        {
        }
    }
}
