/*
 * Helpers that write data-contract objects to JSON text through a memory stream, and read them
 * back from a string.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;

namespace QUAREVIA.Trading.Parameters.Serialization
{
	internal static class Utility
	{
		public static string Serialize<T>(T serializable)
		{
			// Builds a new serializer for T on each call.
			return Serialize(serializable, new DataContractJsonSerializer(typeof(T)));
		}

		public static T Deserialize<T>(string serialized)
		{
			return (T)Deserialize(serialized, new DataContractJsonSerializer(typeof(T)));
		}

		public static string Serialize(object serializable, DataContractJsonSerializer serializer)
		{
			using (var stream = new MemoryStream())
			using (var reader = new StreamReader(stream))
			{
				serializer.WriteObject(stream, serializable);
				// Rewinds the stream so the reader starts at the written JSON.
				stream.Position = 0;
				// Turns the escaped slashes the data-contract writer emits back into plain "/".
				return reader.ReadToEnd().Replace("\\/", "/");
			}
		}

		public static object Deserialize(string serialized, DataContractJsonSerializer serializer)
		{
			// Hands the text to the reader as UTF-16 bytes.
			using (var stream = new MemoryStream(Encoding.Unicode.GetBytes(serialized)))
			{
				return serializer.ReadObject(stream);
			}
		}
	}
}
