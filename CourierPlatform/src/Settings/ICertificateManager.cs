/*
 * Declares a contract for reading certificates from a certificate store.
 */
using Connector.Common.Settings;
using System.Collections.Generic;

namespace CourierPlatform.Settings
{
  internal interface ICertificateManager
  {
    ICollection<Cert> GetCertificatesFromStore();
  }
}
