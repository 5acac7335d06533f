// Stand-in for the maker's EDI client library and its server, written from this project's callers; not the real library.

namespace Syletro.Eds.Api.Enums { internal static class NamespaceAnchor { } }
namespace Syletro.Eds.Common { internal static class NamespaceAnchor { } }
namespace Eds.Utils { internal static class NamespaceAnchor { } }
namespace Eds.Api.Public { internal static class NamespaceAnchor { } }

namespace Syletro.Eds.Api
{
    public enum ExtendedDocumentType
    {
        ATTACHED_DOCUMENT_RECEIPT, DOCUMENT_RECEIPT_RECEIPT, DELIVERY_NOTIFICATION, SUPPLEMENTARY_AGREEMENT, INVOICE,
        IN_UPD_SF_KORR, IN_UCD_CSF, IN_UCD_CSF_KORR, IN_UCD_CSF_DIC, IN_UPD_SF, UCD_CSF, UCD_DIC, UPD_DOP, UPD_SF,
        UPD_DOP_SF, UCD_DOP_CSF, UPD_SF_DOP, ResponseOnAdditionalSigner, ResponseOnDirector,
        ResponseOnDirectorVerificationByEmail, ResponseOnDirectorVerificationByPhoneNumber,
        ResponseOnPowerOfAttorneyRevoked, UTIN, Resolution, IncomingMessage, ContractProposal, ContractOffer,
        RevokingProposal, ContractProposalAccepted, DocflowStepComplete, Ticket, TicketRoaming, IncompleteTicket,
        TorgTwelveTicket, AcceptanceCertificateTicketSign, DOCUMENT_RECEIPT_DELIVERED
    }

    public enum BarcodeType
    {
        Code128, QrCode
    }
}

namespace Syletro.Eds.Extensions
{
    [System.Flags]
    public enum DocumentActions : long
    {
    }
}

namespace Syletro.Eds.Core
{
    public enum DocumentEventType
    {
        RECEIPT_READ, RECEIPT_DELIVERED, Create, Send, CreateTicket, NewIncomingReceipt, NewIncomingGeneratedXmlDocument,
        DocumentFlowCompleted, DocumentSigned, PriceSpecificationFulfilled, PriceSpecificationRegected,
        REMOVE_FROM_SUBSCRIPTION, SUBSCRIPTION_NEW_DOCUMENT, Custom, ChangeStatus, DocumentStateChanged, Accepted, Created,
        Deleted, Delivered, DeliveredForReciever, MovedToTrash, Received, Rejected, Revoked, Sended, Signed, TicketReceived,
        TicketSended, Undefined, ReceivedRequestReview, RequestedAvoidance, RejectedAvoidance, AcceptedAvoidance,
        SignatureReject, RestoredFromTrash, NotifyAboutAcceptance, NotifyAboutSending, InvoicePosted,
        DuplicateInvoicePosted, AdditionalInvoicePosted, InformalDocumentPosted, BuyerTitlePosted, ReceiptConfirmation,
        BuyerReceiptNotice, GovernmentDocument, AddAttachment, ChangeAttachment, DeleteAttachment,
        ChangeAttachmentVersionSign, AddAttachmentVersion, CreateExtendedTicket, SignByDefaultAttachmentVersion,
        SignAssignExtendedTicket, AnswerQuestionnaire, AssignExtendedTicket, Action, CloseExtendedTicket,
        AvailableForSigning, AvailableForSigning_1C, NewTicket, ToRevoke, ArchiveRegistering, SignRequest,
        ReceiverCommunication, MarkRequest, StateChange, ChoiceRecipient, Approving, Executing, Registering, Declined,
        Routing, DocflowStep, TicketsRoaming, TransportDocument, GetTicketSign, NewEdmDocument,
        CancellationRequestSignRequest, CancellationRequest, RevocationRequest, DocumentRoute, DocumentRouteChanged,
        NewResolution, NewVersion, TransportTicketReceived, TechnologicalTicketReceived, DOCUMENT_SENT, ON_SIGNING_FORM,
        DOCUMENT_RECEIVED_BY_SERVICE, DOCUMENT_DELIVERED_AND_REGISTERED_IN_SERVICE, DOCUMENT_DELIVERED_TO_SENDER,
        DOCUMENT_ECHO_RECEIVED_BY_SERVICE, DOCUMENT_RECEIPT_DELIVERED, RIGHT_TO_SIGN_FORM, DOCUMENT_RECEIVED_BY_RECEIVER,
        DOCUMENT_LOAD_INTO_PNR, DOCUMENT_MOVE_TO_ARCHIVE_IN_PNR, DOCUMENT_REDIRECTED_TO_RE, DOCUMENT_ERROR_ON_RE_OR_OS,
        DOCUMENT_STATE_RIGHT_TO_REVOCATION, DOCUMENT_STATE_RIGHT_TO_CLOSING, DOCUMENT_STATE_RIGHT_TO_CHANGE_STATUS,
        DOCUMENT_STATE_RIGHT_TO_APPROVE, DOCUMENT_STATE_RIGHT_TO_CONFIRM, DOCUMENT_STATE_RIGHT_TO_DENY,
        DOCUMENT_STATE_RIGHT_TO_CREATE_REVISION, DOCUMENT_STATE_RIGHT_TO_COMPLETE, RIGHT_TO_SEND_ON_APPROVAL_SIGN
    }

