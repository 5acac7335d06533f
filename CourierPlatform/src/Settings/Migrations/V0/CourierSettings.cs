/*
 * Root of the version 0 settings file. XmlArrayItem names each list entry an Account element.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace CourierPlatform.Settings.Migrations.V0
{
    [System.Serializable]
    public class CourierSettings
    {
        [XmlArrayItem("Account")]
        public List<Account> Accounts { get; set; }
    }
}
