namespace CourierPlatform.Core.Courier
{
    /// <summary>
    /// Представляет доступ к подписи в виде массива байтов.
    /// </summary>
    public class Sign
    {
        /// <summary>
        /// Подпись в виде массива байтов.
        /// </summary>
        public byte[] Content;

        /// <summary>
        /// Если не отсутствует, имя файла с подписью.
        /// </summary>
        public string FileName;

        /// <summary>
        /// Инициализирует новый экземпляр <see cref="Sign"/>.
        /// </summary>
        /// <param name="content">Подпись в виде массива байтов.</param>
        public Sign(byte[] content)
        {
            try
            {
                Content = content;
                FileName = string.Empty;
            }
            catch
            {
                // ignored
            }
        }

        /// <summary>
        /// Инициализирует новый экземпляр <see cref="Sign"/>.
        /// </summary>
        /// <param name="content">Подпись в виде массива байтов.</param>
        /// <param name="filename">Имя файла с подписью.</param>
        public Sign(byte[] content, string filename)
        {
            Content = content;
            FileName = filename;
        }
    }
}
