// Stand-in for the maker's EDI client library and its server, written from this project's callers; not the real library.
using System;
using System.Collections.Generic;
using System.Text;

namespace Syletro.Eds.Api
{
    /// <summary>Parts of an X.500 certificate subject ("CN=..., SN=..., G=..., T=..., O=..., INN=...").</summary>
    public class CertSubject
    {
        public CertSubject(string subject)
        {
            var parts = Parse(subject ?? string.Empty);
            string Get(params string[] keys)
            {
                foreach (var key in keys)
                    if (parts.TryGetValue(key, out var value) && value.Length > 0)
                        return value;
                return null;
            }

            CN = Get("CN");
            T = Get("T", "TITLE");
            FamilyName = Get("SN", "SURNAME");
            var given = Get("G", "GN", "GIVENNAME") ?? string.Empty;
            var space = given.IndexOf(' ');
            FirstName = space < 0 ? NullIfEmpty(given) : given.Substring(0, space);
            SecondName = space < 0 ? null : NullIfEmpty(given.Substring(space + 1).Trim());
            INN = Get("INN", "ИНН", "OID.1.2.643.3.131.1.1", "1.2.643.3.131.1.1", "INNLE", "OID.1.2.643.100.4", "1.2.643.100.4");
            OrganizationName = Orgname = Get("O");
            var fio = string.Join(" ", new[] { FamilyName, FirstName, SecondName }).Trim();
            FIO = Fio = fio.Length > 0 ? System.Text.RegularExpressions.Regex.Replace(fio, " +", " ") : CN;
        }

        public string CN { get; set; }
        public string T { get; set; }
        public string FamilyName { get; set; }
        public string FirstName { get; set; }
        public string SecondName { get; set; }
        public string FIO { get; set; }
        public string Fio { get; set; }
        public string INN { get; set; }
        public string Orgname { get; set; }
        public string OrganizationName { get; set; }

        private static string NullIfEmpty(string s) => string.IsNullOrEmpty(s) ? null : s;

        /// <summary>Splits on ',', ';' and '+' outside quotes; "" inside quotes is a quote.</summary>
        private static Dictionary<string, string> Parse(string subject)
        {
            var result = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            var token = new StringBuilder();
            var quoted = false;
            for (var i = 0; i <= subject.Length; i++)
            {
                var c = i < subject.Length ? subject[i] : ',';
                if (c == '"')
                {
                    if (quoted && i + 1 < subject.Length && subject[i + 1] == '"')
                    {
                        token.Append('"');
                        i++;
                    }
                    else
                        quoted = !quoted;
                    continue;
                }
                if (!quoted && (c == ',' || c == ';' || c == '+'))
                {
                    var text = token.ToString();
                    var eq = text.IndexOf('=');
                    if (eq > 0)
                    {
                        var key = text.Substring(0, eq).Trim();
                        if (!result.ContainsKey(key))
                            result[key] = text.Substring(eq + 1).Trim();
                    }
                    token.Clear();
                    continue;
                }
                token.Append(c);
            }
            return result;
        }
    }
}
