/*
 * A mutable data holder that implements IDocinfo and describes one document. It carries its dates,
 * type code, file name, folder and form type, its money sums, and the ids, names and INNs of the
 * sender, the receiver and the participant. Every member is a plain auto-property except
 * FormTypeStr, which is computed from FormType.
 */
namespace CourierPlatform.Core.Courier
{
    using System;
    using Connector.Common;
    using Syletro.Eds.Core;

    public class Docinfo : IDocinfo
    {
        public DateTime Date { get; set; }
        public DateTime DateCreated { get; set; }
        /// <summary>
        /// Nullable, so a document that has no receipt date holds null rather than a default
        /// DateTime.
        /// </summary>
        public DateTime? DateReceived { get; set; }
        public string DocumentTypeCode { get; set; }
        public string Filename { get; set; }
        public DocumentFolder Folder { get; set; }
        public DocumentFormType FormType { get; set; }
        /// <summary>
        /// Read-only and computed on every read from FormType, so it always matches the current
        /// FormType value and cannot be set on its own.
        /// </summary>
        public string FormTypeStr
        {
            get
            {
                return this.FormType.ToString();
            }
        }
        public long Id { get; set; }
        /// <summary>
        /// The three sums are nullable decimals, so "no value" stays distinct from zero.
        /// </summary>
        public decimal? NetSum { get; set; }
        public string Number { get; set; }
        public long ParticipantId { get; set; }
        public string ParticipantName { get; set; }
        public long ReceiverId { get; set; }
        public string ReceiverInn { get; set; }
        public string ReceiverName { get; set; }
        public long SenderId { get; set; }
        public string SenderInn { get; set; }
        public string SenderName { get; set; }
        public decimal? TotalSum { get; set; }
        public decimal? VatSum { get; set; }
    }
}
