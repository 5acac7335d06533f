namespace CourierPlatform.Settings
{
    using System.Collections.Generic;

    /// <summary>
    /// Настройки для отправки документов по DBF файлу.
    /// </summary>
    public class UploadByDbf
    {
        /// <summary>
        /// Указывает, используется ли функция отправки документов по DBF-файлу.
        /// </summary>
        public bool Enabled { get; set; }

        /// <summary>
        /// Пути хранения папок с DBF-файлами.
        /// </summary>
        public List<string> Paths { get; set; }
    }
}
