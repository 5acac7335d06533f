/*
 * Signing filter shape with Input and Output flags plus type, correction-type and Contragent
 * sub-settings.
 */
using System;
using CourierPlatform.Settings.Migration.Versions.V02;
using CourierPlatform.Settings.Migration.Versions.V03;
using CourierPlatform.Settings.Migration.Versions.V05;
using CourierPlatform.Settings.Migration.Versions.V06;
using TypeCfg = CourierPlatform.Settings.Migration.Versions.V02.TypeCfg;

namespace CourierPlatform.Settings.Migration.Versions.V11
{
	public class CertFilters
	{
		public bool Input { get; set; }
		public bool Output { get; set; }
		/// <summary>
		/// The alias pins TypeCfg to V02, so a same-named type in another imported namespace cannot
		/// make the name ambiguous.
		/// </summary>
		public TypeCfg Type { get; set; }
		public CorrectionDocumentTypeCfg CorrectionDocumentType { get; set; }
		public ContragentCfg Contragent { get; set; }
	}
}
