/*
 * Stores document events, downloaded-file records and status-tracked documents in one SQLite file
 * under the settings paths root. Each platform and connector login gets its own set of tables,
 * told apart by a name prefix. SqLiteDataBase creates the file if it is missing and hands out
 * Connection objects. Each Connection creates any missing tables and the index, then moves rows
 * from an older Documents table into DownloadedFiles, and throws if that move fails. Queries run
 * through ExecuteNonQuery or ExecuteReader on one shared SQLiteConnection, followed by
 * CloseConnection, so the connection is opened and closed around every statement. Most failures
 * are logged and turned into empty results or false rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using Connector.Common;
using Connector.Common.Core;
using Syletro.Eds.Api;
using Syletro.Eds.Core;
using Ninject;

namespace CourierPlatform.Core
{
	public class SqLiteDataBase : ISqLiteDataBase
	{
		/// <summary>
		/// Built once here and passed to every Connection this object creates, so all of them open
		/// the same database file.
		/// </summary>
		private readonly string _connectionString;
		private const string DataBaseName = "DataBase.sqlite3";

		public SqLiteDataBase()
		{
			// Every platform and login shares this single file; they are kept apart only by
			// table-name prefixes.
			var fileName = Path.Combine(CourierPlatform.Kernel.Get<IStaticSettings>().GetPathsRoot(), DataBaseName);
			// Creates an empty database file so that later connections open an existing file.
			if(!File.Exists(fileName)) SQLiteConnection.CreateFile(fileName);
			_connectionString = $"Data Source={fileName};Version=3;Synchronous=Normal;";
		}

		/// <summary>
		/// Each call returns a new Connection, whose constructor runs table creation and migration,
		/// so this call can throw.
		/// </summary>
		public IConnection GetConnection(ExchangePlatform platform, string connectorLogin) =>
			new Connection(platform, connectorLogin, _connectionString);

		public sealed class Connection : IConnection, IDisposable
		{
			/// <summary>
			/// Platform and login joined by an underscore, with single quotes doubled. For a login
			/// a'b the prefix ends in _a''b, which stays valid inside the quoted table-name
			/// literals used throughout.
			/// </summary>
			private readonly string _tableNamePrefix;
			/// <summary>
			/// The one connection that ExecuteNonQuery and ExecuteReader open and CloseConnection
			/// closes; it is set to null on Dispose.
			/// </summary>
			private SQLiteConnection _connection;
			/// <summary>
			/// Static, so SetEventProcessed calls are serialised across all Connection instances in
			/// the process.
			/// </summary>
			private static readonly object Locker = new object();
			private bool _disposed;

			public Connection(ExchangePlatform platform, string connectorLogin, string connectionString)
			{
				_connection = new SQLiteConnection(connectionString, true);
				_tableNamePrefix = $"{platform}_{connectorLogin}".Replace("'", "''");
				// Tables are created before the index and the migration: CreateIndexIfNotExists
				// returns early when its table is missing, and TransferLoadedFiles needs the
				// DownloadedFiles table. The Documents table is never created here, so the
				// migration only acts when an older database already has one.
				CreateTableIfNotExists(TableType.Event);
				CreateTableIfNotExists(TableType.DownloadedFile);
				CreateIndexIfNotExists(TableType.DownloadedFile, "DocumentId_DownloadedFileType");
				CreateTableIfNotExists(TableType.Factoring);
				CreateTableIfNotExists(TableType.DocumentWithTrackingStatus);
				// A failed migration stops construction with an exception, so no Connection is
				// returned for this prefix.
				if (!TransferLoadedFiles())
				{
					throw new Exception("Работа не может быть продолжена при наличии ошибки переноса данных из таблицы LoadedDocuments в таблицу DownloadedFiles.");
				}
			}

			public void Dispose()
			{
				// A second Dispose finds the connection already null and does nothing more.
				_connection?.Dispose();
				_connection = null;
				_disposed = true;
			}

			/// <summary>
			/// Every public member except Dispose calls this first.
			/// </summary>
			private void CheckDisposed()
			{
				if(_disposed) throw new ObjectDisposedException(GetType().FullName);
			}

			public void DeleteDocumentWithTrackingStatus(long id)
			{
				CheckDisposed();
				// Errors are logged inside ExecuteNonQuery and not rethrown. An id that matches no
				// row deletes nothing.
				var querry = $"DELETE FROM '{_tableNamePrefix + TableNamePostfix(TableType.DocumentWithTrackingStatus)}' WHERE id={id}";
				ExecuteNonQuery(querry);
			}

			public List<long> GetDocumentIds(string localFullFileName)
			{
				CheckDisposed();
				var idList = new List<long>();
				try
				{
					// Only rows of type XmlContainer whose stored local path matches exactly are
					// returned. A null path is sent as an empty string, so it matches only rows
					// stored with an empty path.
					var querry = $"SELECT DocumentId FROM '{_tableNamePrefix + TableNamePostfix(TableType.DownloadedFile)}' " +
							$"WHERE DownloadedFileType = \"{(int) DownloadedFileType.XmlContainer}\" AND LocalFullFileName = $localFullFileName";

					using(var sdr = ExecuteReader(querry, new SQLiteParameter("$localFullFileName", localFullFileName ?? string.Empty)))
					{
						while (sdr != null && sdr.Read())
						{
							// A value that does not parse as a long is skipped instead of failing
							// the whole read.
							if (long.TryParse(sdr["DocumentId"].ToString(), out var id))
							{
								idList.Add(id);
							}
						}
					}
				}
				catch (Exception ex)
				{
					// On any error, ids already read are discarded and an empty list is returned.
					idList = new List<long>();
					Logger.Error("Не удалось получить идентификатор документа по локальному имени.", ex, true);
				}
				finally
				{
					CloseConnection();
				}
				return idList;
			}

			public bool InsertDocumentEvents(DocumentEvent[] documentEvents)
			{
				CheckDisposed();
				try
				{
					// Clones the shared connection into a separate one that owns this transaction
					// and is disposed at the end of the block.
					using (var cn = new SQLiteConnection(_connection))
					{
						cn.Open();

						using (var transaction = cn.BeginTransaction())
						{
							var tableName = _tableNamePrefix + TableNamePostfix(TableType.Event);
							var cmd = cn.CreateCommand();

							// Upsert: INSERT OR IGNORE adds the id if it is missing, then UPDATE
							// writes every field and resets Processed to 0. An event that was
							// already processed becomes unprocessed again when it is inserted
							// again.
							cmd.CommandText = $"INSERT OR IGNORE INTO '{tableName}' (id) VALUES ($id); UPDATE '{tableName}' SET DocumentId = $documentId, TicketId = $ticketId, EventType = $eventType, DocumentRelationType = $documentRelationType, ExtendedTicketType = $extendedTicketType, TicketType = $ticketType, Processed = 0 WHERE id = $id;";
							// The parameters are created once, and only their values change on
							// each pass of the loop below.
							var id = cmd.CreateParameter("$id", System.Data.DbType.Int64);
							var documentId = cmd.CreateParameter("$documentId", System.Data.DbType.Int64);
							var ticketId = cmd.CreateParameter("$ticketId", System.Data.DbType.Int64);
							var eventType = cmd.CreateParameter("$eventType", System.Data.DbType.String);
							var documentRelationType = cmd.CreateParameter("$documentRelationType", System.Data.DbType.String);
							var extendedTicketType = cmd.CreateParameter("$extendedTicketType", System.Data.DbType.String);
							var ticketType = cmd.CreateParameter("$ticketType", System.Data.DbType.String);

							foreach (var documentEvent in documentEvents)
							{
								id.Value = documentEvent.Id;
								documentId.Value = documentEvent.DocumentId;
								// A null TicketId is stored as 0; CreateDocumentEvent turns 0 back
								// into null.
								ticketId.Value = documentEvent.TicketId.GetValueOrDefault();
								// Enum values go into text columns and are read back with
								// Enum.Parse, which accepts either names or numbers.
								eventType.Value = documentEvent.EventType;
								documentRelationType.Value = documentEvent.DocumentRelationType;
								extendedTicketType.Value = documentEvent.ExtendedTicketType;
								ticketType.Value = documentEvent.TicketType;
								cmd.ExecuteNonQuery();
							}

							// The commit comes after all events. Any exception skips it, and
							// disposing the uncommitted transaction discards the whole batch.
							transaction.Commit();
						}
					}
				}
				catch (Exception e)
				{
					CloseConnection();
					// The message lists every id in the batch, not only the one that failed.
					Logger.Error("Ошибка при добавление событий ids: " + string.Join(", ", documentEvents.Select(x => x.Id)), e, true);
					return false;
				}

				return true;
			}

			public void InsertDocumentForTrackingStatus(long id, string fullFileName)
			{
				CheckDisposed();
				var tableName = _tableNamePrefix + TableNamePostfix(TableType.DocumentWithTrackingStatus);
				// A plain INSERT with lastEventID starting at 0. A duplicate id breaks the primary
				// key, and that error is logged in ExecuteNonQuery, not thrown.
				var query = $"INSERT INTO '{tableName}' (id,fullFileName,lastEventID) VALUES (\"{id}\",$fullFileName,\"0\")";
				ExecuteNonQuery(query, new SQLiteParameter("$fullFileName", fullFileName ?? string.Empty));
			}

			public void InsertDocument(long id, string fullFileName, TableType tableType, DocumentForm form)
			{
				CheckDisposed();
				// A null or empty path returns without writing anything.
				if(string.IsNullOrEmpty(fullFileName)) return;
				var tableName = _tableNamePrefix + TableNamePostfix(tableType);
				// Same upsert pattern as events: the row is ensured, then FullFileName is
				// overwritten. The caller's tableType picks the table, e.g. Factoring gives the
				// prefix plus _Factoring.
				var query = $"INSERT OR IGNORE INTO '{tableName}' (id) VALUES (\"{id}\"); UPDATE '{tableName}' SET FullFileName=$fullFileName WHERE id=\"{id}\"";
				if (!string.IsNullOrWhiteSpace(query))
				{
					ExecuteNonQuery(query, new SQLiteParameter("$fullFileName", fullFileName));
				}
			}

			public List<IDocumentForTrackingStatusData> SelectDocumentsForTrackingStatusData()
			{
				CheckDisposed();
				var documentsForTrackingStatusData = new List<IDocumentForTrackingStatusData>();
				try
				{
					var querry = $"SELECT * FROM '{_tableNamePrefix + TableNamePostfix(TableType.DocumentWithTrackingStatus)}'";

					using(var sdr = ExecuteReader(querry))
					{
						while (sdr != null && sdr.Read())
						{
							// long.Parse throws on a NULL or non-numeric column, and the catch
							// then replaces the whole result with an empty list.
							var documentForTrackingStatus = new DocumentForTrackingStatusData
							{
								Id = long.Parse(sdr["id"].ToString()),
								FullFileName = sdr["fullFileName"].ToString(),
								LastEventId = long.Parse(sdr["lastEventID"].ToString())
							};

							documentsForTrackingStatusData.Add(documentForTrackingStatus);
						}
					}
				}
				catch (Exception ex)
				{
					documentsForTrackingStatusData = new List<IDocumentForTrackingStatusData>();
					Logger.Error("Не удалось получить данные об отслеживаемых по статусу документах.", ex, true);
				}
				finally
				{
					CloseConnection();
				}
				return documentsForTrackingStatusData;
			}

			public void UpdateLastEventIdForDocumentWithTrackingStatus(long docId, long eventId)
			{
				CheckDisposed();
				// Records the newest event seen for a tracked document. A docId that matches no
				// row changes nothing.
				var querry = $"UPDATE '{_tableNamePrefix + TableNamePostfix(TableType.DocumentWithTrackingStatus)}' SET lastEventID={eventId} WHERE id={docId}";
				ExecuteNonQuery(querry);
			}

			public void SetEventProcessed(long id)
			{
				CheckDisposed();
				lock (Locker)
				{
					try
					{
						var tableName = _tableNamePrefix + TableNamePostfix(TableType.Event);
						// {1} interpolates the literal 1, marking the event as processed.
						var query = $"update'{tableName}' set  Processed = {1} where id = {id} ";
						ExecuteNonQuery(query);
					}
					catch (Exception e)
					{
						Logger.Error($"Ошибка обновления статуса события id : {id} на Обработанное в базу данных.", e, true);
					}
				}
			}

			public void DeleteProcessedEvents()
			{
				CheckDisposed();
				var tableName = _tableNamePrefix + TableNamePostfix(TableType.Event);

				// Processed events are read before the delete only so their ids can be logged. The
				// logged ids are that earlier snapshot, not the rows the delete removes.
				var documentEvents = GetProcessedEvents();
				var ids = documentEvents.Select(x => x.Id);
				try
				{
					var query = $"delete from '{tableName}' where Processed = {1}";

					ExecuteNonQuery(query);
					Logger.Write($"Удалены обработанные события из базы данных {tableName} : " + string.Join(",", ids));

				}
				catch (Exception e)
				{
					Logger.Error("Ошибка удаления обработанных событий из базы данных (" + tableName + ")", e, true);
				}
			}

			public List<DocumentEvent> GetReceivedEvents()
			{
				CheckDisposed();
				try
				{
					var documentEvents = new List<DocumentEvent>();
					// Selects unprocessed events whose EventType is Received or Sended, plus
					// TicketSended events whose ExtendedTicketType is ClarificationNotice. Both
					// are compared as stored text.
					var queryGetEvents =
						$"SELECT * FROM '{_tableNamePrefix + TableNamePostfix(TableType.Event)}' where Processed = {0} " +
						"and (EventType = 'Received' or EventType = 'Sended' or " +
						"(EventType = 'TicketSended' and ExtendedTicketType = 'ClarificationNotice'))";
					using (var sqLiteDataReader = ExecuteReader(queryGetEvents))
					{
						while (sqLiteDataReader != null && sqLiteDataReader.Read())
						{
							documentEvents.Add(CreateDocumentEvent(sqLiteDataReader));
						}
					}
					// Closed only after the reader has been disposed by the using block.
					CloseConnection();
					return documentEvents;
				}
				catch (Exception e)
				{
					Logger.Error("Не удалось получить список полученных событий из базы данных.", e, true);
					return new List<DocumentEvent>();
				}
			}

			public List<DocumentEvent> GetNewEvents()
			{
				CheckDisposed();
				try
				{
					var documentEvents = new List<DocumentEvent>();
					var queryGetEvents =
						$"SELECT * FROM '{_tableNamePrefix + TableNamePostfix(TableType.Event)}' where Processed = {0}";
					using (var sqLiteDataReader = ExecuteReader(queryGetEvents))
					{
						while (sqLiteDataReader != null && sqLiteDataReader.Read())
						{
							documentEvents.Add(CreateDocumentEvent(sqLiteDataReader));
						}
					}
					CloseConnection();
					return documentEvents;
				}
				catch (Exception e)
				{
					CloseConnection();
					Logger.Error("Не удалось получить список необработанных событий из базы данных.", e, true);
					return new List<DocumentEvent>();
				}
			}

			public void CloseConnection()
			{
				CheckDisposed();
				try
				{
					// An already closed connection is left alone; a failure to close is logged and
					// swallowed.
					if (_connection.State != System.Data.ConnectionState.Closed)
					{
						_connection.Close();
					}
				}
				catch (Exception e)
				{
					Logger.Error("Не удалось закрыть соединение с базой данных. ", e, true);
				}
			}

			public List<DocumentEvent> GetProcessedEvents()
			{
				CheckDisposed();
				try
				{
					var documentEvents = new List<DocumentEvent>();
					var queryGetEvents =
						$"SELECT * FROM '{_tableNamePrefix + TableNamePostfix(TableType.Event)}' where Processed = {1}";
					using (var sqLiteDataReader = ExecuteReader(queryGetEvents))
					{
						while (sqLiteDataReader != null && sqLiteDataReader.Read())
						{
							documentEvents.Add(CreateDocumentEvent(sqLiteDataReader));
						}
					}

					CloseConnection();
					return documentEvents;
				}
				catch (Exception e)
				{
					CloseConnection();
					Logger.Error("Не удалось получить список обработанных событий из базы данных.", e, true);
					return new List<DocumentEvent>();
				}
			}

			public void AddDownloadedFileInfo(long documentId, Connector.Common.Core.DownloadedFileType downloadedFileType, string originalFileName, string localFullFileName)
			{
				CheckDisposed();
				var tableName = _tableNamePrefix + TableNamePostfix(TableType.DownloadedFile);

				// Because of UNIQUE(DocumentId, DownloadedFileType, OriginalFileName), adding the
				// same three values again replaces the row, refreshing LocalFullFileName and
				// DownloadedDate. datetime('now') stores UTC text.
				var query =
					$@"
						INSERT OR REPLACE INTO '{tableName}' (DocumentId, DownloadedFileType, OriginalFileName, LocalFullFileName, DownloadedDate)
						VALUES ({documentId}, {(int) downloadedFileType}, $originalFileName, $localFullFileName, datetime('now'));
					";

				ExecuteNonQuery(query,
					new SQLiteParameter("$originalFileName", originalFileName ?? string.Empty),
					new SQLiteParameter("$localFullFileName", localFullFileName ?? string.Empty));
			}

			public List<Connector.Common.Core.DownloadedFileInfo> GetDownloadedFilesInfo(long documentId, Connector.Common.Core.DownloadedFileType downloadedFileType)
			{
				CheckDisposed();
				var documentsInfo = new List<Connector.Common.Core.DownloadedFileInfo>();
				try
				{
					var tableName = _tableNamePrefix + TableNamePostfix(TableType.DownloadedFile);

					// This filter matches the DocumentId_DownloadedFileType index created in the
					// constructor.
					var query = $"SELECT * FROM '{tableName}' WHERE DocumentId = {documentId} AND DownloadedFileType = {(int) downloadedFileType};";

					using(var sdr = ExecuteReader(query))
					{
						while (sdr != null && sdr.Read())
						{
							// Any unparsable value, such as an unknown enum number or a malformed
							// date, sends control to the catch, which returns an empty list.
							var documentInfo = new Connector.Common.Core.DownloadedFileInfo
							{
								DocumentId = long.Parse(sdr["DocumentId"].ToString()),
								DownloadedFileType = (Connector.Common.Core.DownloadedFileType)Enum.Parse(typeof(Connector.Common.Core.DownloadedFileType), sdr["DownloadedFileType"].ToString()),
								OriginalFileName = sdr["OriginalFileName"].ToString(),
								LocalFullFileName = sdr["LocalFullFileName"].ToString(),
								DownloadedDate = DateTime.Parse(sdr["DownloadedDate"].ToString()),
							};

							documentsInfo.Add(documentInfo);
						}
					}
				}
				catch (Exception ex)
				{
					documentsInfo = new List<Connector.Common.Core.DownloadedFileInfo>();
					Logger.Error("Не удалось получить список наименований загруженных файлов.", ex, true);
				}
				finally
				{
					CloseConnection();
				}
				return documentsInfo;
			}

			/// <summary>
			/// Converts one event row back into a DocumentEvent. TicketId 0 becomes null. An empty
			/// ExtendedTicketType or TicketType becomes null, and since a NULL column's ToString()
			/// is empty, NULL columns become null too. Other values go through Enum.Parse and throw
			/// if unknown.
			/// </summary>
			private static DocumentEvent CreateDocumentEvent(SQLiteDataReader dataReader)
			{
				var documentEvent = new DocumentEvent
				{
					Id = long.Parse(dataReader["id"].ToString()),
					DocumentId = long.Parse(dataReader["DocumentId"].ToString()),
					TicketId = long.Parse(dataReader["TicketId"].ToString()) != 0 ? long.Parse(dataReader["TicketId"].ToString()) : (long?) null,
					DocumentRelationType = (DocumentRelationType) Enum.Parse(typeof(DocumentRelationType), dataReader["DocumentRelationType"].ToString()),
					EventType = (DocumentEventType) Enum.Parse(typeof(DocumentEventType), dataReader["EventType"].ToString()),
					ExtendedTicketType = dataReader["ExtendedTicketType"].ToString() == string.Empty ? (ExtendedDocumentType?) null : (ExtendedDocumentType) Enum.Parse(typeof(ExtendedDocumentType), dataReader["ExtendedTicketType"].ToString()),
					TicketType = dataReader["TicketType"].ToString() == string.Empty ? (TransportDocumentType?) null : (TransportDocumentType) Enum.Parse(typeof(TransportDocumentType), dataReader["TicketType"].ToString()),
				};

				return documentEvent;
			}

			/// <summary>
			/// Maps a table type to the suffix added after the prefix; an unknown type gives an
			/// empty suffix.
			/// </summary>
			private static string TableNamePostfix(TableType type)
			{
				switch (type)
				{
					case TableType.DocumentWithTrackingStatus: return "_DocumentsWithTrackingStatus";
					case TableType.Document: return "_Documents";
					case TableType.DownloadedFile: return "_DownloadedFiles";
					case TableType.Factoring: return "_Factoring";
					case TableType.Event: return "_Events";
					default: return string.Empty;
				}
			}

			/// <summary>
			/// Opens the shared connection, runs the command and always closes it again. Errors are
			/// logged and not rethrown, so callers cannot tell success from failure.
			/// </summary>
			private void ExecuteNonQuery(string commandText, params SQLiteParameter[] parameters)
			{
				CheckDisposed();
				try
				{
					_connection.Open();
					using (var cmd = new SQLiteCommand(_connection) { CommandText = commandText })
					{
						cmd.Parameters.AddRange(parameters);
						cmd.ExecuteNonQuery();
					}
				}
				catch (Exception e)
				{
					Logger.Error("Ошибка при выполнения команды sql.", e, true);
				}
				finally
				{
					CloseConnection();
				}
			}

			/// <summary>
			/// Returns an open reader with the connection still open. The caller must dispose the
			/// reader and then call CloseConnection. On error the connection is closed here and the
			/// exception is rethrown.
			/// </summary>
			private SQLiteDataReader ExecuteReader(string commandText, params SQLiteParameter[] parameters)
			{
				CheckDisposed();
				try
				{
					_connection.Open();
					using (var cmd = new SQLiteCommand(_connection) { CommandText = commandText })
					{
						cmd.Parameters.AddRange(parameters);
						return cmd.ExecuteReader();
					}
				}
				catch (Exception e)
				{
					CloseConnection();
					Logger.Error("Ошибка при выполнения команды sql.", e, true);
					throw;
				}
			}

			/// <summary>
			/// The column set depends on the table type. Any type without a case here, such as
			/// Document, returns without creating anything.
			/// </summary>
			private void CreateTableIfNotExists(TableType table)
			{
				CheckDisposed();
				try
				{
					var tableName = _tableNamePrefix + TableNamePostfix(table);
					if(TableExists(tableName)) return;
					var query = "CREATE TABLE '" + tableName + "' ";
					switch (table)
					{
						case TableType.DownloadedFile:
							query +=
								@"(
									'DocumentId' INTEGER NOT NULL,
									'DownloadedFileType' INTEGER NOT NULL,
									'OriginalFileName' TEXT,
									'LocalFullFileName' TEXT,
									'DownloadedDate' TEXT,
									UNIQUE('DocumentId', 'DownloadedFileType', 'OriginalFileName')
								)";
							break;
						case TableType.DocumentWithTrackingStatus:
							query += "(id INTEGER NOT NULL PRIMARY KEY, fullFileName TEXT, lastEventID INTEGER)";
							break;
						case TableType.Factoring:
							query += "(id INTEGER NOT NULL PRIMARY KEY, fullFileName TEXT )";
							break;
						case TableType.Event:
							// The id column has no declared type, so SQLite stores ids with
							// whatever type they are bound as.
							query += "(id  NOT NULL PRIMARY KEY, DocumentId INTEGER, TicketId INTEGER, EventType TEXT, Date TEXT, DocumentRelationType TEXT, ExtendedTicketType TEXT, TicketType TEXT, Processed INTEGER)";
							break;
						default:  return;
					}

					ExecuteNonQuery(query);
				}
				catch (Exception e)
				{
					Logger.Error("Не удалось добавить таблицу в базу данных.", e, true);
				}
			}

			private bool TableExists(string tableName)
			{
				var result = false;
				try
				{
					// The prefix's doubled quotes collapse inside this literal, so the name is
					// compared in the same form CREATE TABLE stored it.
					var querry = "SELECT COUNT(*) FROM sqlite_master WHERE type = 'table' AND name = '" + tableName + "'";

					using(var sdr = ExecuteReader(querry))
					{
						// COUNT(*) always yields exactly one row, so Read is not checked.
						sdr.Read();
						result = sdr.GetInt32(0) > 0;
					}
				}
				catch (Exception ex)
				{
					Logger.Error("Не удалось проверить существование таблицы в базе данных.", ex, true);
				}
				finally
				{
					CloseConnection();
				}
				return result;
			}

			private void CreateIndexIfNotExists(TableType table, string index)
			{
				CheckDisposed();
				try
				{
					var tableName = _tableNamePrefix + TableNamePostfix(table);
					// The index is only created on an existing table. IF NOT EXISTS makes repeated
					// construction a no-op, and only DownloadedFile has index columns defined.
					if (!TableExists(tableName)) return;

					var query = "CREATE INDEX IF NOT EXISTS '" + index + "' ON '" + tableName + "' ";

					if (table == TableType.DownloadedFile)
					{
						query += "('DocumentId', 'DownloadedFileType')";
					}
					else
					{
						return;
					}

					ExecuteNonQuery(query);
				}
				catch (Exception e)
				{
					Logger.Write("Ошибка проверки и добавления таблицы в базу данных: " + e.Message);
				}
			}

			/// <summary>
			/// Returns true when there is nothing to migrate, including after an earlier successful
			/// run dropped the source table. Returns false on a row-count mismatch or any error.
			/// </summary>
			private bool TransferLoadedFiles()
			{
				CheckDisposed();
				try
				{
					var sourceTableName = _tableNamePrefix + TableNamePostfix(TableType.Document);
					var targetTableName = _tableNamePrefix + TableNamePostfix(TableType.DownloadedFile);

					if (!TableExists(sourceTableName) || !TableExists(targetTableName))
					{
						return true;
					}

					// Adds the columns when an older schema lacks them, so the WHERE clauses below
					// do not fail on unknown columns.
					AddColumnIfNotExists(TableType.Document, "FullFileName", "text");
					AddColumnIfNotExists(TableType.Document, "FullArchiveName", "text");

					// Opened directly because these commands run inside one transaction on the
					// shared connection, not through ExecuteNonQuery.
					_connection.Open();
					using (var transaction = _connection.BeginTransaction())
					{
						var cmd1 = _connection.CreateCommand();
						// Each non-empty FullFileName becomes an XmlContainer row and each
						// non-empty FullArchiveName a RelatedFile row, with an empty original
						// name. NULL paths fail the != '' test and are skipped. A UNIQUE conflict
						// throws and leads to the catch.
						cmd1.CommandText = $@"
								INSERT INTO '{targetTableName}' (DocumentId, DownloadedFileType, OriginalFileName, LocalFullFileName, DownloadedDate)
								SELECT id, '{(int) DownloadedFileType.XmlContainer}', '', FullFileName, datetime('now') FROM '{sourceTableName}'
								WHERE FullFileName != '';

								INSERT INTO '{targetTableName}'(DocumentId, DownloadedFileType, OriginalFileName, LocalFullFileName, DownloadedDate)
								SELECT id, '{(int) DownloadedFileType.RelatedFile}', '', FullArchiveName, datetime('now') FROM '{sourceTableName}'
								WHERE FullArchiveName != '';
							";
						cmd1.ExecuteNonQuery();

						var cmd2 = _connection.CreateCommand();
						// UNION ALL keeps both counts even when they are equal, so the sum
						// covers every row inserted above.
						cmd2.CommandText = $@"
								SELECT SUM(count) FROM 
								(SELECT COUNT(*) AS count FROM '{sourceTableName}'
								WHERE FullFileName != ''
								UNION ALL
								SELECT COUNT(*) FROM '{sourceTableName}'
								WHERE FullArchiveName != '');
							";
						var count1 = Convert.ToInt32(cmd2.ExecuteScalar());

						var cmd3 = _connection.CreateCommand();
						cmd3.CommandText = $"SELECT COUNT(*) FROM '{targetTableName}'";
						var count2 = Convert.ToInt32(cmd3.ExecuteScalar());

						// The target is counted in full, so rows it held before the migration also
						// cause a mismatch. For example, 3 file names and 2 archive names give
						// count1 = 5; an empty target then holds 5 and the migration proceeds, but
						// one earlier row makes 6 and everything is rolled back.
						if (count1 != count2)
						{
							transaction.Rollback();
							Logger.Write("Ошибка переноса данных из таблицы LoadedDocuments в таблицу DownloadedFiles.");
							Logger.Write($"Количество строк для переноса {count1}. Количество строк, которые удается перенести, {count2}.");
							return false;
						}

						var cmd4 = _connection.CreateCommand();
						// The drop runs inside the same transaction, so the copy and the removal
						// of the old table commit together or not at all.
						cmd4.CommandText = $"DROP TABLE IF EXISTS '{sourceTableName}'";
						cmd4.ExecuteNonQuery();

						transaction.Commit();
					}

					return true;
				}
				catch (Exception e)
				{
					Logger.Error("Ошибка переноса данных из таблицы LoadedDocuments в таблицу DownloadedFiles.", e, true);
					return false;
				}
				finally
				{
					CloseConnection();
				}
			}

			private void AddColumnIfNotExists(TableType table, string columnName, string columnType)
			{
				CheckDisposed();
				try
				{
					var tableName = _tableNamePrefix + TableNamePostfix(table);

					var query = "SELECT COUNT(*) FROM pragma_table_info('" + tableName + "') WHERE name='" + columnName + "'";

					var alterTableQuery = "ALTER TABLE '" + tableName + "' ADD " + columnName + " " + columnType;

					int count;
					using(var sdr = ExecuteReader(query))
					{
						sdr.Read();
						count = sdr.GetInt32(0);
					}

					// The count is read before the connection is closed, and the close lets
					// ExecuteNonQuery reopen the connection for ALTER TABLE.
					CloseConnection();

					if (count == 0)
					{
						// ALTER TABLE ADD fills the new column with NULL for existing rows.
						ExecuteNonQuery(alterTableQuery);
					}
				}
				catch (Exception e)
				{
					Logger.Write("Ошибка проверки и добавления столбца в таблицу базы данных: " + e.Message);
				}
			}
		}
	}
}
