/*
 * Contragent filter with an Enabled switch and a list serialized as Contragent items; the list
 * starts empty, so an absent list is not null.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using CourierPlatform.Settings.Migration.Versions.V06;

namespace CourierPlatform.Settings.Migration.Versions.V14
{
	public class ContragentFilter
	{
		public bool Enabled { get; set; }
		
		[XmlArrayItem("Contragent")]
		public List<Contragent> Contragents { get; set; } = new List<Contragent>();
	}
}
