/*
 * Visitor with one overload per presenter type, so callers choose behaviour by the concrete
 * presenter.
 */
namespace QUAREVIA.Trading.Presentation.Parameters
{
	public interface ISymbolModelPresenterVisitor
	{
		void Visit(SymbolModelPresenter presenter);
		void Visit(SpreadModelPresenter presenter);
		void Visit(AggregationModelPresenter presenter);
	}
}
