/*
 * Parses dates given year first and splits full names into Person values, for use as string
 * extensions. When a name cannot be split into three parts, GetPerson builds the Person from the
 * signer data of the account behind the optional client wrapper. Without a wrapper it returns
 * null.
 */
namespace Connector.Modules.PelroRo.Core
{
    using System;
    using System.Globalization;
    using Common;
    using Syletro.Eds.Core;
    using Sphere.Shared.Core;

    public static class Extensions
    {

        /// <summary>
        /// Takes the year from characters 0–3, the month from 5–6 and the day from 8–9, so
        /// "yyyy-MM-dd..." becomes "dd.MM.yyyy" and is parsed with ru-RU rules. The separators are
        /// not checked. Null or empty input gives null; a non-empty string shorter than ten
        /// characters makes Substring throw.
        /// </summary>
        public static DateTime? GetCorrectDate(this string inputString)
        {

            if (String.IsNullOrEmpty(inputString))
                return null;
            CultureInfo provider = new CultureInfo("ru-RU");
            var Day = inputString.Substring(8, 2);
            var Month = inputString.Substring(5, 2);
            var Year = inputString.Substring(0, 4);
            return Convert.ToDateTime(Day + "." + Month + "." + Year, provider);
        }


        public static Sphere.Shared.Core.Person GetPerson(this string fullName, IClientWrapper clientWrapper = null)
        {
            try
            {
                // For "A B C", t1 is 2 and t2 is 4, giving family "A", name "B" and middle "C".
                // Without a space, t1 is 0 and Substring(0, -1) throws into the catch. Without a
                // second space, t2 is 0 and the name length goes negative, which also throws.
                var t1 = fullName.IndexOf(" ", StringComparison.InvariantCultureIgnoreCase) + 1;
                var t2 = fullName.IndexOf(" ", t1, StringComparison.InvariantCultureIgnoreCase) + 1;

                var familyName = fullName.Substring(0, t1-1);
                var name = fullName.Substring(t1, t2 - t1-1);
                // Everything after the second space, including any further spaces, becomes the
                // middle name.
                var middleName = fullName.Substring(t2, fullName.Length - t2);
                return new Sphere.Shared.Core.Person((string)familyName, (string)name, (string)middleName);
            }
            catch
            {// Если ФИО не найдено выводим данные пользователя
                if (clientWrapper != null)
                {
                    var userId = clientWrapper.ComClient.UserIdByLogin(clientWrapper.AccountConfigurations.Login, Syletro.Eds.Core.UserDirectory.User);
                    var person = clientWrapper.ComClient.UserInfo(userId);
                    return new Sphere.Shared.Core.Person((string)((Syletro.Eds.Api.Signer)person).Person.LastName, (string)((Syletro.Eds.Api.Signer)person).Person.FirstName, (string)((Syletro.Eds.Api.Signer)person).Person.MiddleName);
                }
                return null;
                
            }
        }
    }
}
