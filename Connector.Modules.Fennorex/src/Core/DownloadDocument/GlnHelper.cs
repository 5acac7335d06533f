using Syletro.Eds.Api;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Connector.Modules.Fennorex.Core.DownloadDocument
{
    public static class GlnHelper
    {
        /// <summary>
        /// Словарь соответствия GLN и городов
        /// </summary>
        private static readonly Dictionary<string, string> GlnCities = new Dictionary<string, string>();

        /// <summary>
        /// Коды типов документов, для которых определяется GLN
        /// </summary>
        private static readonly HashSet<string> DocumentWithGlnList = new HashSet<string>()
        {
            "UPD_SF",
            "UPD_DOP",
            "UPD_SF_DOP",
            "UCD_CSF",
            "UCD_DIC",
            "UCD_CSF_DIC",
        };

        public static bool DocumentMustHaveGln(string documentTypeCode)
        {
            // Codes are matched exactly and are case-sensitive.
            return DocumentWithGlnList?.Contains(documentTypeCode) ?? false;
        }

        /// <summary>
        /// Получить название города
        /// </summary>
        /// <param name="gln">GLN</param>
        /// <returns>Возвращает значение словаря, говорящее о принадлежности к городу</returns>
        public static string GetCityName(string gln)
        {
            // Returns null for an unknown GLN. A null gln throws ArgumentNullException.
            GlnCities.TryGetValue(gln, out string cityName);
            return cityName;
        }

        /// <summary>
        ///     Смотрим на соответствие
        /// </summary>
        /// <param name="filePath"> Путь до файла с соответствием </param>
        /// <returns> True - если успешно, False - если нет </returns>
        public static bool LoadGlnTable(string filePath)
        {
            bool hasResult = false;
            try
            {
                // Clears the table first, so a missing or unreadable file leaves it empty and
                // every city lookup returns null.
                GlnCities.Clear();

                if (File.Exists(filePath))
                {
                    foreach (string cityInfo in File.ReadLines(filePath))
                    {
                        string glnInfo = cityInfo.TrimEnd().TrimStart();
                        // Each line is "<city> ... <gln>": the first space-separated token is the
                        // city and the last is the GLN. A one-word line maps that word to itself.
                        string gln = glnInfo.Split(' ').Last();
                        // The first line for a GLN wins; later duplicates are ignored.
                        if (string.IsNullOrEmpty(gln) || GlnCities.ContainsKey(gln))
                            continue;

                        string cityName = glnInfo.Split(' ').FirstOrDefault();
                        if (!string.IsNullOrEmpty(cityName))
                        {
                            GlnCities.Add(gln, cityName);
                        }
                    }

                    hasResult = true;
                }
                else
                {
                    Logger.Write($"Не найден файл соответствия GLN и городов {filePath}.");
                }
            }
            catch (Exception e)
            {
                Logger.Write("Ошибка в LoadGlnTable при загрузке файла соответствия GLN и городов.", e);
            }

            return hasResult;
        }
    }
}
