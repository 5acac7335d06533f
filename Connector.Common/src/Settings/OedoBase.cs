/*
 * Maps an EDO API address to a fixed operator description holding a code, INN, KPP and
 * organization name. GetOedo selects a nested subclass by exact string match, and each subclass
 * fills the four properties in its constructor. The setters are protected, so only these
 * subclasses assign the values.
 */
using System;

namespace Connector.Common.Settings
{
    public class OedoBase
    {
        public string Code { get; protected set; }
        public string INN { get; protected set; }
        public string KPP { get; protected set; }
        public string Orgname { get; protected set; }

        public static OedoBase GetOedo(string apiUrl)
        {
            // The match is exact, so a differing scheme, letter case or missing trailing slash is
            // not recognized. The default ApiUrl in Courier.Default is one of the first two cases,
            // so it resolves to OedoProd.
            switch (apiUrl)
            {
                case "https://api.edo-prod.example/":
                case "https://api-vc.edo-prod.example/":
                    return new OedoProd();
                case "https://edo-demo.example/api/":
                case "http://edo-demo.example/api/":
                    return new OedoDemo();
                case "https://api.edo-ntest.example/":
                case "http://api.edo-ntest.example/":
                    return new OedoHighLoad();
            }

            // Any address not listed above throws here, so the caller must handle the exception or
            // use a known address.
            throw new Exception($"ОЭДО для ULR = {apiUrl} не найден");
        }

        public class OedoProd : OedoBase
        {
            public OedoProd()
            {
                Code = "2BK";
                INN = "7700000000";
                KPP = "770001001";
                Orgname = "ООО Оператор ЭДО";
            }
        }

        public class OedoDemo : OedoBase
        {
            public OedoDemo()
            {
                Code = "2BK";
                INN = "7700000000";
                KPP = "770001001";
                Orgname = "ООО Оператор ЭДО";
            }
        }

        public class OedoHighLoad : OedoBase
        {
            public OedoHighLoad()
            {
                Code = "2BK";
                INN = "7700000000";
                KPP = "770001001";
                Orgname = "ООО Оператор ЭДО";
            }
        }
    }
}
