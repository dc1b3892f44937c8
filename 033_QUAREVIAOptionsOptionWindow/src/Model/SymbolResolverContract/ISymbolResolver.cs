/*
 * Starts resolving a symbol and exposes the resolved data and status. It raises events when the
 * status changes or the symbol is removed.
 */
using System;

using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Service.ExpressionResolutionManagerContract;

namespace QUAREVIA.Options.OptionWindow.Model.SymbolResolverContract {

  internal interface ISymbolResolver : ISymbolResolutionTracker, IReleasable {

    event EventHandler<EventArgs> StatusChanged;

    event EventHandler<EventArgs> SymbolRemoved;

    IResolvedOptionData ResolvedData { get; }

    void Resolve(string symbol);

  }

}
