/*
 * A plain holder for the module's settings: switches, folders and file-name masks for incoming
 * documents, incoming tickets and outgoing tickets, plus two optional filters.
 */
using System.Collections.Generic;
using Connector.Common.Settings;

namespace Connector.Modules.Calmelor.UI
{
	/// <summary>
	/// Настройки модуля. Маски хранятся с префиксом "{id}".
	/// </summary>
	public class CalmelorSettings
	{
		public bool EnableProcess { get; set; }

		public bool ProcessInDocuments { get; set; }

		public string InDocumentFolder { get; set; }

		public string InDocumentFileNameMask { get; set; }

		public bool ProcessInTickets { get; set; }

		public string InTicketsFolder { get; set; }

		public string InTicketsFileNameMask { get; set; }

		public bool ProcessOutTickets { get; set; }

		public string OutTicketsFolder { get; set; }

		public string OutTicketsFileNameMask { get; set; }

		/// <summary>
		/// Set together with Contragents by ContragentFilterForm, and only when the user presses
		/// OK.
		/// </summary>
		public bool UseContragentFilter { get; set; }

		public List<Contragent> Contragents { get; set; } = new List<Contragent>();

		/// <summary>
		/// Set together with DownloadDocumentFilter by DownloadDocumentFilterForm when the user
		/// presses OK.
		/// </summary>
		public bool UseDownloadDocumentFilter { get; set; }

		/// <summary>
		/// Коды типов документов, которые загружаются при включённом фильтре.
		/// </summary>
		public List<string> DownloadDocumentFilter { get; set; } = new List<string>();
	}
}
