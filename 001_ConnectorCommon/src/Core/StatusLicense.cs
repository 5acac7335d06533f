using System.ComponentModel;

namespace Connector.Common.Core
{
	/// <summary>
	/// Статус лицензии.
	/// </summary>
	public enum StatusLicense
	{
		/// <summary>
		/// Успешная валидация.
		/// </summary>
		[Description("Успешная валидация.")]
		Valid,

		/// <summary>
		/// Некорректный формат файла.
		/// </summary>
		[Description("Некорректный формат файла.")]
		NotValid,

		/// <summary>
		/// Срок лицензии истёк.
		/// </summary>
		[Description("Срок лицензии истёк.")]
		Ended,

		/// <summary>
		/// Лицензионный файл отсутвует.
		/// </summary>
		[Description("Лицензионный файл отсутвует.")]
		NotFound,

		/// <summary>
		/// Критическая ошибка обработки.
		/// </summary>
		[Description("Критическая ошибка обработки.")]
		Error
	}
}
