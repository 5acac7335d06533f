/*
 * Package upload settings: the structured-upload base plus a synchronous send flag.
 */
using System.Xml.Serialization;
using Connector.Common.Core;
using Connector.Common.Settings.FilterSettings;

namespace Connector.Common.Settings.UploadSettings
{
    public class UploadPackagesByXmlCard : BaseUploadStruct, IDeepCloneable<UploadPackagesByXmlCard>
    {
        /// <summary>
        /// Отправлять пакет синхронно (только для Курьера).
        /// </summary>
        public bool SendSync { get; set; }

        /// <summary>
        /// Repeats the base copy of Correction because the base DeepClone is hidden, not called.
        /// </summary>
        public new UploadPackagesByXmlCard DeepClone()
        {
            var clone = (UploadPackagesByXmlCard)this.MemberwiseClone();
            clone.Correction = Correction?.DeepClone();

            return clone;
        }
    }
}
