namespace Connector.Common.Core
{
	/// <summary>
	/// Тип загружаемого файла
	/// </summary>
	public enum DownloadedFileType
	{
		/// <summary>
		/// Архив(основной)
		/// </summary>
		Archive,

		/// <summary>
		/// Документ(основное содержимое)
		/// </summary>
		Content,

		/// <summary>
		/// Приложение (Pdf)
		/// </summary>
		Pdf,

		/// <summary>
		/// Протокол
		/// </summary>
		Protocol,

		/// <summary>
		/// Извещение
		/// </summary>
		Ticket,

		/// <summary>
		/// Файл открепленной подписи
		/// </summary>
		Sign,

		/// <summary>
		/// Доверенность
		/// </summary>
		Mchd,

		/// <summary>
		/// Метаданные
		/// </summary>
		Metadata,

		Zip = Archive,
		RelatedFile = Archive,
		Document = Content,
		XmlContainer = Content,
		PrintedForm = Pdf,
		DocumentSignature = Sign
	}
}
