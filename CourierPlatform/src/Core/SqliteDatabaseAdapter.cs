/*
 * Wraps a per-account SQLite connection from ISqLiteDataBase and forwards every data call to it.
 * SetTableNamePrefix selects the account, and the Connection property opens the connection lazily
 * on first use. Connection throws while no prefix is set. Changing the prefix disposes the current
 * connection, so the next call opens one for the new account.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using Connector.Common;
using Connector.Common.Core;
using Syletro.Eds.Api;

namespace CourierPlatform.Core
{
	/// <summary>
	/// Локальная база учётной записи (таблицы Courier_&lt;логин&gt;_*) в файле DataBase.sqlite3.
	/// Соединение открывается при первом обращении после SetTableNamePrefix; Dispose можно вызывать повторно.
	/// </summary>
	public sealed class SqliteDatabase : ISqliteDatabase
	{
		private readonly ISqLiteDataBase _dataBase;
		/// <summary>
		/// Null or empty until SetTableNamePrefix runs; while empty, every data method throws
		/// InvalidOperationException.
		/// </summary>
		private string _connectorLogin;
		private SqLiteDataBase.Connection _connection;

		public SqliteDatabase(ISqLiteDataBase dataBase)
		{
			_dataBase = dataBase;
		}

		private SqLiteDataBase.Connection Connection
		{
			get
			{
				if (string.IsNullOrEmpty(_connectorLogin))
					throw new InvalidOperationException("Не задан префикс таблиц базы данных.");
				// Opened once per prefix and cached; the cast requires the shared database to
				// return its concrete Connection type.
				return _connection ?? (_connection = (SqLiteDataBase.Connection)_dataBase.GetConnection(ExchangePlatform.Courier, _connectorLogin));
			}
		}

		public void SetTableNamePrefix(string connectorLogin)
		{
			// Setting the same login again keeps the open connection; a different login disposes
			// it before switching.
			if (_connectorLogin == connectorLogin) return;
			Dispose();
			_connectorLogin = connectorLogin;
		}

		/// <summary>
		/// Таблицы и индекс создаются при открытии соединения.
		/// </summary>
		public void CheckAndPrepare() => _ = Connection;

		/// <summary>
		/// Перенос LoadedDocuments в DownloadedFiles выполняется при открытии соединения; ошибка переноса даёт false.
		/// </summary>
		public bool TransferLoadedFiles()
		{
			try
			{
				// Reading Connection opens it, so the check is true whenever opening succeeds; an
				// exception thrown while opening becomes false.
				return Connection != null;
			}
			catch (Exception e)
			{
				Logger.Error("Ошибка переноса данных из таблицы LoadedDocuments в таблицу DownloadedFiles.", e, true);
				return false;
			}
		}

		public void AddDownloadedFileInfo(long documentId, DownloadedFileType downloadedFileType, string originalFileName, string localFullFileName) =>
			Connection.AddDownloadedFileInfo(documentId, downloadedFileType, originalFileName, localFullFileName);

		/// <summary>
		/// This only closes the connection: the cached object stays, and later calls get the same
		/// instance, unlike after Dispose.
		/// </summary>
		public void CloseConnection() => _connection?.CloseConnection();

		public void DeleteDocumentWithTrackingStatus(long id) => Connection.DeleteDocumentWithTrackingStatus(id);

		public void DeleteProcessedEvents() => Connection.DeleteProcessedEvents();

		public List<long> GetDocumentIds(string localFullFileName) => Connection.GetDocumentIds(localFullFileName);

		public List<DownloadedFileInfo> GetDownloadedFilesInfo(long documentId, DownloadedFileType downloadedFileType) =>
			Connection.GetDownloadedFilesInfo(documentId, downloadedFileType);

		public List<DocumentEvent> GetNewEvents() => Connection.GetNewEvents();

		public List<DocumentEvent> GetProcessedEvents() => Connection.GetProcessedEvents();

		public List<DocumentEvent> GetReceivedEvents() => Connection.GetReceivedEvents();

		public void InsertDocument(long id, string fullFileName, TableType tableType, DocumentForm form) =>
			Connection.InsertDocument(id, fullFileName, tableType, form);

		public bool InsertDocumentEvents(DocumentEvent[] documentEvents) => Connection.InsertDocumentEvents(documentEvents);

		public void InsertDocumentForTrackingStatus(long id, string fullFileName) => Connection.InsertDocumentForTrackingStatus(id, fullFileName);

		public List<IDocumentForTrackingStatusData> SelectDocumentsForTrackingStatusData() => Connection.SelectDocumentsForTrackingStatusData();

		public void SetEventProcessed(long id) => Connection.SetEventProcessed(id);

		public void UpdateLastEventIdForDocumentWithTrackingStatus(long docId, long eventId) =>
			Connection.UpdateLastEventIdForDocumentWithTrackingStatus(docId, eventId);

		public void Dispose()
		{
			_connection?.Dispose();
			// Clearing the field lets the next data call open a new connection for the current
			// prefix.
			_connection = null;
		}
	}

	internal static class SqLiteCommandExtensions
	{
		/// <summary>
		/// Создаёт параметр команды и сразу добавляет его в её коллекцию параметров.
		/// </summary>
		internal static SQLiteParameter CreateParameter(this SQLiteCommand command, string name, DbType type)
		{
			var parameter = new SQLiteParameter(name, type);
			command.Parameters.Add(parameter);
			return parameter;
		}
	}
}
