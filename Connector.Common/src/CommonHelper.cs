using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;

using Sphere.Shared.Core.Extentions;

namespace Connector.Common
{
    public static class CommonHelper
    {
        /// <summary>
        /// Список ожидаемых ошибок сервиса Курьер
        /// </summary>
        public static readonly HashSet<string> ExpectedExceptions = new HashSet<string>
                                                                    {
                                                                        "ER-10330",
                                                                        "ER-10325",
                                                                        "ER-12400",
                                                                        "ER-12401",
                                                                        "ER-20000",
                                                                        "ER-20005",
                                                                        "ER-20006",
                                                                        "ER-20010",
                                                                        "ER-20121"
                                                                    };

        /// <summary>
        /// Список вариантов настройки отправки документов - за сколько дней до даты документа отправлять
        /// </summary>
        public static readonly List<KeyValuePair<string, int?>> DaysBeforePresets = new List<KeyValuePair<string, int?>>
            {
                new KeyValuePair<string, int?>("независимо от даты документа", null),
                new KeyValuePair<string, int?>("не раньше даты документа", 0),
                new KeyValuePair<string, int?>("за 1 день до даты документа", 1),
                new KeyValuePair<string, int?>("за 2 дня до даты документа", 2),
                new KeyValuePair<string, int?>("за 3 дня до даты документа", 3),
                new KeyValuePair<string, int?>("за 4 дня до даты документа", 4),
                new KeyValuePair<string, int?>("за 5 дней до даты документа", 5),
                new KeyValuePair<string, int?>("за 6 дней до даты документа", 6),
                new KeyValuePair<string, int?>("за 7 дней до даты документа", 7)
            };

        /// <summary>
        ///     Проверка на то, нужно ли отправлять документ в зависимости от его даты и настроек
        /// </summary>
        /// <param name="daysBefore">Настройка - за сколько дней до даты документа отправлять</param>
        /// <param name="documentDate">Документ</param>
        /// <returns></returns>
        public static bool CheckDaysBefore(int? daysBefore, DateTime documentDate)
        {
            // With daysBefore 2 and a document dated the 10th, sending is allowed from midnight on
            // the 8th in local time; null means any date.
            if (daysBefore.HasValue)
                return documentDate.Date.AddDays(-daysBefore.Value) <= DateTime.Now;
                
            return true;
        }

        public static string GetDescription(this Enum value)
        {
            var result = string.Empty;

            // Throws if value is not a defined member, since GetField returns null for combined or
            // unknown values.
            DescriptionAttribute[] attributes =
                value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), false) as
                    DescriptionAttribute[];
            if (attributes != null && attributes.Any())
                result = attributes.FirstOrDefault()?.Description;
            return result;
        }

        public static string GetEnumInfo<TEnum>() where TEnum : Enum
        {
            // Lines are sorted by member name, not by numeric value.
            return string.Join(Environment.NewLine,
                               Enum.GetValues(typeof(TEnum))
                                   .Cast<TEnum>()
                                   .OrderBy(x => x.ToString())
                                   .Select(x => $"{x.GetEnumMemberValue()}: {x.GetDescription()}"));
        }

        /// <summary>
        /// Метод возвращает имя файла, гарантированно не используемое в файловой системе.
        /// Если полученное имя отличается от переданного имени файла, то оно будет передано
        /// в качестве дополнительного суффикса.
        /// </summary>
        /// <param name="fullFileName">Полный путь к имени файла</param>
        /// <returns>Полный путь к вновь создаваемому файлу</returns>
        public static string GetFreeFileName(string fullFileName)
        {
            try
            {
                if (string.IsNullOrEmpty(fullFileName))
                    throw new ArgumentException("Не указано путь к файлу.", nameof(fullFileName));

                string directory = Path.GetDirectoryName(fullFileName);
                string fileName = Path.GetFileName(fullFileName);

                return GetFreeFileName(directory, fileName);
            }
            catch (Exception error)
            {
                throw new Exception($"Не удалось получить свободное имя для файла {fullFileName}.", error);
            }
        }

        /// <summary>
        /// Метод возвращает имя файла, гарантированно не используемое в файловой системе.
        /// Если полученное имя отличается от переданного имени файла, то оно будет передано
        /// в качестве дополнительного суффикса.
        /// </summary>
        /// <param name="directory">Имя каталога</param>
        /// <param name="fileName">Имя файла, для которого получается доступное для записи имя файла</param>
        /// <returns>Полный путь к вновь создаваемому файлу</returns>
        public static string GetFreeFileName(string directory, string fileName)
        {
            try
            {
                if (string.IsNullOrEmpty(directory))
                    throw new ArgumentException("Не указан каталог.", nameof(directory));
                if (string.IsNullOrEmpty(fileName))
                    throw new ArgumentException("Не указано имя файла.", nameof(fileName));
                string extension = Path.GetExtension(fileName);
                // A name without an extension is rejected, because the numbered suffix is inserted
                // before the extension.
                if (string.IsNullOrEmpty(extension))
                    throw new ArgumentException("Не указано расширение файла.", nameof(fileName));

                if (!Directory.Exists(directory))
                    Directory.CreateDirectory(directory);

                // Candidates run "name (1).ext", "name (2).ext" and so on. The check and later
                // creation are separate steps, so another writer can take the name in between.
                int i = 1;
                string result = Path.Combine(directory, fileName);
                string fnWithoutExt = Path.GetFileNameWithoutExtension(result);
                while (File.Exists(result.AddPrefixForLongFullFileName()) && i < Int32.MaxValue)
                {
                    result = Path.Combine(directory, $"{fnWithoutExt} ({i++}){extension}");
                }

                // Once the counter is exhausted, a GUID suffix replaces the number.
                if (i == Int32.MaxValue)
                {
                    result = Path.Combine(directory, $"{fnWithoutExt} ({Guid.NewGuid()}){extension}");
                }

                return result;
            }
            catch (Exception error)
            {
                throw new Exception($"Не удалось получить свободное имя для файла. Каталог {directory}. Файл {fileName}.", error);
            }
        }
    }
}
