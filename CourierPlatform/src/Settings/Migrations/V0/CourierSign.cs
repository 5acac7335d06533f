/*
 * Version 0 signing section that leads to the document type filter flags.
 */
namespace CourierPlatform.Settings.Migrations.V0
{
    [System.Serializable]
	public class CourierSign
	{
        public CertFilters Filters { get; set; }
	}
}
