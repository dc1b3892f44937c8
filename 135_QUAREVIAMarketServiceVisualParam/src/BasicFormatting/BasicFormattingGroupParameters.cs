/*
 * Bit flags naming the parameters of a BasicFormattingGroup, used for both its VisibleElements and
 * UnknownValues masks. Those masks are stored as UInt32 in archives, so existing values must not
 * change. Single parameters are distinct powers of two, and BasicColoring and FontSettings combine
 * several.
 */
using System;

namespace QUAREVIA.Market.Service.VisualParametersContract.BasicFormatting
{
  [Flags]
  public enum BasicFormattingGroupParameters : uint
  {
    None = 0,

    ForeColor = 1,
    BackColor = 2,
    BasicColoring = ForeColor | BackColor,

    FontFamily = 4,
    FontStyle = 8,
    FontSize = 16,
    FontSettings = FontFamily | FontStyle | FontSize,

    ContentAlignment = 32,

    FontHeader = 64,

    ContentAlignmentLeft = 128,
    ContentAlignmentCenter = 256,
    ContentAlignmentRight = 512,

    ForeColorUsed = 1024,
    BackColorUsed = 2048,

    /// <summary>
    /// Every bit is set, so this also covers the entries declared after it.
    /// </summary>
    All = uint.MaxValue,
    /// <summary>Used by 143's SymbolCell.</summary>
    BusinessBackground = 4096,
    /// <summary>Used by 143's PortfolioMonitorIndicatorColumn.</summary>
    Alignment = 8192,
    /// <summary>Used by 143's PortfolioMonitorIndicatorColumn.</summary>
    ConditionShape = 16384,
    /// <summary>Used by 143's VisualParametersProvider.</summary>
    TextAlignment = 32768
  }
}
