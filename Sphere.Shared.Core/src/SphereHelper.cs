/*
 * Opens the file at the given path read-only, deserializes it as T and closes the stream
 * afterwards.
 */
using System.IO;
using System.Xml.Serialization;

namespace Sphere.Shared.Core
{
	public static class SphereHelper
	{
		public static T LoadXml<T>(string path)
		{
			using (var stream = File.OpenRead(path))
			{
				return SerializationHelper.DeserializeObject<T>(stream);
			}
		}
	}
}
