using System.ComponentModel;
using System.Xml.Serialization;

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
		NotAllowed,

		[Description("Разрешена обработка"), XmlIgnore]
		Default = Allowed,

		[Description("Запрещена обработка"), XmlIgnore]
		Exclude = NotAllowed
	}
}
