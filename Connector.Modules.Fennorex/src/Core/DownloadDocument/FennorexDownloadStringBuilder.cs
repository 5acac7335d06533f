/*
 * Builds where a downloaded document is saved and what its file is called, using the masks in the
 * download settings, and also offers static mask-substitution helpers for tickets, marking tickets
 * and documents. A save path is the base folder, with an optional city segment inserted, followed
 * by a relative part expanded from ExternMask. The file name is expanded from Mask and then
 * finished by BuildBaseFileName. Document values pass through ToPathSegment, which replaces
 * characters that are invalid in file names. Each builder logs any error and rethrows it.
 */
using System;
using System.IO;
using System.Linq;
using Connector.Common;
using Connector.Common.Settings;
using Syletro.Eds.Api;
using Document = Syletro.Eds.Api.Document;

namespace Connector.Modules.Fennorex.Core.DownloadDocument
{
    public class FennorexDownloadStringBuilder
    {
        private const char Backslash = '\\';
        private const string DefaultFolderName = "unallocated";
        private readonly IDocinfo _docinfo;
        private readonly DownloadSettings _settings;

        /// <summary>
        /// При сборке пути к файлу подставляем ГЛН
        /// </summary>
        private readonly string _glnCity;

        private readonly string _connectorLogin;

        public FennorexDownloadStringBuilder(IDocinfo docInfo, string city, DownloadSettings settings, string connectorLogin)
        {
            _docinfo = docInfo;
            // The city segment is set only for types that GlnHelper says need a GLN; otherwise
            // _glnCity stays null and PathWithGln adds no segment. An empty city gives the folder
            // name "unallocated".
            if (GlnHelper.DocumentMustHaveGln(_docinfo.DocumentTypeCode))
            {
                _glnCity = string.IsNullOrEmpty(city) ? DefaultFolderName : ToPathSegment(city);
            }
            _settings = settings;
            _connectorLogin = connectorLogin;
        }

        /// <summary>
        ///     Получение пути до файла, который будет сохранен
        /// </summary>
        public string FullFileName
        {
            get
            {
                // Joins Path and FileName with exactly one backslash between them; Last() needs
                // Path to be non-empty.
                var returnString = Path;
                if (Path.Last() != Backslash)
                {
                    returnString = Path + Backslash;
                }
                returnString += FileName;
                return returnString;
            }
        }

        /// <summary>
        ///     Получение имени файла
        /// </summary>
        private string FileName => BuildDocumentFileName(_settings.Document.Mask, _docinfo);

        /// <summary>
        ///     Путь для размещения файла
        /// </summary>
        private string Path => PathWithGln + ShortPath;

        /// <summary>
        ///     Путь до папки с вложениями с добавлением ГЛН (suppliersGLN)
        /// </summary>
        private string PathWithGln
        {
            get
            {
                // This writes the trailing backslash back into the shared settings object, so the
                // change lasts beyond this call.
                if (_settings.Document.Path.Last() != Backslash)
                {
                    _settings.Document.Path = _settings.Document.Path + Backslash;
                }

                if (!string.IsNullOrEmpty(_glnCity))
                {
                    // Example: a base of D:\Docs\IN\ with city Kazan gives D:\Docs\Kazan\IN\,
                    // while D:\Docs\ gives D:\Docs\Kazan\. Replace changes every occurrence of
                    // \IN\, not only the last one.
                    return _settings.Document.Path.EndsWith("\\IN\\")
                        ? _settings.Document.Path.Replace("\\IN\\", "\\" + _glnCity + "\\IN\\")
                        : _settings.Document.Path + _glnCity + "\\";                          
                }


                return _settings.Document.Path;
            }
        }

        /// <summary>
        ///     Путь относительный
        /// </summary>
        private string ShortPath
            => BuildFilePathString(_settings.Document.ExternMask, _docinfo, _connectorLogin);

