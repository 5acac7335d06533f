namespace ExpressPlatform.Core
{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Data.SQLite;
	using System.IO;
	using System.Xml;

	using Connector.Common;

	/// <summary>
	/// Implements both database interfaces over one SQLite connection, created in the constructor
	/// and released by Cleanup through Dispose.
	/// </summary>
	public class EcodDatabase : IEcodDatabase, IEcodDatabaseUI, IDisposable
	{
		/// <summary>
		/// Created once per instance and reopened for each operation rather than kept open; Cleanup
		/// sets it to null, so a call after Dispose fails at Open and is handled by that method's
		/// catch.
		/// </summary>
		private SQLiteConnection _connection;
		/// <summary>
		/// Set by Cleanup on its first run, so a second Dispose or a later finalizer run does no
		/// further work.
		/// </summary>
		private bool disposed;

		public EcodDatabase(ILicenseEDIAccount licenseEDIAccount)
		{
			string connectionString = licenseEDIAccount.EcodDbName;
			bool createDb = false;
			// The check has to come before the connection is opened, because opening a SQLite
			// connection to a missing path creates an empty file; checking afterwards would find
			// the file and skip schema creation.
			if (!File.Exists(connectionString))
			{
				createDb = true;
			}
			// Uses WAL journaling with normal sync, stores GUIDs as text rather than blobs, and
			// turns on enforcement of any foreign keys the schema declares.
			_connection = new SQLiteConnection("Data Source=" + connectionString + ";Synchronous=Normal;Journal Mode=WAL;" +
				"BinaryGUID=False;Version=3;Foreign Keys=True;");
			if (createDb)
			{
				CreateDataBase();
			}
			// The version is read even for a database just built from the schema, so a new file
			// also goes through UpdateDb; which migrations then run depends on the user_version
			// the schema script sets.
			long currentVersion = GetUserVersionDb();
			UpdateDb(currentVersion);
		}

		/// <summary>
		/// Passes false, so Cleanup only marks the instance disposed and leaves the connection
		/// object alone during finalization.
		/// </summary>
		~EcodDatabase()
		{
			Cleanup(false);
		}

		/// <summary>
		/// Next-id source for new Files rows. An empty table makes Max return NULL, which reads as
		/// an empty string and yields 0, so the first file gets id 1. With ids 1 to 7 stored it
		/// returns 7, and the caller writes id 8.
		/// </summary>
		public int LastFileId
		{
			get
			{
				// This 1 survives only when the query throws; any successful read overwrites it,
				// so after an error callers compute id 2.
				int num = 1;
				try
				{
					_connection.Open();

					using (var command = new SQLiteCommand(_connection))
					{
						command.CommandText = "SELECT Max(Id) FROM Files";
						using (SQLiteDataReader dataReader = command.ExecuteReader())
						{
							if (dataReader.Read())
							{
								var n = dataReader[0].ToString();
								num = string.IsNullOrEmpty(n) ? 0 : int.Parse(n);
							}
						}
					}

					CloseConnection();
				}
				catch (Exception ex)
				{
					Logger.Write(ex.Message + " : " + ex.StackTrace);
				}
				return num;
			}
		}

		/// <summary>
		/// Does nothing when the connection is not open, so every method can call it
		/// unconditionally after its try block. ReleaseMemory asks SQLite to free the memory it
		/// caches for this connection before closing.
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
				Logger.Error("Не удалось закрыть соединение с БД. ", ex, true);
			}
		}

		/// <summary>
		/// The id is supplied by the caller rather than generated by the database; AddNewSendedFile
		/// and AddDocumentAndDocumentStatus pass LastFileId + 1. Directory and file name are stored
		/// separately, and GetDocMetaDataForRelation joins them again with a backslash. An insert
		/// error is only logged, so the caller cannot tell whether the row exists.
		/// </summary>
		public void AddDocument(int fileId, string trackingId, string relationId, string directory, string fileName)
		{
			try
			{
				_connection.Open();

				using (var command = new SQLiteCommand(_connection))
				{
					command.CommandText =
							@"INSERT INTO Files (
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
						,@FileName)";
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
			// Placed after the catch so the connection is closed both after success and after a
			// logged failure.
			CloseConnection();
		}

		/// <summary>
		/// INSERT OR REPLACE means that a row colliding with a uniqueness constraint of FilesStatus
		/// is deleted and this one inserted in its place instead of the statement failing. One file
		/// can collect several status rows, as AddNewSendedFile writes up to two.
		/// </summary>
		public void AddDocumentStatus(int fileId, DateTime statusTime, string status, string statusDescription)
		{
			try
			{
				_connection.Open();

				using (var command = new SQLiteCommand(_connection))
				{
					command.CommandText =
							@"INSERT OR REPLACE INTO FilesStatus
						(FileId
						,Time
						,Status
						,StatusDescription)
					VALUES
						(@FileId
						,@Time
						,@Status
						,@StatusDescription)";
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
		/// Rewrites Status and StatusDescription on every status row of the file and leaves Time as
		/// it was; a file with no status rows is left unchanged without an error.
		/// </summary>
		public void UpdateDocumentStatus(int fileId, string status, string statusDescription)
		{
			try
			{
				_connection.Open();

				using (var command = new SQLiteCommand(_connection))
				{
					command.CommandText =
							@"UPDATE FilesStatus 
						SET
						Status = @Status ,
						StatusDescription = @StatusDescription 
						WHERE FileId = @FileId";
					command.Parameters.Add(new SQLiteParameter("@FileId", DbType.Int64) { Value = fileId });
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
		/// Archives an uploaded file and records it. The file is moved into the relation's "sent"
		/// folder under its name minus everything up to and including the first underscore. The
		/// database rows are written after the move, so the file has already moved when a later
		/// step fails.
		/// </summary>
		public void AddNewSendedFile(XmlNode nodeFromServer, string processedFile, IRelation relation, ExchangePlatform logTarget)
		{
			// The id is computed once up front and shared by the Files row and every status row
			// written below.
			int num = LastFileId + 1;
			var directoryInfo = new DirectoryInfo(relation.Path);
			// Returns the existing folder when "sent" is already there, so repeated uploads need
			// no separate existence check.
			directoryInfo.CreateSubdirectory("sent");
			var f = new FileInfo(processedFile);
			// Example: "123_order.xml" becomes "order.xml". With no underscore IndexOf gives -1,
			// Remove(0, 0) removes nothing, and the whole name is kept.
			string text = f.Name.Remove(0, 1 + f.Name.IndexOf("_", StringComparison.Ordinal));
			string text2 = Path.Combine(relation.Path, "sent");
			// When the target name is taken, CommonHelper.GetFreeFileName supplies the name
			// actually used, and the Files row records that final name.
			string text3 =
					CommonHelper.GetFreeFileName(Path.Combine(text2, text));
			f.Move(text3);
			Logger.Write("Перемещён файл из " + processedFile + " в " + text3);
			XmlNode xmlNode = nodeFromServer.SelectSingleNode("tracking-id");
			if (xmlNode != null)
			{
				// The Files row is written only when tracking-id is present. It records the sent
				// folder and the name the file was moved under. The status rows below are written
				// either way.
				AddDocument(num, xmlNode.InnerText, relation.Id, text2, Path.GetFileName(text3));
			}
			// This locally timed status row is written whether or not a tracking id came back, so
			// a status can exist under an id that has no Files row.
			AddDocumentStatus(num, DateTime.Now, "СФЕРА Коннектор: Загружен", string.Empty);
			// The server's own status is recorded only when the date, status and description nodes
			// are all present, with the status prefixed by "Ecod: ".
			XmlNode xmlNode2 = nodeFromServer.SelectSingleNode("document-status-date");
			if (xmlNode2 != null)
			{
				XmlNode xmlNode3 = nodeFromServer.SelectSingleNode("document-status");
				if (xmlNode3 != null)
				{
					XmlNode xmlNode4 = nodeFromServer.SelectSingleNode("document-status-description");
					if (xmlNode4 != null)
					{
						// DateTime.Parse uses the current culture and throws on text it cannot
						// read. Nothing here catches it, so the exception reaches the caller after
						// the file has been moved and the first status row written.
						DateTime statusTime = DateTime.Parse(xmlNode2.InnerText);
						AddDocumentStatus(num, statusTime, "Ecod: " + xmlNode3.InnerText, xmlNode4.InnerText);
					}
				}
			}
		}

		/// <summary>
		/// Returns every relation id as a string; after a read error it returns whatever rows were
		/// collected before the failure, possibly none.
		/// </summary>
		public List<string> GetRelationIDs()
		{
			var list = new List<string>();
			try
			{
				_connection.Open();

				using (var command = new SQLiteCommand(_connection))
				{
					command.CommandText = "SELECT Id FROM Relations";
					using (SQLiteDataReader dataReader = command.ExecuteReader())
					{
						while (dataReader.Read())
						{
							list.Add(dataReader[0].ToString());
						}
					}
				}
			}
			catch (Exception ex)
			{
				Logger.Write(ex.Message + " : " + ex.StackTrace);
			}
			CloseConnection();
			return list;
		}

		/// <summary>
		/// Records a file that is already on disk, without moving it, by splitting its full path
		/// into folder and name. The Files row is written whatever trackingid holds.
		/// </summary>
		public void AddDocumentAndDocumentStatus(ExpressEDI.ListPBResponseCntDocumentstatusitem nodeFromServer, string fullFileName, string relationId)
		{
			int num = LastFileId + 1;
			AddDocument(num, nodeFromServer.trackingid, relationId, Path.GetDirectoryName(fullFileName), Path.GetFileName(fullFileName));
			var submissiondate = default(DateTime);
			// TryParse leaves the default value when the text is null, empty or unreadable, and
			// the check below treats that default as "no server date".
			DateTime.TryParse(nodeFromServer.submissiondate, out submissiondate);
			// With a usable submission date the server's status and description are stored under
			// that time. Otherwise the fixed local upload status is stored with the current time
			// and an empty description.
			if (!submissiondate.Equals(default(DateTime)))
			{
				AddDocumentStatus(num, submissiondate, $"Ecod: {nodeFromServer.documentstatus}", nodeFromServer.documentstatusdescription);
			}
			else
			{
				AddDocumentStatus(num, DateTime.Now, "СФЕРА Коннектор: Загружен", string.Empty);
			}
		}

		/// <summary>
		/// Upsert of a full relation row. When the Id collides, SQLite deletes the old row and
		/// inserts this one, so every column, including Activity, Encoding and Directory, takes the
		/// value from r. UpdateRelationFromDeleteInsert relies on this.
		/// </summary>
		public void AddRelation(IRelation r)
		{
			try
			{
				_connection.Open();

				using (var command = new SQLiteCommand(_connection))
				{
					command.CommandText =
							@"INSERT OR REPLACE INTO [Relations]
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
					,@WithDeclaration)";
					command.Parameters.Add(new SQLiteParameter("@Id", DbType.String) { Value = r.Id });
					command.Parameters.Add(new SQLiteParameter("@PartnerIln", DbType.String) { Value = r.PartnerIln });
					// Of the three methods that write PartnerName, only this one passes it through
					// FixQuote. A null name makes FixQuote throw; the catch below logs that and
					// nothing is saved.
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
		/// FileId 0 from LastFileStatus means no file carries this tracking id, or the lookup
		/// failed, and nothing is changed. Otherwise the status is rewritten only when the server's
		/// description differs from the stored one.
		/// </summary>
		public void RefreshSendedFileStatus(ExpressEDI.ListPBResponseCntDocumentstatusitem nodeFromServer, IRelation relation)
		{
			string lastStatusDescription;
			int fileId;
			lastStatusDescription = LastFileStatus(nodeFromServer.trackingid, out fileId);
			if (fileId != 0 && nodeFromServer.documentstatusdescription != lastStatusDescription)
			{
				UpdateDocumentStatus(fileId, $"Ecod: {nodeFromServer.documentstatus}", nodeFromServer.documentstatusdescription);
			}
		}

		/// <summary>
		/// Same upsert as the IRelation overload, with fixed values: Encoding is always "UTF-8" and
		/// Activity is always false, so re-adding a relation this way deactivates it. Form is not
		/// in the column list, so after a replace it gets the column default and not its previous
		/// value.
		/// </summary>
		public void AddRelation(EcodRelation ecodRelation)
		{
			try
			{
				_connection.Open();

				using (var command = new SQLiteCommand(_connection))
				{
					command.CommandText =
							@"INSERT OR REPLACE INTO [Relations]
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
						,@WithDeclaration)";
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
		/// Deletes in child-to-parent order, first the status rows of the relation's files, then
		/// the files, then the relation itself, so no statement removes a row that other rows still
		/// point to. Any error is logged with the relation id.
		/// </summary>
		public void DelRelation(string relationId)
		{
			try
			{
				_connection.Open();

				using (var command = new SQLiteCommand(_connection))
				{
					command.CommandText =
							"DELETE FROM FilesStatus WHERE FileId IN (SELECT Id FROM Files WHERE RelationId = @Id)";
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
		/// Returns one entry per file of the relation that has at least one status row; the inner
		/// join drops files that have none. With a single max() aggregate, SQLite takes the bare
		/// columns Status and StatusDescription from the row that holds the latest Time, so each
		/// entry shows the newest status.
		/// </summary>
		public List<DocumentMetaData> GetDocMetaDataForRelation(string relationId)
		{
			var list = new List<DocumentMetaData>();
			try
			{
				_connection.Open();

				using (var command = new SQLiteCommand(_connection))
				{
					command.CommandText =
							@"SELECT 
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
					HAVING stat.FileId = f.Id AND f.RelationId = @RelationId";
					command.Parameters.Add(new SQLiteParameter("@RelationId", DbType.String) { Value = relationId });

					command.ExecuteNonQuery();

					using (SQLiteDataReader dataReader = command.ExecuteReader())
					{
						// Date is the latest status time as stored text. Status joins status and
						// description with a space, so an empty description leaves a trailing
						// space, as in "Ecod: X ". FilePath joins folder and name with a
						// backslash.
						while (dataReader != null && dataReader.Read())
						{
							var item = new DocumentMetaData
							{
								LocalID = dataReader[0].ToString(),
								Date = dataReader[1].ToString(),
								Status = $"{dataReader[2]} {dataReader[3]}",
								TrackerID = dataReader[4].ToString(),
								FilePath = $"{dataReader[5]}\\{dataReader[6]}"
							};
							list.Add(item);
						}
					}
				}
			}
			catch (Exception ex)
			{
				Logger.Write(ex.Message + " : " + ex.StackTrace);
			}
			CloseConnection();
			return list;
		}

		public List<IRelation> GetRelationsThisAttribute(string direction, bool activity)
		{
			var list = new List<IRelation>();
			try
			{
				_connection.Open();

				using (var command = new SQLiteCommand(_connection))
				{
					string text = "SELECT * FROM Relations";
					if (direction == "ALL")
					{
						if (activity)
						{
							text += " WHERE Activity = @Activity";
						}
						command.Parameters.Add(new SQLiteParameter("@Activity", DbType.Boolean) { Value = activity });
					}
					else
					{
						text += " WHERE Direction = @Direction";
						if (activity)
						{
							text += " AND Activity = @Activity";
						}
						command.Parameters.Add(new SQLiteParameter("@Direction", DbType.String) { Value = direction });
						command.Parameters.Add(new SQLiteParameter("@Activity", DbType.Boolean) { Value = activity });
					}

					command.CommandText = text;
					using (SQLiteDataReader dataReader = command.ExecuteReader())
					{
						while (dataReader.Read())
						{
							// Each row is turned into an object by the Relation constructor that
							// reads the current reader row.
							list.Add(new Relation(dataReader));
						}
					}
				}
			}
			catch (Exception ex)
			{
				Logger.Write(ex.Message + " : " + ex.StackTrace);
			}
			CloseConnection();
			return list;
		}

		/// <summary>
		/// Unlike the other readers it rethrows after logging, and it closes the connection in
		/// finally, so a caller sees the failure instead of an empty list.
		/// </summary>
		public List<Relation> GetRelations()
		{
			var list = new List<Relation>();
			try
			{
				_connection.Open();
				using (var command = new SQLiteCommand(_connection))
				{
					command.CommandText = "SELECT * FROM Relations";
					using (SQLiteDataReader dataReader = command.ExecuteReader())
					{
						while (dataReader != null && dataReader.Read())
						{
							list.Add(new Relation(dataReader));
						}
					}
				}
			}
			catch (Exception ex)
			{
				Logger.Write(ex.Message + " : " + ex.StackTrace);
				throw;
			}
			finally
			{
				CloseConnection();
			}
			return list;
		}

		/// <summary>
		/// Changes only the locally set columns: encoding, activity, declaration flag and the
		/// folder, which catalog supplies for the Directory column. The parameters are added in a
		/// different order from the SQL, which works because SQLite binds them by name.
		/// </summary>
		public void RefreshRelationSetting(string relId, string encoding, string catalog, bool activity, bool withDeclaration)
		{
			try
			{
				_connection.Open();

				using (var command = new SQLiteCommand(_connection))
				{
					command.CommandText =
							@"UPDATE Relations
					SET	Encoding = @Encoding, 
						Activity = @Activity, 
						Directory = @Directory, 
						WithDeclaration = @WithDeclaration
				WHERE Id = @Id";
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
		/// XML form of the typed overload, with extra guards. It needs a tracking-id node and a
		/// file found for it, plus a description that differs from the stored one and a status
		/// node; if any of these is missing, nothing changes.
		/// </summary>
		public void RefreshSendedFileStatus(XmlNode nodeFromServer, IRelation relation)
		{
			XmlNode item = nodeFromServer.SelectSingleNode("tracking-id");
			if (item != null)
			{
				string innerText = item.InnerText;
				var num = 0;
				string text = LastFileStatus(innerText, out num);
				if (num != 0)
				{
					XmlNode xmlNode = nodeFromServer.SelectSingleNode("document-status-description");
					if (xmlNode != null && text != xmlNode.InnerText)
					{
						XmlNode xmlNode2 = nodeFromServer.SelectSingleNode("document-status");
						if (xmlNode2 != null)
						{
							UpdateDocumentStatus(num, "Ecod: " + xmlNode2.InnerText, xmlNode.InnerText);
						}
					}
				}
			}
		}

		/// <summary>
		/// Toggles a single relation's Activity flag; an unknown id matches no row and changes
		/// nothing.
		/// </summary>
		public void SetRelationActivity(string relationId, bool activity)
		{
			try
			{
				_connection.Open();
				using (var command = new SQLiteCommand(_connection))
				{
					command.CommandText = "UPDATE Relations SET Activity = @Activity WHERE Id = @Id";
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
		/// Copies the descriptive, server-side fields of a relation and leaves Encoding, Activity,
		/// Directory, WithDeclaration and Form untouched, so local settings survive. Contrast
		/// UpdateRelationFromDeleteInsert, which overwrites the whole row.
		/// </summary>
		public void UpdateRelation(IRelation relation)
		{
			try
			{
				_connection.Open();
				using (var command = new SQLiteCommand(_connection))
				{
					command.CommandText =
							@"UPDATE Relations
				SET Description = @Description,
					Direction = @Direction,
					DocumentStandard = @DocumentStandard,
					DocumentTest = @DocumentTest, 
					DocumentType = @DocumentType, 
					DocumentVersion = @DocumentVersion, 
					PartnerName = @PartnerName,
					PartnerIln = @PartnerIln,
					Test = @Test
			 WHERE Id = @Id";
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
		/// Replaces the whole row through AddRelation's INSERT OR REPLACE, so the local settings
		/// also come from the passed object.
		/// </summary>
		public void UpdateRelationFromDeleteInsert(IRelation relation)
		{
			AddRelation(relation);
		}

		/// <summary>
		/// Counts Files rows with this tracking id. An error is logged and reported as false, which
		/// callers cannot tell apart from "not recorded".
		/// </summary>
		public bool DocumentExist(string trackingId)
		{
			bool flag = false;
			try
			{
				_connection.Open();

				using (var command = new SQLiteCommand(_connection))
				{
					command.CommandText = " select count(TrackingId) as 'count' from  Files where TrackingId = @TrackingId";
					command.Parameters.Add(new SQLiteParameter("@TrackingId", DbType.String) { Value = trackingId });

					if (Convert.ToInt32(command.ExecuteScalar()) > 0)
					{
						flag = true;
					}
				}
			}
			catch (Exception ex)
			{
				flag = false;
				Logger.Write(ex.Message + " : " + ex.StackTrace);
			}
			CloseConnection();
			return flag;
		}

		/// <summary>
		/// Changes only the Directory column of one relation.
		/// </summary>
		public void SetRelationPath(string relationId, string path)
		{
			try
			{
				_connection.Open();

				using (var command = new SQLiteCommand(_connection))
				{
					command.CommandText = "UPDATE Relations SET Directory = @Directory WHERE Id = @Id";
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

		private void UpdateDb(long version)
		{
			try
			{
				if (version == 0L)
				{
					_connection.Open();
					using (var command = new SQLiteCommand(_connection))
					{
						command.CommandText = global::ExpressPlatform.Properties.Resources.MigrationToUserVersion1;
						command.ExecuteNonQuery();
					}

					CloseConnection();
					version = GetUserVersionDb();
				}
				if (version == 1 || version == 2)
				{
					_connection.Open();
					using (var command = new SQLiteCommand(_connection))
					{
						command.CommandText = global::ExpressPlatform.Properties.Resources.MigrationToUserVersion3;
						command.ExecuteNonQuery();
					}
					CloseConnection();
				}
			}
			catch (Exception ex)
			{
				Logger.Error("Ошибка обновления базы данных", ex, true);
				CloseConnection();
			}
		}

		/// <summary>
		/// Any error is ignored without logging and 0 is returned, which UpdateDb treats as a
		/// database that needs the first migration.
		/// </summary>
		private long GetUserVersionDb()
		{
			long result = 0L;
			try
			{
				_connection.Open();

				using (var command = new SQLiteCommand(_connection))
				{
					command.CommandText = "PRAGMA user_version;";

					using (SQLiteDataReader dataReader = command.ExecuteReader())
					{
						if (dataReader.Read())
						{
							result = (long)dataReader[0];
						}
					}
				}
			}
			catch (Exception)
			{
			}
			CloseConnection();
			return result;
		}

		/// <summary>
		/// Finds a file by tracking id and returns one of its status descriptions, with the file id
		/// through fileId. Only the first result row is read, so if several files share the
		/// tracking id, the first one returned is used. When nothing matches, or the query fails,
		/// fileId stays 0 and the text is empty; callers read 0 as "not found".
		/// </summary>
		private string LastFileStatus(string trackerId, out int fileId)
		{
			fileId = 0;
			string text = string.Empty;
			try
			{
				_connection.Open();

				using (var command = new SQLiteCommand(_connection))
				{
					command.CommandText =
							@"SELECT stat.StatusDescription, f.Id
						FROM Files as f
						INNER JOIN FilesStatus as stat 
						    ON stat.FileId = f.Id
						GROUP BY f.Id
						HAVING f.TrackingId = @TrackingId";
					command.Parameters.Add(new SQLiteParameter("@TrackingId", DbType.String) { Value = trackerId });

					using (SQLiteDataReader dataReader = command.ExecuteReader())
					{
						if (dataReader.Read())
						{
							fileId = int.Parse(dataReader[1].ToString());
							text = dataReader[0].ToString();
						}
					}
				}
			}
			catch (Exception ex)
			{
				Logger.Write(ex.Message + " : " + ex.StackTrace);
			}
			CloseConnection();
			return text;
		}

		/// <summary>
		/// Runs the embedded schema script as one command; System.Data.SQLite executes each
		/// statement in the text in turn. A failure is only logged, and the constructor goes on to
		/// the version check.
		/// </summary>
		private void CreateDataBase()
		{
			try
			{
				_connection.Open();

				using (var command = new SQLiteCommand(_connection))
				{
					command.CommandText = global::ExpressPlatform.Properties.Resources.EcodSchema;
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
		/// Turns straight double quotes into typographic ones in pairs: the first becomes « and the
		/// next ». Example: Firm "Alpha" "Beta" becomes Firm «Alpha» «Beta». With an odd count the
		/// last quote becomes «, and a name with no quotes comes back unchanged.
		/// </summary>
		private string FixQuote(string s)
		{
			string text = s;
			while (true)
			{
				int num = text.IndexOf('"');
				if (num == -1)
				{
					break;
				}
				text = text.Remove(num, 1).Insert(num, "«");
				num = text.IndexOf('"');
				if (num == -1)
				{
					break;
				}
				text = text.Remove(num, 1).Insert(num, "»");
				// Once a pair is converted, the loop stops if no straight quote remains; otherwise
				// it converts the next pair.
				if (!text.Contains(@""""))
				{
					break;
				}
			}
			return text;
		}

		/// <summary>
		/// Releases the connection now and suppresses the finalizer, which would have nothing left
		/// to do.
		/// </summary>
		public void Dispose()
		{
			Cleanup(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Only a call from Dispose closes and disposes the connection; the finalizer path skips
		/// this. The flag is set after either path so later calls do nothing.
		/// </summary>
		private void Cleanup(bool disposing)
		{
			if (!disposed)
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
	}
}
