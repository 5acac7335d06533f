/*
 * Cache of Iuedo codes keyed by an (INN, KPP) pair, filled from company lookups through the client
 * wrapper.
 */
using System;
using System.Collections.Generic;

namespace Connector.Common.Settings
{
    public class IuedoChache : Dictionary<Tuple<string, string>, string>
    {
        public string GetIuedo(IClientWrapper clientWrapper, string inn, string kpp = null)
        {
            Tuple<string, string> key = new Tuple<string, string>(inn, kpp);
            // Tuple keys compare by value, so a later call with the same INN and KPP, including a
            // null KPP, reuses the stored code.
            if (ContainsKey(key))
            {
                return this[key];
            }

            var abonent = clientWrapper.GetCompany(inn, null, kpp).Value;
            // A company that is not found is not cached, so every later call for it queries again.
            if (abonent == null) return null;
            var iuedo = abonent.Code;

            Add(key, iuedo);
            return iuedo;
        }

        /// <summary>
        /// The sender's own code is looked up on every call and never stored in the cache.
        /// </summary>
        public string GetSenderIuedo(IClientWrapper clientWrapper)
        {
            var abonent = clientWrapper.GetCompany(clientWrapper.Inn, null, clientWrapper.Kpp).Value;
            return abonent?.Code;
        }
    }
}
