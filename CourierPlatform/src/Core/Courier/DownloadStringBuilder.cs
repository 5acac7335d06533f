/*
 * Builds file names and folder paths for saved documents and tickets by replacing placeholders in
 * configured masks. An instance joins the document root path, a subfolder built from ExternMask
 * and a file name built from Mask into FullFileName. CreateFolderStruct creates that subfolder
 * chain on disk. The static builders replace numbered or named placeholders and finish through
 * BuildBaseFileName, which fills {OriginalName} and {id}, turns slashes into underscores and
 * appends the extension; each builder logs any failure and rethrows it.
 */
using Connector.Common;
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using Connector.Common.Core;
using Connector.Common.Settings;
using Syletro.Eds.Api;

namespace CourierPlatform.Core.Courier
{
    public class DownloadStringBuilder
    {
        private readonly string _connectorLogin;
        private readonly IDocinfo _docinfo;

        private readonly DownloadSettings _settings;

        private const char Backslash = '\\';

        public DownloadStringBuilder(IDocinfo docInfo, DownloadSettings settings, string connectorLogin)
        {
            _docinfo = docInfo;
            _settings = settings;
            _connectorLogin = connectorLogin;
        }

        /// <summary>
        /// Joins Path and FileName with exactly one backslash between them. Path is evaluated
        /// twice, and each evaluation rebuilds the subfolder mask.
        /// </summary>
        public string FullFileName
        {
            get
            {
                var result = Path;
                if (Path.Last() != Backslash)
                {
                    result = Path + @"\";
                }
                result += FileName;
                return result;
            }
        }

        private string FileName => BuildDocumentFileName(_settings.Document.Mask, _docinfo);
        /// <summary>
        /// Appends a trailing backslash to the root inside the settings object itself, so the
        /// shared DownloadSettings is changed on first access. The ExternMask subfolder then
        /// follows the root.
        /// </summary>
        private string Path
        {
            get
            {
                if (_settings.Document.Path.Last() != Backslash)
                {
                    _settings.Document.Path += @"\";
                }
                return _settings.Document.Path + ShortPath;
            }
        }

        private string ShortPath => BuildFilePathString(_settings.Document.ExternMask, _docinfo, _connectorLogin);

        /// <summary>
        /// Fills {0} to {4} from the ticket: the date as ddMMyyyy, the document id, direction, type
        /// and extended type. No extension is passed, so any extension has to come from the mask
        /// text.
        /// </summary>
        public static string BuildTicketFileName(string mask, TicketDetails ticket)
        {
            try
            {
                mask = mask
                   ?.Replace("{0}", ticket.Date.ToString("ddMMyyyy"))
                   ?.Replace("{1}", ticket.DocumentId.ToString())
                   ?.Replace("{2}", ticket.Direction.ToString())
                   ?.Replace("{3}", ticket.Type.ToString())
                   ?.Replace("{4}", ticket.ExtendedType.ToString());

                return BuildBaseFileName(mask, ticket.Content.Filename, ticket.Id, string.Empty);
            }
            catch (Exception exception)
            {
                Logger.Error($"Произошла ошибка замены элементов маски для сохранения квитанции c идентификатором {ticket?.Id}.", exception, true);
                throw;
            }
        }

        /// <summary>
        /// {CreatedDateTime} takes the local current time as yyyyMMddHHmmss, so two calls in the
        /// same second get the same stamp. The optional placeholders are replaced only when a value
        /// is given; otherwise they remain as literal text in the name.
        /// </summary>
        public static string BuildMarkingTicketFileName(string mask, long id, string extension = null,
            string transportPackageIdInternal = null, string technologicalTicketId = null)
        {
            try
            {
                mask = mask?.Replace("{CreatedDateTime}", DateTime.Now.ToString("yyyyMMddHHmmss"));
                if (!String.IsNullOrEmpty(transportPackageIdInternal))
                {
                    mask = mask?.Replace("{TransportPackageIdInternal}",
                        transportPackageIdInternal);
                }

                if (!String.IsNullOrEmpty(technologicalTicketId))
                {
                    mask = mask?.Replace("{TechnologicalTicketId}", technologicalTicketId);
                }

                return BuildBaseFileName(mask, string.Empty, id, extension);
            }
            catch (Exception exception)
            {
                Logger.Error($"Произошла ошибка замены элементов маски для сохранения квитанции от ЦРПТ c идентификатором {id}.",
                    exception, true);
                throw;
            }
        }
        
