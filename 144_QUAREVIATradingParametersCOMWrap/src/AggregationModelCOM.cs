/*
 * Exposes an aggregation trading model through the COM-facing IAggregationModel interface.
 * GetParameters walks the model's legs once and turns each leg into a buy record and a sell record
 * via Converter. It then pairs each side's legs with that side's overfill setting. Finally it
 * wraps both sides, together with the symbol name, formula flag, color and separate-settings flag,
 * into a new parameters object on every call.
 */
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Trading.Parameters.COMInterop;
using QUAREVIA.Trading.Parameters.COMInterop.Aggregation;
using Aggregation = QUAREVIA.Trading.Parameters.COMInterop.Aggregation;

namespace QUAREVIA.Trading.Parameters.COMWrappers;

internal sealed class AggregationModelCOM(Trading.Parameters.Aggregation.Model aggregationModel)
	: SymbolModelCOM, IAggregationModel
{
	private readonly Trading.Parameters.Aggregation.Model _aggregationModel =
		QUAREVIAUtils.EnsureArgumentNotNull(aggregationModel, "aggregationModel");

	protected override SymbolModel Model => _aggregationModel;

	#region IAggregationModel Members

	public override IModelParameters GetParameters()
	{
		// Both lists are sized to the leg count because each leg adds exactly one entry to each,
		// so index i in the buy and sell arrays describes the same leg.
		List<AggregationLeg> buyLegs = new List<AggregationLeg>(_aggregationModel.Legs.Count);
		List<AggregationLeg> sellLegs = new List<AggregationLeg>(_aggregationModel.Legs.Count);

		foreach (Trading.Parameters.Aggregation.Leg leg in _aggregationModel.Legs)
		{
			buyLegs.Add(Converter.Convert(leg, TradeSide.Buys));
			sellLegs.Add(Converter.Convert(leg, TradeSide.Sells));
		}

		AggregationModelSideParametersCOM buyParameters = new(Converter.ConvertEnum<AggregationOverfillManagement>(
			_aggregationModel.GetOverfillManagement(TradeSide.Buys)), buyLegs.ToArray());
		AggregationModelSideParametersCOM sellParameters = new(Converter.ConvertEnum<AggregationOverfillManagement>(
			_aggregationModel.GetOverfillManagement(TradeSide.Sells)), sellLegs.ToArray());
		AggregationModelParametersCOM parametersCOM =
			new AggregationModelParametersCOM(_aggregationModel.Symbol, _aggregationModel.IsQFormula, buyParameters, sellParameters)
			{
				SymbolColor = _aggregationModel.SymbolColor,
				SeparateSettingsForBuysAndSells = _aggregationModel.SeparateSettingsForBuysAndSells
			};
		return parametersCOM;
	}

	#endregion 
}
