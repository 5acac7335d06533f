/*
 * Read-write card of a document's identity, dates, folder, form type, parties and sums.
 */
using System;
using Syletro.Eds.Core;

namespace Connector.Common
{
    public interface IDocinfo
    {
        DateTime Date { get; set; }
        DateTime DateCreated { get; set; }
        /// <summary>
        /// DateReceived may be null, unlike Date and DateCreated.
        /// </summary>
        DateTime? DateReceived { get; set; }
        string DocumentTypeCode { get; set; }
        string Filename { get; set; }
        DocumentFolder Folder { get; set; }
        DocumentFormType FormType { get; set; }
        /// <summary>
        /// Read-only text form of FormType and the only property here without a setter.
        /// </summary>
        string FormTypeStr { get; }
        long Id { get; set; }
        /// <summary>
        /// All three sums are nullable, so a missing amount differs from zero.
        /// </summary>
        decimal? NetSum { get; set; }
        string Number { get; set; }
        long ParticipantId { get; set; }
        string ParticipantName { get; set; }
        long ReceiverId { get; set; }
        string ReceiverInn { get; set; }
        string ReceiverName { get; set; }
        long SenderId { get; set; }
        string SenderInn { get; set; }
        string SenderName { get; set; }
        decimal? TotalSum { get; set; }
        decimal? VatSum { get; set; }
    }
}
