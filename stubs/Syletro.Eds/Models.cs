// Stand-in for the maker's EDI client library and its server, written from this project's callers; not the real library.
using System;
using System.Collections.Generic;
using Syletro.Eds.Core;

namespace Syletro.Eds.Api
{
    [Serializable]
    public class FileContent
    {
        public byte[] Content { get; set; }
        public string Filename { get; set; }
        public string MimeType { get; set; }
    }

    public interface ISignatureMchdIdentify
    {
        string MchdUuid { get; set; }
        string MchdAccessMode { get; set; }
        string MchdFileName { get; set; }
        byte[] MchdFile { get; set; }
        byte[] MchdSignature { get; set; }
    }

    internal static class Mchd
    {
        internal static T CopyFrom<T>(this T to, ISignatureMchdIdentify from) where T : ISignatureMchdIdentify
        {
            to.MchdUuid = from.MchdUuid;
            to.MchdAccessMode = from.MchdAccessMode;
            to.MchdFileName = from.MchdFileName;
            to.MchdFile = from.MchdFile;
            to.MchdSignature = from.MchdSignature;
            return to;
        }
    }

    /// <summary>Detached signature with its power of attorney.</summary>
    [Serializable]
    public class Signature : ISignatureMchdIdentify
    {
        public string MchdUuid { get; set; }
        public string MchdAccessMode { get; set; }
        public string MchdFileName { get; set; }
        public byte[] MchdFile { get; set; }
        public byte[] MchdSignature { get; set; }
        public byte[] Content { get; set; }
    }

    /// <summary>Content with its detached signature, as sent to the server.</summary>
    [Serializable]
    public class SignedContent : ISignatureMchdIdentify
    {
        public string MchdUuid { get; set; }
        public string MchdAccessMode { get; set; }
        public string MchdFileName { get; set; }
        public byte[] MchdFile { get; set; }
        public byte[] MchdSignature { get; set; }
        public byte[] Content { get; set; }
        public byte[] Signature { get; set; }
        public string MimeType { get; set; }
        public string Filename { get; set; }
    }

    /// <summary>A signature stored with a document; <see cref="Image"/> is the detached signature.</summary>
    [Serializable]
    public class DocumentSign : ISignatureMchdIdentify
    {
        public string MchdUuid { get; set; }
        public string MchdAccessMode { get; set; }
        public string MchdFileName { get; set; }
        public byte[] MchdFile { get; set; }
        public byte[] MchdSignature { get; set; }
        public byte[] Image { get; set; }
    }

    [Serializable]
    public class SignatureWithTicket
    {
        public byte[] Signature { get; set; }
        public TicketDetails Ticket { get; set; }
    }

    [Serializable]
    public class Attachment
    {
        public long Id { get; set; }
        public FileContent Content { get; set; }
    }

    [Serializable]
    public class Barcode
    {
        public string Value { get; set; }
        public BarcodeType Type { get; set; }
    }

    [Serializable]
    public class DocumentRef
    {
        public string Number { get; set; }
        public DateTime Date { get; set; }
    }

    /// <summary>Card of a document to upload (also read from card files by XmlSerializer).</summary>
    [Serializable]
    public class DocumentCard
    {
        public FileContent Content { get; set; }
        public string TypeCode { get; set; }
        public string Number { get; set; }
        public DateTime Date { get; set; }
        public string Comment { get; set; }
        public long ParentDocumentId { get; set; }
        public Signature Signature { get; set; }
        public List<KeyValueObject> Attributes { get; set; } = new List<KeyValueObject>();
        public List<FileContent> Attachments { get; set; }
        public bool RequestSign { get; set; }
        public decimal? NetSum { get; set; }
        public decimal? TotalSum { get; set; }
        public decimal? VatSum { get; set; }
        public Barcode Barcode { get; set; } = new Barcode();
        public DocumentRef Contract { get; set; }
        public RelationType Relation { get; set; }
        public bool ExistRouteSigner { get; set; }
        public List<KeyValueObject> Properties { get; set; }
    }

    [Serializable]
    public class DocumentRelation
    {
        public long Id { get; set; }
        public long ParentId { get; set; }
        public RelationType Relation { get; set; }
        public string Description { get; set; }
    }

