namespace CourierPlatform.Settings.Migrations.V2
{
    using System.Collections.Generic;
    using System.Xml.Serialization;

    /// <summary>
    /// Представляет класс с настройками Модуля для Сферы Курьер
    /// </summary>
    public class CourierSettings
    {
        /// <summary>
        /// Список активных пользователей
        /// </summary>
        [XmlArrayItem("Account")]
        public List<Account> Accounts { get; set; }
    }
}
