/*
 * Exposes whether a data request is still outstanding for its implementer.
 */
namespace QUAREVIA.Options.OptionWindow.Controller.Contract {

  internal interface IDataRequestTracker {

    bool IsDataRequestInProgress { get; }

  }

}
