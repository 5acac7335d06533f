using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using JetBrains.Annotations;

namespace Sphere.Shared.Core
{
	/// <summary>
	/// Gives a derived type T XML serialization through XmlSerializer. The type parameter
	/// constraint lets the static Deserialize overloads return the derived type directly. Serialize
	/// writes into memory using the caller's encoding, or SerializationHelper.Win1251 when none is
	/// given. It then calls two virtual hooks in order: ConfigureXmlWriterSettings before the
	/// writer is created, and RegisterNamespaces before serializing. SerializeToString decodes the
	/// bytes with the same Win1251 encoding it wrote them with.
	/// </summary>
	public class SerializableObject<T> : ISerializableObject
		where T : SerializableObject<T>
	{
		public static T Deserialize(byte[] content)
		{
			// Wraps the bytes in a stream so deserialization goes through the stream overload.
			using (var memory = new MemoryStream(content))
			{
				return Deserialize(memory);
			}
		}

		public static T Deserialize(Stream content) => 
			SerializationHelper.DeserializeObject<T>(content);

		public static T Deserialize(string content) => 
			SerializationHelper.DeserializeObject<T>(content);

		public byte[] Serialize(Encoding encoding = null)
		{
			using (var memory = new MemoryStream())
			{
				var settings = new XmlWriterSettings
				{
					Encoding = encoding ?? SerializationHelper.Win1251
				};

				ConfigureXmlWriterSettings(settings);

				using (var writer = XmlWriter.Create(memory, settings))
				{
					var ns = new XmlSerializerNamespaces();

					RegisterNamespaces(ns);

					// Built for typeof(T) rather than this.GetType(), so the object is serialized
					// as T.
					var xmlSerializer = new XmlSerializer(typeof(T));

					xmlSerializer.Serialize(writer, this, ns);

					return memory.ToArray();
				}
			}
		}

		public string SerializeToString() => SerializationHelper.Win1251.GetString(Serialize(SerializationHelper.Win1251));

		protected virtual void RegisterNamespaces([NotNull] XmlSerializerNamespaces ns)
		{
			Ensure.NotNull(ns, nameof(ns));

			// Mapping the empty prefix to the empty namespace stops XmlSerializer from adding its
			// default xsi and xsd namespace declarations to the root element.
			ns.Add(string.Empty, string.Empty);
		}

		/// <summary>
		/// Empty by default. Overrides can change the settings before the writer is created.
		/// </summary>
		protected virtual void ConfigureXmlWriterSettings(XmlWriterSettings settings)
		{
		}
	}
}
