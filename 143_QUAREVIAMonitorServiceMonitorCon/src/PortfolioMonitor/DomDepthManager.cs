/*
 * Tracks, per symbol, how many DOM levels to show and whether the symbol is Truncated or in
 * another mode, and saves that state to a bit archive and reads it back. Two dictionaries keyed by
 * the same symbols hold the stored depth and the mode. AddSymbol and RemoveSymbol keep their key
 * sets equal, and the other members expect the symbol to be present. GetDomDepth reports 0 while a
 * symbol is Truncated, but its stored depth is kept, so expanding again brings it back. Depth
 * grows and shrinks in steps of DOM_DEPTH_DELTA, and shrinking to zero switches the symbol back to
 * Truncated.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Model.TradingSupervisorContract;
using System.Collections.Generic;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor
{
	internal sealed class DomDepthManager : IDomDepthManager, IArchiveSerializable
	{
		/// <summary>
		/// Read once from branding settings when the type is initialised. Every increase after the
		/// first, and every decrease, moves the depth by this many levels.
		/// </summary>
		internal static readonly int DOM_DEPTH_DELTA = QUAREVIA.Framework.UI.BrandingContract.BrandingHelper.Instance.SpreadsheetTraderDomDepthDelta;
		/// <summary>
		/// One level less than a full step, so a new or emptied symbol starts at DOM_DEPTH_DELTA -
		/// 1 levels, for example 9 with a delta of 10.
		/// </summary>
		internal static readonly int INITIAL_DOM_DEPTH = DOM_DEPTH_DELTA - 1;

		private const byte SERIALIZATION_VERSION = 1;

		/// <summary>
		/// Keeps the stored depth even while the symbol is Truncated; GetDomDepth decides whether
		/// it is visible.
		/// </summary>
		private readonly IDictionary<SymbolId, int> _symbolToDomDepthMap
			= new Dictionary<SymbolId, int>();
		private readonly Dictionary<SymbolId, DomDepthMode> _symbolToDomDepthModeMap
			= new Dictionary<SymbolId, DomDepthMode>();
		#region IDomDepthManager Members

		public void AddSymbol(SymbolId symbolId)
		{
			Log.Debug("[DomDepthManager.AddSymbol] Started. Symbol id is |{0}|.", symbolId);

			// A second add keeps the existing depth and mode and only logs the error.
			if (_symbolToDomDepthMap.ContainsKey(symbolId))
			{
				Log.Error("[DomDepthManager.AddSymbol] Symbol {0} has been already added.", symbolId);
				return;
			}

			_symbolToDomDepthMap.Add(symbolId, INITIAL_DOM_DEPTH);
			_symbolToDomDepthModeMap.Add(symbolId, DomDepthMode.Truncated);

			Log.Debug("[DomDepthManager.AddSymbol] Finished.");
		}

		public void RemoveSymbol(SymbolId symbolId)
		{
			Log.Debug("[DomDepthManager.RemoveSymbol] Started. Symbol id is |{0}|.", symbolId);

			// Removing an unknown symbol leaves both maps unchanged.
			_symbolToDomDepthMap.Remove(symbolId);
			_symbolToDomDepthModeMap.Remove(symbolId);

			Log.Debug("[DomDepthManager.RemoveSymbol] Finished");
		}

		public DomDepthMode GetDomDepthMode(SymbolId symbolId)
		{
			// Throws KeyNotFoundException for a symbol that was never added.
			return _symbolToDomDepthModeMap[symbolId];
		}

		public int ChangeDomDepthMode(SymbolId symbolId, DomDepthMode domDepthMode, int minDomDepthIncreaseDelta = 0)
		{
			Log.Debug("[DomDepthManager.ChangeDomDepthMode] Started. Symbol id is |{0}|. domDepthMode is {1}.",
				symbolId, _symbolToDomDepthModeMap[symbolId]);

			// This is the effective depth before the switch, so it is 0 if the symbol was
			// Truncated.
			int oldDomDepth = GetDomDepth(symbolId);
			_symbolToDomDepthModeMap[symbolId] = domDepthMode;
			int increaseCount = 0;

			if (domDepthMode != DomDepthMode.Truncated)
			{
				int newDomDepth = GetDomDepth(symbolId);
				int minNewDomDepth = oldDomDepth + minDomDepthIncreaseDelta;

				// A stored depth of 0 means DecreaseDomDepth emptied the symbol, so expanding must
				// grow it again. Otherwise it grows only when it falls short of the old depth plus
				// minDomDepthIncreaseDelta. With a delta of 10, going from Truncated to Full with
				// a stored depth of 9 and a minimum of 0 keeps 9 and returns 0.
				if (newDomDepth == 0 || newDomDepth < minNewDomDepth)
				{
					increaseCount += IncreaseDomDepth(symbolId, minDomDepthIncreaseDelta);
				}
			}

			Log.Debug("[DomDepthManager.ChangeDomDepthMode] Finished. Symbol id is |{0}|. domDepthMode is {1}.",
				symbolId, _symbolToDomDepthModeMap[symbolId]);

			return increaseCount;
		}

		public int GetDomDepth(SymbolId symbolId)
		{
			// A Truncated symbol reports 0 whatever its stored depth.
			return _symbolToDomDepthModeMap[symbolId] == DomDepthMode.Truncated ? 0 : _symbolToDomDepthMap[symbolId];
		}

		public int IncreaseDomDepth(SymbolId symbolId, int minDomDepthIncreaseDelta = 0)
		{
			QUAREVIAUtils.VerifyArgument(minDomDepthIncreaseDelta >= 0, "Minimum delta to increase dom depth should be positive.");

			Log.Debug("[DomDepthManager.IncreaseDomDepth] Started. Symbol id is |{0}|. DOM depth is {1}.",
				symbolId, _symbolToDomDepthMap[symbolId]);

			int oldDomDepth = _symbolToDomDepthMap[symbolId];
			int increaseCount = 1;
			// A first step from 0 adds INITIAL_DOM_DEPTH and later steps add a full delta. The
			// loop then adds whole deltas until minDomDepthIncreaseDelta is covered. With a delta
			// of 10, an old depth of 9 and a minimum of 25, the step goes 10, 20, 30, so the depth
			// becomes 39 and 3 is returned.
			int actualIncreaseDelta = oldDomDepth == 0 ? INITIAL_DOM_DEPTH : DOM_DEPTH_DELTA;
			while (actualIncreaseDelta < minDomDepthIncreaseDelta)
			{
				actualIncreaseDelta += DOM_DEPTH_DELTA;
				increaseCount++;
			}

			// The stored depth changes regardless of mode, so a Truncated symbol still reports 0
			// until its mode is switched.
			int newDomDepth = oldDomDepth + actualIncreaseDelta;
			_symbolToDomDepthMap[symbolId] = newDomDepth;

			Log.Debug("[DomDepthManager.IncreaseDomDepth] Finished. Symbol id is |{0}|. DOM depth is {1}.",
				symbolId, _symbolToDomDepthMap[symbolId]);

			return increaseCount;
		}

		public void DecreaseDomDepth(SymbolId symbolId, int decreaseCount = 1)
		{
			QUAREVIAUtils.VerifyArgument(decreaseCount > 0, "Number of times to decrease dom depth should be positive.");

			Log.Debug("[DomDepthManager.DecreaseDomDepth] Started. Symbol id is |{0}|. DOM depth is {1}.",
				symbolId, _symbolToDomDepthMap[symbolId]);

			int oldDomDepth = _symbolToDomDepthMap[symbolId];

			int oldDomLevelsCount = oldDomDepth;
			// With a delta of 10, a depth of 19 and decreaseCount 1 gives 9, while a depth of 9
			// gives -1, which is clamped to 0.
			int domLevelsCountToDecrease = decreaseCount * DOM_DEPTH_DELTA;
			int newDomLevelsCount = System.Math.Max(0, oldDomLevelsCount - domLevelsCountToDecrease);

			int newDomDepth = newDomLevelsCount;
			_symbolToDomDepthMap[symbolId] = newDomDepth;
			// At zero depth the symbol returns to Truncated, so a later expand through
			// ChangeDomDepthMode starts again from INITIAL_DOM_DEPTH.
			switchToTruncatedModeIfEmpty(symbolId);

			Log.Debug("[DomDepthManager.DecreaseDomDepth] Finished. Symbol id is |{0}|. DOM depth is {1}.",
				symbolId, _symbolToDomDepthMap[symbolId]);
		}

		#endregion

		#region IArchiveSerializable Members

		public void Serialize(IBitWriter archive)
		{
			Log.Debug("[DomDepthManager.Serialize] Started. Version: {0}.", SERIALIZATION_VERSION);

			QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");

			// The layout is a version byte, then the entry count, then for each symbol its id
			// followed by its stored depth and its mode as Int32 values.
			archive.WriteByte(SERIALIZATION_VERSION);
			serializeRecentVersion(archive);

			Log.Debug("[DomDepthManager.Serialize] Finished.");
		}

		public void Deserialize(IBitReader archive)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");

			byte actualVersion = archive.ReadByte();
			Log.Info("[DomDepthManager.Deserialize] Started. Version: {0}.");

			switch (actualVersion)
			{
				// Version 0 archives stored the mode as a bool instead of an Int32.
				case 0:
					deserializeVersion0(archive);
					break;
				case 1:
					deserializeVersion1(archive);
					break;
				default:
					// Any other version is rejected through Verify, and neither map is touched.
					QUAREVIAUtils.Verify(false, "Not supported serialization version {0} of type {1}.", actualVersion, GetType());
					break;
			}

			Log.Info("[DomDepthManager.Deserialize] Finished.");
		}

		#endregion

		#region Private Methods

		private void switchToTruncatedModeIfEmpty(SymbolId symbolId)
		{
			if (0 == GetDomDepth(symbolId))
			{
				ChangeDomDepthMode(symbolId, DomDepthMode.Truncated);
			}
		}

		private void deserializeVersion0(IBitReader archive)
		{
			// Replaces all current state. A symbol repeated in the archive makes Dictionary.Add
			// throw ArgumentException.
			_symbolToDomDepthMap.Clear();
			_symbolToDomDepthModeMap.Clear();

			int domDepthCount = ArchiveUtils.ReadInt32(archive);

			for (int i = 0; i < domDepthCount; i++)
			{
				var symbolId = new SymbolId(archive);
				var domLevelsCount = ArchiveUtils.ReadInt32(archive);
				// True reads as Truncated, false as Full.
				var domDeptMode = archive.ReadBool() ? DomDepthMode.Truncated : DomDepthMode.Full;

				_symbolToDomDepthMap.Add(symbolId, domLevelsCount);
				_symbolToDomDepthModeMap.Add(symbolId, domDeptMode);
			}
		}

		private void deserializeVersion1(IBitReader archive)
		{
			_symbolToDomDepthMap.Clear();
			_symbolToDomDepthModeMap.Clear();

			int domDepthCount = ArchiveUtils.ReadInt32(archive);

			for (int i = 0; i < domDepthCount; i++)
			{
				var symbolId = new SymbolId(archive);
				var domLevelsCount = ArchiveUtils.ReadInt32(archive);
				var domDeptMode = (DomDepthMode)ArchiveUtils.ReadInt32(archive);

				_symbolToDomDepthMap.Add(symbolId, domLevelsCount);
				_symbolToDomDepthModeMap.Add(symbolId, domDeptMode);
			}
		}

		private void serializeRecentVersion(IBitWriter archive)
		{
			ArchiveUtils.WriteInt32(archive, _symbolToDomDepthMap.Count);

			foreach (KeyValuePair<SymbolId, int> kvp in _symbolToDomDepthMap)
			{
				kvp.Key.Serialize(archive);
				ArchiveUtils.WriteInt32(archive, kvp.Value);
				// The mode is looked up with the depth map's key, which relies on both maps
				// holding the same symbols.
				ArchiveUtils.WriteInt32(archive, (int)_symbolToDomDepthModeMap[kvp.Key]);
			}
		}

		#endregion
	}
}
