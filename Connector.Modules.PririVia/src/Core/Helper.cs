/*
 * Moves card and content files into a subfolder beside them and saves module settings as XML,
 * logging each outcome through Logger. MoveFileUnderProcessing adds the source and destination
 * paths, or a not-found note, to the caller's reason before logging it. SaveSettings catches and
 * logs any serialization or I/O error, so its callers never see a failure.
 */
using Connector.Common;
using Connector.Modules.PririVia.UI;
using Connector.Modules.PririVia.Core;
using System;
using System.IO;
using System.IO.Compression;
using System.Xml.Serialization;

namespace Connector.Modules.PririVia.Core
{
    class Helper
    {
        public static void MoveFileUnderProcessing(string fullFileName, string folder, string reason)
        {
            if (File.Exists(fullFileName))
            {
                var directoryPath = Path.GetDirectoryName(fullFileName);
                var filename = Path.GetFileName(fullFileName);

                // A path with no directory part gives null here; nothing is then moved and only
                // the caller's reason is logged.
                if (directoryPath != null)
                {
                    // GetFreeFileName creates the subfolder when it is missing. An error goes to
                    // the caller.
                    var filePath = CommonHelper.GetFreeFileName(Path.Combine(directoryPath, folder, filename));

                    File.Move(fullFileName, filePath);

                    reason = $"{reason} [{fullFileName}], xml файл перемещён по адресу [{filePath}]";
                }
            }
            else
            {
                reason = $"{reason} Файл не найден [{fullFileName}].";
            }

            Logger.Write($"{reason}.");
        }

        public static void SaveSettings(PririViaSettings settings, string settingsFilePath)
        {
            try
            {
                // The writer overwrites an existing file. A missing folder makes it throw, and the
                // catch below logs that.
                using (var writer = new StreamWriter(settingsFilePath))
                {
                    var ser = new XmlSerializer(typeof(PririViaSettings));
                    // An empty namespace set stops the serializer from writing the default xsi and
                    // xsd declarations on the root element.
                    var ns = new XmlSerializerNamespaces();
                    ser.Serialize(writer, settings, ns);

                    Logger.Write("Настройки модуля сохранены успешно.");
                }
            }
            catch (Exception e)
            {

                Logger.Write("Ошибка сохранения настроек в xml.", e);
            }
        }
    }
}
