/*
 * Exposes the current resolution status of a symbol.
 */
namespace QUAREVIA.Options.OptionWindow.Model.SymbolResolverContract {

  internal interface ISymbolResolutionTracker {

    ResolutionStatus Status { get; }

  }

}
