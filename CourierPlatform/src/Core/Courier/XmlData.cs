/*
 * Keeps a per-document XML log of courier events and status changes. The caller sets Card, Events
 * and FullFileName and then calls UpdateFile. UpdateFile loads the file, or starts a new
 * EventsAndStatuses root when the file is missing or invalid, appends events whose ids are not
 * stored yet, appends a status entry when the card's status-change time is new, and saves only if
 * something was appended. Each entry holds the courier time, a readable description from the
 * tables below, the local time it was recorded, and the enum name as text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;

using Syletro.Eds.Api;
using Syletro.Eds.Core;

namespace CourierPlatform.Core.Courier
{
    internal class XmlData
    {

        /// <summary>
        /// Written into the Description attribute of Status elements, chosen by
        /// DescriptionForDocumentStatus.
        /// </summary>
        private const string DescriptionStatusAccepted = "Принят на стороне получателя";
        private const string DescriptionStatusAcceptedAvoidance = "Аннулирован на стороне получателя";
        private const string DescriptionStatusClarificationRequested = "С уточнением";
        private const string DescriptionStatusDelivered = "Доставлен";
        private const string DescriptionStatusDraft = "Черновик";
        private const string DescriptionStatusIsRead = "Прочитан";
        private const string DescriptionStatusNoRoute = "Без маршрута";
        private const string DescriptionStatusNone = "Без статуса";
        private const string DescriptionStatusOnAgreement = "На согласовании";
        private const string DescriptionStatusOnRevocation = "На отзыве";
        private const string DescriptionStatusPrepared = "Подготовлен";
        private const string DescriptionStatusReceived = "Получен";
        private const string DescriptionStatusRejected = "Отклонён на стороне получателя";
        private const string DescriptionStatusRejectedAvoidance = "Отклонено предложение аннулирования на стороне получателя";
        private const string DescriptionStatusRequestedAvoidance = "Предложено аннулирование";
        private const string DescriptionStatusRevoked = "Отозван";
        private const string DescriptionStatusSended = "Отправлен";
        private const string DescriptionStatusSigned = "Подписан на стороне получателя";
        private const string DescriptionStatusToSign = "Ожидает подписания";
        private const string DescriptionStatusWaitingForSend = "Документ ожидает отправки";
        private const string DescriptionStatusArchive = "Перенесен в архив";
        private const string DescriptionStatusForIntegrationOnly = "Документ предназначенный только для интеграции";

        /// <summary>
        /// Written into the Description attribute of Event elements, chosen by
        /// DescriptionForEventType.
        /// </summary>
        private const string DescriptionEventTypeAccepted = "Документ принят на стороне получателя";
        private const string DescriptionEventTypeCreated = "Документ создан";
        private const string DescriptionEventTypeDeleted = "Документ удалён";
        private const string DescriptionEventTypeDelivered = "Отправитель уведомлён о доставке документа на сторону получателя";
        private const string DescriptionEventTypeDeliveredForReciever = "Документ доставлен на сторону получателя";
        private const string DescriptionEventTypeMovedToTrash = "Документ перемещён в корзину";
        private const string DescriptionEventTypeReceived = "Документ получен";
        private const string DescriptionEventTypeRejected = "Документ отклонён на стороне получателя";
        private const string DescriptionEventTypeRevoked = "Документ отозван (все подтвердили отзыв)";
        private const string DescriptionEventTypeSended = "Документ отправлен";
        private const string DescriptionEventTypeSigned = "Документ подписан на стороне получателя";
        private const string DescriptionEventTypeTicketReceived = "Получена квитанция по документу";
        private const string DescriptionEventTypeTicketSended = "Отправлена квитанция по документу";
        private const string DescriptionEventTypeUndefined = "Что-то произошло";
        private const string DescriptionEventTypeReceivedRequestReview = "Получен запрос на отзыв документа";
        private const string DescriptionEventTypeRequestedAvoidance = "Получено предложение об аннулировании";
        private const string DescriptionEventTypeRejectedAvoidance = "Отправлен/получен отказ в аннулировании (предложение об аннулировании отклонено)";
        private const string DescriptionEventTypeAcceptedAvoidance = "Документ аннулирован";
        private const string DescriptionEventTypeSignatureReject = "Отказ в подписи документа";
        private const string DescriptionEventTypeRestoredFromTrash = "Документ восстановлен из корзины";

        /// <summary>
        /// Suffix for the names of the status files. This class itself writes to whatever
        /// FullFileName is set.
        /// </summary>
        internal const string FileNamePostfix = "_statuses.xml";

        /// <summary>
        /// Settable from outside but read only inside this class. Card, Events and FullFileName
        /// must all be set before UpdateFile.
        /// </summary>
        internal Document Card { private get; set; }

        /// <summary>
        /// UpdateEvents removes already stored events from this same list object, so after
        /// UpdateFile the caller's list holds only the events that were appended.
        /// </summary>
        internal List<DocumentEvent> Events { private get; set; }

        internal string FullFileName { private get; set; }

        /// <summary>
        /// Both updates always run, since they are separate statements, and the file is written
        /// once if either appended something. With a new or replaced file, UpdateStatus finds no
        /// stored statuses and always appends one, so such a file is always saved.
        /// </summary>
        internal void UpdateFile()
        {
            var xml = LoadOrCreateXml();
            var isEventChanged = UpdateEvents(xml);
            var isStatusChanged = UpdateStatus(xml);
            if (isEventChanged || isStatusChanged)
            {
                xml.Save(FullFileName);
                Logger.Write(String.Format("Статусы для документа с id [{0}] обновлены, и записаны в файл [{1}]", this.Card.Id, this.FullFileName));
            }
        }

        /// <summary>
        /// Values not listed fall back to the enum name. DescriptionForEventType follows the same
        /// rule.
        /// </summary>
        private static string DescriptionForDocumentStatus(DocumentStatus status)
        {
            switch (status)
            {
                case DocumentStatus.Accepted:
                    return DescriptionStatusAccepted;
                case DocumentStatus.AcceptedAvoidance:
                    return DescriptionStatusAcceptedAvoidance;
                case DocumentStatus.ClarificationRequested:
                    return DescriptionStatusClarificationRequested;
                case DocumentStatus.Delivered:
                    return DescriptionStatusDelivered;
                case DocumentStatus.Draft:
                    return DescriptionStatusDraft;
                case DocumentStatus.IsRead:
                    return DescriptionStatusIsRead;
                case DocumentStatus.NoRoute:
                    return DescriptionStatusNoRoute;
                case DocumentStatus.None:
                    return DescriptionStatusNone;
                case DocumentStatus.OnAgreement:
                    return DescriptionStatusOnAgreement;
                case DocumentStatus.OnRevocation:
                    return DescriptionStatusOnRevocation;
                case DocumentStatus.Prepared:
                    return DescriptionStatusPrepared;
                case DocumentStatus.Received:
                    return DescriptionStatusReceived;
                case DocumentStatus.Rejected:
                    return DescriptionStatusRejected;
                case DocumentStatus.RejectedAvoidance:
                    return DescriptionStatusRejectedAvoidance;
                case DocumentStatus.RequestedAvoidance:
                    return DescriptionStatusRequestedAvoidance;
                case DocumentStatus.Revoked:
                    return DescriptionStatusRevoked;
                case DocumentStatus.Sended:
                    return DescriptionStatusSended;
                case DocumentStatus.Signed:
                    return DescriptionStatusSigned;
                case DocumentStatus.ToSign:
                    return DescriptionStatusToSign;
                case DocumentStatus.WaitingForSend:
                    return DescriptionStatusWaitingForSend;
                case DocumentStatus.Archive:
                    return DescriptionStatusArchive;
                case DocumentStatus.ForIntegrationOnly:
                    return DescriptionStatusForIntegrationOnly;
                default:
                    return status.ToString();
            }
        }

        private static string DescriptionForEventType(DocumentEventType eventType)
        {
            switch (eventType)
            {
                case DocumentEventType.Accepted:
                    return DescriptionEventTypeAccepted;
                case DocumentEventType.Created:
                    return DescriptionEventTypeCreated;
                case DocumentEventType.Deleted:
                    return DescriptionEventTypeDeleted;
                case DocumentEventType.Delivered:
                    return DescriptionEventTypeDelivered;
                case DocumentEventType.DeliveredForReciever:
                    return DescriptionEventTypeDeliveredForReciever;
                case DocumentEventType.MovedToTrash:
                    return DescriptionEventTypeMovedToTrash;
                case DocumentEventType.Received:
                    return DescriptionEventTypeReceived;
                case DocumentEventType.Rejected:
                    return DescriptionEventTypeRejected;
                case DocumentEventType.Revoked:
                    return DescriptionEventTypeRevoked;
                case DocumentEventType.Sended:
                    return DescriptionEventTypeSended;
                case DocumentEventType.Signed:
                    return DescriptionEventTypeSigned;
                case DocumentEventType.TicketReceived:
                    return DescriptionEventTypeTicketReceived;
                case DocumentEventType.TicketSended:
                    return DescriptionEventTypeTicketSended;
                case DocumentEventType.Undefined:
                    return DescriptionEventTypeUndefined;
                case DocumentEventType.ReceivedRequestReview:
                    return DescriptionEventTypeReceivedRequestReview;
                case DocumentEventType.RequestedAvoidance:
                    return DescriptionEventTypeRequestedAvoidance;
                case DocumentEventType.RejectedAvoidance:
                    return DescriptionEventTypeRejectedAvoidance;
                case DocumentEventType.AcceptedAvoidance:
                    return DescriptionEventTypeAcceptedAvoidance;
                case DocumentEventType.SignatureReject:
                    return DescriptionEventTypeSignatureReject;
                case DocumentEventType.RestoredFromTrash:
                    return DescriptionEventTypeRestoredFromTrash;
                default:
                    return eventType.ToString();
            }
        }

        /// <summary>
        /// An existing file is kept only if it loads and has EventsAndStatuses as its root.
        /// Otherwise only the exception message is logged and a new empty root is used, which then
        /// overwrites the old file on save.
        /// </summary>
        private XmlDocument LoadOrCreateXml()
        {
            var xml = new XmlDocument();
            try
            {
                if (File.Exists(FullFileName))
                {
                    xml.Load(FullFileName);
                    if (xml.SelectSingleNode("EventsAndStatuses") == null)
                    {
                        // Thrown only to reach the fallback below; its default message is what
                        // gets logged.
                        throw new Exception();
                    }
                    return xml;
                }
            }
            catch (Exception ex)
            {
                Logger.Write(ex.Message);
            }
            xml.LoadXml("<EventsAndStatuses></EventsAndStatuses>");
            return xml;
        }

        private bool UpdateEvents(XmlDocument xml)
        {
            if (xml.DocumentElement == null)
            {
                return false;
            }
            // The Events container is created the first time one is needed.
            var events = xml.DocumentElement.SelectSingleNode("Events");
            if (events == null)
            {
                events = xml.CreateElement("Events");
                xml.DocumentElement?.AppendChild(events);
            }
            var xmlEvents = events.ChildNodes;
            var newEvents = Events;
            // Every child of Events must be an element with a numeric CourierID; anything else
            // makes the cast or long.Parse throw out of UpdateFile. For example, with ids 5 and 7
            // stored and incoming ids 5, 7 and 9, only 9 is appended and the method returns true.
            // With incoming ids 5 and 7 alone, it returns false.
            foreach (XmlElement e in xmlEvents)
            {
                var id = long.Parse(e.GetAttribute("CourierID"));
                // Find and Remove act on the first match only, so an id that appears twice in the
                // incoming list is still appended once.
                var ev = newEvents.Find(p => p.Id == id);
                if (ev != null)
                {
                    newEvents.Remove(ev);
                }
            }
            if (newEvents.Any())
            {
                foreach (var e in newEvents)
                {
                    var newElement = xml.CreateElement("Event");
                    newElement.SetAttribute("CourierID", e.Id.ToString());
                    // InvariantCulture gives the MM/dd/yyyy HH:mm:ss pattern, which is the format
                    // UpdateStatus parses back from CourierTime.
                    newElement.SetAttribute("CourierTime", e.Date.ToString(CultureInfo.InvariantCulture));
                    newElement.SetAttribute("Description", DescriptionForEventType(e.EventType));
                    newElement.SetAttribute("ElrotorConnectorTime", DateTime.Now.ToString(CultureInfo.InvariantCulture));
                    // The enum name goes into the text and the readable form into Description.
                    newElement.InnerText = e.EventType.ToString();
                    events.AppendChild(newElement);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Appends one Status unless a stored CourierTime equals the card's StatusChanged cut to
        /// whole seconds. For example, a change at 10:15:30.700 is written as 10:15:30, parsed back
        /// as 10:15:30.000, and matches on the next run, so nothing is added.
        /// </summary>
        private bool UpdateStatus(XmlDocument xml)
        {
            if (xml.DocumentElement == null)
            {
                return false;
            }
            var xmlStatuses = xml.DocumentElement.SelectSingleNode("Statuses");
            if (xmlStatuses == null)
            {
                xmlStatuses = xml.CreateElement("Statuses");
                xml.DocumentElement?.AppendChild(xmlStatuses);
            }
            // Children are cast to XmlElement, so Statuses must contain only elements.
            foreach (var ch in xmlStatuses.ChildNodes)
            {
                DateTime changedTime;
                // A failed parse leaves changedTime at DateTime.MinValue. A card whose
                // StatusChanged is also MinValue would then match and never be logged. The format
                // has second precision, so StatusChanged is compared with its fractional second
                // dropped.
                DateTime.TryParseExact(((XmlElement)ch).GetAttribute("CourierTime"), "MM'/'dd'/'yyyy HH:mm:ss",
                    CultureInfo.InvariantCulture, DateTimeStyles.None, out changedTime);
                if (changedTime == Card.StatusChanged.AddTicks(-(Card.StatusChanged.Ticks % TimeSpan.TicksPerSecond)))
                {
                    return false;
                }
            }
            // Only the card's current status is recorded. Statuses passed through between two
            // calls do not appear.
            var newElement = xml.CreateElement("Status");
            // Written in the same invariant format that the parse above expects.
            newElement.SetAttribute("CourierTime", Card.StatusChanged.ToString(CultureInfo.InvariantCulture));
            newElement.SetAttribute("Description", DescriptionForDocumentStatus(Card.Status));
            newElement.SetAttribute("ElrotorConnectorTime", DateTime.Now.ToString(CultureInfo.InvariantCulture));
            newElement.InnerText = Card.Status.ToString();
            xmlStatuses.AppendChild(newElement);
            return true;
        }
    }
}
