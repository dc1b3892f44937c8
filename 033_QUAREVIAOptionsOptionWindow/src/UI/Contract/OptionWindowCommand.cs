/*
 * Commands the option window can run: open dialogs or linked views, copy data, save columns as
 * default, or Unknown.
 */
namespace QUAREVIA.Options.OptionWindow.UI.Contract {

  public enum OptionWindowCommand {

    Unknown,

    OpenColumnManagerDialog,

    OpenOptionPreferencesDialog,

    OpenPreferencesDialog,

    OpenWhatIfDialog,

    OpenIntradayChartView,

    OpenHistoricalChartView,

    OpenTradingView,

    OpenTimeAndSalesView,

    OpenSnapQuoteView,

    OpenDefaultDoubleClickView,

    CopyAllToExcel,

    CopyToExcel,

    CopyAll,

    SaveColumnsAsDefault

  }

}
