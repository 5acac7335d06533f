/*
 * Keeps a per-document XML status history file in step with a supplied DocumentHistory array.
 * UpdateFile loads the file, or starts from an empty Statuses when none exists. It then rewrites
 * the file from the whole history, but only when the newest history date, cut to whole seconds,
 * differs from the newest stored CourierTime. DocumentHistory and FullFileName must both be set
 * before UpdateFile runs.
 */
namespace Connector.Modules.PrineTo.Core.DocumentStatusMonitoring
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Xml;
    using System.Xml.Serialization;

    using Syletro.Eds.Api;

    internal class XmlData
    {
        internal DocumentHistory[] DocumentHistory { private get; set; }

        internal string FullFileName { get; set; }

        /// <summary>
        /// False means only that loading failed; exceptions thrown while writing in Update reach
        /// the caller.
        /// </summary>
        internal bool UpdateFile()
        {
            var statuses = GetStatuses();
            if (statuses == null)
            {
                return false;
            }

            var result = Update(statuses);
            return result;
        }

        /// <summary> Получает статус документа. </summary>
        /// <returns> Возвращает статус документа. </returns>
        private Statuses GetStatuses()
        {
            try
            {
                var directory = Path.GetDirectoryName(FullFileName);
                // GetDirectoryName gives null for a bare root, and that null must not reach
                // CreateDirectory.
                if (!Directory.Exists(directory) && directory != null)
                {
                    Directory.CreateDirectory(directory);
                }

                // файла не существует
                if (!File.Exists(FullFileName))
                {
                    return new Statuses();
                }

                using (var fs = new FileStream(FullFileName, FileMode.Open))
                using (var reader = XmlReader.Create(fs, new XmlReaderSettings { XmlResolver = null }))
                {
                    var xmlSerializer = new XmlSerializer(typeof(Statuses));
                    return (Statuses)xmlSerializer.Deserialize(reader);
                }
            }
            catch (Exception e)
            {
                Logger.Write($"Не удалось загрузить или создать файл " + FullFileName, e);
                return null;
            }
        }

        private bool Update(Statuses statuses)
        {
            // Example: a latest history date of 10:15:30.420 becomes 10:15:30 and matches a stored
            // 10:15:30, so nothing is written. An empty history against a file with no items also
            // compares null to null and returns.
            var lastDocumentHistory = DocumentHistory.OrderByDescending(x => x.Date).FirstOrDefault()?.Date;
            var lastStatuses = statuses.Items?.OrderByDescending(x => x.CourierTime).FirstOrDefault()?.CourierTime;
            // Only the newest times are compared, so a change that leaves the latest date the same
            // is not written. The file keeps whole seconds, so the fractional second is dropped.
            if (lastDocumentHistory?.AddTicks(-(lastDocumentHistory.Value.Ticks % TimeSpan.TicksPerSecond)) == lastStatuses)
            {
                return true;
            }

            // The file is rebuilt from the full history, not merged, so every entry, old ones
            // included, gets the current time as ConnectorTime.
            statuses = new Statuses();
            foreach (var item in DocumentHistory)
            {
                statuses.Items.Add(new Status { CourierTime = item.Date, ConnectorTime = DateTime.Now, Description = item.StatusName, Name = item.Status });
            }

            var xmlSerializer = new XmlSerializer(typeof(Statuses));
            using (var file = new StreamWriter(FullFileName))
            {
                xmlSerializer.Serialize(file, statuses);
            }

            return true;
        }
    }
}
