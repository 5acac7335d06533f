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
		Error,

		// Names used by the licence service (License) and by its callers (CourierPlatform) for the
		// same statuses: each is an alias, so a status returned under one name equals the others.
		[Description("Успешная валидация.")]
		No_Error = Valid,
		[Description("Успешная валидация.")]
		OperationAllowed = Valid,
		[Description("Успешная валидация.")]
		Success = Valid,
		[Description("Некорректный формат файла.")]
		Invalid_Licence = NotValid,
		[Description("Срок лицензии истёк.")]
		End_Licence = Ended,
		[Description("Лицензионный файл отсутвует.")]
		Not_found_file = NotFound,
		[Description("Критическая ошибка обработки.")]
		Error_Read = Error
	}
}
