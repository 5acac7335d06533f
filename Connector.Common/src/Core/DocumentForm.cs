using System.Xml.Serialization;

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

		/// <summary>
		/// XML (извещения)
		/// </summary>
		Xml,

		/// <summary>
		/// Электронный документ (факторинг)
		/// </summary>
		electronic,

		// Other names of the forms above; settings files keep the first names.
		[XmlIgnore] ArchiveFile = Archive,
		[XmlIgnore] ArchiveMode = Archive,
		[XmlIgnore] Container = Archive,
		[XmlIgnore] SingleFile = Single,
		[XmlIgnore] SingleMode = Single,
		[XmlIgnore] Content = Single,
		[XmlIgnore] Both = TwoStage,
		[XmlIgnore] TwoStageMode = TwoStage,
	}
}