        /// <summary>
        /// {0} and {4} both come from DateCreated (ddMMyyyy, and the month without a leading zero),
        /// while {3} uses Date as dd.MM.yyyy. A null field value removes its placeholder. The
        /// extension comes from the original file name.
        /// </summary>
        public static string BuildDocumentFileName(string mask, IDocinfo docinfo)
        {
            try
            {
                mask = mask?.Replace("{0}", docinfo.DateCreated.ToString("ddMMyyyy"))
                   .Replace("{1}", docinfo.Number)
                   .Replace("{2}", docinfo.ParticipantName)
                   .Replace("{3}", docinfo.Date.ToString("dd.MM.yyyy"))
                   .Replace("{4}", docinfo.DateCreated.Month.ToString())
                   .Replace("{5}", docinfo.SenderInn)
                   .Replace("{6}", docinfo.ReceiverInn)
                   .Replace("{7}", docinfo.FormTypeStr)
                   .Replace("{8}", docinfo.DocumentTypeCode);

                return BuildBaseFileName(mask, docinfo.Filename, docinfo.Id, System.IO.Path.GetExtension(docinfo.Filename));
            }
            catch (Exception exception)
            {
                Logger.Error(
                    $"Произошла ошибка замены элементов маски для сохранения документа c идентификатором {docinfo?.Id}.",
                    exception, true);
                throw;
            }
        }

        /// <summary>
        /// {0} and {Login} both give the connector login, and {5} uses the month of Date rather
        /// than DateCreated. Only the party names pass through IllegalFilenameCharsRegex, with each
        /// match replaced by an underscore. Backslashes written in the mask are kept, because
        /// CreateFolderStruct splits the result on them.
        /// </summary>
        public static string BuildFilePathString(string mask, IDocinfo docinfo, string connectorLogin)
        {
            try
            {
                return mask?.Replace("{0}", connectorLogin)
                   .Replace("{Login}", connectorLogin)
                   .Replace("{1}", docinfo.DateCreated.ToString("yyyy"))
                   .Replace("{2}", docinfo.DateCreated.ToString("MM"))
                   .Replace("{3}", docinfo.DateCreated.ToString("dd"))
                   .Replace("{4}", docinfo.ReceiverInn)
                   .Replace("{5}", docinfo.Date.Month.ToString())
                   .Replace("{ReceiverINN}", docinfo.ReceiverInn)
                   .Replace("{ReceiverName}", Helper.IllegalFilenameCharsRegex.Replace(docinfo.ReceiverName ?? string.Empty, "_"))
                   .Replace("{SenderINN}", docinfo.SenderInn)
                   .Replace("{SenderName}", Helper.IllegalFilenameCharsRegex.Replace(docinfo.SenderName ?? string.Empty, "_"))
                   .Replace("{FormType}", docinfo.FormTypeStr)
                   .Replace("{TypeCode}", docinfo.DocumentTypeCode)
                   .Replace("{id}", docinfo.Id.ToString())
                   .Replace("{OriginalName}",  System.IO.Path.GetFileNameWithoutExtension(docinfo.Filename));
            }
            catch (Exception exception)
            {
                Logger.Error(
                    $"Произошла ошибка замены элементов маски для сохранения документа c идентификатором {docinfo?.Id}.",
                    exception, true);
                throw;
            }
        }

        /// <summary>
        /// A null mask yields just the extension, or an empty string when there is none. Example:
        /// mask "{1}_{id}" after Number "A/12", id 55 and file "x.pdf" gives "A/12_55", then
        /// "A_12_55" after the slash replacement, then "A_12_55.pdf".
        /// </summary>
        public static string BuildBaseFileName(string mask, string fileName, long id, string extension)
        {
            try
            {
                return mask?.Replace("{OriginalName}", System.IO.Path.GetFileNameWithoutExtension(fileName))
                               .Replace("{id}", id.ToString())
                               .Replace('/', '_')
                               .Replace('\\', '_') + extension;
            }
            catch (Exception exception)
            {
                Logger.Error($"Произошла ошибка замены элементов маски. Маска {mask}, имя файла {fileName}, идентификатор документа {id}.", exception, true);
                throw;
            }
        }

        /// <summary>
        /// Combines each backslash-separated segment of the subfolder mask onto the root and
        /// creates any level that does not exist yet. Example: segments "op" and "in" create
        /// root\op, then root\op\in. An empty segment, such as one left by a trailing backslash,
        /// leaves the path unchanged.
        /// </summary>
        public void CreateFolderStruct()
        {
            var path = _settings.Document.Path;
            var substrings = ShortPath.Split(Backslash);
            foreach (var substring in substrings)
            {
                path = System.IO.Path.Combine(path, substring);
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
            }
        }
    }
}
