using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Connector.Common.Settings
{
    /// <summary>
    /// Фильтр загрузки документов.
    /// </summary>
    public sealed class Document : BaseSettings
    {
        /// <summary>
        /// Выборка документов по контрагенту/типу документа/типу кода/приоритету кода.
        /// </summary>
        public bool ByContragents { get; set; }

        /// <summary>
        /// Выборка документов по типу кода.
        /// </summary>
        public bool ByTypeCode { get; set; }

        /// <summary>
        /// Выборка документов по приоритету кода.
        /// </summary>
        public bool ByTypeCodesPriority { get; set; }

        /// <summary>
        /// Нижняя граница.
        /// </summary>
        public DateTime DateFrom { get; set; }

        /// <summary>
        /// Верхняя граница.
        /// </summary>
        public DateTime DateTo { get; set; }

        /// <summary>
        /// Задать нестандартную маску пути.
        /// </summary>
        public string ExternMask { get; set; }

        /// <summary>
        /// Считывать/не считывать присоединенную подпись.
        /// </summary>
        public bool IsDocflowCompleted { get; set; }

        /// <summary>
        /// Сохранять/загружать присоединенный PDF.
        /// </summary>
        public bool IsPdf { get; set; }

        /// <summary>
        /// Сохранять/загружать присоединенный протокол.
        /// </summary>
        public bool IsProtocol { get; set; }

        /// <summary>
        /// Сохранять/загружать присоединенную подпись.
        /// </summary>
        public bool IsSign { get; set; }

        /// <summary>
        /// Путь для сохранения\чтения файлов.
        /// </summary>
        public string Path { get; set; }

        /// <summary>
        /// Список контрагентов.
        /// </summary>
        [XmlArrayItem("Contragent")]
        public List<Contragent> Contragents { get; set; } = new List<Contragent>();

        /// <summary>
        /// Код типа.
        /// </summary>
        [XmlArrayItem("TypeCode")]
        public List<string> TypeCodes { get; set; } = new List<string>();

        /// <summary>
        /// Приоритет кода.
        /// </summary>
        [XmlArrayItem("TypeCode")]
        public List<string> TypeCodesPriority { get; set; } = new List<string>();
    }
}
