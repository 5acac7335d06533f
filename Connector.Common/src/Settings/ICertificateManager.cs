using System.Collections.Generic;

namespace Connector.Common.Settings
{
	/// <summary>
	/// Internal, so only code inside this assembly can reach the certificate store through it.
	/// </summary>
	internal interface	ICertificateManager
	{
		/// <summary>
		/// Получение всех установленных сертификатов из хранилища.
		/// </summary>
		/// <returns>Список текущих сертификатов.</returns>
		List<Cert>					GetCertificatesFromStore();
	}
}
