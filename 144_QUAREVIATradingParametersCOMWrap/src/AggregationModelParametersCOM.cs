/*
 * Holds an aggregation model's parameters in COM form. The symbol name and formula flag go to the
 * base class, while the buy and sell side objects are fixed at construction and exposed only
 * through their interfaces.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Trading.Parameters.COMInterop;
using QUAREVIA.Trading.Parameters.COMInterop.Aggregation;
using Aggregation = QUAREVIA.Trading.Parameters.COMInterop.Aggregation;

namespace QUAREVIA.Trading.Parameters.COMWrappers;

internal sealed class AggregationModelParametersCOM(string symbolName, bool isQFormula,
	AggregationModelSideParametersCOM buyParameters, AggregationModelSideParametersCOM sellParameters)
	: SymbolModelParametersCOM(symbolName, isQFormula), IAggregationModelParameters
{
	private readonly AggregationModelSideParametersCOM _buyParameters =
		QUAREVIAUtils.EnsureArgumentNotNull(buyParameters, "buyParameters");
	private readonly AggregationModelSideParametersCOM _sellParameters =
		QUAREVIAUtils.EnsureArgumentNotNull(sellParameters, "sellParameters");
	/// <summary>
	/// Unlike the side objects, this flag stays writable; it is false until set, which
	/// AggregationModelCOM does in its object initializer.
	/// </summary>
	private bool _separateSettingsForBuysAndSells;

	#region IAggregationModelParameters Members

	public IAggregationModelSideParameters BuyParameters => _buyParameters;

	public IAggregationModelSideParameters SellParameters => _sellParameters;

	public bool SeparateSettingsForBuysAndSells
	{
		get => _separateSettingsForBuysAndSells;
		set => _separateSettingsForBuysAndSells = value;
	}

	#endregion
}
