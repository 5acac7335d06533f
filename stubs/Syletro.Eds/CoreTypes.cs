// Stand-in for the maker's EDI client library and its server, written from this project's callers; not the real library.
using System;
using System.Globalization;

namespace Syletro.Eds.Core
{
    [Serializable]
    public class KeyValueObject
    {
        public KeyValueObject()
        {
        }

        public KeyValueObject(long key, string value)
        {
            Key = key;
            Value = value;
        }

        public long Key { get; set; }
        public string Value { get; set; }
    }

    [Serializable]
    public class DateRange
    {
        public DateTime From { get; set; }
        public DateTime To { get; set; }
    }

    [Serializable]
    public class AcceptanceCode
    {
        public AcceptanceResultCode ResultCode { get; set; }
    }

    public static class FnsDateExtensions
    {
        private const string Format = "dd.MM.yyyy";

        public static string ToFnsDate(this DateTime date) => date.ToString(Format, CultureInfo.InvariantCulture);

        public static DateTime ParseFnsDate(this string value) => DateTime.ParseExact(value.Trim(), Format, CultureInfo.InvariantCulture);
    }
}
