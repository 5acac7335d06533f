using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Syletro.Eds.Core;

namespace Connector.Common.Settings
{
    /// <summary>
    /// Настройки машиночитаемых доверенностей учётной записи
    /// </summary>
    public class MchdSettings : IDeepCloneable<MchdSettings>
    {
        /// <summary>
        /// Активировать отправку с доверенностью
        /// </summary>
        public bool Enabled { get; set; }

        /// <summary>
        /// Доверенность по умолчанию
        /// </summary>
        public DefaultMchd DefaultMchd { get; set; } = new DefaultMchd();

        /// <summary>
        /// Доверенности для контрагентов
        /// </summary>
        public ContragentMchdSettings ContragentSettings { get; set; } = new ContragentMchdSettings();

        /// <summary>
        /// True when signing must choose a power of attorney: the settings are on and either the
        /// default one or the counterparty rules are on.
        /// </summary>
        public bool CheckEnabled()
        {
            return Enabled && (DefaultMchd?.Enabled == true || ContragentSettings?.Enabled == true);
        }

        public MchdSettings DeepClone()
        {
            var clone = (MchdSettings)MemberwiseClone();
            clone.DefaultMchd = (DefaultMchd)DefaultMchd?.DeepClone();
            clone.ContragentSettings = ContragentSettings?.DeepClone();
            return clone;
        }
    }

    /// <summary>
    /// Доверенность
    /// </summary>
    public class Mchd : IDeepCloneable<Mchd>
    {
        /// <summary>
        /// Отображаемое имя доверенности
        /// </summary>
        public string Name { get; set; }

        public string Uuid { get; set; }

        public string AccessMode { get; set; }

        /// <summary>
        /// Имя файла доверенности
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// Путь к файлу доверенности
        /// </summary>
        public string FilePath { get; set; }

        /// <summary>
        /// Путь к файлу подписи доверенности
        /// </summary>
        public string SignaturePath { get; set; }

        [XmlElement(IsNullable = true)]
        public DateTime? StartDate { get; set; }

        public string InternalRegistrationNumber { get; set; }

        [XmlElement(IsNullable = true)]
        public DateTime? InternalRegistrationDate { get; set; }

        public MchdViewType MchdViewType { get; set; } = MchdViewType.StatusMark;

        public Mchd DeepClone()
        {
            return (Mchd)MemberwiseClone();
        }
    }

    /// <summary>
    /// Доверенность по умолчанию
    /// </summary>
    public class DefaultMchd : Mchd
    {
        public bool Enabled { get; set; }
    }

    /// <summary>
    /// Доверенности для контрагентов
    /// </summary>
    public class ContragentMchdSettings : IDeepCloneable<ContragentMchdSettings>
    {
        public bool Enabled { get; set; }

        public List<ContragentMchdRule> ContragentMchdRules { get; set; } = new List<ContragentMchdRule>();

        public List<Mchd> MchdItems { get; set; } = new List<Mchd>();

        public ContragentMchdSettings DeepClone()
        {
            var clone = (ContragentMchdSettings)MemberwiseClone();
            clone.ContragentMchdRules = ContragentMchdRules?.DeepClone();
            clone.MchdItems = MchdItems?.DeepClone();
            return clone;
        }
    }

    /// <summary>
    /// Доверенность для контрагента: по ИдЭДО (NeedCheckEdiCode) или по идентификатору компании
    /// </summary>
    public class ContragentMchdRule : IDeepCloneable<ContragentMchdRule>
    {
        public string EdiCode { get; set; }

        public long Id { get; set; }

        public string Inn { get; set; }

        public string Kpp { get; set; }

        /// <summary>
        /// Имя доверенности из MchdItems; пустое - подписывать без доверенности
        /// </summary>
        public string MchdName { get; set; }

        public string Name { get; set; }

        public bool NeedCheckEdiCode { get; set; }

        public string Ogrn { get; set; }

        public ContragentMchdRule DeepClone()
        {
            return (ContragentMchdRule)MemberwiseClone();
        }
    }
}
