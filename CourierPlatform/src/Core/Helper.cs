/*
 * Static helpers shared by the courier module. They cover file moves through a free-name helper,
 * sorting files into result folders, packing errors into a zip, Base64 file checks and decoding,
 * XML serialization, binding enums to WinForms combo boxes, and validating the file-name masks
 * used for unstructured uploads. Document type codes are gathered by reflection over the API's
 * DocumentTypeCode constants, filtered through DeprecatedDocumentTypes and shown in a dialog.
 * MoveFile and Serialize log their failures and return quietly. Read, zip and directory-creation
 * errors elsewhere reach the caller.
 */
namespace CourierPlatform.Core
{
    using Connector.Common;
    using Connector.Common.Core;
    using Connector.Common.Settings;
    using global::CourierPlatform.UI;
    using Syletro.Eds.Core;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;
    using System.Xml.Serialization;
    using static Sphere.Shared.Core.Extentions.InternalExtensions;
    using UploadSettings = Connector.Common.Settings.UploadSettings;

    public static class Helper
    {
        /// <summary>
        /// Содержит "запрещённые символы в именах файлов"
        /// </summary>
        public static readonly Regex IllegalFilenameCharsRegex =
            new Regex("[" + Regex.Escape(new string(Path.GetInvalidFileNameChars())) + "]", RegexOptions.Compiled);

        /// <summary>
        /// Множество кодов типов документов, исключённых из перебора при поиске кода документа по имени файла
        /// </summary>
        public static readonly HashSet<string> DeprecatedDocumentTypes = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "DELETION_ACT",
            "PRIRASXSVED"
        };

        /// <summary>
        /// Binds every enum value, or only the values in supported when it is non-null. Each item
        /// displays the member's Description attribute, or its name when there is none, and carries
        /// the value itself.
        /// </summary>
        public static void BindEnumToCombobox<T>(this ComboBox comboBox, string selection, HashSet<T> supported = null)
        {
            var options = Enum.GetValues(typeof(T))
                .Cast<T>()
                .Where(x => supported == null || supported.Contains(x))
                .Select(value => new
                {
                    Value = value,
                    Description =
                        (value.GetType().GetField(value.ToString()).GetCustomAttribute(typeof(DescriptionAttribute))
                            as DescriptionAttribute)?.Description ?? value.ToString()
                })
                .ToList();
            comboBox.DataSource = options;
            comboBox.DisplayMember = "Description";
            comboBox.ValueMember = "Value";
            // selection is compared with the member name, not its number. The last match becomes
            // the selected item, and no match leaves the control's own default.
            var selectedItems = options.Where(opts => opts.Value.ToString() == selection);
            foreach (var selectedItem in selectedItems)
                comboBox.SelectedItem = selectedItem;
        }

