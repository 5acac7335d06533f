/*
 * Gives the manager set through SetManager, or a new CertificateManager on each call when none is
 * set; SetManager(null) brings back the default.
 */
namespace Connector.Common.Settings
{
    internal static class CertificateManagerFactory
    {
        #region Static Fields
        private static ICertificateManager _customCertificateManager;
        #endregion

        #region Methods
        internal static ICertificateManager Create()
        {
            if (_customCertificateManager != null)
            {
                return _customCertificateManager;
            }

            return new CertificateManager();
        }

        internal static void SetManager(ICertificateManager certificateManager)
        {
            _customCertificateManager = certificateManager;
        }
        #endregion
    }
}
