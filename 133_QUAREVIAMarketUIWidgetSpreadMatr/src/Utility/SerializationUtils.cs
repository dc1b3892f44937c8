using System;
using System.Collections.Generic;
using System.Drawing;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.UI.Controls.Grid;

namespace QUAREVIA.Market.UI.Widget.SpreadMatrix.Utility
{
	/// <summary>
	/// Provides necessary methods for widget serialization.
	/// </summary>
	public static class SerializationUtils
	{
		#region Constants

		/// <summary>
		/// Bit size of uint (int).
		/// </summary>
		public const int BITS_IN_UINT32 = sizeof(uint) * BITS_IN_BYTE;

		/// <summary>
		/// Bit size of ushort
		/// </summary>
		public const int BITS_IN_UINT16 = sizeof(ushort) * BITS_IN_BYTE;

		/// <summary>
		/// Bit size of byte.
		/// </summary>
		public const int BITS_IN_BYTE = 8;

		#endregion

		#region Public Methods

		/// <summary>
		/// Serializes list of GridIndex to archive.
		/// </summary>
		/// <param name="archive">Archive for serialized data.</param>
		/// <param name="list">The list of GridIndexes.</param>
		public static void SerializeGridIndexList(this IBitWriter archive, IList<GridIndex> list)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");
			serializeList(archive, list, serializeGridIndex);
		}

