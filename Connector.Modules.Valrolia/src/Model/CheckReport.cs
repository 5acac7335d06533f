/*
 * XmlSerializer model of a CheckReportList document: a list of reports, each giving the EDI file's
 * interchange reference, one invoice with its accepted flag and error texts, and the report date.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Connector.Modules.Valrolia.Model
{
    /// <summary>
    /// Класс для сериализации списка отчётов CheckReport.
    /// </summary>
    [XmlRoot(Namespace="http://xmlschema.valrolia-mgp.com/edi/CheckReport", ElementName = "CheckReportList")]
    public class CheckReports
    {
        [XmlElement(ElementName="CheckReport")]
        public List<CheckReport> CheckReport { get; set; }
    }

    public class CheckReport
    {
        [XmlElement(ElementName = "EdiFile")]
        public EdiFile EdiFile { get; set; }

        [XmlElement(ElementName = "InvoiceList")]
        public InvoiceList InvoiceList { get; set; }

        /// <summary>
        /// Parsed as an XML dateTime, so text in any other format makes deserialization fail.
        /// </summary>
        [XmlElement(ElementName = "CheckReportDate")]
        public DateTime CheckReportDate { get; set; }
    }

    public class EdiFile
    {
        [XmlAttribute("interchangeRefNo")]
        public string InterchangeRefNo { get; set; }
    }

    public class InvoiceList
    {
        [XmlElement(ElementName = "Invoice")]
        public Invoice Invoice { get; set; }
    }

    public class Invoice
    {
        /// <summary>
        /// Read from the accepted attribute as an XML boolean (true, false, 1 or 0). If the
        /// attribute is absent the value stays false.
        /// </summary>
        [XmlAttribute("accepted")]
        public bool Accepted { get; set; }

        [XmlElement(ElementName = "Error")]
        public List<Error> Error { get; set; }
    }

    public class Error
    {
        /// <summary>
        /// The element's text content becomes Value.
        /// </summary>
        [XmlText]
        public string Value { get; set; }
    }
}
