/*
 * Groups DocumentFormType values into those this code counts as structured (Xml, Csv, Json and the
 * listed exchange formats) and all the others. Callers test a form type with the IsStruct
 * extension method.
 */
namespace CourierPlatform.Core.Courier
{
    using Syletro.Eds.Core;

    internal static class DocumentFormTypeExtension
    {
        /// <summary>
        /// Returns true only for the fourteen values listed in the expression and false for any
        /// other value, including enum members not named here.
        /// </summary>
        internal static bool IsStruct(this DocumentFormType t)
        {
            return t == DocumentFormType.Xml ||
                t == DocumentFormType.Xsl ||
                t == DocumentFormType.Xsi ||
                t == DocumentFormType.Csv ||
                t == DocumentFormType.Txt ||
                t == DocumentFormType.SpecialExchangeFormat ||
                t == DocumentFormType.SpecialExchangeCardFormat ||
                t == DocumentFormType.Spr ||
                t == DocumentFormType.Sbis ||
                t == DocumentFormType.Esf ||
                t == DocumentFormType.SpecializedEdm ||
                t == DocumentFormType.Ufebs ||
                t == DocumentFormType.Enp ||
                t == DocumentFormType.Json;
        }
    }
}
