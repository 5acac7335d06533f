/*
 * Checks whether a document or ticket matches the incoming/outgoing direction settings by
 * comparing the receiver and sender with the current company id. When it does not match, logs
 * which directions were switched on.
 */
using Connector.Common;
using Connector.Common.Settings.FilterSettings;
using CourierPlatform.Core.Interfaces;

namespace CourierPlatform.Core.Courier.FilterHandlers
{
    public class DirectionFilterHandler : IDirectionFilterHandler
    {
        #region Constants

        /// <summary>
        /// Words written into the rejection log to show each direction flag's state.
        /// </summary>
        private const string SwitchedOff = "выключено";

        private const string SwitchedOn = "включено";

        #endregion

        #region Public methods

        /// <summary>
        /// Проверяет документ на соответствие фильтрам по направлению документов.
        /// </summary>
        /// <param name="filters"></param>
        /// <param name="receiverId">Идентификатор получателя документа.</param>
        /// <param name="senderId">Идентификатор отправителя.</param>
        /// <param name="companyId">Идентификатор текущей компании.</param>
        /// <param name="documentId">Идентификатор документа.</param>
        /// <returns></returns>
        public bool CheckDocument(BaseFilters filters, long receiverId, long senderId, long companyId, long documentId)
        {
            // The result is that of CheckDirection; the two public methods differ only in the log
            // message, which for tickets also names the document id.
            var res = CheckDirection(filters, receiverId, senderId, companyId);

            if (res == false)
            {
                // The message shows both flag states, for example SwitchedOn for incoming and
                // SwitchedOff for outgoing under an incoming-only filter.
                Logger.Write($"Документ с идентификатором [{documentId}] не соответствует установленному фильтру по направлению. Входящие: " +
                             (filters.DirectionIn ? SwitchedOn : SwitchedOff) +
                             ". Исходящие: " +
                             (filters.DirectionOut ? SwitchedOn : SwitchedOff) + ".");
            }

            return res;
        }

        /// <summary>
        /// Проверяет квитанцию на соответствие фильтрам по направлению документов.
        /// </summary>
        /// <param name="filters"></param>
        /// <param name="receiverId">Идентификатор получателя документа.</param>
        /// <param name="senderId">Идентификатор отправителя.</param>
        /// <param name="companyId">Идентификатор текущей компании.</param>
        /// <param name="documentId">Идентификатор документа.</param>
        /// <param name="ticketId">Идентификатор квитанции.</param>
        /// <returns></returns>
        public bool CheckTicket(BaseFilters filters, long receiverId, long senderId, long companyId, long documentId, long ticketId)
        {
            var res = CheckDirection(filters, receiverId, senderId, companyId);

            if (res == false)
            {
                Logger.Write($"Квитанция с идентификатором [{ticketId}] не соответствует установленному фильтру по направлению. Входящие: " +
                             (filters.DirectionIn ? SwitchedOn : SwitchedOff) +
                             ". Исходящие: " +
                             $"{(filters.DirectionOut ? SwitchedOn : SwitchedOff)}. Идентификатор документа [{documentId}].");
            }

            return res;
        }

        #endregion

        /// <summary>
        /// With both directions off nothing passes; with both on everything passes, whoever the
        /// parties are. With only incoming on, the company must be the receiver: receiver 5 and
        /// company 7 fails, receiver 7 passes. With only outgoing on, the company must be the
        /// sender.
        /// </summary>
        private static bool CheckDirection(BaseFilters filters, long receiverId, long senderId, long companyId)
        {
            if (filters.DirectionIn == false && filters.DirectionOut == false)
            {
                return false;
            }

            if ((filters.DirectionIn && filters.DirectionOut == false) && (receiverId != companyId || filters.DirectionIn == false))
            {
                return false;
            }

            if ((filters.DirectionIn == false && filters.DirectionOut) && (senderId != companyId || filters.DirectionOut == false))
            {
                return false;
            }

            // Reached when both flags are on, or when the single enabled direction matches the
            // company.
            return true;
        }
    }
}
