/*
 * Module options that SettingControl copies into its form fields and back. FtpMode follows the
 * passive-mode check box.
 */
namespace Connector.Modules.Valrolia
{
    /// <summary>
    /// Параметры модуля.
    /// </summary>
    public class ValroliaSettings
    {
        public  bool    EnableProcess   { get; set; }

        public  string  FtpAdress       { get; set; }

        public  string  FtpUserName     { get; set; }

        public  string  FtpUserPassword { get; set; }

        public  string  FtpFolderPath { get; set; }

        public  bool    FtpMode         { get; set; }

        public string AperakFolderPath { get; set; }
    }
}
