/*
 * Structured upload shape: the shared structured options plus a WithSignature flag.
 */
namespace CourierPlatform.Settings.Migration.Versions.V15
{
	public class UploadStruct : BaseUploadStruct
	{
		public bool WithSignature { get; set; }
	}
}
