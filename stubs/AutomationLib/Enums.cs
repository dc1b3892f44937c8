// Stand-in for AutomationLib, the host application's automation type library (studies, charts, views;
// a COM type library of the native host). Enumerations and constants.
namespace AutomationLib
{
    /// <summary>Kinds of the host's documents (views).</summary>
    public enum DocType
    {
        testTRI = 1,
        dtIntradayHistoricalChartView,
        dtTabularIntradayHistoricalView,
        dtTabularTimeAndSales,
        dtSpreadMatrix,
        dtSymbolSearchView,
        quareviaDocTypeChart,
        quareviaDocTypeDetailedDom,
        quareviaDocTypeOrderDesk,
        quareviaDocTypeOrderInfoView,
        quareviaDocTypeOrderPositionTracker,
        quareviaDocTypeSAOption,
        quareviaDocTypeSnapQuote,
        quareviaDocTypeTimeSales
    }

    /// <summary>Colours of the detailed DOM view.</summary>
    public enum EDetailedDomColors
    {
        quareviaVolumeAskBackColor = 0,
        quareviaVolumeAskFontColor,
        quareviaVolumeBidBackColor,
        quareviaVolumeBidFontColor,
        quareviaQueueAskFontColor,
        quareviaQueueInMarketFontColor,
        quareviaQueueBidFontColor,
        quareviaQueueAskBackColor,
        quareviaQueueBidBackColor,
        quareviaDOMAskBackColor,
        quareviaDOMInMarketBackColor,
        quareviaDOMBidBackColor
    }

    /// <summary>Whether a chart caption names the symbol.</summary>
    public enum ConsiderSymbolInChartCaption
    {
        Yes = 1
    }

    /// <summary>Events the study engine reports to an <see cref="ICQGObjectEvents"/> handler.</summary>
    public enum _StudyEngineEventTypes
    {
        STUDY_OUTPUT_COUNT_CHANGED = 1
    }

    /// <summary>
    /// Event codes a custom object subscription reports to <see cref="ICQGObjectEvents.OnEvent"/>
    /// (constants of the library, compared with the int event code).
    /// </summary>
    public static class EOperationCode
    {
        public const int CustomObjectChanged = 1;
        public const int CustomObjectDeleted = 2;
        public const int QuoteFormulaChanged = 3;
        public const int QuoteFormulaOutputsEvaluationSettingsChanged = 4;
    }
}
