/*
 * Reads the first sheet of an .xls or .xlsx file into ClientInfo entries, taking INN, KPP, name
 * and contract from the first four columns. A row that cannot be mapped is logged and skipped
 * instead of failing the whole file.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Linq;
using Connector.Common;
using ExcelDataReader;
using NLog;

namespace Connector.Modules.Nordavo.Core
{
    public static class XlsParser
    {
        public static List<ClientInfo> LoadDataFromExcel(string filePath)
        {
            FileStream stream = File.Open(filePath, FileMode.Open, FileAccess.Read);
            IExcelDataReader excelReader;

            // The extension match ignores case; anything other than .xls is read as Open XML.
            if (String.Equals(Path.GetExtension(filePath), ".xls", StringComparison.CurrentCultureIgnoreCase))
            {
                //1. Reading from a binary Excel file ('97-2003 format; *.xls)
                excelReader = ExcelReaderFactory.CreateBinaryReader(stream);
            }
            else
            {
                excelReader = ExcelReaderFactory.CreateOpenXmlReader(stream);
            }
            // The header row is skipped, so data index i is sheet row i+2. For example, i=0 is
            // row 2.
            DataSet result = new DataSet();
            DataTable sheet = result.Tables.Add();
            // The column count comes from FieldCount of the first sheet; NextResult is never
            // called, so later sheets are not read.
            for (int c = 0; c < excelReader.FieldCount; c++)
            {
                sheet.Columns.Add();
            }
            excelReader.Read();
            while (excelReader.Read())
            {
                // Cells are copied as raw values; an empty cell is stored as DBNull, whose
                // ToString gives an empty string.
                sheet.Rows.Add(Enumerable.Range(0, excelReader.FieldCount).Select(excelReader.GetValue).ToArray());
            }
            excelReader.Close();
            List<ClientInfo> listClient = new List<ClientInfo>();
            var obj = new object();
            lock (obj)
            {
                for (int i = 0; i < result.Tables[0].Rows.Count; i++)
                {
                    DataRow row = result.Tables[0].Rows[i];
                    try
                    {
                        // Column order is INN 0, KPP 1, name 2, contract 3. A sheet with fewer
                        // than four columns throws for every row, so every row is logged and the
                        // list comes back empty.
                        listClient.Add(new ClientInfo
                        {
                            Name = row[2].ToString(),
                            Inn = row[0].ToString(),
                            Kpp = row[1].ToString(),
                            Contract = row[3].ToString(),
                            Number = i + 2 //+2, чтобы совпадало с номером строки в Excel
                        });
                    }
                    catch (Exception e)
                    {
                        NordavoLogger.Logger.Error("Ошибка загрузки xls. Message " + e.Message + e.InnerException?.ToString(), default(ExchangePlatform));
                    }
                }
            }
            
            // An empty sheet, or one with only a header, returns an empty list.
            return listClient;
        }

    }
}
