/*
 * Makes sure an event is marked processed in the database only after every module registered for
 * its event type has reported it. All state is static, so it is shared by every instance and
 * account. Relations maps each event type to its module types, and SubscriptionEvents holds the
 * modules that still owe a report, keyed by event id and connector login.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Connector.Common;
using Syletro.Eds.Core;

namespace CourierPlatform.Core.Courier
{
    public class SubscriptionEvent
    {
        public long EventId { get; set; }
        public DocumentEventType EventType { get; set; }
        public Type ModuleType { get; set; }
        public string ConnectorLogin { get; set; }
    }

    public class SubscriptionEventManager : ISubscriptionEventManager
    {
        public static int SubscriptionEventsListLength => SubscriptionEvents.Count;
        /// <summary>
        /// AddEventTypeRelation appends without a duplicate check, so registering the same pair
        /// twice lists that module twice.
        /// </summary>
        private static readonly ConcurrentDictionary<DocumentEventType, List<Type>> Relations =
            new ConcurrentDictionary<DocumentEventType, List<Type>>();
        private static readonly List<SubscriptionEvent> SubscriptionEvents =
            new List<SubscriptionEvent>();

        public void AddEventTypeRelation(DocumentEventType eventType, Type moduleType)
        {
            if (!Relations.ContainsKey(eventType))
            {
                var typesList = new List<Type> { moduleType };
                Relations.TryAdd(eventType, typesList);
            }
            else
            {
                Relations[eventType].Add(moduleType);
            }
        }

        public void SetEventProcessed(
            long eventId,
            DocumentEventType eventType,
            Type moduleType,
            string connectorLogin,
            ISqliteDatabase database)
        {
            // An event type that no module registered for is marked processed at once; a module
            // not registered for the type changes nothing.
            var hasValue = Relations.TryGetValue(eventType, out var types);
            if (!hasValue)
            {
                database.SetEventProcessed(eventId);
                return;
            }

            if (!types.Contains(moduleType))
            {
                return;
            }
            // Example with modules A and B on one type: A reports event 7, nothing is pending and
            // A is not alone, so a pending entry for B is added. When B reports, its entry is
            // removed, and with no other module pending the event is marked processed.
            lock (SubscriptionEvents)
            {
            var subscribedEvent = SubscriptionEvents
                .Where(x => x.EventId == eventId && x.ConnectorLogin == connectorLogin)
                .ToList();
            var isAloneType = types.Count == 1 && types.FirstOrDefault() == moduleType;
            if (subscribedEvent.Any() || isAloneType)
            {
                var notProcessedSubscriptionEvent = subscribedEvent.FirstOrDefault(x => x.ModuleType == moduleType);
                if (notProcessedSubscriptionEvent != null)
                {
                    SubscriptionEvents.Remove(notProcessedSubscriptionEvent);
                }

                var processed = subscribedEvent.Any(x => x.ModuleType != moduleType);
                if (!processed)
                {
                    database.SetEventProcessed(eventId);
                    Logger.Write($"Событие [{eventId}] помечено как обработанное.");
                }
            }
            else
            {
                foreach (var type in types.Where(x => x != moduleType))
                {
                    var notProcessedEvent = new SubscriptionEvent
                    {
                        EventId = eventId,
                        EventType = eventType,
                        ModuleType = type,
                        ConnectorLogin = connectorLogin
                    };
                    SubscriptionEvents.Add(notProcessedEvent);
                }
            }
            }
        }
    }
}
