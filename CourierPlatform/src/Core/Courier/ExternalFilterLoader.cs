/*
 * Loads the upload-documents external filter for one connector login from a per-login folder next
 * to the executing assembly, and creates that folder if it is absent. Returns null when no
 * matching file is present or when deserialization fails, and logs only the failure.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using CourierPlatform.Core.Courier.ExternalFilter;
using CourierPlatform.Core.Interfaces;
using Sphere.Shared.Core;

namespace CourierPlatform.Core.Courier
{
    public class ExternalFilterLoader
    {
        public IUploadDocumentsExternalFilter LoadUploadDocumentsExternalFilter(string connectorLogin)
        {
            var externalFilterDirectoryPath = Path.Combine(
                Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location),
                "Courier",
                connectorLogin,
                "ExternalFilter"
            );

            Directory.CreateDirectory(externalFilterDirectoryPath);

            var externalFilterFileName = UploadDocumentsExternalFilter.FileName;

            // FileName is used as the GetFiles search pattern, and the first match is taken.
            var externalFilterFilePath = Directory.GetFiles(externalFilterDirectoryPath, externalFilterFileName).FirstOrDefault();

            if (externalFilterFilePath is null)
            {
                return null;
            }

            try
            {
                return SerializationHelper.DeserializeObject<UploadDocumentsExternalFilter>(File.ReadAllBytes(externalFilterFilePath));
            }
            catch (Exception exception)
            {
                Logger.Error($"Ошибка загрузки внешнего фильтра из файла {externalFilterFileName}.", exception, true);
                return null;
            }
        }
    }
}
