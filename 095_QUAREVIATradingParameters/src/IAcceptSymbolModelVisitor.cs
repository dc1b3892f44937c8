/*
 * Lets a model pass itself to the matching Visit overload.
 */
namespace QUAREVIA.Trading.Parameters
{
	public interface IAcceptSymbolModelVisitor
	{
		void AcceptVisitor(ISymbolModelVisitor visitor);
	}
}