        /// <summary>
        /// fileSign is a path. The whole file is read as text and counts as Base64 only if it
        /// decodes. Read errors happen before the try and reach the caller.
        /// </summary>
        public static bool CheckBase64(string fileSign)
        {
            string str = File.ReadAllText(fileSign);
            try
            {
                Convert.FromBase64String(str);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the path the file actually ended up at. It returns an empty string when the
        /// source is missing or the move fails, and logs both cases as errors.
        /// </summary>
        public static string MoveFile(
          string fullFileName,
          string newFullFileName,
          bool writeMoveLog = false)
        {
            try
            {
                if (!File.Exists(fullFileName))
                {
                    Logger.Error("Ошибка перемещения файла [" + fullFileName + "]. Файл не существует.");
                    return string.Empty;
                }
                // The target is replaced by the result of CommonHelper.GetFreeFileName, and that
                // name is the one moved to and returned.
                newFullFileName = CommonHelper.GetFreeFileName(newFullFileName);
                File.Move(fullFileName, newFullFileName);
                if (writeMoveLog)
                    Logger.Write("Файл [" + fullFileName + "] перемещен. Новое расположение [" + newFullFileName + "].");
            }
            catch (Exception ex)
            {
                Logger.Error("Ошибка перемещения файла [" + fullFileName + "]. Файл не перемещен по новому пути [" + newFullFileName + "].", ex);
                return string.Empty;
            }
            return newFullFileName;
        }

        /// <summary>
        /// Returns null for a valid mask, otherwise the first error text. The mask is split on the
        /// upload delimiter, used as a regex pattern, and each token must be a single braced field.
        /// Five fields are required, with Sender and ReceiverId as alternatives.
        /// </summary>
        public static string MaskValidation(string mask)
        {
            if (mask == string.Empty)
                return "Маска не задана.";
            // Required fields still missing. Each field found is removed, and finding Sender also
            // drops ReceiverId (and the reverse), so either one satisfies the requirement.
            HashSet<UploadSettings.NotStructByNameMask> notStructByNameMaskSet1 = new HashSet<UploadSettings.NotStructByNameMask>()
      {
        UploadSettings.NotStructByNameMask.Sender,
        UploadSettings.NotStructByNameMask.DocType,
        UploadSettings.NotStructByNameMask.DocNumber,
        UploadSettings.NotStructByNameMask.DocDate,
        UploadSettings.NotStructByNameMask.ReceiverId
      };
            // Optional fields, each allowed once except Service, which is never removed and may
            // repeat.
            HashSet<UploadSettings.NotStructByNameMask> source = new HashSet<UploadSettings.NotStructByNameMask>()
      {
        UploadSettings.NotStructByNameMask.Receiver,
        UploadSettings.NotStructByNameMask.CopyNumber,
        UploadSettings.NotStructByNameMask.TemplateId,
        UploadSettings.NotStructByNameMask.WorkCode,
        UploadSettings.NotStructByNameMask.CurrentDate,
        UploadSettings.NotStructByNameMask.InnKpp,
        UploadSettings.NotStructByNameMask.HandlingKind,
        UploadSettings.NotStructByNameMask.SenderDepartment,
        UploadSettings.NotStructByNameMask.RecipientDepartment,
        UploadSettings.NotStructByNameMask.Sum,
        UploadSettings.NotStructByNameMask.Comment,
        UploadSettings.NotStructByNameMask.Extension,
        UploadSettings.NotStructByNameMask.SingleFilePath,
        UploadSettings.NotStructByNameMask.Service
      };
            List<UploadSettings.NotStructByNameMask> notStructByNameMaskList = new List<UploadSettings.NotStructByNameMask>();
            foreach (string input in Regex.Split(mask, UploadSettings.UploadNotStructByName.Delimiter))
            {
                // The whole token must be braces around letters plus optional digits. IgnoreCase
                // lets lowercase letters match, but Enum.TryParse stays case-sensitive, so
                // {sender} is still rejected.
                Regex regex = new Regex("^\\{(\\p{Lu}+)(\\d{0,})\\}$", RegexOptions.IgnoreCase);
                Match match = regex.Match(input);
                UploadSettings.NotStructByNameMask result;
                if (match.Groups[1].Value == string.Empty || !Enum.TryParse(match.Groups[1].Value, out result))
                    return "Не удалось распознать маску: " + input + ".";
                // Only SingleFilePath may carry a numeric suffix, as in {SingleFilePath2}.
                if (result != UploadSettings.NotStructByNameMask.SingleFilePath && match.Groups[2].Value != string.Empty)
                    return string.Format("В маске файла {0} недопустимое значение: {1}.", result, input);
                if (notStructByNameMaskList.Contains(result) && result != UploadSettings.NotStructByNameMask.Service)
                    return string.Format("В маске файла не может присутствовать повторяющиеся поле {0}.", result);
                if (notStructByNameMaskSet1.Contains(result))
                {
                    notStructByNameMaskList.Add(result);
                    switch (result)
                    {
                        case UploadSettings.NotStructByNameMask.Sender:
                            notStructByNameMaskSet1.Remove(UploadSettings.NotStructByNameMask.ReceiverId);
                            break;
                        case UploadSettings.NotStructByNameMask.ReceiverId:
                            notStructByNameMaskSet1.Remove(UploadSettings.NotStructByNameMask.Sender);
                            break;
                    }
                    notStructByNameMaskSet1.Remove(result);
                }
                else
                {
                    // Reaching here means the field has already left the required set. Sender
                    // after ReceiverId, or ReceiverId after Sender, is an error. Values outside
                    // both sets are skipped without error.
                    if (!source.Contains(result))
                    {
                        switch (result)
                        {
                            case UploadSettings.NotStructByNameMask.Sender:
                                if (notStructByNameMaskList.Contains(UploadSettings.NotStructByNameMask.ReceiverId))
                                    return "В маске файла не может присутствовать поле ReceiverId и InnKpp одновременно.";
                                continue;
                            case UploadSettings.NotStructByNameMask.ReceiverId:
                                if (notStructByNameMaskList.Contains(UploadSettings.NotStructByNameMask.Sender))
                                    return "В маске файла не может присутствовать поле ReceiverId и InnKpp одновременно.";
                                continue;
                            default:
                                continue;
                        }
                    }
                    notStructByNameMaskList.Add(result);
                    if (result != UploadSettings.NotStructByNameMask.Service)
                        source.Remove(result);
                }
            }
            // Example: the mask {Sender} alone removes both Sender and ReceiverId, so the message
            // lists {DocType}, {DocNumber} and {DocDate}. The trailing comma and space added by
            // Aggregate are then cut off.
            if (notStructByNameMaskSet1.Count == 0)
                return null;
            string str = notStructByNameMaskSet1.Aggregate("В маске имени файла отсутствуют обязательные поля: ", (current, newElemMask) => string.Format("{0} {{{1}}}, ", current, newElemMask));
            return str.Substring(0, str.Length - 2);
        }

        /// <summary>
        /// Creates the Sent subfolder, or ErrorSent for errors, even when fileName is null. It then
        /// moves the file there under its own name, and a failed move is only logged by MoveFile.
        /// </summary>
        public static void MoveToResultFolder(string folder, string fileName, bool isError)
        {
            string path = Path.Combine(folder, "Sent");
            if (isError)
                path = Path.Combine(folder, "ErrorSent");
            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);
            if (fileName == null)
                return;
            Helper.MoveFile(fileName, Path.Combine(path, Path.GetFileName(fileName)));
        }

        /// <summary>
        /// Replaces any existing file with an Ionic.Zip archive. The archive holds the detailed
        /// exception text as ErrorDescription.xml and each data buffer as an entry named by its
        /// 1-based position.
        /// </summary>
        public static void PackagingErrorToZipArchive(string fullFileName, Exception e, byte[][] data = null)
        {
            if (File.Exists(fullFileName))
                File.Delete(fullFileName);
            using (Ionic.Zip.ZipFile zipFile = new Ionic.Zip.ZipFile())
            {
                zipFile.AddEntry("ErrorDescription.xml", e.ToDetailedString(false));
                if (data != null)
                {
                    int num = 0;
                    foreach (byte[] buffer in data)
                    {
                        ++num;
                        zipFile.AddEntry(num.ToString(), buffer);
                    }
                }
                zipFile.Save(fullFileName);
            }
        }

        /// <summary>
        /// The file's bytes are read as ASCII Base64 text and the decoded payload is returned. A
        /// missing file throws, because of FileMode.Open.
        /// </summary>
        public static byte[] ReadSqnFileContent(string path)
        {
            using (MemoryStream destination = new MemoryStream())
            {
                using (FileStream fileStream = new FileStream(path, FileMode.Open))
                    fileStream.CopyTo(destination);
                return Convert.FromBase64String(Encoding.ASCII.GetString(destination.ToArray()));
            }
        }

        public static void Serialize<T>(string fileName, T obj)
        {
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(T));
                using (TextWriter textWriter = (TextWriter)new StreamWriter(fileName))
                {
                    // Mapping the empty prefix to the empty namespace stops XmlSerializer from
                    // writing its default xsi and xsd namespace declarations.
                    System.Xml.Serialization.XmlSerializerNamespaces serializerNamespaces = new System.Xml.Serialization.XmlSerializerNamespaces();
                    serializerNamespaces.Add(string.Empty, string.Empty);
                    serializer.Serialize(textWriter, (object)obj, serializerNamespaces);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Ошибка создания xml. ", ex);
            }
        }

