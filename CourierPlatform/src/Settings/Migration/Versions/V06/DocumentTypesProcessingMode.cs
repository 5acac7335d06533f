/*
 * Chooses whether listed document types are allowed or forbidden; Description attributes hold the
 * display text.
 */
using System.ComponentModel;

namespace CourierPlatform.Settings.Migration.Versions.V06
{
    public enum DocumentTypesProcessingMode
    {
        [Description("Разрешена обработка")]
        Allowed,

        [Description("Запрещена обработка")]
        NotAllowed,
    }
}
