/*
 * Holds a fixed set of named hash strings, one per project name. Every field is public, static and
 * not readonly, so code anywhere can read them and an assignment changes the value for every later
 * reader in the process. Each value is a 64-character uppercase hexadecimal string.
 */
namespace Connector.Common
{
    public static class ProjectHashCodes
    {
        /// <summary>
        /// When adding an entry, keep the same form: 64 uppercase hex characters with no spaces or
        /// prefix, since every existing value follows it.
        /// </summary>
        public static string Garrano = "C0C0F9D1A792B36EF1C2AFA8DF439B7001CF3CE8B3A65DA0ACB54753DEE620A3";

        public static string MirerelSubscription = "90743D41ED7AE78513D9722034ED1FC70B4B80064B0EA7A69D2D33BC09530F4E";

        public static string MirerelUpload = "24CCF73B11DCE1BDD8FB6AD3CBB65042AD07E680193A01B5EEE2C1D9113C316E";

        public static string Belritro = "960173EEDADB03FECA95F1958CDF3EE4A763B3CE4BBBB7A877825D4EE25A0E1C";

        public static string Telvovik = "27660DBC0C86D697F30053B3AFA87903B81B2F78651A13F90BB97535EF0AC4A3";

        public static string Welraria = "E5A220EED2AE3F21D48EF279B11E614586A3494F8B6A90717D5FE7223F9E302A";

        public static string Duckbill = "60790A158E6130CFC4158A530EA32FF7DB34E082B274FE87127E9CA702AF94B4";

        public static string Calmelor = "C81DB4640BC723FE2D573A25D96077D907744B59D56B9FA91AE29273086BDB87";

        public static string Talnerex = "A6977CB02880E5F5E99D3E42CCDE81A48D367BA510537E6BB2B69A47FA9CE3E4";

        public static string Fennorex = "3EFE703004BF595E5C7ED148535DAC28F8214E5731525FFA788CE893D1723174";

        public static string PelroRo = "F50563C29F3C85E799CE7ED6904B94E1ACAB69CD8E907F590FBA9EABCBF5106D";

        public static string Valrolia = "F63EC0A04CDF3735EDFF6DE6E04050BEF8A3D3513D7E2D02F48FD664B3BDC3C4";

        /// <summary>
        /// A separate value from Valrolia, so the two names are not interchangeable.
        /// </summary>
        public static string ValroliaDeferred = "CBF1F6270B61059B9229D8DFE9D5BA9FC827CEFF865DB21A64D2E2740B29671E";

        /// <summary>
        /// The two literals are joined at compile time into one 64-character value; splitting the
        /// text changes nothing, but a lost or extra character would.
        /// </summary>
        public static string Nordavo = "F8C9737E1D3FD80CA3044B150F296FEB750AF8" +
                                    "0ACB8D22E45127F19AC38BD4A8";

        public static string Ixnetor = "C895AFEE565EF0E65A5945AE04313EA633F3BF63518DA326999CC733C5D4A611";

        public static string PrineTo = "B49C0C5561AD0CDD327CCF6275DDE87E6AB766B56A89D6B620B76C8F40FB2D89";

        public static string PririVia = "000909581F49FAD0178B67060395E79A5F3B8E4ECC3493AAE2405F53080F4400";

        public static string FenbeTec = "CDB928F1AE446EF899E3812AE6FAA481007FCC98935634C57E5A826E8F9F928B";

        public static string Evnolin = "DB8DC657BDBA5E3E7B117A64C1B57924E597A43BBB671A5DC18BF18BC490081B";

        public static string Zenbevik = "8D74F38067086BA1591E2F45817FF0ECF83FC145D124BD7E58994677EE8199D4";

        public static string Bratedex = "82417B38E08A6A28C65F5CA04EF7094F564C3BF228D66F5847529B82B647568E";

        public static string PriraTra = "B427E22DC239375759EC04C3B32E242A51D61EBDE15A42F01FBDB8C5B4C178B9";

        public static string GarmerenExpressPlatform = "80EEE9F2C26231DF61D4340A13BD0EF9BC40F2447FF4CDC9611CF4A26A8A9C5D";
    }
}
