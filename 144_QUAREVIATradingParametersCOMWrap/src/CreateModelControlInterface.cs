/*
 * Picks the COM wrapper matching a symbol model's concrete type. From passes itself to the model's
 * AcceptVisitor, the spread or aggregation Visit overload stores a new wrapper in _result, and
 * From then returns that field.
 */
namespace QUAREVIA.Trading.Parameters.COMWrappers;

internal class CreateModelControlInterface : InlineSymbolModelVisitor
{
	private COMInterop.IModel _result;

	public COMInterop.IModel From(SymbolModel symbolModel)
	{
		symbolModel.AcceptVisitor(this);
		return _result;
	}

	public override void Visit(Trading.Parameters.Spread.Model spreadModel)
	{
		_result = new SpreadModelCOM(spreadModel);
	}

	public override void Visit(Trading.Parameters.Aggregation.Model aggregationModel)
	{
		_result = new AggregationModelCOM(aggregationModel);
	}
}
