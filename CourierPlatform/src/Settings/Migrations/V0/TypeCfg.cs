/*
 * Version 0 document type flags. They are nullable so that missing XML elements stay null, and the
 * migration reads null as false. The UPD and UKD flags are coarse and expand to several codes.
 */
namespace CourierPlatform.Settings.Migrations.V0
{
    [System.Serializable]
	public class TypeCfg
	{
        public bool? Invoice { get; set; }
        public bool? CorrectionInvoice { get; set; }
        public bool? Torg12 { get; set; }
        public bool? UPD_SF { get; set; }
        public bool? UPD_Dop { get; set; }
        public bool? UPD_SfDop { get; set; }
        public bool? UKD_Sf { get; set; }
        public bool? UKD_Dis { get; set; }
        public bool? UKD_SfDis { get; set; }
        public bool? UPD { get; set; }
        public bool? UKD { get; set; }

	}
}
