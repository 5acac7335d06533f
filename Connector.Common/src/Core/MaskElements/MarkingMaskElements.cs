namespace Connector.Common.Core.MaskElements
{
	/// <summary>
	/// Маркировочные тэги
	/// </summary>
	public static class MarkingMaskElements
	{
		/// <summary>
		/// Идентификатор маркируемого документа 
		/// </summary>
		public const string Id = "{id}";
		
		/// <summary>
		/// Идентификатор квитанции
		/// </summary>
		public const string TechnologicalTicketId = "{TechnologicalTicketId}";
		
		/// <summary>
		/// Дата и время отказа в приеме документа
		/// </summary>
		public const string CreatedDateTime = "{CreatedDateTime}";

		/// <summary>
		/// Внутренный идентификатор транспортного пакета
		/// </summary>
		public const string TransportPackageIdInternal = "{TransportPackageIdInternal}";
	}
}
