namespace Connector.Common.Core
{
	/// <summary>
	/// Форма документа
	/// </summary>
	public enum DocumentForm
	{
		/// <summary>
		/// В архиве
		/// </summary>
		Archive,

		/// <summary>
		/// Одним файлом
		/// </summary>
		Single,

		/// <summary>
		/// Двухэтапный
		/// </summary>
		TwoStage,
	}
}
