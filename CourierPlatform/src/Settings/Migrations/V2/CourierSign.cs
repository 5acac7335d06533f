/*
 * Version 2 signing section that leads to the type code filter.
 */
namespace CourierPlatform.Settings.Migrations.V2
{
	public class CourierSign
	{
        public CertFilters Filters { get; set; }
	}
}
