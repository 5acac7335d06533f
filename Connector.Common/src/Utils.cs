using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace Connector.Common
{
    public static class Utils
    {
        #region Public Methods
        /// <summary>
        /// The reader is disposed on return. Parse errors propagate to the caller, unlike
        /// Deselialize.
        /// </summary>
        public static T DeserializeFromFile<T>(string fileName) where T : class
        {
            using (var fileStream = XmlReader.Create(fileName))
            {
                var reader = new XmlSerializer(typeof(T));
                return (T)reader.Deserialize(fileStream);
            }
        }

        /// <summary>
        /// Any deserialization failure is swallowed and a default-constructed T is returned, so
        /// callers cannot tell bad XML from an empty object.
        /// </summary>
        public static T Deselialize<T>(XmlDocument doc) where T : new()
        {
            try
            {
                var serializer = new XmlSerializer(typeof(T));
                var reader = new StringReader(doc.OuterXml);
                return (T)serializer.Deserialize(reader);
            }
            catch
            {
                // ignored
            }

            return new T();
        }

        /// <summary>
        /// The same as Deselialize (the name callers use).
        /// </summary>
        public static T Deserialize<T>(XmlDocument doc) where T : new() => Deselialize<T>(doc);

        /// <summary>
        /// Moves a file; the target folder is created, and a name already taken gets a number.
        /// </summary>
        public static void ExternMove(string source, string target)
        {
            File.Move(source, CommonHelper.GetFreeFileName(target));
        }
        #endregion
    }
}
