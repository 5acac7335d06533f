using System;

namespace Connector.Common.Settings
{
    /// <summary>
    /// Certificate filter settings. Use Default() to get an instance whose nested configs are not
    /// null.
    /// </summary>
    public class CertFilters
    {
        /// <summary>
        /// Автоподстановка данных подписанта.
        /// </summary>
        public bool AutoInputDataOfSigner { get; set; }

        /// <summary>
        /// Фильтр по контрагентам.
        /// </summary>
        public ContragentCfg Contragent { get; set; }

        /// <summary>
        /// Таймаут для кэширования сертификатов. Если сертификат найден в кэше, то дальнейшего поиска по сертификатам не происходит.
        /// Если Таймаут = 0, то сертификаты всегда ищутся.
        /// Если Таймаут меньше 0, то нет ограничений по времени применимости сертификатов в кеше.
        /// </summary>
        public int Timeout { get; set; } = 1;

        /// <summary>
        /// папка с сертификатами.
        /// </summary>
        public FolderCfg Folder { get; set; }

        /// <summary>
        /// использовать при подписи документа дату = текущей дате + 15 мин.
        /// </summary>
        public bool FutureDocSing { get; set; }

        /// <summary>
        /// выпустить отозванный сертификат первопричиной.
        /// </summary>
        public bool ParentFirst { get; set; }

        /// <summary>
        /// отложить выбор сертификатов по цепочке.
        /// </summary>
        public bool Postponement { get; set; }

        /// <summary>
        /// вернуть по типу сертификата.
        /// </summary>
        public TypeCfg Type { get; set; }

        /// <summary>
        /// Fills every nested config so callers can read Contragent, Folder and Type without null
        /// checks. Timeout keeps its initializer value of 1.
        /// </summary>
        public static CertFilters Default()
        {
            return new CertFilters
            {
                Contragent = new ContragentCfg(),
                Folder = new FolderCfg(),
                Type = new TypeCfg()
            };
        }
    }
}
