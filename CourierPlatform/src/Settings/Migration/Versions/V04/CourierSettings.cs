using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using CourierPlatform.Settings.Migration.Versions.V03;

namespace CourierPlatform.Settings.Migration.Versions.V04
{
    /// <summary>
    /// Класс Схема БД
    /// </summary>
    [Serializable]
    [XmlRoot]
    public class CourierSettings : IBaseCourierSettings
    {
        /// <summary>
        /// Element type is the V03 Account, so a V04 file holds the same account layout as V03.
        /// </summary>
        public List<Account> Accounts { get; set; }

        /// <summary>
        /// Stored as a bare integer; no unit or range is enforced by this schema.
        /// </summary>
        public int ExchangePeriod { get; set; }
        public string ApiUrl { get; set; }

        /// <summary>
        /// Номер версии настроек, можно не проверять при получении настроек
        /// </summary>
        public int SchemeVersion { get; set; }
    }
}
