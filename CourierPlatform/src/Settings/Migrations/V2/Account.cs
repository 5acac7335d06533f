/*
 * Version 2 account model that CourierSettings.xml is deserialized into. The version 2 to 3 step
 * reads only Login, IdEdo, Download and Sign from it.
 */
namespace CourierPlatform.Settings.Migrations.V2
{
    using Connector.Common.Settings;

    [System.Serializable]
    public class Account
    {
        public CourierDownload Download { get; set; }
        public CourierFactoring Factoring { get; set; }
        public string Inn { get; set; }
        public string Kpp { get; set; }
        public string Login { get; set; }
        public string IdEdo { get; set; }
        public string Password { get; set; }
        public CourierReject Reject { get; set; }
        public CourierSign Sign { get; set; }
        public CourierUpload Upload { get; set; }
    }
}
