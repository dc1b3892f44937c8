using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Monitor.Domain.Data.Identifiers;

namespace QUAREVIA.Monitor.Model.TradingSupervisor
{
	/// <summary>
	/// Writes and reads maps keyed by <see cref="SymbolId"/> in bit archives (used by
	/// OrderSpeculationTypeManager for its per-symbol settings). A map is its count (32 bits),
	/// then each key followed by its value.
	/// </summary>
	internal static class SymbolIdMapArchiveUtils
	{
		/// <summary>
		/// Writes <paramref name="map"/>; each value is written by <paramref name="serializeValue"/>.
		/// </summary>
		public static void WriteMap<T>(this IBitWriter archive, ArchiveUtils.SerializeDelegate<T> serializeValue, IDictionary<SymbolId, T> map)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");
			QUAREVIAUtils.VerifyArgumentNotNull(serializeValue, "serializeValue");
			QUAREVIAUtils.VerifyArgumentNotNull(map, "map");

			archive.WriteInt32(map.Count);
			foreach (var pair in map)
			{
				pair.Key.Serialize(archive);
				serializeValue(archive, pair.Value);
			}
		}

		/// <summary>
		/// Reads a map written by <see cref="WriteMap{T}"/>; each value is read by <paramref name="deserializeValue"/>.
		/// </summary>
		public static Dictionary<SymbolId, T> ReadMap<T>(this IBitReader archive, ArchiveUtils.DeserializeDelegate<T> deserializeValue)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");
			QUAREVIAUtils.VerifyArgumentNotNull(deserializeValue, "deserializeValue");

			int count = archive.ReadInt32();
			QUAREVIAUtils.Verify(count >= 0, "[SymbolIdMapArchiveUtils.ReadMap] Invalid item count {0}.", count);

			var map = new Dictionary<SymbolId, T>(count);
			for (int i = 0; i < count; ++i)
			{
				var symbolId = new SymbolId(archive);
				map[symbolId] = deserializeValue(archive);
			}
			return map;
		}
	}
}