        public static void ShowDocumentTypes()
        {
            try
            {
                List<string> allDocumentTypeCodes = GetAllDocumentTypeCodes();
                IEnumerable<CustomDocumentType> customDocumentTypeCodes = Enum.GetValues(typeof(CustomDocumentType)).Cast<CustomDocumentType>();
                // For each code, in sorted order, the description comes from the
                // CustomDocumentType whose GetEnumMemberValue, uppercased, equals the code. With
                // no match, FirstOrDefault yields the enum's default value. Text matching the
                // NOT_CHECK_TO_CUSTOMS description, used as a regex pattern, is replaced by a
                // no-description label.
                InfoBox.Show(string.Join(Environment.NewLine, allDocumentTypeCodes.OrderBy(code => code).Select(code => code + ": " + Regex.Replace(CommonHelper.GetDescription((Enum)customDocumentTypeCodes.FirstOrDefault(enumcode => enumcode.GetEnumMemberValue().ToUpper() == code)), CommonHelper.GetDescription((Enum)CustomDocumentType.NOT_CHECK_TO_CUSTOMS), "Нет описания"))), "Список типов документов");
            }
            catch (Exception ex)
            {
                MessageBox.Show("Не удалось отобразить список типов документов. " + ex.Message);
            }
        }

        /// <summary>
        /// Collects the uppercased string value of each public constant field of DocumentTypeCode.
        /// It skips deprecated codes and duplicates that differ only in case, and keeps reflection
        /// order; ShowDocumentTypes does the sorting.
        /// </summary>
        public static List<string> GetAllDocumentTypeCodes()
        {
            List<string> allDocumentTypeCodes = new List<string>();
            typeof(Syletro.Eds.Api.DocumentTypeCode).GetFields().ForEach(x =>
            {
                string str = x.GetRawConstantValue().ToString().ToUpper();
                if (DeprecatedDocumentTypes.Contains(str) || allDocumentTypeCodes.Contains(str))
                {
                    return;
                }
                allDocumentTypeCodes.Add(str);
            }
            );
            return allDocumentTypeCodes;
        }
    }
}
