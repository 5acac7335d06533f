/*
 * Version 0 signing filter wrapper that holds the TypeCfg document type flags.
 */
namespace CourierPlatform.Settings.Migrations.V0
{
    [System.Serializable]
	public class CertFilters
	{
        public TypeCfg Type { get; set; }
	}
}
