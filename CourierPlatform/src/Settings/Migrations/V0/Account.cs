/*
 * XML model of one account in the old, version 0 settings file. It is read during migration and
 * matched by Login and IdEdo.
 */
namespace CourierPlatform.Settings.Migrations.V0
{
    using V2;

    /// <summary>
    /// CourierDownload comes from the V2 namespace, so version 0 download data is read with the
    /// version 2 download model.
    /// </summary>
    [System.Serializable]
    public class Account
    {
        public CourierDownload Download { get; set; }
        public string Login { get; set; }
        public string IdEdo { get; set; }
        public CourierSign Sign { get; set; }
        
    }
}
