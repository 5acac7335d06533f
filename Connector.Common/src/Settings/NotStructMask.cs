/*
 * Placeholders allowed in unstructured file-name masks, numbered 0 for ReceiverId through 18 for
 * Trash.
 */
namespace Connector.Common.Settings
{
    public enum NotStructMask
    {
        ReceiverId,
        InnKpp,
        Number,
        Date,
        TypeCode,
        Comment,
        RequestSign,
        NetSum,
        TotalSum,
        VatSum,
        Relation,
        ParentDocumentId,
        BarcodeType,
        BarcodeValue,
        ContractNumber,
        ContractDate,
        ContentMimeType,
        AttributeKey,
        Trash,
        /// <summary>
        /// These aliases share values with InnKpp and AttributeKey, so ToString on either value may
        /// return either name.
        /// </summary>
        Inn = InnKpp,
        Attribute = AttributeKey,
    }
}
