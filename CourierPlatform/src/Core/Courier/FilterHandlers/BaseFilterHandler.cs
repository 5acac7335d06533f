/*
 * Combines the direction, document-type and counterparty handlers into one pass/fail decision for
 * a document or for a ticket on it, returning (check, skipCheck). When the counterparty handler
 * says the general filters apply, the date window, direction and document type are checked in that
 * order, and the first failure ends the check. Otherwise, or when all three pass without a skip,
 * the counterparty handler gives the final result. A (true, true) result lets the item through
 * with later checks skipped.
 */
using Connector.Common;
using Connector.Common.Settings;
using CourierPlatform.Core.Interfaces;
using Syletro.Eds.Api;
using System.Threading;
using Connector.Common.Settings.FilterSettings;
using Document = Syletro.Eds.Api.Document;


namespace CourierPlatform.Core.Courier.FilterHandlers
{
    public class BaseFilterHandler : IBaseFilterHandler
    {
        private readonly IContragentFilterHandler _contragentFilterHandler;
        private readonly IDirectionFilterHandler _directionFilterHandler;
        private readonly IDocumentTypeFilterHandler _documentTypeFilterHandler;

        public BaseFilterHandler(IContragentFilterHandler contragentFilterHandler,
                                 IDirectionFilterHandler directionFilterHandler,
                                 IDocumentTypeFilterHandler documentTypeFilterHandler)
        {
            _contragentFilterHandler = contragentFilterHandler;
            _directionFilterHandler = directionFilterHandler;
            _documentTypeFilterHandler = documentTypeFilterHandler;
        }

        #region Public methods

        /// <summary>
        /// Returns (true, true) when CommonHelper.CheckDaysBefore fails for the document date.
        /// Returns (false, false) when direction or document type rejects the document, and (true,
        /// true) when the type rule asks to skip further checks. For example, a document whose type
        /// is allowed but whose needSkipCheck is false goes on to the counterparty check.
        /// </summary>
        public (bool check, bool skipCheck) CheckDocument(BaseFilters filters, int? daysBefore, Document document, IClientWrapper clientWrapper, CancellationToken cancellationToken)
        {
            //needSkipCheck - если это свойство включено и при этом типа документа должна отправляться, то пропускаются проверки по отдельным фильтрам, так как нетиповые документы будут всегда захватываться фильтром типизированных документов
            if (_contragentFilterHandler.CheckUseGeneralFilters(filters.ContragentFilter, document, clientWrapper, cancellationToken))
            {
                // A document outside the daysBefore window is passed with checks skipped, not
                // rejected.
                if (!CommonHelper.CheckDaysBefore(daysBefore, document.Date))
                {
                    return (true, true);
                }

                if (!_directionFilterHandler.CheckDocument(filters, document.ReceiverId, document.SenderId, clientWrapper.CompanyId, document.Id))
                {
                    return (false, false);
                }

                var documentTypeRestults = _documentTypeFilterHandler.CheckDocument(filters.DocumentTypeFilter, document.DocumentTypeCode, document.Id, document.Date);

                if (documentTypeRestults.check == false)
                {
                    return (false, false);
                }

                if (documentTypeRestults.needSkipCheck)
                {
                    return (true, true);
                }
            }

            // Reached both when general filters do not apply and when all general checks passed
            // without a skip.
            return _contragentFilterHandler.CheckDocument(filters.ContragentFilter, document, clientWrapper, cancellationToken);
        }

        /// <summary>
        /// Same sequence as CheckDocument, but each handler is called in its ticket form so
        /// rejections are logged with the ticket id.
        /// </summary>
        public (bool check, bool skipCheck) CheckTicket(BaseFilters filters, int? daysBefore, Document document, long ticketId, IClientWrapper clientWrapper, CancellationToken cancellationToken)
        {
            //needSkipCheck - если это свойство включено и при этом типа документа должна отправляться, то пропускаются проверки по отдельным фильтрам, так как нетиповые документы будут всегда захватываться фильтром типизированных документов
            if (_contragentFilterHandler.CheckUseGeneralFilters(filters.ContragentFilter, document, clientWrapper, cancellationToken))
            {
                if (!CommonHelper.CheckDaysBefore(daysBefore, document.Date))
                {
                    return (true, true);
                }

                if (!_directionFilterHandler.CheckTicket(filters, document.ReceiverId, document.SenderId, clientWrapper.CompanyId, document.Id, ticketId))
                {
                    return (false, false);
                }

                var documentTypeRestults = _documentTypeFilterHandler.CheckTicket(filters.DocumentTypeFilter, document.DocumentTypeCode, document.Id, document.Date, ticketId);

                if (documentTypeRestults.check == false)
                {
                    return (false, false);
                }

                if (documentTypeRestults.needSkipCheck)
                {
                    return (true, true);
                }
            }

            return _contragentFilterHandler.CheckTicket(filters.ContragentFilter, document, ticketId, clientWrapper, cancellationToken);
        }
        
        /// <summary>
        /// Loads the document card so the ticket can be checked against the document's data, then
        /// delegates to the overload above; cancellation is honoured before the card request.
        /// </summary>
        public (bool check, bool skipCheck) CheckTicket(BaseFilters filters, int? daysBefore, long documentId, long ticketId, IClientWrapper clientWrapper, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();

            var (res, document) = clientWrapper.GetDocumentCard(documentId);

            // When the card request reports res as true or returns no card, the ticket is logged
            // and passed with checks skipped (true, true) instead of being rejected.
            if (res || document == null)
            {
                Logger.Error($"Невозможно проверить соответствие квитанции c идентификатором [{ticketId}] установленным фильтрам без получения карточки документа с идентификатором [{documentId}].", null);

                return (true, true);
            }

            return CheckTicket(filters, daysBefore, document, ticketId, clientWrapper, cancellationToken);
        }

        #endregion
    }
}