        #region Public static methods

        public static string BuildTicketFileName(string mask, TicketDetails ticket)
        {
            try
            {
                // Placeholders {0} to {4} take the ticket's date as ddMMyyyy, its document id, and
                // the ToString forms of its direction, type and extended type. No extension is
                // appended, so any extension must come from the mask itself.
                mask = mask?.Replace("{0}", ticket.Date.ToString("ddMMyyyy"))
                    .Replace("{1}", ticket.DocumentId.ToString())
                    .Replace("{2}", ticket.Direction.ToString())
                    .Replace("{3}", ticket.Type.ToString())
                    .Replace("{4}", ticket.ExtendedType.ToString());

                return BuildBaseFileName(mask, ticket.Content.Filename, ticket.Id, string.Empty);
            }
            catch (Exception exception)
            {
                Logger.Write($"Произошла ошибка замены элементов маски для сохранения квитанции c идентификатором {ticket?.Id}.", exception);
                throw;
            }
        }

        public static string BuildMarkingTicketFileName(string mask, long id, string extension = null, string transportPackageIdInternal = null, string technologicalTicketId = null)
        {
            try
            {
                // The timestamp uses local time at the moment of the call. When an optional
                // argument is null or empty, its placeholder is left in the mask as literal text.
                mask = mask?.Replace("{CreatedDateTime}", DateTime.Now.ToString("yyyyMMddHHmmss"));
                if (!string.IsNullOrEmpty(transportPackageIdInternal)) mask = mask?.Replace("{TransportPackageIdInternal}", transportPackageIdInternal);
                if (!string.IsNullOrEmpty(technologicalTicketId)) mask = mask?.Replace("{TechnologicalTicketId}", technologicalTicketId);

                return BuildBaseFileName(mask, string.Empty, id, extension);
            }
            catch (Exception exception)
            {
                Logger.Write($"Произошла ошибка замены элементов маски для сохранения квитанции от ЦРПТ c идентификатором {id}.", exception);
                throw;
            }
        }

        public static string BuildDocumentFileName(string mask, IDocinfo docinfo)
        {
            try
            {
                // Document values are cleaned by ToPathSegment, but dates and the month number are
                // inserted as they are. For example, {3} becomes 05.03.2024 with dots and {4}
                // becomes 3 without a leading zero.
                mask = mask?.Replace("{0}", docinfo.DateCreated.ToString("ddMMyyyy"))
                    .Replace("{1}", ToPathSegment(docinfo.Number))
                    .Replace("{2}",
                        ToPathSegment(docinfo.ParticipantName))
                    .Replace("{3}",
                        docinfo.Date.ToString("dd.MM.yyyy"))
                    .Replace("{4}",
                        docinfo.DateCreated.Month.ToString())
                    .Replace("{5}",
                        ToPathSegment(docinfo.SenderInn))
                    .Replace("{6}",
                        ToPathSegment(docinfo.ReceiverInn))
                    .Replace("{7}",
                        ToPathSegment(docinfo.FormTypeStr))
                    .Replace("{8}",
                        ToPathSegment(docinfo.DocumentTypeCode));

                // The extension returned by GetExtension keeps its dot, for example .xml, and is
                // appended after all substitution.
                return BuildBaseFileName(mask, docinfo.Filename, docinfo.Id, System.IO.Path.GetExtension(docinfo.Filename));
            }
            catch (Exception exception)
            {
                Logger.Write($"Произошла ошибка замены элементов маски для сохранения документа c идентификатором {docinfo?.Id}.", exception);
                throw;
            }
        }

