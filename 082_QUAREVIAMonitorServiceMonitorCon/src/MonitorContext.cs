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
        EmptyCell = Empty | Cell
    }
}
