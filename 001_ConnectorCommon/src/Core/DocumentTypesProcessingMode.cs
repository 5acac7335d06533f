using System.ComponentModel;

namespace Connector.Common.Core
{
	/// <summary>
	/// Разрешена ли обработка документа
	/// </summary>
	public enum DocumentTypesProcessingMode
	{
		/// <summary>
		/// Разрешена обработка
		/// </summary>
		[Description("Разрешена обработка")]
		Allowed,

		/// <summary>
		/// Запрещена обработка
		/// </summary>
		[Description("Запрещена обработка")]
		NotAllowed
	}
}
