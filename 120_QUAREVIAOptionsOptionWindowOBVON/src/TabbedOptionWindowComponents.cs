using QUAREVIA.Market.Service.ColumnManagerContract;

namespace QUAREVIA.Options.OptionWindow.OBVONIA.ApplicationWrapper
{
  /// <summary>
  /// Represents a tabbed view components used by the tabbed Option View.
  /// </summary>
  internal sealed class TabbedOptionWindowComponents
  {
    /// <summary>
    /// Gets the option column manager component.
    /// </summary>
    public IOptionColumnManager ColumnManager { get; private set; }

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="columnManager">A column manager.</param>
    public TabbedOptionWindowComponents(IOptionColumnManager columnManager)
    {
      // Stored as given with no null check.
      ColumnManager = columnManager;
    }
  }
}
