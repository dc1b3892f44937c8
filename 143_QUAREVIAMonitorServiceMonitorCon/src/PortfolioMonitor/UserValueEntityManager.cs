using System.Collections.Generic;
using System.Linq;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Market.Service.ColumnManagerContract;
using QUAREVIA.Market.Service.ColumnManagerContract.Column;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Service.ComponentsContract.MetricReporter;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor
{
	/// <summary>
	/// Proposes a logic of maintenance user value entities.
	/// </summary>
	internal sealed class UserValueEntityManager : IUserValueEntityManager, IArchiveSerializable
	{
		#region Constructors
		/// <summary>
		/// Creates an instance of the <see cref="UserValueEntityManager"/> class.
		/// </summary>
		public UserValueEntityManager(IColumnMetaDataProvider columnMetadataProvider, IPortfolioMonitorMetricReporter metricReporter)
		{
			_columnMetadataProvider = columnMetadataProvider.EnsureArgumentNotNull("columnMetadataProvider");
			_metricReporter = metricReporter.EnsureArgumentNotNull("metricReporter");
		}
		#endregion
		#region IUserValueEntityManager implementation

		/// <summary>
		/// Keys of the type map are the registered entities; entities only stored in _outputs are
		/// not listed.
		/// </summary>
		public IEnumerable<UserValueEntityId> GetUserValueEntities()
		{
			return _userValuesToTypesMap.Keys;
		}

		public string GetUserValue(SymbolId symbolId, int distance, UserValueEntityId userValueEntityId)
		{
			Dictionary<UserValueEntityId, string> perSymbolOutputs;
			// A symbol-distance pair with no stored values, or an entity with no value for it,
			// reads as an empty string rather than failing.
			if (!_outputs.TryGetValue(new TypedPair<SymbolId, int>(symbolId, distance), out perSymbolOutputs))
			{
				return string.Empty;
			}
			string userValue;
			if (!perSymbolOutputs.TryGetValue(userValueEntityId, out userValue))
			{
				return string.Empty;
			}
			return userValue;
		}

		public void SetUserValue(SymbolId symbolId, int distance, UserValueEntityId userValueEntityId, string userValue)
		{
			symbolId.VerifyArgumentNotNull("symbolId");
			userValueEntityId.VerifyArgumentNotNull("userValueEntityId");

			// Values are stored trimmed, so a value typed with surrounding whitespace reads back
			// without it.
			userValue = StringUtil.Trim(userValue);

			TypedPair<SymbolId, int> key = new TypedPair<SymbolId, int>(symbolId, distance);
			Dictionary<UserValueEntityId, string> perSymbolOutputs;
			// The per-symbol map is created lazily on the first value set for a symbol-distance
			// pair.
			if (!_outputs.TryGetValue(key, out perSymbolOutputs))
			{
				perSymbolOutputs = new Dictionary<UserValueEntityId, string>();
				_outputs.Add(key, perSymbolOutputs);
			}

			// Setting a value that already exists overwrites it; the entity id is not checked
			// against the registered entities here.
			perSymbolOutputs[userValueEntityId] = userValue;
		}

		public UserValueEntitySpecification GetUserValueSpecification(UserValueEntityId userValueEntityId)
		{
			userValueEntityId.VerifyArgumentNotNull("userValueEntityId");
			QUAREVIAUtils.VerifyArgument(_userValuesToTypesMap.ContainsKey(userValueEntityId),
				"A passed user value entity id is not found: {0}.", userValueEntityId);

			// The column metadata is looked up through a user value column id built from the
			// entity's type, so entities of the same type share one specification.
			ColumnTypeId columnId = ColumnTypeId.CreateUserValueColumnId(_userValuesToTypesMap[userValueEntityId]);
			var modelData = _columnMetadataProvider.GetUserValueEntityData(columnId);

			return new UserValueEntitySpecification(modelData.Name, modelData.ShortName, modelData.LongName,
				modelData.Description, modelData.UserValueType);
		}

		#endregion

		#region IArchiveSerializable Implementation

		/// <seealso cref="IArchiveSerializable.Serialize"/>
		public void Serialize(IBitWriter archive)
		{
			Log.Debug("[UserValueEntityManager.Serialize] Started. Version: {0}.", SERIALIZATION_VERSION);

			archive.VerifyArgumentNotNull("archive");
			// The version byte is written first so that Deserialize can choose the matching
			// reader; changing the layout needs a new version and a new reader branch.
			archive.WriteByte(SERIALIZATION_VERSION);
			serializeRecentVersion(archive);

			Log.Debug("[UserValueEntityManager.Serialize] Finished.");
		}

		/// <seealso cref="IArchiveSerializable.Deserialize"/>
		public void Deserialize(IBitReader archive)
		{
			archive.VerifyArgumentNotNull("archive");

			byte version = archive.ReadByte();
			Log.Info("[UserValueEntityManager.Deserialize] Started. Version: {0}.", version);

			// Only version 0 is read; any other version fails verification and leaves the current
			// state untouched.
			if (version == 0)
			{
				deserializeVersion0(archive);
			}
			else
			{
				QUAREVIAUtils.Verify(false, "Not supported serialization version {0} of type {1}.", version, GetType());
			}

			Log.Info("[UserValueEntityManager.Deserialize] Finished.");
		}

		#endregion

		#region Public Logic

		public void RemoveSymbol(SymbolId symbolId)
		{
			Log.Debug("[UserValueEntityManager.RemoveSymbol] Started. Symbol id is |{0}|.", symbolId);

			// ToList takes a snapshot so entries can be removed from _outputs while iterating.
			foreach (var output in _outputs.Where((output) => (output.Key.First == symbolId)).ToList())
			{
				_outputs.Remove(output.Key);
			}

			Log.Debug("[UserValueEntityManager.RemoveSymbol] Finished");
		}

		/// <summary>
		/// Resets a previously provided user value to be empty.
		/// </summary>
		public void ResetUserValue(SymbolId symbolId, int distance, UserValueEntityId userValueEntityId)
		{
			// A reset stores an empty string instead of removing the entry, so the pair stays in
			// _outputs and is still serialized.
			SetUserValue(symbolId, distance, userValueEntityId, string.Empty);
		}

		/// <summary>
		/// Adds a new user value using passed column type to be able <see cref="SetUserValue"/> it afterwards.
		/// </summary>
		/// <returns>An identifier of added user value entity.</returns>
		public UserValueEntityId AddUserValueEntity(UserValueType userValueType)
		{
			Log.Info("[UserValueEntityManager.AddUserValueEntity] Started. User value type is '{0}'", userValueType);
			// Each call creates a new id, so adding the same type twice yields two distinct
			// entities.
			UserValueEntityId userValueEntityId = new UserValueEntityId();
			_userValuesToTypesMap.Add(userValueEntityId, userValueType);
			// The metric is reported on every add and again for each entity restored by
			// deserialization.
			_metricReporter.ReportUserValueEntity(userValueType.ToString());
			Log.Info("[UserValueEntityManager.AddUserValueEntity] Finished.");

			return userValueEntityId;
		}

		/// <summary>
		/// Removes <arg>userValueEntityId</arg>.
		/// </summary>
		/// <remarks>
		/// It is assumed that all computations are suspended since it can cause computation errors.
		/// </remarks>
		public void RemoveUserValueEntity(UserValueEntityId userValueEntityId)
		{
			// An unknown id is logged and ignored rather than treated as an error.
			if (!_userValuesToTypesMap.ContainsKey(userValueEntityId))
			{
				Log.Error("[UserValueEntityManager.RemoveUserValueEntity] Requested label id {0} not found to be deleted.",
					userValueEntityId);
				return;
			}

			Log.Info("[UserValueEntityManager.RemoveUserValueEntity] Started. User value id is '{0}'", userValueEntityId);

			// Removes from the mapping our user-type-to-user-value-entity.
			_userValuesToTypesMap.Remove(userValueEntityId);
			// Removes all previously resolved outputs for the the user value entity.
			foreach (var output in _outputs)
			{
				// Dictionary.Remove is a no-op where the entity has no value, and emptied
				// per-symbol maps stay in _outputs.
				output.Value.Remove(userValueEntityId);
			}

			Log.Info("[UserValueEntityManager.RemoveUserValueEntity] Finished.");
		}

		#endregion

		#region Private Logic

		private void deserializeVersion0(IBitReader archive)
		{
			// Both maps are cleared first so that loading replaces the current state instead of
			// merging into it.
			_outputs.Clear();
			_userValuesToTypesMap.Clear();

			// Deserializes mapping between a user value id and a type of the user value.
			int count = ArchiveUtils.ReadInt32(archive);
			// The read order mirrors serializeRecentVersion exactly: the type map, then each pair
			// with its symbol, distance, count and entries.
			for (int i = 0; i < count; ++i)
			{
				var userValueEntityId = new UserValueEntityId(archive);
				// Types are stored as their integer values, so reordering or renumbering
				// UserValueType changes the meaning of saved layouts.
				var userValueType = (UserValueType)ArchiveUtils.ReadInt32(archive);
				_userValuesToTypesMap.Add(userValueEntityId, userValueType);

				_metricReporter.ReportUserValueEntity(userValueType.ToString());
			}

			// Deserializes resolved outputs for all the user value entities per symbol-distance combination.
			count = ArchiveUtils.ReadInt32(archive);
			for (int i = 0; i < count; ++i)
			{
				var symbolId = new SymbolId(archive);
				int distance = ArchiveUtils.ReadInt32(archive);
				int perSymbolUserValuesCount = ArchiveUtils.ReadInt32(archive);
				Dictionary<UserValueEntityId, string> perSymbolOutputs = new Dictionary<UserValueEntityId, string>();
				for (int j = 0; j < perSymbolUserValuesCount; ++j)
				{
					var userValueEntityId = new UserValueEntityId(archive);
					string userValue = archive.ReadString();
					// Add throws on a duplicate entity id within one pair, and likewise for a
					// duplicate pair below.
					perSymbolOutputs.Add(userValueEntityId, userValue);
				}

				_outputs.Add(new TypedPair<SymbolId, int>(symbolId, distance), perSymbolOutputs);
			}
		}

		private void serializeRecentVersion(IBitWriter archive)
		{
			// Serializes mapping between a user value id and a type of the user value.
			ArchiveUtils.WriteInt32(archive, _userValuesToTypesMap.Count);
			foreach (var pair in _userValuesToTypesMap)
			{
				pair.Key.Serialize(archive);
				ArchiveUtils.WriteInt32(archive, (int)pair.Value);
			}

			// Serializes resolved outputs for all the user value entities per symbol-distance combination.
			ArchiveUtils.WriteInt32(archive, _outputs.Count);
			foreach (var output in _outputs)
			{
				output.Key.First.Serialize(archive);
				// The distance is written immediately after the symbol, matching the read order in
				// deserializeVersion0.
				ArchiveUtils.WriteInt32(archive, output.Key.Second);
				ArchiveUtils.WriteInt32(archive, output.Value.Count);
				foreach (var pair in output.Value)
				{
					pair.Key.Serialize(archive);
					archive.WriteString(pair.Value);
				}
			}
		}
		#endregion
		#region Private Fields
		private readonly IColumnMetaDataProvider _columnMetadataProvider;
		private readonly IPortfolioMonitorMetricReporter _metricReporter;
		// Contains information about a user value type for each user value entity.
		private readonly Dictionary<UserValueEntityId, UserValueType> _userValuesToTypesMap = new Dictionary<UserValueEntityId, UserValueType>();
		// Maps a symbol and a distance to a using-by-symbol user values actual outputs (user value entity id to user value string). 
		// User value entities are not assumed to be added/removed dynamically (at least it is not the case for portfolio monitor);
		// this means that a consistency between this map with _userValuesToTypesMap must be maintained.
		private readonly Dictionary<TypedPair<SymbolId, int>, Dictionary<UserValueEntityId, string>> _outputs = new Dictionary<TypedPair<SymbolId, int>, Dictionary<UserValueEntityId, string>>();

		private const byte SERIALIZATION_VERSION = 0;

		#endregion
	}
}
