/*
 * A visitor with one Visit overload per kind of symbol model.
 */
namespace QUAREVIA.Trading.Parameters
{
	public interface ISymbolModelVisitor
	{
		void Visit(SymbolModel symbolModel);	
		void Visit(Spread.Model spreadModel);
		void Visit(Aggregation.Model aggregationModel);
	}
}
