/*
 * Base for presenter visitors: subclasses must handle spread and aggregation presenters, while a
 * visit typed as the general presenter throws NotImplementedException naming that presenter.
 */
using System;

namespace QUAREVIA.Trading.Presentation.Parameters
{
    public abstract class InlineSymbolModelPresenterVisitor : ISymbolModelPresenterVisitor
    {
        public virtual void Visit(SymbolModelPresenter presenter)
        {
            throw new NotImplementedException("InlineSymbolModelPresenterVisitor doesn't support " + presenter + " model presenter.");
        }

        public abstract void Visit(SpreadModelPresenter presenter);
        public abstract void Visit(AggregationModelPresenter presenter);
    }
}
