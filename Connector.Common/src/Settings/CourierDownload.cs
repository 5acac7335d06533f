using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Syletro.ELROTORConnector.Settings;

namespace Connector.Common.Settings
{
    /// <summary>
    /// Загрузка документов из ЭДО
    /// </summary>
    [XmlType("Download.Settings")]
    public class CourierDownload
    {
        private string _path;
        private string _ticketPath;
        private List<Contragent> _contragents;

        /// <summary>
        /// Выбор формы загрузки.
        /// </summary>
        public string DocumentForm { get; set; }

        /// <summary>
        /// Сохранять/загружать присоединенный PDF.
        /// </summary>
        public bool IsPdf { get; set; }

        /// <summary>
        /// Сохранять/загружать присоединенный протокол.
        /// </summary>
        public bool IsProtocol { get; set; }

        /// <summary>
        /// Сохранять/загружать присоединенную подпись.
        /// </summary>
        public bool IsSign { get; set; }

        /// <summary>
        /// Доступен ли фильтр.
        /// </summary>
        public bool Enabled { get; set; }

        /// <summary>
        /// Внешняя маска.
        /// </summary>
        public string ExternPathMask { get; set; }

        /// <summary>
        /// Строка маски.
        /// </summary>
        public string FileNameMask { get; set; }

        /// <summary>
        /// Путь для сохранения файлов на диск.
        /// </summary>
        public string Path
        {
            get
            {
                // When no path is set, it falls back to the IN subfolder of the courier folder,
                // creates it, and remembers it.
                if (string.IsNullOrEmpty(_path))
                {
                    var result = System.IO.Path.Combine(StaticSettings.Paths.Courier, "IN");
                    Directory.CreateDirectory(result);
                    _path = result;
                }

                return _path;
            }

            set
            {
                // A null, empty or invalid value is ignored and the previous path is kept. A
                // folder that cannot be created is still accepted.
                var path = value;
                if (string.IsNullOrEmpty(path))
                {
                    return;
                }

                if (path.IndexOfAny(System.IO.Path.GetInvalidPathChars()) != -1)
                {
                    return;
                }

                if (!Directory.Exists(path))
                {
                    try
                    {
                        Directory.CreateDirectory(path);
                    }
                    catch (Exception)
                    {
                    }
                }

                _path = path;
            }
        }

        /// <summary>
        /// Cохранить документ с другими протоколами.
        /// </summary>
        public bool IsLoadTickets { get; set; }

        /// <summary>
        /// Путь для сохранения файлов протоколов на диск.
        /// </summary>
        public string TicketsPath
        {
            get
            {
                if (string.IsNullOrEmpty(_ticketPath))
                {
                    // The tickets folder defaults to a Tickets subfolder inside Path, so reading
                    // it can also create the download folder.
                    _ticketPath = System.IO.Path.Combine(Path, "Tickets");
                    Directory.CreateDirectory(_ticketPath);
                }

                return _ticketPath;
            }

            set
            {
                // The value is stored before it is checked, so an invalid path is kept and only
                // the folder creation is skipped.
                _ticketPath = value;
                if (_ticketPath != null && _ticketPath.IndexOfAny(System.IO.Path.GetInvalidPathChars()) != -1)
                {
                    return;
                }

                if (!string.IsNullOrEmpty(_ticketPath))
                {
                    if (!Directory.Exists(_ticketPath))
                    {
                        try
                        {
                            Directory.CreateDirectory(_ticketPath);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Менять/не менять внутренний/внешний статусы документов в ЭДО после обработки.
        /// Если менять.
        ///  Задать внутренний статус для папки входящих.
        ///  Задать внутренний статус для папки отправленных.
        ///  Задать внешний статус.
        /// </summary>
        public CourierStatusesByFolders StatusesByFolders { get; set; }

        /// <summary>
        /// Подтвержать/не подтверждать в ЭДО получение входящих документов.
        /// </summary>
        public bool IsDocflowCompleted { get; set; }

        /// <summary>
        /// Список контрагентов.
        /// </summary>
        public List<Contragent> Contragents
        {
            // Created lazily so the getter never returns null, even after null is assigned.
            get { return _contragents ?? (_contragents = new List<Contragent>()); }
            set { _contragents = value; }
        }

        /// <summary>
        /// Маска шаблон имени файла для сохранения протокола.
        /// </summary>
        public string TicketNameMask { get; set; }

        /// <summary>
        /// Дата платежа (dateFrom).
        /// </summary>
        public DateTime StartDateFrom { get; set; }

        /// <summary>
        /// Дата платежа (dateTo).
        /// </summary>
        public DateTime StartDateTo { get; set; }

        /// <summary>
        /// Период времени в днях.
        /// </summary>
        public int PeriodDays { get; set; }

        /// <summary>
        /// Получить имя выбранной папки или выбор папки по умолчанию, если Path ==null.
        /// </summary>
        public string DownLoadPath
        {
            // DownLoadPath shares the _path field with Path and has identical logic, so setting
            // either one changes both.
            get
            {
                if (string.IsNullOrEmpty(_path))
                {
                    var result = System.IO.Path.Combine(StaticSettings.Paths.Courier, "IN");
                    Directory.CreateDirectory(result);
                    _path = result;
                }

                return _path;
            }

            set
            {
                var path = value;
                if (string.IsNullOrEmpty(path))
                {
                    return;
                }

                if (path.IndexOfAny(System.IO.Path.GetInvalidPathChars()) != -1)
                {
                    return;
                }

                if (!Directory.Exists(path))
                {
                    try
                    {
                        Directory.CreateDirectory(path);
                    }
                    catch (Exception)
                    {
                    }
                }

                _path = path;
            }
        }
    }
}
