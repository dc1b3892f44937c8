/*
 * Keeps a table of trading outputs for each (symbol, trading entity) pair, with each pair's
 * outputs keyed by an integer distance, and keeps it in step with the symbol set, the registered
 * trading entities and the enablement state. Symbol and entity calls add or drop the rows for one
 * symbol or one entity. Enablement, connection and account notifications rebuild every row by
 * removing all rows and then adding them again. The base class only removes entries from
 * TradingOutputsMap; new rows come solely from the AddNewOutputs override. Only the entity-to-type
 * map goes into an archive, after a version byte.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Market.Service.ColumnManagerContract.Column;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Model.SymbolSupervisor;
using QUAREVIA.Monitor.Model.TradingSupervisorContract;
using System;
using System.Collections.Generic;

namespace QUAREVIA.Monitor.Model.TradingSupervisor
{
	internal abstract class TradingManagerBase<TOutput> : ITradingManager
	{
		/// <summary>
		/// Serialize writes this byte first, and Deserialize accepts only version 0.
		/// </summary>
		private const byte SERIALIZATION_VERSION = 0;

		private readonly ITradingEnablementsHolder _tradingEnablementsHolder;
		private readonly ISymbolSupervisor _symbolSupervisor;

		/// <summary>
		/// The inner dictionary maps distance to output, and the base class only removes whole
		/// inner dictionaries, never single distances.
		/// </summary>
		protected readonly Dictionary<TypedPair<SymbolId, TradingEntityId>, Dictionary<int, TOutput>> TradingOutputsMap;
		/// <summary>
		/// Every add and remove loop over entities iterates these keys, so an entity that is not
		/// registered here gets no outputs.
		/// </summary>
		protected readonly Dictionary<TradingEntityId, TradingEntityType> TradingEntityIdToTypeMap;


		/// <summary>
		/// Only the add paths check this; removals ignore it, so after it turns false
		/// UpdateAllOutputsState leaves the table without rows for current symbols.
		/// </summary>
		protected abstract bool AreTradingOutputsEnabled();

		protected abstract void AddNewOutputs(SymbolId symbolId, TradingEntityId tradingEntityId);


		protected TradingManagerBase(ITradingEnablementsHolder tradingEnablementsHolder,
			ISymbolSupervisor symbolSupervisor)
		{
			_tradingEnablementsHolder = tradingEnablementsHolder.EnsureArgumentNotNull(nameof(tradingEnablementsHolder));
			_symbolSupervisor = symbolSupervisor.EnsureArgumentNotNull(nameof(symbolSupervisor));

			TradingOutputsMap = new Dictionary<TypedPair<SymbolId, TradingEntityId>, Dictionary<int, TOutput>>();
			TradingEntityIdToTypeMap = new Dictionary<TradingEntityId, TradingEntityType>();
		}


		/// <summary>
		/// Removing first clears stale rows, so the add pass rebuilds only the enabled
		/// combinations. Removal walks the symbols the supervisor reports now, so rows for symbols
		/// it no longer lists are not touched.
		/// </summary>
		protected void UpdateAllOutputsState()
		{
			removeOutputs();
			addOutputs();
		}


		#region --- ITradingManager ---

		public void AddSymbol(SymbolId symbolId)
		{
			addOutputs(symbolId);
		}

		public virtual void RemoveSymbol(SymbolId symbolId)
		{
			removeOutputs(symbolId);
		}

		/// <summary>
		/// RemoveSymbol is virtual, so a subclass override runs before the rows are added again.
		/// </summary>
		public void ReplaceSymbol(SymbolId symbolId)
		{
			RemoveSymbol(symbolId);
			AddSymbol(symbolId);
		}

		public TradingEntityId AddTradingEntity(TradingEntityType tradingEntityType)
		{
			// A fresh id is created on every call, and that id is what the caller gets back.
			var tradingEntityId = new TradingEntityId();

			Log.Info("[TradingManagerBase.AddTradingEntity] Started. Trading entity id is '{0}', type is {1}.",
				tradingEntityId, tradingEntityType);

			TradingEntityIdToTypeMap.Add(tradingEntityId, tradingEntityType);
			addOutputs(tradingEntityId);

			Log.Debug("[TradingManagerBase.AddTradingEntity] Finished.");

			return tradingEntityId;
		}

		public void RemoveTradingEntity(TradingEntityId tradingEntityId)
		{
			Log.Info("[TradingManagerBase.RemoveTradingEntity] Started. Trading entity id is |{0}|.", tradingEntityId);

			removeOutputs(tradingEntityId);
			TradingEntityIdToTypeMap.Remove(tradingEntityId);

			Log.Debug("[TradingManagerBase.RemoveTradingEntity] Finished.");
		}

		public IEnumerable<TypedPair<TradingEntityId, TradingEntityType>> GetTradingEntityIdToTradingEntityTypeMap()
		{
			// Copies the entries into a new list, so callers get a snapshot rather than a live
			// view of the map.
			var tradingEntityIdsAndType = new List<TypedPair<TradingEntityId, TradingEntityType>>();
			foreach (var kv in TradingEntityIdToTypeMap)
			{
				var typedPair = new TypedPair<TradingEntityId, TradingEntityType>(kv.Key, kv.Value);
				tradingEntityIdsAndType.Add(typedPair);
			}
			return tradingEntityIdsAndType;
		}

		public T GetTradingOutput<T>(SymbolId symbolId, TradingEntityId tradingEntityId, int distance) where T : class
		{
			// Returns null when the pair has no row or the row has no entry at that distance. When
			// an entry exists but is not a T, the "as" cast yields null and EnsureValueNotNull
			// reports it with the given message.
			if (TradingOutputsMap.TryGetValue(new TypedPair<SymbolId, TradingEntityId>(symbolId, tradingEntityId), out var dictionary) &&
				dictionary.TryGetValue(distance, out var tradingOutput))
			{
				return (tradingOutput as T).EnsureValueNotNull(
					"Try get exist trading output with incorrect type \"{0}\" for SymbolId: {1}, TradingEntityId: {2}, Distance: {3}.",
					typeof(T), symbolId, tradingEntityId, distance);
			}

			return null;
		}

		public void OnTradingEnablementChanged()
		{
			UpdateAllOutputsState();
		}

		public virtual void OnTradingConnectionStatusChanged()
		{
			UpdateAllOutputsState();
		}

		public virtual void OnAccountChanged()
		{
			UpdateAllOutputsState();
		}

		public virtual void Serialize(IBitWriter archive)
		{
			Log.Debug("[TradingManagerBase.Serialize] Started. Version: {0}.", SERIALIZATION_VERSION);

			QUAREVIAUtils.VerifyArgumentNotNull(archive, nameof(archive));

			// Archive layout is the version byte, then an Int32 entity count, then each entity id
			// followed by its type as an Int32.
			archive.WriteByte(SERIALIZATION_VERSION);
			serializeRecentVersion(archive);

			Log.Debug("[TradingManagerBase.Serialize] Finished.");
		}

		public virtual void Deserialize(IBitReader archive)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(archive, nameof(archive));

			var version = archive.ReadByte();
			Log.Info("[TradingManagerBase.Deserialize] Started. Version: {0}.", version);

			// Any version other than 0 goes to Verify(false, ...) and is not read.
			if (version == 0)
			{
				deserializeVersion0(archive);
			}
			else
			{
				QUAREVIAUtils.Verify(false, "Not supported serialization version {0} of type {1}.", version, GetType());
			}

			Log.Info("[TradingManagerBase.Deserialize] Finished.");
		}

		#endregion --- ITradingManager ---


		#region --- Service ---

		private void addOutputs()
		{
			if (!AreTradingOutputsEnabled())
			{
				return;
			}

			foreach (var symbolId in _symbolSupervisor.GetSymbolIds())
			{
				addOutputs(symbolId);
			}
		}

		private void addOutputs(SymbolId symbolId)
		{
			// Both outputs and this symbol must be enabled before AddNewOutputs runs for any
			// entity.
			if (!AreTradingOutputsEnabled() ||
				!_tradingEnablementsHolder.IsSymbolEnabled(symbolId))
			{
				return;
			}

			foreach (var tradingEntityId in TradingEntityIdToTypeMap.Keys)
			{
				AddNewOutputs(symbolId, tradingEntityId);
			}
		}

		private void addOutputs(TradingEntityId tradingEntityId)
		{
			if (!AreTradingOutputsEnabled())
			{
				return;
			}

			foreach (var symbolId in _symbolSupervisor.GetSymbolIds())
			{
				// Unlike the per-symbol overload, the symbol check happens here inside the loop,
				// so disabled symbols are skipped one by one.
				if (_tradingEnablementsHolder.IsSymbolEnabled(symbolId))
				{
					AddNewOutputs(symbolId, tradingEntityId);
				}
			}
		}

		private void removeOutputs()
		{
			foreach (var symbolId in _symbolSupervisor.GetSymbolIds())
			{
				removeOutputs(symbolId);
			}
		}

		private void removeOutputs(SymbolId symbolId)
		{
			foreach (var tradingEntityId in TradingEntityIdToTypeMap.Keys)
			{
				TradingOutputsMap.Remove(new TypedPair<SymbolId, TradingEntityId>(symbolId, tradingEntityId));
			}
		}

		private void removeOutputs(TradingEntityId tradingEntityId)
		{
			foreach (var symbolId in _symbolSupervisor.GetSymbolIds())
			{
				TradingOutputsMap.Remove(new TypedPair<SymbolId, TradingEntityId>(symbolId, tradingEntityId));
			}
		}

		#endregion --- Service ---


		private void serializeRecentVersion(IBitWriter archive)
		{
			archive.WriteInt32(TradingEntityIdToTypeMap.Count);
			foreach (var pair in TradingEntityIdToTypeMap)
			{
				pair.Key.Serialize(archive);
				archive.WriteInt32((int)pair.Value);
			}
		}

		private void deserializeVersion0(IBitReader archive)
		{
			// Only the entity map is reset. TradingOutputsMap is neither cleared nor rebuilt here.
			TradingEntityIdToTypeMap.Clear();

			var count = archive.ReadInt32();
			for (var i = 0; i < count; i++)
			{
				var key = new TradingEntityId(archive);
				// Reads back the Int32 that serializeRecentVersion wrote for each type and casts
				// it to the enum.
				var value = (TradingEntityType)archive.ReadInt32();
				TradingEntityIdToTypeMap.Add(key, value);
			}
		}
	}
}
