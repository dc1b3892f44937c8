/*
 * Lets a presenter hand itself to the matching overload of a visitor.
 */
namespace QUAREVIA.Trading.Presentation.Parameters
{
	public interface IAcceptSymbolModelPresenterVisitor
	{
		void AcceptVisitor(ISymbolModelPresenterVisitor visitor);
	}
}
