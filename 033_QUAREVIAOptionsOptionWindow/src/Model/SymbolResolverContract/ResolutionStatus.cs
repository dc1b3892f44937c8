/*
 * Resolution states: not started, in progress, resolved or unresolved.
 */
namespace QUAREVIA.Options.OptionWindow.Model.SymbolResolverContract {

  public enum ResolutionStatus {

    NotStarted, 

    InProgress, 

    Resolved, 

    Unresolved

  }

}