    public enum TransportDocumentType
    {
        DELIVERY_NOTIFICATION, RECEIPT, ADDITIONAL_DOCUMENT, CORRECTION_DOCUMENT, ResponseOnAdditionalSigner,
        ResponseOnDirector, ResponseOnDirectorVerificationByEmail, ResponseOnDirectorVerificationByPhoneNumber,
        ResponseOnPowerOfAttorneyRevoked, OrderSpecification, ConsignmentNote, SpInvoice, TrnAppendix, SpAppendix,
        SpMovingAppendix, PurchasingOrder, CorrectionRequest, OrderListSpecification, ConsignmentSpecification,
        ConsignmentListSpecification, InvoiceProductUpdCorrection, InvoiceProductUpd, InvoiceProductUpdCorrectionNew,
        InvoiceProductUpdNewFormat, InvoiceProductUcdCorrection, InvoiceProductUcd, Invoice, XML, Contract, ContractCorrect,
        CommonDocument, XMLUPD, XMLSCHF, EventXML, EventDocument, TransportXMLDocumentFormalizedTransferList,
        TransportXMLDocumentBillLadingSender, TransportXMLDocumentBillLadingCarrier, AnnulmentRequest, TicketAccept,
        TicketDecline, TicketDeliveryConfirmation, TicketDenyMove, TicketForMail2, TicketRoaming, TicketGeneral,
        TicketTechnological, TicketRoamingReceiving
    }

    public enum DocumentStatus
    {
        Signed, Accepted, AcceptedAvoidance, ClarificationRequested, Delivered, Draft, IsRead, NoRoute, None, OnAgreement,
        OnRevocation, Prepared, Received, Rejected, RejectedAvoidance, RequestedAvoidance, Revoked, Sended, ToSign,
        WaitingForSend, Archive, ForIntegrationOnly, Finished, Canceled, Dispatched, WaitingForDispatch, Registered,
        Executed, Sent, Routed
    }

    public enum DocumentFormType
    {
        Xml, Xsl, Xsi, Csv, Txt, SpecialExchangeFormat, SpecialExchangeCardFormat, Spr, Sbis, Esf, SpecializedEdm, Ufebs,
        Enp, Json,

        // Any other file (PDF, images...): the callers count every listed member as structured.
        Other
    }

    public enum MchdViewType
    {
        Files, Metadata, File, StatusMark, All, Uuid
    }

    public enum DocumentFolder
    {
        Sbif_Inbox, Inbox, Expanded_Inbox, Open_Area, CourierInbox, Archive, ErrorDataArchive, ErrorFormatArchive, Income,
        NO_REQUIRED_RESPONSE_OR_RECEIPT, REQUIRED_RESPONSE, REQUIRED_RECEIPT
    }

    // Values are the signer status codes of the buyer title (SignerAuthority.Condition): 1 is an employee of the buyer.
    public enum SignerStatus
    {
        Организация__грузоотправитель = 1, Организация__получатель = 1, SdelkaDover = 2, SdelkaDirector, SfInvoice
    }

    public enum SignerType
    {
        Юр_лицо, Person, Organization, Individual, Company, PhysicalPerson, EmployeeReprOrgWhoIsSignedDocumentsOnPower
    }

    public enum UserDirectory
    {
        Contractors_ART, Сертификаты, Exchange, LocalAuth, Local, MainServerDirectory, User, CommonUserDirectory, Connector
    }

    public enum AcceptanceResultCode
    {
        Successful, ValueWithDivergence, ACCEPTED
    }

    public enum DocumentCommentVisibility
    {
        WithinOrganisation, External
    }

    public enum TicketPurpose
    {
        Delivery, Validation
    }

    public enum RelationType
    {
        Main, Correction, UcdDocument, Invoice
    }

    // Signer status codes of the buyer's title (new UPD format: 5, older: 1).
    public enum EdsSignerAuthorityCondition
    {
        Operator = 5, Buyer = 1
    }

    public enum EdsSignerAuthorityScope
    {
        ScopeInvoices
    }

    // Synonyms share a value. A ticket that waits for this box's reply reads as Incity/Outgoing/Исходящий
    // (the callers that answer such tickets test one of these three names).
    public enum Direction
    {
        In = 0, ToMe = 0, Out = 1, Incity = 2, Outgoing = 2, Исходящий = 2
    }

    public enum CompanyType
    {
        Organization = 0, Company = 0, Supplier = 1
    }

    public enum DocumentRelationType
    {
        Main, Related
    }

    // Bits 1, 4, 6, 10 and 13 (mask 9298) are the steps a box may take on a document waiting for it.
    [System.Flags]
    public enum Actions : long
    {
        Subscribe = 1, Accept = 2, Reject = 4, RejectWithTicket = 8, Sign = 16, SignWithTicket = 32, SignAccept = 64,
        AcceptWithTicket = 128, SendReceiveTicket = 256, Remove = 512, Не_согласовать = 1024, RemoveWithComment = 2048,
        ConfirmMercury = 4096, Отправить_подписание_ЗД = 8192, SignAcceptDirectum = 16384, AttachmentsAccept = 32768
    }
}
