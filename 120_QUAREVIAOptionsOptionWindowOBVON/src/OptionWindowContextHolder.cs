using System;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Service.ColumnManagerContract;
using EventsHelper = QUAREVIA.Framework.Core.Utility.EventsHelper;

namespace QUAREVIA.Options.OptionWindow.OBVONIA.ApplicationWrapper
{
  /// <summary>
  /// Represents a column context holder that holds a currently selected tab for a single tabbed Option View.
  /// </summary>
  internal sealed class OptionWindowContextHolder : IColumnWindow
  {
    /// <summary>
    /// Set to null by Dispose, which also makes a second Dispose a no-op.
    /// </summary>
    private IOptionColumnManager _columnManager;

    /// <summary>
    /// Gets currently selected tab.
    /// </summary>
    private OptionWindowAx _activeTab;

    /// <summary>
    /// Constructor.
    /// </summary>
    public OptionWindowContextHolder(IOptionColumnManager columnManager)
    {
      _columnManager = columnManager;
    }

    #region IColumnWindow interface.

    /// <inheritdoc/>
    public event EventHandler<EventArgs> ActiveTabChanged;

    /// <inheritdoc/>
    public event EventHandler<EventArgs> NameChanged;

    /// <inheritdoc/>
    public string Name { get; private set; }

    /// <summary>
    /// Gets an editable column storage of an Option View.
    /// </summary>
    /// <remarks>
    /// Can be null if no tab is present.
    /// </remarks>
    public IEditableColumnStorage ActiveTab => _activeTab?.ColumnStorage;

    /// <summary>
    /// This holder supplies no enablement rules.
    /// </summary>
    public IColumnEnablementProvider EnablementProvider => null;

    #endregion

    #region IDisposable interface.

    /// <inheritdoc/>
    public void Dispose()
    {
      if(_columnManager == null)
      {
        return;
      }

      // Detach comes before clearing the tab so the dialog stops reading this holder before
      // ActiveTab turns null.
      _columnManager.DetachFromDialog(this);
      SetActiveTab(null);
      _columnManager = null;
    }

    #endregion

    /// <summary>
    /// Shows the column manager dialog.
    /// </summary>
    public void ShowDialog()
    {
      // Fails with NullReferenceException after Dispose, since the manager reference is cleared.
      _columnManager.ShowDialog();
    }

    /// <summary>
    /// Attaches the current holder instance to the dialog.
    /// </summary>
    public void AttachToDialog()
    {
      _columnManager.AttachToDialog(this);
    }

    /// <summary>
    /// Sets an Option View as an active tab.
    /// </summary>
    /// <param name="activeTabView">An Option View.</param>
    public void SetActiveTab(OptionWindowAx activeTabView)
    {
      // The old tab's handler is removed before the field changes so a replaced tab cannot raise
      // events through this holder.
      unsubscribeFromTab();
      _activeTab = activeTabView;
      subscribeToTab();
      raiseActiveTabChangedEvent();
    }

    /// <summary>
    /// Sets the name of the window.
    /// </summary>
    /// <param name="windowName">The custom name of the window.</param>
    public void SetWindowName(string windowName)
    {
      Name = windowName;
      raiseNameChangedEvent();
    }

    private void raiseNameChangedEvent()
    {
      EventHandler<EventArgs> handler = NameChanged;
      handler.InvokeEventHandler(this, EventArgs.Empty);
    }

    private void raiseActiveTabChangedEvent()
    {
      EventHandler<EventArgs> handler = ActiveTabChanged;
      handler.InvokeEventHandler(this, EventArgs.Empty);
    }

    private void subscribeToTab()
    {
      if(_activeTab == null)
      {
        return;
      }

      // A title change is reported as an active-tab change so the dialog refreshes what it shows
      // for the tab.
      _activeTab.TitleChanged += raiseActiveTabChangedEvent;
    }

    private void unsubscribeFromTab()
    {
      if(_activeTab == null)
      {
        return;
      }

      _activeTab.TitleChanged -= raiseActiveTabChangedEvent;
    }
  }
}
