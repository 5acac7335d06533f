using System.IO;
using Connector.Common.Core;
using Syletro.ELROTORConnector.Settings;

namespace Connector.Common.Settings
{
    /// <summary>
    /// Загрузка документов ЭДО из папок.
    /// </summary>
    public class CourierUpload
    {
        private NotStructByNameCfg _notStructByName;
        private DocExchangeCfg _notStructByXmlCard;
        private DocExchangeCfg _withSignature;
        private UploadCorrectStructDocument _uploadCorrectStructDocument;
        private UploadByZipArchive _byZipArchive;

        public CourierUpload()
        {
        }

        /// <summary>
        /// Builds the upload folders under path\OUT: Struct, Tickets, NotStructByCard,
        /// WithSignature and ByZip. Each setter creates its folder.
        /// </summary>
        public CourierUpload(string path)
        {
            Struct = new UploadStructDocument
            {
                Path = System.IO.Path.Combine(path, "OUT", "Struct")
            };
            UploadTicket = new UploadTicket
            {
                TicketPath = System.IO.Path.Combine(path, "OUT", "Tickets")
            };
            _notStructByXmlCard = new DocExchangeCfg
            {
                Path = System.IO.Path.Combine(path, "OUT", "NotStructByCard")
            };
            _withSignature = new DocExchangeCfg
            {
                Path = System.IO.Path.Combine(path, "OUT", "WithSignature")
            };
            // This first goes through the lazy getter, which creates an empty archive config and
            // sets its path. The next statement then replaces that object directly through the
            // field.
            ByZipArchive.Path = System.IO.Path.Combine(path, "OUT", "ByZip");
            _byZipArchive = new UploadByZipArchive
            {
                Path = System.IO.Path.Combine(path, "OUT", "ByZip")
            };
            UploadCorrectStructDocument = new UploadCorrectStructDocument();
        }

        /// <summary>
        /// Актив для будущей подписи.
        /// </summary>
        public bool FutureDocSing { get; set; }

        /// <summary>
        /// Загрузка входящих документов счета, акты (ДБФ).
        /// </summary>
        public UploadByDbf ByDbf { get; set; }

        /// <summary>
        /// Протокол.
        /// </summary>
        public UploadTicket UploadTicket { get; set; }

        /// <summary>
        /// Коррекция структурированных документов.
        /// </summary>
        public UploadCorrectStructDocument UploadCorrectStructDocument
        {
            get
            {
                return _uploadCorrectStructDocument ?? (_uploadCorrectStructDocument = new UploadCorrectStructDocument());
            }
            set { _uploadCorrectStructDocument = value; }
        }

        /// <summary>
        /// Загрузка документов из ZIP архива.
        /// </summary>
        public UploadByZipArchive ByZipArchive
        {
            get
            {
                return _byZipArchive ?? (_byZipArchive = new UploadByZipArchive());
            }
            set
            {
                // Assignment only takes effect while the field is null, so after the first value,
                // or after the getter has created one, later sets are ignored.
                if (_byZipArchive == null)
                {
                    _byZipArchive = value;
                }
            }
        }

        /// <summary>
        /// Доступна ли загрузка.
        /// </summary>
        public bool Enabled { get; set; }

        /// <summary>
        /// Загрузка нонструктурированных документов по параметрам
        /// </summary>
        public NotStructByNameCfg NotStructByName
        {
            get
            {
                return _notStructByName ?? (_notStructByName = new NotStructByNameCfg());
            }
            set
            {
                // Write-once: the first assigned or lazily created value stays, and later
                // assignments are ignored.
                if (_notStructByName == null)
                {
                    _notStructByName = value;
                }
            }
        }

        /// <summary>
        /// Загрузка нонструктурированных документов по картреплики
        /// </summary>
        public DocExchangeCfg NotStructByXmlCard
        {
            get
            {
                return _notStructByXmlCard ?? (_notStructByXmlCard = new DocExchangeCfg());
            }
            set
            {
                // Write-once like the other upload configs: a value is kept only if none exists
                // yet.
                if (_notStructByXmlCard == null)
                {
                    _notStructByXmlCard = value;
                }
            }
        }

        /// <summary>
        /// Загрузка документов из внешнего источника (DocProcessor)
        /// </summary>
        public DocExchangeCfg WithSignature
        {
            get
            {
                return _withSignature ?? (_withSignature = new DocExchangeCfg());
            }
            set
            {
                // Write-once: assignment is ignored once a value exists.
                if (_withSignature == null)
                {
                    _withSignature = value;
                }
            }
        }

        /// <summary>
        /// Мониторинг статуса документов в ЭДО.
        /// </summary>
        public bool StatusMonitoring { get; set; }

        /// <summary>
        /// Структурированные документы.
        /// </summary>
        public UploadStructDocument Struct { get; set; }

        /// <summary>
        /// Подставлять из расширенного атрибута сертификата значение ОблПолн.
        /// </summary>
        public bool ExtAtributeEnable { get; set; }

        /// <summary>
        /// Связка документов из транспортного контейнера.
        /// последовательность действий
        /// 1) если документ подписывается и "оригинал на просмотр" пустой, то попыткав найти документ в папке по маске в документе 
        /// если найден, то подписывается
        /// если не найден, то программа удаляется
        /// 2) если документ является протоколом и "оригинал на просмотр" пустой, то ищется документ по "Регистрационный номер представленного документа"  в поле @ИдФайл.
        /// 3) если документ является документом ON_SCHFDOPPRMARK_2_1.xml и "оригинал на просмотр" пустой, то присоединеится Титл счет_фактуры.
        /// </summary>
        public bool BindDocuments { get; set; }

        /// <summary>
        /// Создать настройки по умолчанию.
        /// </summary>
        public static CourierUpload Default()
        {
            // The default has only Struct set. The other configs are created lazily by their
            // getters.
            return new CourierUpload
            {
                Struct = new UploadStructDocument(),
            };
        }
    }
}
