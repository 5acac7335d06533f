/*
 * Version 2 signing filter wrapper that holds the list of type codes.
 */
namespace CourierPlatform.Settings.Migrations.V2
{
	public class CertFilters
	{
        public TypeCfg Type { get; set; }
	}
}
