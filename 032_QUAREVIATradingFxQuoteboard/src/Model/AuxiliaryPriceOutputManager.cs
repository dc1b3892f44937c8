/*
 * Keeps one auxiliary price output per resolved symbol, keyed by SymbolId, and builds each one
 * from the label and scale providers plus the current net change value type. Changing that type
 * rebuilds the output of every symbol the symbol manager reports. Release removes only those
 * reported symbols.
 */
using System.Collections.Generic;
using System.Linq;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Service.CdpClientContract.Label;
using QUAREVIA.Framework.Service.CdpClientContract.Scale;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Trading.FxQuoteboard.Domain;
using QUAREVIA.Trading.FxQuoteboard.ModelContract;

namespace QUAREVIA.Trading.FxQuoteboard.Model
{
	internal sealed class AuxiliaryPriceOutputManager : IReleasable
	{
		private readonly SymbolManager _symbolManager;

		private readonly ILabelProvider _labelProvider;

		private readonly IScaleProvider _scaleProvider;

		private readonly IDictionary<SymbolId, AuxiliaryPriceOutput> _symbolIdToPriceOutput;

		private NetChangeValueType _netChangeValueType;

		/// <summary>
		/// True while any output's request is still pending. An empty map gives false.
		/// </summary>
		public bool HasRequestsInProgress => _symbolIdToPriceOutput.Values.Any((AuxiliaryPriceOutput output) => output.State == ValueRequestState.Pending);

		public AuxiliaryPriceOutputManager(SymbolManager symbolManager, ILabelProvider labelProvider, IScaleProvider scaleProvider)
		{
			_symbolManager = symbolManager;
			_labelProvider = labelProvider;
			_scaleProvider = scaleProvider;
			_symbolIdToPriceOutput = new Dictionary<SymbolId, AuxiliaryPriceOutput>();
			_netChangeValueType = NetChangeValueType.NetChange;
		}

		public void AddSymbol(SymbolId symbolId)
		{
			SymbolSpecification symbolSpecification = _symbolManager.GetSymbolSpecification(symbolId);
			// Unresolved symbols get no entry, so GetAuxiliaryPriceOutput returns null for them.
			// Dictionary.Add throws if the id already has an entry, which is why ReplaceSymbol
			// removes the entry first.
			if (symbolSpecification.ResolutionState == ResolutionState.Resolved)
			{
				AuxiliaryPriceOutput value = AuxiliaryPriceOutput.Create(_labelProvider, _scaleProvider, symbolSpecification.LaunchSymbol, _netChangeValueType);
				_symbolIdToPriceOutput.Add(symbolId, value);
			}
		}

		public void RemoveSymbol(SymbolId symbolId)
		{
			// The output is released before it is dropped from the map. Removing an absent id does
			// nothing.
			if (_symbolIdToPriceOutput.TryGetValue(symbolId, out var value))
			{
				value.Release();
			}
			_symbolIdToPriceOutput.Remove(symbolId);
		}

		public void ReplaceSymbol(SymbolId symbolId)
		{
			RemoveSymbol(symbolId);
			AddSymbol(symbolId);
		}

		public IFxQuoteboardOutput<AuxiliaryPriceData> GetAuxiliaryPriceOutput(SymbolId symbolId)
		{
			// Returns null when the symbol has no output.
			_symbolIdToPriceOutput.TryGetValue(symbolId, out var value);
			return value;
		}

		public void UpdateNetChangeValueType(NetChangeValueType netChangeValueType)
		{
			// The new type is stored first so the AddSymbol call inside ReplaceSymbol creates
			// outputs with it.
			_netChangeValueType = netChangeValueType;
			foreach (SymbolId symbolId in _symbolManager.GetSymbolIds())
			{
				ReplaceSymbol(symbolId);
			}
		}

		public void Release()
		{
			foreach (SymbolId symbolId in _symbolManager.GetSymbolIds())
			{
				RemoveSymbol(symbolId);
			}
		}
	}
}
