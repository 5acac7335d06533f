/*
 * Base setting of a folder path and an enable flag; a memberwise clone copies both fully, as
 * strings are immutable.
 */
using NLog;
using System.IO;
using System.Xml.Serialization;
using Connector.Common.Core;

namespace Connector.Common.Settings
{
    public class UsePathSetting : IDeepCloneable<UsePathSetting>
    {
        public bool Enabled { get; set; }
        public string Path { get; set; }

        public UsePathSetting DeepClone()
        {
            return (UsePathSetting)this.MemberwiseClone();
        }
    }
}
