/*
 * Option data request states: not started, in progress, available, unavailable.
 */
namespace QUAREVIA.Options.OptionWindow.Model.OptionMetadataManagerContract {

  internal enum OptionDataRequestStatus {

    NotStarted,

    InProgress,

    Available,

    Unavailable

  }

}