		/// <summary>
		/// Deserializes list of GridIndex from archive.
		/// </summary>
		/// <param name="archive">Archive stored serialized data.</param>
		/// <returns>Returns deserialized list of GridIndex.</returns>
		public static IList<GridIndex> DeserializeGridIndexList(this IBitReader archive)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");
			return deserializeList(archive, deserializeGridIndex);
		}

		/// <summary>
		/// Serializes array of SpreadStrategy to archive.
		/// </summary>
		/// <param name="archive">Archive for serialized data.</param>
		/// <param name="array">The array of SpreadStrategies.</param>
		public static void SerializeSpreadStrategyList(this IBitWriter archive, SpreadStrategy[] array)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");
			serializeArray(archive, array, serializeSpreadStrategy);
		}

		/// <summary>
		/// Deserializes array of SpreadStrategy from archive.
		/// </summary>
		/// <param name="archive">Archive stored serialized data.</param>
		/// <returns>Returns deserialized array of SpreadStrategy.</returns>
		public static SpreadStrategy[] DeserializeSpreadStrategyList(this IBitReader archive)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");
			return deserializeArray(archive, deserializeSpreadStrategy);
		}

		/// <summary>
		/// Serializes GridIndex to archive.
		/// </summary>
		/// <param name="archive">Archive for serialized data.</param>
		/// <param name="gridIndex">Serializing GridIndex.</param>
		public static void SerializeGridIndex(this IBitWriter archive, GridIndex gridIndex)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");
			serializeGridIndex(archive, gridIndex);
		}

		/// <summary>
		/// Deserialize GridIndex from archive.
		/// </summary>
		/// <param name="archive">Archive stored serialized data.</param>
		/// <returns>Returns deserialized GridIndex.</returns>
		public static GridIndex DeserializeGridIndex(this IBitReader archive)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");
			return deserializeGridIndex(archive);
		}

		/// <summary>
		/// Serializes int32 value to archive.
		/// </summary>
		/// <param name="archive">Archive for serialized data.</param>
		/// <param name="value">Int32 value to serialize.</param>
		public static void SerializeInt32(this IBitWriter archive, int value)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");
			serializeInt32(archive, value);
		}

		/// <summary>
		/// Deserializes int32 value from archive.
		/// </summary>
		/// <param name="archive">Archive stored serialized data.</param>
		/// <returns>Returns deserialized int32 value.</returns>
		public static int DeserializeInt32(this IBitReader archive)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");
			return deserializeInt32(archive);
		}

		/// <summary>
		/// Serializes ushort value to archive.
		/// </summary>
		/// <param name="archive">Bit Writer for serialized data.</param>
		/// <param name="value">ushort value to serialize.</param>
		public static void SerializeUInt16(this IBitWriter archive, ushort value)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");
			// A ushort takes 16 bits, half the width used for an Int32.
			archive.WriteUInt(value, BITS_IN_UINT16);
		}

		/// <summary>
		/// Deserializes ushort value from archive.
		/// </summary>
		/// <param name="archive">Bit Reader stored serialized data.</param>
		/// <returns>Returns deserialized ushort value.</returns>
		public static ushort DeserializeUInt16(this IBitReader archive)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");
			return (ushort)archive.ReadUInt(BITS_IN_UINT16);
		}

		/// <summary>
		/// Serializes pair of int32 value and GridIndex object to archive.
		/// </summary>
		/// <param name="archive">Archive for serialized data.</param>
		/// <param name="pair">Pair of int32 value and GridIndex object to serialize.</param>
		public static void SerializeInt32ToGridIndexPair(this IBitWriter archive, KeyValuePair<int, GridIndex> pair)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");
			// KeyValuePair is a struct, so this check can never fail.
			QUAREVIAUtils.VerifyArgumentNotNull(pair, "pair");
			serializeInt32(archive, pair.Key);
			serializeGridIndex(archive, pair.Value);
		}

		/// <summary>
		/// Deserializes pair of int32 and GridIndex objects from archive.
		/// </summary>
		/// <param name="archive">Archive stored serialized data.</param>
		/// <returns>Returns deserialized pair of int32 and GridIndex object.</returns>
		public static KeyValuePair<int, GridIndex> DeserializeInt32ToGridIndexPair(this IBitReader archive)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");
			int key = deserializeInt32(archive);
			GridIndex gridIndex = deserializeGridIndex(archive);
			return new KeyValuePair<int, GridIndex>(key, gridIndex);
		}

		/// <summary>
		/// Serializes Dictionary of string to list of int objects to archive.
		/// </summary>
		/// <param name="archive">Archive for serialized data.</param>
		/// <param name="dictionary">Dictionary of string to list of int32 objects to serialize.</param>
		public static void SerializeStringToListOfInt32Dictionary(this IBitWriter archive,
			IDictionary<string, IList<int>> dictionary)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");
			QUAREVIAUtils.VerifyArgumentNotNull(dictionary, "dictionary");
			// The layout is an Int32 count, then for each entry a string key followed by a
			// count-prefixed Int32 list.
			serializeInt32(archive, dictionary.Count);
			foreach (KeyValuePair<string, IList<int>> pair in dictionary)
			{
				archive.WriteString(pair.Key);
				serializeList(archive, pair.Value, serializeInt32);
			}
		}

		/// <summary>
		/// Deserializes Dictionary of string to list of int32 objects from archive.
		/// </summary>
		/// <param name="archive">Archive stored serialized data.</param>
		/// <returns>Returns Dictionary of string to list of int32 objects.</returns>
		public static IDictionary<string, IList<int>> DeserializeStringToListOfInt32Dictionary(this IBitReader archive)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");
			int count = deserializeInt32(archive);
			IDictionary<string, IList<int>> dictionary = new Dictionary<string, IList<int>>();
			for (int i = 0; i < count; i++)
			{
				string key = archive.ReadString();
				IList<int> value = deserializeList(archive, deserializeInt32);
				// Add throws on a repeated key. A valid writer cannot produce one, because it came
				// from a dictionary.
				dictionary.Add(key, value);
			}
			return dictionary;
		}

		/// <summary>
		/// Serializes non-empty KeyValuePair of list of int32 and list of SpreadStrategies objects to archive.
		/// </summary>
		/// <param name="archive">Archive for serialized data.</param>
		/// <param name="pair">Pair of list of int32 and list of SpreadStrategies objects to serialize.</param>
		public static void SerializeListOfInt32AndListOfSpreadStrategy(this IBitWriter archive,
			KeyValuePair<IList<int>, IList<SpreadStrategy>> pair)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");
			QUAREVIAUtils.VerifyArgumentNotNull(pair, "pair");
			serializeList(archive, pair.Key, serializeInt32);
			serializeList(archive, pair.Value, serializeSpreadStrategy);
		}

		/// <summary>
		/// Deserializes non-empty KeyValuePair of list of int32 and list of SpreadStrategies objects from archive.
		/// </summary>
		/// <param name="archive">Archive stored serialized data.</param>
		/// <returns>Returns non-empty pair of list of int32 and list of SpreadStrategies.</returns>
		public static KeyValuePair<IList<int>, IList<SpreadStrategy>> DeserializeListOfInt32AndListOfSpreadStrategy(
			this IBitReader archive)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");
			IList<int> first = deserializeList(archive, deserializeInt32);
			IList<SpreadStrategy> second = deserializeList(archive, deserializeSpreadStrategy);
			return new KeyValuePair<IList<int>, IList<SpreadStrategy>>(first, second);
		}

		/// <summary>
		/// Serializes point to archive.
		/// </summary>
		/// <param name="archive">Archive for serialized data.</param>
		/// <param name="value">X and Y data of Point.</param>
		public static void SerializePoint(this IBitWriter archive, Point value)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");
			serializeInt32(archive, value.X);
			serializeInt32(archive, value.Y);
		}

		/// <summary>
		/// Deserialize Point from archive.
		/// </summary>
		/// <param name="archive">Archive stored serialized data.</param>
		/// <returns>Returns deserialized Point.</returns>
		public static Point DeserializePoint(this IBitReader archive)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");
			int x = deserializeInt32(archive);
			int y = deserializeInt32(archive);
			return new Point(x, y);
		}

		/// <summary>
		/// Serializes decimal value to archive.
		/// </summary>
		/// <param name="archive">Archive for serialized data.</param>
		/// <param name="value">Decimal value to serialize.</param>
		public static void SerializeDecimal(this IBitWriter archive, decimal value)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");
			archive.WriteDecimal(value);
		}

		/// <summary>
		/// Deserializes decimal value from archive.
		/// </summary>
		/// <param name="archive">Archive stored serialized data.</param>
		/// <returns>Returns deserialized decimal value.</returns>
		public static decimal DeserializeDecimal(this IBitReader archive)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");
			return archive.ReadDecimal();
		}

		/// <summary>
		/// Serializes array of decimal objects to archive.
		/// </summary>
		/// <param name="archive">Archive for serialized data.</param>
		/// <param name="array">The array of decimal objects to serialize.</param>
		public static void SerializeDecimalArray(this IBitWriter archive, decimal[] array)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");
			serializeArray(archive, array, SerializeDecimal);
		}

		/// <summary>
		/// Deserializes array of decimal objects from archive.
		/// </summary>
		/// <param name="archive">Archive stored serialized data.</param>
		/// <returns>Returns deserialized array of decimal objects.</returns>
		public static decimal[] DeserializeDecimalArray(this IBitReader archive)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");
			return deserializeArray(archive, DeserializeDecimal);
		}

		#endregion

		#region Internal Methods

		/// <summary>
		/// Writes the filter as one whole byte, so enum values above 255 would be cut down to their
		/// low byte.
		/// </summary>
		internal static void SerializeDataActivityFilter(IBitWriter archive, DataActivityFilters dataActivityFilter)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");
			archive.WriteByte((byte)dataActivityFilter);
		}

		internal static DataActivityFilters DeserializeDataActivityFilter(IBitReader archive)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");

			// Archives saved before the filter byte existed end here with fewer than eight bits
			// left. The leftover padding bits are read off and the filter falls back to empty, so
			// older sessions still load.
			if (archive.AvailableBits < BITS_IN_BYTE) //old sessions saving 
			{
				archive.ReadUInt(archive.AvailableBits); // Clearing archive reader.
				return DataActivityFilters.EmptyFilter;
			}

			byte filter = archive.ReadByte();
			// A byte that is not a defined member also maps to the empty filter, so stray data
			// never becomes a filter value. A combined value that has no named member is rejected
			// here too.
			if (!Enum.IsDefined(typeof(DataActivityFilters), filter))
			{
				return DataActivityFilters.EmptyFilter;
			}

			return (DataActivityFilters)filter;
		}

		/// <summary>
		/// The layout is the dictionary first and then one filter byte. DeserializeMonths reads in
		/// that same order, so the two methods must change together.
		/// </summary>
		internal static byte[] SerializeMonths(this IDictionary<string, IList<int>> filter,
			DataActivityFilters dataActivityFilter)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(filter, "filter");
			IBitWriter archive = new BitWriter();
			SerializeStringToListOfInt32Dictionary(archive, filter);
			SerializeDataActivityFilter(archive, dataActivityFilter);
			return archive.Bytes;
		}

		internal static IDictionary<string, IList<int>> DeserializeMonths(this byte[] archive,
			out DataActivityFilters dataActivityFilter)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");

			dataActivityFilter = DataActivityFilters.EmptyFilter;
			// An empty buffer means nothing was saved. The caller gets null rather than an empty
			// dictionary, with the filter left as EmptyFilter.
			if (archive.Length == 0)
			{
				return null;
			}

			IBitReader reader = new BitReader(archive);
			IDictionary<string, IList<int>> filterDictinonary = DeserializeStringToListOfInt32Dictionary(reader);
			dataActivityFilter = DeserializeDataActivityFilter(reader);
			return filterDictinonary;
		}
		#endregion

		#region Private Methods

		#region Serialization methods

		/// <summary>
		/// Serializes list of items to archive.
		/// </summary>
		/// <typeparam name="T">The type of serializing object.</typeparam>
		/// <param name="archive">Archive for serialized data.</param>
		/// <param name="list">The list to serialize.</param>
		/// <param name="typeSerializer">Type specific serialization delegate.</param>
		private static void serializeList<T>(IBitWriter archive, IList<T> list,
			SerializeDelegate<T> typeSerializer)
		{
			// A null list is written as count zero, so it reads back as an empty list, not null.
			// The same holds for arrays below.
			int count = (null != list) ? list.Count : 0;
			serializeInt32(archive, count);
			for (int i = 0; i < count; i++)
			{
				typeSerializer(archive, list[i]);
			}
		}

		/// <summary>
		/// Serializes array of items to archive.
		/// </summary>
		/// <typeparam name="T">The type of serializing object.</typeparam>
		/// <param name="archive">Archive for serialized data.</param>
		/// <param name="array">An array of items to serialize.</param>
		/// <param name="typeSerializer">Type specific serialization delegate.</param>
		private static void serializeArray<T>(IBitWriter archive, T[] array,
			SerializeDelegate<T> typeSerializer)
		{
			int count = (null != array) ? array.Length : 0;
			serializeInt32(archive, count);
			for (int i = 0; i < count; i++)
			{
				typeSerializer(archive, array[i]);
			}
		}

		#endregion

		#region Deserialization methods

		/// <summary>
		/// Deserializes an array of objects from archive.
		/// </summary>
		/// <typeparam name="T">The type of deserializing object.</typeparam>
		/// <param name="archive">Archive stored serialized data.</param>
		/// <param name="typeDeserializer">Type specific deserialization delegate.</param>
		/// <returns>Deserialized list of objects of specificed type.</returns>
		private static T[] deserializeArray<T>(IBitReader archive,
			DeserializeDelegate<T> typeDeserializer)
		{
			// The count is read as a raw Int32 with no checks. A negative count from corrupt data
			// throws when the array is allocated.
			int count = deserializeInt32(archive);
			T[] array = new T[count];
			for (int i = 0; i < count; i++)
			{
				T item = typeDeserializer(archive);
				array[i] = item;
			}
			return array;
		}

		/// <summary>
		/// Deserializes list of items from archive.
		/// </summary>
		/// <typeparam name="T">The type of deserializing object.</typeparam>
		/// <param name="archive">Archive stored serialized data.</param>
		/// <param name="typeDeserializer">Type specific deserialization delegate.</param>
		/// <returns>Deserialized list of objects of specificed type.</returns>
		private static IList<T> deserializeList<T>(IBitReader archive,
			DeserializeDelegate<T> typeDeserializer)
		{
			int count = deserializeInt32(archive);
			// The capacity comes from the stored count, so a corrupt or huge count fails or
			// allocates a large buffer before any items are read.
			IList<T> list = new List<T>(count);
			for (int i = 0; i < count; i++)
			{
				T item = typeDeserializer(archive);
				list.Add(item);
			}
			return list;
		}

		#endregion

		#region serializing for specific types

		/// <summary>
		/// Serializes GridIndex to archive.
		/// </summary>
		/// <param name="archive">Archive for serialized data.</param>
		/// <param name="gridIndex">GridIndex to serialize.</param>
		private static void serializeGridIndex(IBitWriter archive, GridIndex gridIndex)
		{
			// Column is written before Row. deserializeGridIndex reads them in the same order.
			serializeInt32(archive, gridIndex.Column);
			serializeInt32(archive, gridIndex.Row);
		}

		/// <summary>
		/// Deserialize GridIndex from archive.
		/// </summary>
		/// <param name="archive">Archive stored serialized data.</param>
		/// <returns>Returns deserialized GridIndex.</returns>
		private static GridIndex deserializeGridIndex(IBitReader archive)
		{
			int column = deserializeInt32(archive);
			int row = deserializeInt32(archive);
			return new GridIndex(column, row);
		}

		/// <summary>
		/// Serializes int32 value to archive.
		/// </summary>
		/// <param name="archive">Archive for serialized data.</param>
		/// <param name="value">Int32 value to serialize.</param>
		private static void serializeInt32(IBitWriter archive, int value)
		{
			// The int is written as its two's-complement bits, so negative values survive the
			// round trip. For example, -1 is stored as 0xFFFFFFFF and read back as -1.
			archive.WriteUInt((uint)value, BITS_IN_UINT32);
		}

		/// <summary>
		/// Deserializes int32 value from archive.
		/// </summary>
		/// <param name="archive">Archive stored serialized data.</param>
		/// <returns>Deserialized int32 value.</returns>
		private static int deserializeInt32(IBitReader archive)
		{
			return (int)archive.ReadUInt(BITS_IN_UINT32);
		}

		/// <summary>
		/// Serializes SpreadStrategy value to archive.
		/// </summary>
		/// <param name="archive">Archive for serialized data.</param>
		/// <param name="value">SpreadStrategy value to serialize.</param>
		private static void serializeSpreadStrategy(IBitWriter archive, SpreadStrategy value)
		{
			// The value is narrowed to a byte but still takes a full 32 bits in the stream.
			// Underlying values above 255 would lose their high bits. The width must stay 32 to
			// match both the reader and existing archives.
			archive.WriteUInt((byte)value, BITS_IN_UINT32);
		}

		/// <summary>
		/// Deserializes SpreadStrategy value from archive.
		/// </summary>
		/// <param name="archive">Archive stored serialized data.</param>
		/// <returns>Deserialized SpreadStrategy value.</returns>
		private static SpreadStrategy deserializeSpreadStrategy(IBitReader archive)
		{
			return (SpreadStrategy)(byte)archive.ReadUInt(BITS_IN_UINT32);
		}

		#endregion

		#endregion

		#region Inner Types

		private delegate void SerializeDelegate<T>(IBitWriter archive, T value);

		private delegate T DeserializeDelegate<T>(IBitReader archive);

		#endregion
	}
}