        public static string BuildFilePathString(string mask, IDocinfo docinfo, string connectorLogin)
        {
            //Login – будет подменен Логином из настроек коннекторов
            //ReceiverINN - ИНН Получателя
            //ReceiverName - Наименование Получателя
            //SenderINN - ИНН Отправителя
            //SenderName - Наименование Отправителя
            //FormType – код формата документа
            //TypeCode – код действия документа
            //OriginalName – Имя загружаемого файла без разрешения
            //id - внутренний Id документа
            try
            {
                // {0} and {Login} both give the connector login. A null ReceiverName or SenderName
                // is replaced with an empty string.
                return mask?.Replace("{0}", connectorLogin)
                    .Replace("{Login}", connectorLogin)
                    .Replace("{1}", docinfo.DateCreated.ToString("yyyy"))
                    .Replace("{2}", docinfo.DateCreated.ToString("MM"))
                    .Replace("{3}", docinfo.DateCreated.ToString("dd"))
                    .Replace("{4}", ToPathSegment(docinfo.ReceiverInn))
                    .Replace("{5}", docinfo.Date.Month.ToString())
                    .Replace("{ReceiverINN}", ToPathSegment(docinfo.ReceiverInn))
                    .Replace("{ReceiverName}", ToPathSegment(Helper.IllegalFilenameCharsRegex.Replace(docinfo.ReceiverName ?? string.Empty, "_")))
                    .Replace("{SenderINN}", ToPathSegment(docinfo.SenderInn))
                    .Replace("{SenderName}", ToPathSegment(Helper.IllegalFilenameCharsRegex.Replace(docinfo.SenderName ?? string.Empty, "_")))
                    .Replace("{FormType}", ToPathSegment(docinfo.FormTypeStr))
                    .Replace("{TypeCode}", ToPathSegment(docinfo.DocumentTypeCode))
                    .Replace("{id}", docinfo.Id.ToString())
                    .Replace("{OriginalName}", ToPathSegment(System.IO.Path.GetFileNameWithoutExtension(docinfo.Filename)));
            }
            catch (Exception exception)
            {
                Logger.Write($"Произошла ошибка замены элементов маски для сохранения документа c идентификатором {docinfo?.Id}.", exception);
                throw;
            }
        }

        public static string BuildBaseFileName(string mask, string fileName, long id, string extension)
        {
            try
            {
                // Slashes and backslashes are turned into underscores after substitution, so the
                // result is always a single file name and never a path. A null mask still yields
                // the extension alone, because the null-conditional chain stops before the
                // concatenation.
                return mask?.Replace("{OriginalName}", System.IO.Path.GetFileNameWithoutExtension(fileName))
                          .Replace("{id}", id.ToString())
                          .Replace('/', '_')
                          .Replace('\\', '_') +
                          extension;
            }
            catch (Exception exception)
            {
                Logger.Write($"Произошла ошибка замены элементов маски. Маска {mask}, имя файла {fileName}, идентификатор документа {id}.", exception);
                throw;
            }
        }

        #endregion

        /// <summary>
        /// Null or empty input is returned unchanged. Each character that is invalid in a file name
        /// becomes an underscore, so A/B becomes A_B. A value made only of dots has its dots
        /// replaced too, so .. becomes __ and cannot point at a parent folder.
        /// </summary>
        private static string ToPathSegment(string value)
        {
            if (string.IsNullOrEmpty(value)) return value;
            var invalidChars = System.IO.Path.GetInvalidFileNameChars();
            var segment = new string(value.Select(c => invalidChars.Contains(c) ? '_' : c).ToArray());
            return segment.Trim('.').Length == 0 ? segment.Replace('.', '_') : segment;
        }

        #region Public methods

        /// <summary>
        ///     Создание пути для сохранения файла
        /// </summary>
        public void CreateFolderStruct()
        {
            // Starts from the base folder, including the city segment, and adds the ShortPath
            // segments one by one. Each level that does not yet exist is created, and empty
            // segments leave the path unchanged.
            var path = PathWithGln;
            foreach (var part in ShortPath.Split(new[] { Backslash }))
            {
                path = System.IO.Path.Combine(path, part);
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
            }
        }

        #endregion
    }
}
