using System;

namespace QUAREVIA.Monitor.Service.MonitorControllerContract
{
    /// <summary>
    /// Context bwhereto the command belongs :
    ///     Multiple - command can be applied to multiple tradingEntity (applied to several rows)
    ///     Header - tradingEntity describes tradingEntity
    ///     Grid - real data
    ///     Empty - no any binding to monitors.
    /// Commands of the above types will be included in context menu
    /// </summary>
    [Flags()]
    public enum MonitorContext : uint
    {
        /// <summary>
        /// Flags stored in a uint. Bits 0 to 10 are single flags and the members after them are
        /// unions, so test with a mask or HasFlag rather than with equality.
        /// </summary>
        None = 0,
        Header = 1 << 0,
        Cell = 1 << 1,
        Empty = 1 << 2,
        Instrument = 1 << 3,
        Chart = 1 << 4,
        Study = 1 << 5,
        Condition = 1 << 6,
        Multiple = 1 << 7,
        EditSupport = 1 << 8,
        AddAlertsSupport = 1 << 9,
        ResizeColumnsGroup = 1 << 10,
        /// <summary>
        /// Indicator covers both kinds: Study (32) | Condition (64) = 96.
        /// </summary>
        Indicator = Study | Condition,
        InstrumentHeader = Instrument | Header,
        ChartHeader = Chart | Header,
        StudyHeader = Study | Header,
        ConditionHeader = Condition | Header,
        /// <summary>
        /// IndicatorHeader = Study | Condition | Header = 32 + 64 + 1 = 97.
        /// </summary>
        IndicatorHeader = StudyHeader | ConditionHeader,
        /// <summary>
        /// Worked value: Instrument 8 + Study 32 + Condition 64 + Header 1 = 105.
        /// </summary>
        InstrumentAndIndicatorIntersectionHeader = InstrumentHeader | IndicatorHeader,
        ChartAndIndicatorIntersectionHeader = ChartHeader | IndicatorHeader,
        MultipleStudyHeader = Multiple | StudyHeader,
        MultipleConditionHeader = Multiple | ConditionHeader,
        MultipleIndicatorHeader = Multiple | IndicatorHeader,
        StudyCell = Study | Cell,
        ConditionCell = Condition | Cell,
        IndicatorCell = Indicator | Cell,
        EmptyHeader = Empty | Header,
        EmptyInstrumentHeader = EmptyHeader | Instrument,
        EmptyIndicatorHeader = EmptyHeader | Indicator,
        EmptyChartHeader = EmptyHeader | Chart,
        EmptyCell = Empty | Cell,

        // The instrument monitor's areas: a header or cell of a row (output or condition
        // parameters), of a column, or of the whole table.
        Row = 1 << 11,
        Column = 1 << 12,
        Parameters = 1 << 13,
        Table = 1 << 14,
        LayoutIsLocked = 1 << 15,
        Undefined = None,
        RegularRow = Row,
        ConditionRow = Parameters,
        RowHeader = Header | Row,
        RowHeaderIndicator = RowHeader,
        RowConditionHeader = Header | Parameters,
        RowHeaderCondition = RowConditionHeader,
        ColumnHeader = Header | Column,
        ColumnHeaderIntersection = Header | Column | Row,
        HeadersIntersection = Header | Column | Row | Parameters,
        ColumnPanelHeader = Header | Table,
        BlankColumnHeader = EmptyHeader | Column,
        BlankArea = Empty | Table,
        CellWithPeriodicOutput = Cell | Row,
        CellWithCondition = Cell | Parameters,

        // The instrument monitor's row selection: one or several rows, of outputs, conditions or both.
        SelectedSingle = 1 << 16,
        SelectedMultiple = 1 << 17,
        SelectedOutput = 1 << 18,
        SelectedCondition = 1 << 19,
        SelectedMultipleOutput = SelectedSingle | SelectedMultiple | SelectedOutput,
        SelectedMultipleCondition = SelectedSingle | SelectedMultiple | SelectedCondition,
        SelectedMultipleIndicator = SelectedMultipleOutput | SelectedMultipleCondition,

        // The instrument monitor's menu kinds, one for each area its menu is opened over.
        MenuArea = 1 << 20,
        InChartArea = MenuArea | (1u << 21),
        HeaderArea = MenuArea | (2u << 21),
        OutputLineSelected = MenuArea | (3u << 21),
        ConditionLineSelected = MenuArea | (4u << 21),
        OutputCellSelected = MenuArea | (5u << 21),
        ConditionCellSelected = MenuArea | (6u << 21),
        HeadersIntersectionArea = MenuArea | (7u << 21),
        EditArea = MenuArea | (8u << 21),
        AddAlertsHeaderArea = MenuArea | (9u << 21),
        MultipleSelectionStudyColumnHeaderArea = MenuArea | (10u << 21),
        MultipleSelectionConditionsHeaderArea = MenuArea | (11u << 21),
        MultipleSelectionIndicatorHeaderArea = MenuArea | (12u << 21),
        ColumnSizingSelected = MenuArea | (13u << 21),
        /// <summary>Used by 143's PortfolioMonitorController.</summary>
        Default = 1u << 25,
        /// <summary>Used by 143's PortfolioMonitorController.</summary>
        BandHeader = 1u << 26,
        /// <summary>Used by 143's ColumnCustomNameManager.</summary>
        QuoteBoard = 1u << 27,
        /// <summary>Used by 143's ColumnCustomNameManager.</summary>
        TradeSignals = 1u << 28,
        /// <summary>Used by 143's PortfolioMonitorController.</summary>
        IndicatorChart = 1u << 29,
        /// <summary>Used by 143's PortfolioMonitorController.</summary>
        IndicatorStudy = 1u << 30,
        /// <summary>Used by 143's PortfolioMonitorController.</summary>
        ColumnHeaderContextMenu = 1u << 31,
        /// <summary>Used by 143's PortfolioMonitorController.</summary>
        ChartHeaderContextMenu = MenuArea | (14u << 21),
        /// <summary>Used by 143's PortfolioMonitorController.</summary>
        Body = MenuArea | (15u << 21),
        /// <summary>Used by 054's ViewAreaInfoProvider for the band panel.</summary>
        GridHeader = BandHeader,
        /// <summary>Used by 054's ViewAreaInfoProvider for the symbol header, a band header as 143 copies it.</summary>
        SymbolColumnHeader = BandHeader | InstrumentHeader,
        /// <summary>Used by 054's ViewAreaInfoProvider for label, trading and user value headers; 143 reads Default as their label or trading context.</summary>
        LabelOrTradingHeader = BandHeader | Default,
        /// <summary>Used by 054's ViewAreaInfoProvider for symbol and row header cells.</summary>
        Symbol = Instrument | Cell,
        /// <summary>Used by 054's ViewAreaInfoProvider for label and indicator cells, handled as Cell by 143.</summary>
        NonTradingCell = Cell,
        /// <summary>Used by 054's ViewAreaInfoProvider for the symbol cell of the new row.</summary>
        NewRowHeaderOrSymbolCell = EmptyCell | Instrument,
        /// <summary>Used by 054's ViewAreaInfoProvider for the other cells of the new row.</summary>
        NewRowEmptyCell = EmptyCell,
        /// <summary>Used by 054's ViewAreaInfoProvider for trading and user value cells.</summary>
        TradingCell = Cell | Default
    }
}
