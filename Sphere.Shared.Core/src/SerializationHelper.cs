/*
 * Converts objects to and from XML with XmlSerializer, reading from a stream, string or byte array
 * and writing to a byte array.
 */
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace Sphere.Shared.Core
{
	/// <summary>
	/// XmlSerializer wrappers; XML is written in Windows-1251 unless the settings say otherwise.
	/// </summary>
	public static class SerializationHelper
	{
		public static Encoding Win1251 { get; } = Encoding.GetEncoding(1251);

		public static T DeserializeObject<T>(Stream stream) => (T)new XmlSerializer(typeof(T)).Deserialize(stream);

		public static T DeserializeObject<T>(string content)
		{
			using (var reader = new StringReader(content))
			{
				return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
			}
		}

		public static T DeserializeObject<T>(this byte[] content)
		{
			using (var memory = new MemoryStream(content))
			{
				return DeserializeObject<T>(memory);
			}
		}

		public static byte[] SerializeObject(object value) => SerializeObject(value, new XmlWriterSettings(), null);

		public static byte[] SerializeObject(object value, XmlWriterSettings settings, XmlSerializerNamespaces namespaces)
		{
			// The clone keeps the caller's settings unchanged when the encoding is replaced below.
			settings = settings.Clone();
			// The default XmlWriterSettings encoding is UTF-8 with a byte order mark, so
			// SerializeObject(value) writes Windows-1251; a UTF8Encoding without a preamble is
			// kept.
			if (settings.Encoding is UTF8Encoding && settings.Encoding.GetPreamble().Length > 0)
			{
				settings.Encoding = Win1251;
			}

			using (var memory = new MemoryStream())
			{
				using (var writer = XmlWriter.Create(memory, settings))
				{
					new XmlSerializer(value.GetType()).Serialize(writer, value, namespaces);
				}

				// The array is taken after the writer's using block, so the writer has already
				// flushed all output into the stream.
				return memory.ToArray();
			}
		}
	}
}