    [Serializable]
    public class Document
    {
        public long Id { get; set; }
        public long TypeId { get; set; }
        public string TypeName { get; set; }
        public string DocumentTypeCode { get; set; }
        public string FormatCode { get; set; }
        public string FormatVersion { get; set; }
        public TransportDocumentType Type { get; set; }
        public DocumentFormType FormType { get; set; }
        public string Filename { get; set; }
        public string Number { get; set; }
        public DateTime Date { get; set; }
        public DateTime Created { get; set; }
        public string Description { get; set; }
        public string Comment { get; set; }
        public long SenderId { get; set; }
        public string SenderName { get; set; }
        public long ReceiverId { get; set; }
        public string ReceiverName { get; set; }
        public string SellerCode { get; set; }
        public string BuyerCode { get; set; }
        public long ParticipantId { get; set; }
        public string ParticipantName { get; set; }
        public Actions Actions { get; set; }
        public DocumentStatus Status { get; set; }
        public string StatusName { get; set; }
        public DateTime StatusChanged { get; set; }
        public bool IsDocflowCompleted { get; set; }
        public string RejectReason { get; set; }
        public string RevokeReason { get; set; }
        public bool RequestSign { get; set; }
        public decimal? NetSum { get; set; }
        public decimal? VatSum { get; set; }
        public decimal? TotalSum { get; set; }
        public bool IsMarked { get; set; }
        public DateTime? SendDate { get; set; }
        public DateTime? ReceiveDate { get; set; }
        public string ContractNumber { get; set; }
        public DateTime? ContractDate { get; set; }
        public string ContractDescription { get; set; }
        public BarcodeType? BarcodeType { get; set; }
        public string BarcodeValue { get; set; }
        public bool IsRoaming { get; set; }
        public bool IsPrintable { get; set; }
        public bool ExistRouteSigner { get; set; }
        public string PackageId { get; set; }
        public FileContent Content { get; set; }
        public List<DocumentRelation> Relations { get; set; } = new List<DocumentRelation>();

        internal Document Copy() => (Document)MemberwiseClone();
    }

    [Serializable]
    public class DocumentEvent
    {
        public long Id { get; set; }
        public long DocumentId { get; set; }
        public DocumentEventType EventType { get; set; }
        public DateTime Date { get; set; }
        public DocumentRelationType DocumentRelationType { get; set; }
        public long? TicketId { get; set; }
        public TransportDocumentType? TicketType { get; set; }
        public ExtendedDocumentType? ExtendedTicketType { get; set; }
    }

    [Serializable]
    public class SubscriptionEventsWithTotals
    {
        public long Totals { get; set; }
        public DocumentEvent[] Events { get; set; }
    }

    [Serializable]
    public class Ticket
    {
        public long Id { get; set; }
        public DateTime Date { get; set; }
        public long? DocumentId { get; set; }
        public Direction Direction { get; set; }
        public TransportDocumentType Type { get; set; }
        public ExtendedDocumentType ExtendedType { get; set; }

        public override string ToString() => $"Квитанция {Id} ({Type}, {ExtendedType}) документа {DocumentId}";
    }

    [Serializable]
    public class TicketDetails : Ticket
    {
        public FileContent Content { get; set; }
        public bool NeedReply { get; set; }
        public Signature[] Signature { get; set; }

        internal TicketDetails Copy() => (TicketDetails)MemberwiseClone();
    }

    [Serializable]
    public class DocumentRouteStage
    {
        public int Number { get; set; }
        public string UserLogin { get; set; }
        public string ProcessedByLogin { get; set; }
    }

    [Serializable]
    public class DocumentHistory
    {
        public DateTime Date { get; set; }
        public DocumentStatus Status { get; set; }
        public string StatusName { get; set; }
    }

    [Serializable]
    public class Client
    {
        public string Inn { get; set; }
        public string Name { get; set; }
        public string RegistrationRequisites { get; set; }
    }

    [Serializable]
    public class Company : Client
    {
        public long Id { get; set; }
        public string Code { get; set; }
        public string Kpp { get; set; }
        public string RegistryNumber { get; set; }
        public CompanyType CompanyType { get; set; }

        internal Company Copy() => (Company)MemberwiseClone();
    }

    [Serializable]
    public class Person
    {
        public Person()
        {
        }

        public Person(string lastName, string firstName, string middleName)
        {
            LastName = lastName;
            FirstName = firstName;
            MiddleName = middleName;
        }

        public string LastName { get; set; }
        public string FirstName { get; set; }
        public string MiddleName { get; set; }
    }

    [Serializable]
    public class Signer
    {
        public string Title { get; set; }
        public Person Person { get; set; }
    }

    [Serializable]
    public class User : Signer
    {
        public long Id { get; set; }
        public string Login { get; set; }
        public string Company { get; set; }
    }

    public class UserIdentity
    {
        public long Id { get; set; }
    }

    public class Certificate
    {
        public string Subject { get; set; }
        public string Thumbprint { get; set; }
        public DateTime NotBefore { get; set; }
        public DateTime NotAfter { get; set; }
    }

