/*
 * One folder for name-matched upload: a path and enable flag, a file name mask, and a date format.
 */
using System;
using System.Xml.Serialization;
using Syletro.Eds.Core;

namespace Connector.Common.Settings.UploadSettings
{
    public class NotStructByNameFolder : UsePathSetting, IDeepCloneable<NotStructByNameFolder>
    {
        public new NotStructByNameFolder DeepClone()
        {
            return (NotStructByNameFolder)this.MemberwiseClone();
        }

        public static readonly string PathView = "Обзор...";
        /// <summary>
        /// Four mask fields in braces, joined by Delimiter:
        /// {ReceiverId}__{Number}__{Date}__{TypeCode} when the mask values print as those names.
        /// </summary>
        public static readonly string DefaultMask = string.Format("{{{0}}}{2}{{{1}}}{2}{{{3}}}{2}{{{4}}}", NotStructByNameMask.ReceiverId, NotStructByNameMask.Number, UploadNotStructByName.Delimiter, NotStructByNameMask.Date, NotStructByNameMask.TypeCode);

        public string Mask { get; set; } = DefaultMask;
        public string FormatDate { get; set; } = "ddMMyyyy";
    }
}
