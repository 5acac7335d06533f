namespace CourierPlatform.Core.Courier
{
    using Syletro.Eds.Common;
    using SocialExplorer.IO.FastDBF;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using System.Xml;
    using System.Xml.Linq;
    using System.Xml.Xsl;

    /// <summary>
    /// Класс для обработки определенного DBF-файла.
    /// </summary>
    internal class DbfDocument
    {
        private readonly string _outPath;
        private readonly string _xslFullFileName;
        private string _dbfFullFileName;

        public DbfDocument(string dbfFile, string outPath, string xslFullFileName)
        {
            _xslFullFileName = xslFullFileName;
            _dbfFullFileName = dbfFile;
            _outPath = outPath;
        }

        /// <summary>
        /// Создать документы из DBF файла.
        /// </summary>
        public void GenerateDocs()
        {
            // DBF text is decoded with code page 866.
            DbfFile dbfFile = new DbfFile(Encoding.GetEncoding(866));
            dbfFile.Open(_dbfFullFileName, FileMode.Open);

            DbfHeader header = dbfFile.Header;

            int i = 0;

            while (true)
            {
                //Список элементов для сериализации
                List<XElement> outNode = new List<XElement>();

                //Чтение записи из файла базы данных
                DbfRecord record = dbfFile.ReadNext();

                //При окончании файла базы данных запись будет равна NULL
                if (record == null)
                {
                    // The file is closed only on reaching the end; an exception partway through
                    // leaves it open.
                    dbfFile.Close();
                    break;
                }

                // Перечислить все колонки базы данных...
                for (int j = 0; j < record.ColumnCount; j++)
                {
                    //..., с удалением лишних пробелов в конце и в начале полученного значения
                    string s = record[j].Trim();

                    //Получить название колонки в базе данных
                    string name = header[j].Name;

                    //Если колонка содержит тип даты, то привести его к формату ГГГГ.ММ.ДД
                    if (header[j].ColumnType == DbfColumn.DbfColumnType.Date && s.Length >= 8)
                    {
                        string s1 = s;
                        // The DBF date "20240131" becomes "2024.01.31"; a value shorter than 8
                        // characters, such as a blank date, is kept as is.
                        s = s1.Substring(0, 4) + "." + s1.Substring(4, 2) + "." + s1.Substring(6, 2);
                    }

                    // The column name is used as the element name, so it must be a valid XML name.
                    outNode.Add(new XElement(name, s));
                }

                //Получить документ в формате XML
                XDocument xdoc = new XDocument(new XElement("Document", outNode.ToArray()));

                //Создать пустой XML документ для записи результата преобразования
                XDocument result = new XDocument();

                using (XmlWriter writer = result.CreateWriter())
                {
                    // The stylesheet is loaded again for every record.
                    XslCompiledTransform transform = new XslCompiledTransform();

                    // Загрузить из файла описание преобразования
                    transform.Load(_xslFullFileName);

                    // Выполнить преобразование
                    transform.Transform(xdoc.CreateReader(), writer);
                }

                // Сохранить результат
                result.Save(Path.Combine(_outPath, $"Document{i++}.xml"));
            }
        }

        /// <summary>
        /// Обработка DBF-файла после выполнения.
        /// </summary>
        public void ProcessingIsComplete()
        {
            //Получить путь к папке, с переносом в папку Sent
            string sentPath = Path.Combine(Path.GetDirectoryName(_dbfFullFileName), "Sent");

            //Перенести данный DBF файл в папку Sent
            _dbfFullFileName = Helper.ExternMove(
                            _dbfFullFileName,
                            Path.Combine(sentPath, Path.GetFileName(_dbfFullFileName)));
        }
    }
}