    public class ApiDocumentFilter
    {
        internal long? ParticipantId;

        public DateTime? From { get; set; }
        public DateTime? To { get; set; }
        public DateTime? CreatedFrom { get; set; }
        public DateTime? CreatedTo { get; set; }
        public string DocumentTypeCode { get; set; }
        public string FileName { get; set; }
        public DocumentFolder? Folder { get; set; }
        public bool? IsDocflowCompleted { get; set; }

        /// <summary>Only documents exchanged with this company.</summary>
        public void SetParticipantId(long participantId) => ParticipantId = participantId;
    }

    [Serializable]
    public class ClientQuery
    {
        public string Inn { get; set; }
        public string Kpp { get; set; }
    }

    /// <summary>A document the server sends to each receiver once the window From..To is open.</summary>
    [Serializable]
    public class DelayedDispatch
    {
        public DateTime From { get; set; }
        public DateTime To { get; set; }
        public bool IsNeedSign { get; set; }
        public List<ClientQuery> Receivers { get; set; }
        public string Number { get; set; }
        public string FileName { get; set; }
        public string TypeCode { get; set; }
        public string MimeType { get; set; }
        public byte[] Content { get; set; }
    }

    public class Classifier
    {
        public long Id { get; set; }
    }

    public class ClassifierTemplate
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public bool IsRequired { get; set; }
        public bool IsSelectOnly { get; set; }
    }

    public class ClassifierValue
    {
        public string Value { get; set; }
    }

    public class DocumentSearchArguments : Search.DocumentSearchArguments
    {
    }

    /// <summary>Input of a buyer title (acceptance of an UPD/UCD).</summary>
    [Serializable]
    public class UniversalDocumentAcceptInfo
    {
        public string DealSummary { get; set; }
        public DateTime? Date { get; set; }
        public DocumentSignerInfo[] DocumentSigner { get; set; }
        public AcceptanceCode AcceptanceCode { get; set; }
    }

    [Serializable]
    public class DocumentSignerInfo
    {
        public SignerAuthority SignerAuthority { get; set; }
        public InfoSigner Signer { get; set; }
    }

    [Serializable]
    public class SignerAuthority
    {
        public int Condition { get; set; }
        public string Authority { get; set; }
        public int AuthorityScope { get; set; }
        public string OrgAuthority { get; set; }
    }

    [Serializable]
    public class InfoSigner
    {
        public string Title { get; set; }
        public Person Person { get; set; }
        public string Inn { get; set; }
        public string Name { get; set; }
        public SignerType SignerType { get; set; }
        public string RegistrationRequisites { get; set; }
    }

    /// <summary>Document type codes the server knows.</summary>
    public static class DocumentTypeCode
    {
        public const string UPD_SF = "UPD_SF";
        public const string UPD_DOP = "UPD_DOP";
        public const string UPD_SF_DOP = "UPD_SF_DOP";
        public const string UCD_CSF = "UCD_CSF";
        public const string UCD_DIC = "UCD_DIC";
        public const string UCD_CSF_DIC = "UCD_CSF_DIC";
        public const string SF = "SF";
        public const string CSF = "CSF";
        public const string WAYBILL = "WAYBILL";
        public const string ACTFNS = "ACTFNS";
        public const string TN = "TN";
        public const string ACT = "ACT";
        public const string BILL = "BILL";
        public const string ACCOUNT = "ACCOUNT";
        public const string AGREEMENT = "AGREEMENT";
        public const string ADD_AGREEMENT = "ADD_AGREEMENT";
        public const string DOCUMENT = "DOCUMENT";
        public const string ORDERS = "ORDERS";
        public const string DESADV = "DESADV";
        public const string RECADV = "RECADV";
        public const string PRICAT = "PRICAT";
        public const string PRIRASXPRIN = "PRIRASXPRIN";
        public const string AKTSVER = "AKTSVER";
        public const string Agreement_Cooperation = "Agreement_Cooperation";
    }

    public class ClientException : Exception
    {
        public ClientException(string errorNumber, int httpStatusCode, string message)
            : base($"{errorNumber}: {message}")
        {
            ErrorNumber = errorNumber;
            HttpStatusCode = httpStatusCode;
        }

        public string ErrorNumber { get; }
        public int HttpStatusCode { get; }
    }
}

namespace Syletro.Eds.Api.Search
{
    public class DocumentSearchArguments
    {
        public DateRange Date { get; set; }
        public string Number { get; set; }
        public long FirstCompanyId { get; set; }
        public long SecondCompanyId { get; set; }
    }
}
