/*
 * Decides whether a document or ticket passes the per-contragent filter rules, and whether it
 * should also be journalized in the local database; both answers come back as one tuple.
 * CheckDocument and CheckTicket both delegate to CheckContragent. CheckContragent picks the first
 * rule that fits the document's participant and then tests that rule's document-type list and
 * direction. Finding the participant's EDI code may mean loading the document through the client
 * wrapper. Company cards fetched for ticket logging are cached per instance until
 * ClearCompaniesBuffer is called, and CheckUseGeneralFilters reuses the same rule lookup to report
 * whether the general filters still apply.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;

using Connector.Common;
using Connector.Common.Core;
using Connector.Common.Settings;
using Connector.Common.Settings.FilterSettings;

using CourierPlatform.Core.Interfaces;

using Syletro.Eds.Api;

using Sphere.Shared.Core;
using Document = Syletro.Eds.Api.Document;

namespace CourierPlatform.Core.Courier.FilterHandlers
{
    /// <summary>
    /// Класс, выполняющий фильтрацию документов и квитанций по контрагентам
    /// </summary>
    public class ContragentFilterHandler : IContragentFilterHandler
    {
        /// <summary>
        /// Буфер карточек предприятий. Ключ - ЭДО номер предприятия
        /// </summary>
        private readonly ConcurrentDictionary<string, Company> _companiesBuffer = new ConcurrentDictionary<string, Company>();

        /// <summary>
        /// Проверка типа документа на соответсвие установленному фильтру по контрагентам
        /// </summary>
        /// <param name="filter">Установленные фильтры</param>
        /// <param name="document">Проверяемый документ</param>
        /// <param name="clientWrapper">Обертка подключения клиента</param>
        /// <returns>True - документ соответствует фильтру, false - не соответствует</returns>
        public (bool isMatch, bool needJournalizeInLocalDb) CheckDocument(ContragentFilter filter, Document document, IClientWrapper clientWrapper, CancellationToken cancellationToken)
        {
            Ensure.NotNull(document, nameof(document));

            // CheckDocument has no early return for an empty rule list, so an enabled filter with
            // no rules yields !ExcludeOther from CheckContragent.
            var (contragentCanProcess, needJournalizeInLocalDb) = CheckContragent(filter, document, clientWrapper, cancellationToken);
            if (!contragentCanProcess)
            {
                Logger.Write($"Документ с идентификатором [{document.Id}] не соответствует установленному фильтру по контрагентам.");
            }

            return (contragentCanProcess, needJournalizeInLocalDb);
        }

        /// <summary>
        /// Проверка типа квитанции на соответсвие установленному фильтру по контрагентам
        /// </summary>
        /// <param name="filter">Установленные фильтры</param>
        /// <param name="document">Проверяемый документ</param>
        /// <param name="ticketId">Идентификатор квитанции</param>
        /// <param name="clientWrapper">Обертка подключения клиента</param>
        /// <returns>True - квитанция соответствует фильтру, false - не соответствует</returns>
        public (bool isMatch, bool needJournalizeInLocalDb) CheckTicket(ContragentFilter filter, Document document, long ticketId, IClientWrapper clientWrapper, CancellationToken cancellationToken)
        {
            Ensure.NotNull(document, nameof(document));

            // A disabled filter or one with no rules passes the ticket before any company lookup,
            // so no server request is made. With an enabled filter and no rules this gives true
            // even when ExcludeOther is set, unlike CheckDocument.
            if (!filter.Enabled || filter.ContragentRules == null || !filter.ContragentRules.Any())
            {
                return (true, false);
            }

            // Both cards are fetched only for the two log lines below; either can be null when the
            // lookup fails, hence the null-conditional access.
            var buyerCompany = GetCompany(document.BuyerCode, clientWrapper);
            var sellerCompany = GetCompany(document.SellerCode, clientWrapper);
            Logger.Write($"Контрагент (получатель) для документа [{document.Id}] c квитанцией [{ticketId}]. Данные контрагента ID:[{buyerCompany?.Id}], ИНН:[{buyerCompany?.Inn}], КПП:[{buyerCompany?.Kpp}].");
            Logger.Write($"Контрагент (отправитель) для документа [{document.Id}] с квитанцией [{ticketId}]. Данные контрагента ID:[{sellerCompany?.Id}], ИНН:[{sellerCompany?.Inn}], КПП:[{sellerCompany?.Kpp}].");

            var (contragentCanProcess, needJournalizeInLocalDb) = CheckContragent(filter, document, clientWrapper, cancellationToken);
            if (!contragentCanProcess)
            {
                Logger.Write($"Квитанция с идентификатором [{ticketId}] не соответствует установленному фильтру по контрагентам. Идентификатор документа [{document.Id}].");
            }

            return (contragentCanProcess, needJournalizeInLocalDb);
        }

        /// <summary>
        /// Drops every cached card, so the next GetCompany call for any code goes back to the
        /// server.
        /// </summary>
        public void ClearCompaniesBuffer()
        {
            _companiesBuffer.Clear();
        }

        public Company GetCompany(string ediCode, IClientWrapper clientWrapper)
        {
            Company company = null;

            try
            {
                // On a miss GetCompanyByEdiCode runs before GetOrAdd. If another caller added the
                // key first, its entry is kept and this fetched value is discarded.
                if (!_companiesBuffer.TryGetValue(ediCode, out company))
                {
                    // A null result is stored in the buffer before the throw, so later calls for
                    // the same code get null from the buffer with no request and no log line.
                    company = _companiesBuffer.GetOrAdd(ediCode, clientWrapper.GetCompanyByEdiCode(ediCode))
                        ?? throw new Exception();
                }
            }
            catch
            {
                // A null ediCode, a server error and a missing card all end here, and the method
                // returns null instead of throwing.
                Logger.Write($"Ошибка получения карточки компании. Контрагент с ИдУчЭДО [{ediCode}] не найден.");
            }

            return company;
        }

        public string GetParticipantEdiCode(Document document, IClientWrapper clientWrapper, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();

            // When SellerCode is filled the given document is used as is; otherwise the document
            // is loaded by id and the second item of the returned tuple is used.
            var clientDocument = !string.IsNullOrEmpty(document.SellerCode)
                ? document
                : clientWrapper.GetDocument(document.Id).Item2;
            if (clientDocument == null)
            {
                return string.Empty;
            }

            // When ParticipantId differs from SenderId the buyer code is returned, otherwise the
            // seller code; e.g. ParticipantId 5 with SenderId 7 gives BuyerCode.
            return clientDocument.ParticipantId != clientDocument.SenderId
                ? clientDocument.BuyerCode
                : clientDocument.SellerCode;
        }

        public bool CheckUseGeneralFilters(ContragentFilter filter, Document document, IClientWrapper clientWrapper,
            CancellationToken cancellationToken)
        {
            // Returns true without any lookup when the filter is off, has no rules, or every rule
            // has UseGeneralFilters set, since no rule could then turn general filters off.
            if (!filter.Enabled || filter.ContragentRules == null || !filter.ContragentRules.Any(x => !x.UseGeneralFilters))
            {
                return true;
            }

            var needCheckEdiCode = filter.ContragentRules?.Any(x => x.NeedCheckEdiCode) == true;
            var participantEdiCode = needCheckEdiCode ? GetParticipantEdiCode(document, clientWrapper, cancellationToken) : string.Empty;
            // Matches rules exactly as CheckContragent does, so both methods settle on the same
            // rule for one document.
            var currentContragentRule = filter.ContragentRules?.FirstOrDefault(x =>
                x.NeedCheckEdiCode && x.EdiCode == participantEdiCode
                || !x.NeedCheckEdiCode && x.Id == document.ParticipantId);

            // A document whose participant has no rule keeps the general filters.
            return currentContragentRule == null || currentContragentRule.UseGeneralFilters;
        }

        /// <summary>
        /// Проверка заполненности филтра по контрагентам и входит ли корреспондент в установленный список
        /// </summary>
        /// <param name="filter">Установленные фильтры</param>
        /// <param name="document">Проверяемый документ</param>
        /// <param name="clientWrapper">Обертка подключения клиента</param>
        /// <returns>True - коррспондент соответствует установленному фильтру / не требует проверки, false - не соответствует</returns>
        private (bool isMatch, bool needJournalizeInLocalDb) CheckContragent(ContragentFilter filter, Document document, IClientWrapper clientWrapper, CancellationToken cancellationToken)
        {
            if (!filter.Enabled)
            {
                return (true, false);
            }

            // The participant EDI code, which may need a server call, is computed only when at
            // least one rule matches by EDI code.
            var needCheckEdiCode = filter.ContragentRules?.Any(x => x.NeedCheckEdiCode) == true;
            var participantEdiCode = needCheckEdiCode ? GetParticipantEdiCode(document, clientWrapper, cancellationToken) : string.Empty;
            // && binds tighter than ||, so each rule is matched by EdiCode or by Id according to
            // its own NeedCheckEdiCode flag, and the first match in list order wins.
            var currentContragentRule = filter.ContragentRules?.FirstOrDefault(x =>
                x.NeedCheckEdiCode && x.EdiCode == participantEdiCode
                || !x.NeedCheckEdiCode && x.Id == document.ParticipantId);

            if (currentContragentRule == null)
            {
                // Contragents without a rule pass unless ExcludeOther is set; e.g. ExcludeOther
                // true gives (false, false).
                return (!filter.ExcludeOther, false);
            }

            var isMatch = CheckDocumentTypes(currentContragentRule, document.DocumentTypeCode)
                          && CheckDirection(currentContragentRule, document.SenderId, clientWrapper.CompanyId);

            // The journal flag is set only for matched documents for which
            // CommonHelper.CheckDaysBefore returns false on the rule's DaysBefore and the document
            // date.
            return (isMatch, isMatch && !CommonHelper.CheckDaysBefore(currentContragentRule.DaysBefore, document.Date));
        }

        /// <summary>
        /// Проверка направления документа на соответствие установленному фильтру по контрагентам
        /// </summary>
        /// <param name="contragent">Установленные фильтры по контрагетам</param>
        /// <param name="senderId">Идентификатор отправителя</param>
        /// <param name="companyId">Ид компании отправителя</param>
        /// <returns>True - принадлежит, false - не принадлежит</returns>
        private static bool CheckDirection(ContragentRule contragent, long senderId, long companyId)
        {
            // Both flags accept any document. DirectionIn alone accepts documents from another
            // sender, DirectionOut alone those sent by the wrapper's company, and with neither
            // flag set nothing passes. E.g. DirectionIn only, senderId 10, companyId 20 gives
            // true, while senderId 20 gives false.
            return (contragent.DirectionIn && contragent.DirectionOut)
                || (contragent.DirectionIn && senderId != companyId)
                || (contragent.DirectionOut && senderId == companyId);
        }

        /// <summary>
        /// Проверка документа на соответствие установленному фильтру по контрагентам
        /// </summary>
        /// <param name="contragent">Установленные фильтры по контрагетам</param>
        /// <param name="documentTypeCode">Код типа документа</param>
        /// <returns>True - принадлежит, false - не принадлежит</returns>
        private static bool CheckDocumentTypes(ContragentRule contragent, string documentTypeCode)
        {
            // A null or empty type list puts no restriction on the rule.
            if (contragent.DocumentTypeCodes?.Any() == true)
            {
                // Codes compare case-insensitively; e.g. Allowed with list ["A1"] accepts "a1" and
                // rejects "B2", and NotAllowed with the same list does the reverse.
                if (contragent.DocumentTypesMode == DocumentTypesProcessingMode.Allowed
                    && !contragent.DocumentTypeCodes.Contains(documentTypeCode, StringComparer.OrdinalIgnoreCase))
                {
                    return false;
                }

                if (contragent.DocumentTypesMode == DocumentTypesProcessingMode.NotAllowed
                    && contragent.DocumentTypeCodes.Contains(documentTypeCode, StringComparer.OrdinalIgnoreCase))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
