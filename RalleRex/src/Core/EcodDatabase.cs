/*
 * Keeps EDI partner relations, the files sent through them and a timestamped status history for
 * each file in a local SQLite database whose path comes from the license account. Every database
 * method opens the one shared connection, runs parameterised SQL, and closes it again through
 * CloseConnection, so the methods run one after another rather than nested. Exceptions are logged
 * instead of thrown, so callers get default values or whatever rows were read before the failure.
 * A sent file is moved into a subfolder of its relation's directory, and then gets a Files row
 * whose id is one above the current maximum. FilesStatus rows are added for it later, and the read
 * queries return the newest one.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml;
using System.Data;
using Connector.Common;
using System.Data.SQLite;
using RalleRex.Core;
using RalleRex.Properties;

namespace RalleRex.Core
{
    /// <summary>
    /// Implements the three interfaces over a single SQLite connection, which is created in the
    /// constructor and disposed through IDisposable.
    /// </summary>
    public class EcodDatabase : IEcodDatabase, IEcodDatabaseUI, IDisposable
    {
        /// <summary>
        /// Shared by every method and opened and closed around each operation. It is null after the
        /// parameterless constructor runs and after Dispose.
        /// </summary>
        SQLiteConnection _connection;

        #region .ctor

        /// <summary>
        /// Leaves _connection null, so a database method on this instance has no connection to
        /// open; the exception that follows is caught and logged inside that method's try block.
        /// </summary>
        public EcodDatabase()
        { }

        public EcodDatabase(ILicenseEDIAccount licenseEDIAccount)
        {
            // The existence check has to come before the connection is built, because opening
            // SQLite on a missing path creates an empty file and the new database could then no
            // longer be told apart.
            string dbFile = licenseEDIAccount.EcodDbName;
            bool newBase = !File.Exists(dbFile);
            
            // Uses WAL journaling with normal sync and stores GUIDs as text. Foreign key
            // enforcement is per connection in SQLite, so it is switched on here in the connection
            // string.
            _connection = new SQLiteConnection(
                "Data Source=" + dbFile 
                + ";Synchronous=Normal" 
                + ";Journal Mode=WAL"
                + ";BinaryGUID=False"
                + ";Version=3"
                + ";Foreign Keys=True;");

            // Only a database file that did not exist before gets the schema script. An existing
            // file is used as it is, without any schema check.
            if (newBase) CreateDataBase();
        }

        #endregion

        #region IEcodDataBase

        /// <summary>
        /// Returns the highest Files.Id, which AddNewSendedFile increments to get the next id. For
        /// example, with ids 1 to 7 present it returns 7. With no rows it returns 0. If the query
        /// throws, it logs the error and returns the initial 1.
        /// </summary>
        public int LastFileId
        {
            get
            {
                int result = 1;
                try
                {
                    _connection.Open();
                    using (SQLiteCommand command = new SQLiteCommand(_connection)
                    { CommandText = "SELECT Max(Id) FROM Files" })
                        using (SQLiteDataReader dataReader = command.ExecuteReader())
                        {
                            if (dataReader.Read())
                            {
                                string s = dataReader[0].ToString();
                                // MAX over an empty table yields NULL. That reads as DBNull, whose
                                // string form is empty, so it maps to 0 instead of reaching
                                // Int32.Parse.
                                result = string.IsNullOrEmpty(s) ? 0 : Int32.Parse(s);
                            }
                        }
                    CloseConnection();
                }
                catch (Exception ex)
                {
                    Logger.Write(ex.Message + " : " + ex.StackTrace);
                }
                return result;
            }
        }

        /// <summary>
        /// Does anything only when the connection is open. ReleaseMemory asks SQLite to free the
        /// connection's cache memory before closing. Failures are logged, not rethrown.
        /// </summary>
        public void CloseConnection()
        {
            try
            {
                if (_connection.State == ConnectionState.Open)
                {
                    _connection.ReleaseMemory();
                    _connection.Close();
                }
            }
            catch (Exception ex)
            {
                Logger.Write("Не удалось закрыть соединение с БД. ", ex);
            }
        }
        /// <summary>
        /// Inserts one Files row under an id that the caller chooses, normally LastFileId + 1. The
        /// directory and the bare file name are stored in separate columns, and
        /// GetDocMetaDataForRelation joins them back with a backslash.
        /// </summary>
        public void AddDocument(Int32 fileId, string trackingId, string relationId, string directory, string fileName)
        {
            try
            {
                _connection.Open();
                using (SQLiteCommand command = new SQLiteCommand(_connection)
                {                    
                    CommandText = @"INSERT INTO Files (
						Id
						,TrackingId
						,RelationId
						,FilePath
						,FileName)
					VALUES
						(@Id
						,@TrackingId
						,@RelationId
						,@FilePath
						,@FileName)"
                })
                {
                    // The Int32 id is bound as Int64, which is the integer width SQLite stores.
                    command.Parameters.Add(new SQLiteParameter("@Id", DbType.Int64) { Value = fileId });
                    command.Parameters.Add(new SQLiteParameter("@TrackingId", DbType.String) { Value = trackingId });
                    command.Parameters.Add(new SQLiteParameter("@RelationId", DbType.String) { Value = relationId });
                    command.Parameters.Add(new SQLiteParameter("@FilePath", DbType.String) { Value = directory });
                    command.Parameters.Add(new SQLiteParameter("@FileName", DbType.String) { Value = fileName });
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                Logger.Write(ex.Message + " : " + ex.StackTrace);
            }
            // Placed after the catch so the connection is closed whether the insert succeeded or
            // threw.
            CloseConnection();
        }
        /// <summary>
        /// Appends a status row for a file. INSERT OR REPLACE means a row that clashes with an
        /// existing unique key, as defined by the schema, overwrites that row instead of failing.
        /// </summary>
        public void AddDocumentStatus(Int32 fileId, DateTime statusTime, string status, string statusDescription)
        {
            try
            {
                _connection.Open();
                using (SQLiteCommand command = new SQLiteCommand(_connection)
                {
                    CommandText = @"INSERT OR REPLACE INTO FilesStatus
						(FileId
						,Time
						,Status
						,StatusDescription)
					VALUES
						(@FileId
						,@Time
						,@Status
						,@StatusDescription)"
                })
                {
                    command.Parameters.Add(new SQLiteParameter("@FileId", DbType.Int64) { Value = fileId });
                    command.Parameters.Add(new SQLiteParameter("@Time", DbType.DateTime) { Value = statusTime });
                    command.Parameters.Add(new SQLiteParameter("@Status", DbType.String) { Value = status });
                    command.Parameters.Add(new SQLiteParameter("@StatusDescription", DbType.String) { Value = statusDescription });
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                Logger.Write(ex.Message + " : " + ex.StackTrace);
            }
            CloseConnection();
        }
        /// <summary>
        /// Records a file that the server accepted. It needs a non-empty tracking-id node, computes
        /// the next file id, moves the file into the relation's "sent" folder and writes the Files
        /// row. It then adds a local "loaded" status and, when the node carries a server status, a
        /// second status. DateTime.Parse is not guarded here, so an unparsable status date
        /// propagates to the caller after the move and the first two inserts have already happened.
        /// </summary>
        public void AddNewSendedFile(XmlNode nodeFromServer, string processedFile, IRelation relation, ExchangePlatform logTarget)
        {
            XmlNode trackingIDnode = nodeFromServer.SelectSingleNode("tracking-id");
            // The null-conditional means that a missing node and empty text both return before any
            // file is moved or any row is written.
            if (string.IsNullOrEmpty(trackingIDnode?.InnerText)) return;

            // With rows 1 to 7 present this gives 8. With an empty table LastFileId returns 0, so
            // the first file gets id 1.
            Int32 fileId = LastFileId + 1;

            DirectoryInfo dirInfoDest = new DirectoryInfo(relation.Path);
            // CreateSubdirectory returns the existing folder when "sent" is already there, so
            // repeated calls are harmless.
            dirInfoDest.CreateSubdirectory("sent");

            FileInfo sourceFile = new FileInfo(processedFile);
            string destDir = Path.Combine(relation.Path, "sent");
            // Drops everything up to and including the first underscore in the name, so
            // "12_order.xml" becomes "order.xml". A name without an underscore gives IndexOf -1,
            // so Remove(0, 0) leaves it unchanged.
            string destFile = CommonHelper.GetFreeFileName(Path.Combine(destDir, sourceFile.Name.Remove(0, 1 + sourceFile.Name.IndexOf("_", StringComparison.Ordinal))));
            // The move happens before any database write, so a file whose insert later fails is
            // already in "sent" with no Files row.
            sourceFile.Move(destFile);
            Logger.Write("Перемещён файл из " + processedFile + " в " + destFile);
            if (trackingIDnode != null)
            {
                // The stored FileName is the name the file was moved under. The stored FilePath is
                // the "sent" folder.
                AddDocument(fileId, trackingIDnode.InnerText, relation.Id, destDir, Path.GetFileName(destFile));
            }
            // This local status is stamped with the machine's current local time, not with a time
            // from the server.
            AddDocumentStatus(fileId, DateTime.Now, "СФЕРА Коннектор: Загружен", string.Empty);
            XmlNode documentStatusDate = nodeFromServer.SelectSingleNode("document-status-date");
            // The server status is recorded only when the date, status and description nodes are
            // all present. The "Ecod: " prefix sets it apart from the local status above.
            if (documentStatusDate != null)
            {
                XmlNode documentStatus = nodeFromServer.SelectSingleNode("document-status");
                if (documentStatus != null)
                {
                    XmlNode documentStatusDescription = nodeFromServer.SelectSingleNode("document-status-description");
                    if (documentStatusDescription != null)
                    {
                        AddDocumentStatus(fileId, DateTime.Parse(documentStatusDate.InnerText), "Ecod: " + documentStatus.InnerText, documentStatusDescription.InnerText);
                    }
                }
            }
        }
        /// <summary>
        /// Lists every relation id as a string. If the query fails, the list is empty or holds the
        /// ids read before the failure.
        /// </summary>
        public List<string> GetRelationIDs()
        {
            List<string> result = new List<string>();
            try
            {
                _connection.Open();
                using (SQLiteCommand command = new SQLiteCommand(_connection) { CommandText = "SELECT Id FROM Relations" })
                    using (SQLiteDataReader dataReader = command.ExecuteReader())
                    {
                        while (dataReader.Read())
                        {
                            result.Add(dataReader[0].ToString());
                        }
                    }
            }
            catch (Exception ex)
            {
                Logger.Write(ex.Message + " : " + ex.StackTrace);
            }
            CloseConnection();
            return result;
        }
        /// <summary>
        /// Moves a processed file without touching the database. ServerResponse 1 selects the
        /// "Sent" folder and any other value selects "ErrorSent". The name is kept as it is, with
        /// no prefix stripped. The return value is the target folder, not the file path. For
        /// example, relation path "out" with response 1 returns "out\Sent".
        /// </summary>
        public string MoveProcessedFiles(DataOfProcessedFile dataOfProcessedFile, IRelation relation)
        {
            string processedType = dataOfProcessedFile.ServerResponse == 1 ? "Sent" : "ErrorSent";
            DirectoryInfo dirInfoDest = new DirectoryInfo(relation.Path);
            dirInfoDest.CreateSubdirectory(processedType);

            FileInfo sourceFile = new FileInfo(dataOfProcessedFile.FileFullName);
            string destFileName = Path.Combine(relation.Path, processedType);
            string fileName = CommonHelper.GetFreeFileName(Path.Combine(destFileName, sourceFile.Name));
            sourceFile.Move(fileName);

            return destFileName;
        }
        #region IRelation
        /// <summary>
        /// Upserts a complete relation row by Id. The partner name goes through FixQuote first, and
        /// the relation's Path is stored in the Directory column.
        /// </summary>
        public void AddRelation(IRelation r)
        {
            try
            {
                _connection.Open();
                using (SQLiteCommand command = new SQLiteCommand(_connection)
                {                    
                    CommandText = @"INSERT OR REPLACE INTO [Relations]
					([Id]
					,[PartnerIln]
					,[PartnerName]
					,[Direction]
					,[DocumentType]
					,[DocumentVersion]
					,[DocumentStandard]
					,[DocumentTest]
					,[Description]
					,[Test]
					,[Form]
					,[Encoding]
					,[Activity]
					,[Directory]
					,[WithDeclaration])
				VALUES
					(@Id
					,@PartnerIln
					,@PartnerName
					,@Direction
					,@DocumentType
					,@DocumentVersion
					,@DocumentStandard
					,@DocumentTest
					,@Description
					,@Test
					,@Form
					,@Encoding
					,@Activity
					,@Directory
					,@WithDeclaration)"
                })
                {
                    command.Parameters.Add(new SQLiteParameter("@Id", DbType.String) { Value = r.Id });
                    command.Parameters.Add(new SQLiteParameter("@PartnerIln", DbType.String) { Value = r.PartnerIln });
                    command.Parameters.Add(new SQLiteParameter("@PartnerName", DbType.String) { Value = FixQuote(r.PartnerName) });
                    command.Parameters.Add(new SQLiteParameter("@Direction", DbType.String) { Value = r.Direction });
                    command.Parameters.Add(new SQLiteParameter("@DocumentType", DbType.String) { Value = r.DocumentType });
                    command.Parameters.Add(new SQLiteParameter("@DocumentVersion", DbType.String) { Value = r.DocumentVersion });
                    command.Parameters.Add(new SQLiteParameter("@DocumentStandard", DbType.String) { Value = r.DocumentStandard });
                    command.Parameters.Add(new SQLiteParameter("@DocumentTest", DbType.String) { Value = r.DocumentTest });
                    command.Parameters.Add(new SQLiteParameter("@Description", DbType.String) { Value = r.Description });
                    command.Parameters.Add(new SQLiteParameter("@Test", DbType.String) { Value = r.Test });
                    command.Parameters.Add(new SQLiteParameter("@Form", DbType.String) { Value = r.Form });
                    command.Parameters.Add(new SQLiteParameter("@Encoding", DbType.String) { Value = r.Encoding });
                    command.Parameters.Add(new SQLiteParameter("@Activity", DbType.Boolean) { Value = r.Activity });
                    command.Parameters.Add(new SQLiteParameter("@Directory", DbType.String) { Value = r.Path });
                    command.Parameters.Add(new SQLiteParameter("@WithDeclaration", DbType.Boolean) { Value = r.WithDeclaration });
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                Logger.Write(ex.Message + " : " + ex.StackTrace);
            }
            CloseConnection();
        }
        /// <summary>
        /// Upserts a relation that arrives from the server. Because REPLACE writes a whole new row,
        /// Form falls back to its column default, and any earlier encoding or activity is
        /// overwritten.
        /// </summary>
        public void AddRelation(EcodRelation ecodRelation)
        {
            try
            {
                _connection.Open();
                using (SQLiteCommand command = new SQLiteCommand(_connection)
                {
                    CommandText = @"INSERT OR REPLACE INTO [Relations]
						([Id]
						,[PartnerIln]
						,[PartnerName]
						,[Direction]
						,[DocumentType]
						,[DocumentVersion]
						,[DocumentStandard]
						,[DocumentTest]
						,[Description]
						,[Test]
						,[Encoding]
						,[Activity]
						,[Directory]
						,[WithDeclaration])
					VALUES
						(@Id
						,@PartnerIln
						,@PartnerName
						,@Direction
						,@DocumentType
						,@DocumentVersion
						,@DocumentStandard
						,@DocumentTest
						,@Description
						,@Test
						,@Encoding
						,@Activity
						,@Directory
						,@WithDeclaration)"
                })
                {
                    command.Parameters.Add(new SQLiteParameter("@Id", DbType.String) { Value = ecodRelation.Id });
                    command.Parameters.Add(new SQLiteParameter("@PartnerIln", DbType.String) { Value = ecodRelation.PartnerIln });
                    command.Parameters.Add(new SQLiteParameter("@PartnerName", DbType.String) { Value = ecodRelation.PartnerName });
                    command.Parameters.Add(new SQLiteParameter("@Direction", DbType.String) { Value = ecodRelation.Direction });
                    command.Parameters.Add(new SQLiteParameter("@DocumentType", DbType.String) { Value = ecodRelation.DocumentType });
                    command.Parameters.Add(new SQLiteParameter("@DocumentVersion", DbType.String) { Value = ecodRelation.DocumentVersion });
                    command.Parameters.Add(new SQLiteParameter("@DocumentStandard", DbType.String) { Value = ecodRelation.DocumentStandard });
                    command.Parameters.Add(new SQLiteParameter("@DocumentTest", DbType.String) { Value = ecodRelation.DocumentTest });
                    command.Parameters.Add(new SQLiteParameter("@Description", DbType.String) { Value = ecodRelation.Description });
                    command.Parameters.Add(new SQLiteParameter("@Test", DbType.String) { Value = ecodRelation.Test });
                    // Server relations always start with UTF-8 encoding and inactive. Local
                    // settings are applied later, for example through RefreshRelationSetting or
                    // SetRelationActivity.
                    command.Parameters.Add(new SQLiteParameter("@Encoding", DbType.String) { Value = "UTF-8" });
                    command.Parameters.Add(new SQLiteParameter("@Activity", DbType.Boolean) { Value = false });
                    command.Parameters.Add(new SQLiteParameter("@Directory", DbType.String) { Value = ecodRelation.Path });
                    command.Parameters.Add(new SQLiteParameter("@WithDeclaration", DbType.Boolean) { Value = ecodRelation.WithDeclaration });
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                Logger.Write(ex.Message + " : " + ex.StackTrace);
            }
            CloseConnection();
        }
        /// <summary>
        /// Removes a relation together with its files and their statuses. Children are deleted
        /// before parents, so that with Foreign Keys=True no FilesStatus row still points at a
        /// deleted file and no file still points at a deleted relation. The three deletes run
        /// without a transaction, so if a later one throws, the earlier ones stay applied.
        /// </summary>
        public void DelRelation(string relationId)
        {
            try
            {
                _connection.Open();
                using (SQLiteCommand command = new SQLiteCommand(_connection)
                {
                    CommandText = "DELETE FROM FilesStatus WHERE FileId IN (SELECT Id FROM Files WHERE RelationId = @Id)"

                })
                {
                    command.Parameters.Add(new SQLiteParameter("@Id", DbType.String) { Value = relationId });
                    command.ExecuteNonQuery();

                    command.CommandText = "DELETE FROM Files WHERE RelationId = @Id";
                    command.Parameters.Add(new SQLiteParameter("@Id", DbType.String) { Value = relationId });
                    command.ExecuteNonQuery();

                    command.CommandText = "DELETE FROM Relations WHERE Id = @Id";
                    command.Parameters.Add(new SQLiteParameter("@Id", DbType.String) { Value = relationId });
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                Logger.Write("Ошибка при удалении записи c Id " + relationId + ". Текст ошибки: " + ex.Message + " : " + ex.StackTrace);
            }
            CloseConnection();
        }
        /// <summary>
        /// Builds one summary per file of the relation that has at least one status. Files with no
        /// status rows are dropped by the inner join. With a bare MAX() aggregate, SQLite takes
        /// Status and StatusDescription from the row that holds the newest Time, so each summary
        /// shows the latest status.
        /// </summary>
        public List<DocumentMetaData> GetDocMetaDataForRelation(string relationId)
        {
            List<DocumentMetaData> result = new List<DocumentMetaData>();
            try
            {
                _connection.Open();
                using (SQLiteCommand command = new SQLiteCommand(_connection)
                {
                    CommandText = @"SELECT 
						stat.FileId, 
						Max(stat.Time) AS MaxTime,
						stat.Status, 
						stat.StatusDescription, 
						f.TrackingId, 
						f.FilePath, 
						f.FileName 
					FROM Files as f
					INNER JOIN FilesStatus as stat ON stat.FileId = f.Id
					GROUP BY 
						stat.FileId, 
						f.TrackingId, 
						f.Id, 
						f.RelationId, 
						f.FilePath, 
						f.FileName 
					HAVING stat.FileId = f.Id AND f.RelationId = @RelationId"
                })
                {
                    command.Parameters.Add(new SQLiteParameter("@RelationId", DbType.String) { Value = relationId });
                    command.ExecuteNonQuery();

                    using (SQLiteDataReader dataReader = command.ExecuteReader())
                    {
                        while (dataReader != null && dataReader.Read())
                        {
                            // Date is the newest time as text. Status joins status and description
                            // with a space. FilePath joins folder and name, for example "out\sent"
                            // and "order.xml" give "out\sent\order.xml".
                            DocumentMetaData item = new DocumentMetaData()
                            {
                                LocalID = dataReader[0].ToString(),
                                Date = dataReader[1].ToString(),
                                Status = string.Format("{0} {1}", dataReader[2], dataReader[3].ToString()),
                                TrackerID = dataReader[4].ToString(),
                                FilePath = string.Format("{0}\\{1}", dataReader[5], dataReader[6])
                            };
                            result.Add(item);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Write(ex.Message + " : " + ex.StackTrace);
            }
            CloseConnection();
            return result;
        }
        /// <summary>
        /// Filters relations by direction and activity. The value "ALL" drops the direction filter.
        /// An activity of true restricts the result to active relations, while false applies no
        /// activity filter at all, so both active and inactive rows come back. For example, ("ALL",
        /// false) returns every relation.
        /// </summary>
        public List<IRelation> GetRelationsThisAttribute(string direction, bool activity)
        {
            List<IRelation> result = new List<IRelation>();
            try
            {
                _connection.Open();
                using (SQLiteCommand cmd = new SQLiteCommand(_connection))
                {
                    string qry = "SELECT * FROM Relations";
                    if (direction == "ALL")
                    {
                        if (activity)
                        {
                            qry += " WHERE Activity = @Activity";
                        }
                        cmd.Parameters.Add(new SQLiteParameter("@Activity", DbType.Boolean) { Value = activity });
                    }
                    else
                    {
                        qry += " WHERE Direction = @Direction";
                        if (activity)
                        {
                            qry += " AND Activity = @Activity";
                        }
                        cmd.Parameters.Add(new SQLiteParameter("@Direction", DbType.String) { Value = direction });
                        cmd.Parameters.Add(new SQLiteParameter("@Activity", DbType.Boolean) { Value = activity });
                    }
                    cmd.CommandText = qry;
                    using (SQLiteDataReader dataReader = cmd.ExecuteReader())
                    {
                        while (dataReader.Read())
                        {
                            // Each row is turned into a Relation from the reader's current
                            // position.
                            result.Add(new Relation(dataReader));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Write(ex.Message + " : " + ex.StackTrace);
            }
            CloseConnection();
            return result;
        }
        /// <summary>
        /// Returns every relation without filtering, using the same row-to-Relation mapping as
        /// GetRelationsThisAttribute.
        /// </summary>
        public List<IRelation> GetRelations()
        {
            List<IRelation> result = new List<IRelation>();
            try
            {
                _connection.Open();
                using (SQLiteCommand command = new SQLiteCommand(_connection)
                { CommandText = "SELECT * FROM Relations" })
                    using (SQLiteDataReader dataReader = command.ExecuteReader())
                    {
                        while (dataReader != null && dataReader.Read())
                        {
                            result.Add(new Relation(dataReader));
                        }
                    }
            }
            catch (Exception ex)
            {
                Logger.Write(ex.Message + " : " + ex.StackTrace);
            }
            CloseConnection();
            return result;
        } 
        /// <summary>
        /// Updates only the locally set columns: encoding, activity, directory and declaration
        /// flag. The catalog argument is written to Directory. An unknown id updates nothing,
        /// without any error.
        /// </summary>
        public void RefreshRelationSetting(string relId, string encoding, string catalog, bool activity, bool withDeclaration)
        {
            try
            {
                _connection.Open();
                using (SQLiteCommand command = new SQLiteCommand(_connection)
                {                                        
                    CommandText = @"UPDATE Relations
					SET	Encoding = @Encoding, 
						Activity = @Activity, 
						Directory = @Directory, 
						WithDeclaration = @WithDeclaration
				WHERE Id = @Id"
                })
                {
                    command.Parameters.Add(new SQLiteParameter("@Encoding", DbType.String) { Value = encoding });
                    command.Parameters.Add(new SQLiteParameter("@Directory", DbType.String) { Value = catalog });
                    command.Parameters.Add(new SQLiteParameter("@Activity", DbType.Boolean) { Value = activity });
                    command.Parameters.Add(new SQLiteParameter("@WithDeclaration", DbType.Boolean) { Value = withDeclaration });
                    command.Parameters.Add(new SQLiteParameter("@Id", DbType.String) { Value = relId });
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                Logger.Write(ex.Message + " : " + ex.StackTrace);
            }
            CloseConnection();
        }
        /// <summary>
        /// Adds a server status for a file that is already tracked. It looks up the file by
        /// tracking id and reads its newest stored status time. It adds a row only when the
        /// server's date differs from that time and the status and description nodes are both
        /// present.
        /// </summary>
        public void RefreshSendedFileStatus(XmlNode nodeFromServer, IRelation relation)
        {
            XmlNode trackingIDnode = nodeFromServer.SelectSingleNode("tracking-id");
            if (trackingIDnode != null)
            {
                string trackingId = trackingIDnode.InnerText;
                int fileId;
                DateTime lastDate = LastFileStatus(trackingId, out fileId);
                // fileId stays 0 when no file with this tracking id has any status row, so unknown
                // documents are ignored here.
                if (fileId != 0)
                {
                    XmlNode documentStatusDateNode = nodeFromServer.SelectSingleNode("document-status-date");
                    if (documentStatusDateNode != null)
                    {
                        DateTime date = DateTime.Parse(documentStatusDateNode.InnerText);
                        // Any differing date adds a row, whether earlier or later. For example,
                        // with a stored time T1, a server date of T1 adds nothing and a date T2
                        // adds a new status.
                        if (lastDate != date)
                        {
                            XmlNode documentStatusNode = nodeFromServer.SelectSingleNode("document-status");
                            if (documentStatusNode != null)
                            {
                                XmlNode documentStatusDescriptionNode = nodeFromServer.SelectSingleNode("document-status-description");
                                if (documentStatusDescriptionNode != null)
                                {
                                    AddDocumentStatus(fileId, date, "Ecod: " + documentStatusNode.InnerText, documentStatusDescriptionNode.InnerText);
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Switches only the Activity flag of one relation. An unknown id is a silent no-op.
        /// </summary>
        public void SetRelationActivity(string relationId, bool activity)
        {
            try
            {
                _connection.Open();
                using (SQLiteCommand command = new SQLiteCommand(_connection)
                {
                    CommandText = "UPDATE Relations SET Activity = @Activity WHERE Id = @Id"
                })
                {
                    command.Parameters.Add(new SQLiteParameter("@Activity", DbType.Boolean) { Value = activity });
                    command.Parameters.Add(new SQLiteParameter("@Id", DbType.String) { Value = relationId });
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                Logger.Write(ex.Message + " : " + ex.StackTrace);
            }
            CloseConnection();
        }
        /// <summary>
        /// Updates the descriptive columns that come from the relation definition and leaves
        /// Encoding, Activity, Directory, WithDeclaration and Form untouched. Unlike AddRelation,
        /// the partner name is stored without FixQuote.
        /// </summary>
        public void UpdateRelation(IRelation relation)
        {
            try
            {
                _connection.Open();
                using (SQLiteCommand command = new SQLiteCommand(_connection)
                {                    
                    CommandText = @"UPDATE Relations
				SET Description = @Description,
					Direction = @Direction,
					DocumentStandard = @DocumentStandard,
					DocumentTest = @DocumentTest, 
					DocumentType = @DocumentType, 
					DocumentVersion = @DocumentVersion, 
					PartnerName = @PartnerName,
					PartnerIln = @PartnerIln,
					Test = @Test
			 WHERE Id = @Id"
                })
                {
                    command.Parameters.Add(new SQLiteParameter("@Description", DbType.String) { Value = relation.Description });
                    command.Parameters.Add(new SQLiteParameter("@Direction", DbType.String) { Value = relation.Direction });
                    command.Parameters.Add(new SQLiteParameter("@DocumentStandard", DbType.String) { Value = relation.DocumentStandard });
                    command.Parameters.Add(new SQLiteParameter("@DocumentTest", DbType.String) { Value = relation.DocumentTest });
                    command.Parameters.Add(new SQLiteParameter("@DocumentType", DbType.String) { Value = relation.DocumentType });
                    command.Parameters.Add(new SQLiteParameter("@DocumentVersion", DbType.String) { Value = relation.DocumentVersion });
                    command.Parameters.Add(new SQLiteParameter("@PartnerName", DbType.String) { Value = relation.PartnerName });
                    command.Parameters.Add(new SQLiteParameter("@PartnerIln", DbType.String) { Value = relation.PartnerIln });
                    command.Parameters.Add(new SQLiteParameter("@Test", DbType.String) { Value = relation.Test });
                    command.Parameters.Add(new SQLiteParameter("@Id", DbType.String) { Value = relation.Id });
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                Logger.Write(ex.Message + " : " + ex.StackTrace);
            }
            CloseConnection();
        }
        /// <summary>
        /// Replaces the whole row through the INSERT OR REPLACE in AddRelation(IRelation), so every
        /// column, including the local settings, is taken from the argument.
        /// </summary>
        public void UpdateRelationFromDeleteInsert(IRelation relation)
        {
            AddRelation(relation);
        }
        /// <summary>
        /// Counts Files rows that carry the tracking id. A failed query also yields false, so a
        /// lookup error looks the same as a missing document.
        /// </summary>
        public bool DocumentExist(string trackingId)
        {
            bool result = false;
            try
            {
                _connection.Open();
                using (SQLiteCommand command = new SQLiteCommand(_connection)
                {                    
                    CommandText = @" select count(TrackingId) as 'count' from  Files where TrackingId = @TrackingId"
                })
                {
                    command.Parameters.Add(new SQLiteParameter("@TrackingId", DbType.String) { Value = trackingId });
                    if (Convert.ToInt32(command.ExecuteScalar()) > 0)
                    {
                        result = true;
                    }
                }

            }
            catch (Exception ex)
            {
                result = false;
                Logger.Write(ex.Message + " : " + ex.StackTrace);
            }
            CloseConnection();
            return result;
        }
        /// <summary>
        /// Changes only the Directory column of one relation. An unknown id updates nothing.
        /// </summary>
        public void SetRelationPath(string relationId, string path)
        {
            try
            {
                _connection.Open();
                using (SQLiteCommand command = new SQLiteCommand(_connection)
                {
                    CommandText = "UPDATE Relations SET Directory = @Directory WHERE Id = @Id"
                })
                {
                    command.Parameters.Add(new SQLiteParameter("@Directory", DbType.String) { Value = path });
                    command.Parameters.Add(new SQLiteParameter("@Id", DbType.String) { Value = relationId });
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                Logger.Write(ex.Message + " : " + ex.StackTrace);
            }
            CloseConnection();
        }
        /// <summary>
        /// Returns the newest status time and the id of a file with the given tracking id. HAVING
        /// filters the groups after grouping by file. If nothing matches, fileId stays 0 and the
        /// result is default(DateTime). When several files share a tracking id, only the first row
        /// read is used.
        /// </summary>
        private DateTime LastFileStatus(string trackerId, out int fileId)
        {
            DateTime result = new DateTime();
            fileId = 0;

            try
            {
                _connection.Open();
                using (SQLiteCommand command = new SQLiteCommand(_connection)
                {
                    CommandText = @"SELECT MAX(stat.Time) as MaxTime, f.Id
						FROM Files as f
						INNER JOIN FilesStatus as stat 
						    ON stat.FileId = f.Id
						GROUP BY f.Id
						HAVING f.TrackingId = @TrackingId"
                })
                {
                    command.Parameters.Add(new SQLiteParameter("@TrackingId", DbType.String) { Value = trackerId });
                    using (SQLiteDataReader queryResultReader = command.ExecuteReader())
                        if (queryResultReader.Read())
                        {
                            // fileId is set before the time is parsed. If DateTime.Parse then
                            // throws, the caller receives a non-zero fileId together with the
                            // default time.
                            fileId = Int32.Parse(queryResultReader[1].ToString());
                            // The time comes back through its string form, so it has to be text
                            // that the current culture can parse. A failure here is caught and
                            // logged below.
                            result = DateTime.Parse(queryResultReader[0].ToString());
                        }
                }
            }
            catch (Exception ex)
            {
                Logger.Write(ex.Message + " : " + ex.StackTrace);
            }
            CloseConnection();
            return result;
        }
        #endregion
        #endregion

        #region Private methods
        /// <summary>
        /// Runs the whole schema script from the resource as one command. Once any statement fails
        /// the error is only logged, so a partly built schema can remain.
        /// </summary>
        private void CreateDataBase()
        {
            try
            {
                _connection.Open();
                using (SQLiteCommand command = new SQLiteCommand(_connection))
                {
                    command.CommandText = Resource.EcodSchema;
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                Logger.Write(ex.Message + " : " + ex.StackTrace);
            }
            CloseConnection();
        }

        /// <summary>
        /// Swaps straight double quotes for guillemets, alternating opening and closing. For
        /// example, a "b" c becomes a «b» c. With an odd count, the last quote becomes «. A null
        /// name throws here and is caught by AddRelation's try block.
        /// </summary>
        private string FixQuote(string s)
        {
            string result = s;
            int index;
            do
            {
                index = result.IndexOf('\"');
                if (index == -1)
                    return result;
                result = result.Remove(index, 1).Insert(index, "«");
                index = result.IndexOf('\"');
                if (index == -1)
                    return result;
                result = result.Remove(index, 1).Insert(index, "»");
            } while (result.Contains('\"'.ToString()));
            return result;

        }
        #endregion

        #region IDisposable
        /// <summary>
        /// Guards Cleanup, so disposing twice does not touch the connection again.
        /// </summary>
        private bool disposed = false;
        /// <summary>
        /// Public dispose path. Suppressing finalization is harmless because the class declares no
        /// finalizer.
        /// </summary>
        public void Dispose()
        {
            Cleanup(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Closes the connection, then disposes it and sets the field to null. Any later database
        /// call on this instance therefore fails inside its try block and is logged.
        /// </summary>
        private void Cleanup(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    CloseConnection();
                    _connection.Dispose();
                    _connection = null;
                }
            }
            disposed = true;
        }
        #endregion
    }
}
