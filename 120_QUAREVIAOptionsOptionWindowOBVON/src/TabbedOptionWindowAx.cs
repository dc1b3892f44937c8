/*
 * A tabbed control that hosts OptionWindowAx tabs and passes shared COM references down to them.
 * It stores a callback and two pricing context holder references, and hands every tab its own
 * cloned RCW of each. Each tab's instance preferences are subscribed to a group name generated
 * once per control. Tab selection and window name changes are relayed into a context holder, which
 * is attached to the column manager dialog whenever a show-window message arrives and disposed
 * with the control.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Interop.Components;
using QUAREVIA.Framework.Interop.ComponentsContract;
using QUAREVIA.Options.OptionWindow.OBVONIA.ApplicationWrapperContract;
using QUAREVIA.Options.OptionWindow.OBVONIA.ApplicationWrapperContract.OptionPricingContextHolderManager;

namespace QUAREVIA.Options.OptionWindow.OBVONIA.ApplicationWrapper
{
  /// <summary>
  /// Tabbed Option View Ax control. Contains child option window views, wraps Option View functionality in COM interface.
  /// </summary>
  internal sealed class TabbedOptionWindowAx : TabbedWindowAx<OptionWindowAx, IOptionWindowAx>, IOptionWindowAx
  {
    private IOptionWindowAxCallback _optionWindowAxCallback;

    private readonly TabbedOptionWindowComponents _components;

    private readonly OptionWindowContextHolder _contextHolder;

    private IOptionPricingContextHolderManagerAx _optionPricingContextHolderManagerAx;
    private IOptionPricingContextHolderAx _optionPricingContextHolderAx;

    /// <summary>
    /// Constructor.
    /// </summary>
    public TabbedOptionWindowAx()
    {
      // The column manager resolved here is the one the context holder uses for its dialog
      // attachment.
      _components = ComponentManagerAx.ComponentManagerInstance.CreateObject<TabbedOptionWindowComponents>();
      _contextHolder = new OptionWindowContextHolder(_components.ColumnManager);
      // A fresh GUID string per control makes all of its tabs join one preference group that
      // differs from other windows' groups.
      GroupName = System.Guid.NewGuid().ToString();
    }

    /// <inheritdoc />
    public System.Guid PreferenceInstanceId => SelectedTabView.PreferenceInstanceId;

    /// <inheritdoc />
    public string GroupName { get; private set; }

    /// <inheritdoc />
    public void SetCallback(IOptionWindowAxCallback optionWindowAxCallback)
    {
      // The callback is kept so that tabs added later get a clone of it in SetTabViewCallback.
      _optionWindowAxCallback = optionWindowAxCallback;

      foreach(OptionWindowAx tabView in TabViews)
      {
        // Each existing tab receives a separate clone rather than the shared reference, because
        // this control releases its own reference in ResetCallback.
        tabView.SetCallback(_optionWindowAxCallback.CloneRcw());
        tabView.InstancePreferences.Subscribe(GroupName);
      }
    }

    /// <inheritdoc />
    public void ResetCallback()
    {
      // Release returns the remaining reference count. A non-zero value is only logged, and the
      // field is cleared regardless.
      var referenceNativeCount = _optionWindowAxCallback.Release();
      if(referenceNativeCount != 0)
      {
        Log.Warn($"[{nameof(TabbedOptionWindowAx)}.{nameof(ResetCallback)}] {nameof(_optionWindowAxCallback)} rcw was not released, the new value of the reference count of the RCW {referenceNativeCount}.");
      }

      _optionWindowAxCallback = null;

      // The two pricing context holder references follow the same pattern: release, warn on a
      // non-zero remaining count, then clear the field.
      var referenceNativeCountManagerAx = _optionPricingContextHolderManagerAx.Release();
      if(referenceNativeCountManagerAx != 0)
      {
        Log.Warn($"[{nameof(TabbedOptionWindowAx)}.{nameof(ResetCallback)}] {nameof(_optionPricingContextHolderManagerAx)} rcw was not released, the new value of the reference count of the RCW {referenceNativeCountManagerAx}.");
      }

      _optionPricingContextHolderManagerAx = null;

      var referenceNativeCountHolder = _optionPricingContextHolderAx.Release();
      if(referenceNativeCountHolder != 0)
      {
        Log.Warn($"[{nameof(TabbedOptionWindowAx)}.{nameof(ResetCallback)}] {nameof(_optionPricingContextHolderAx)} rcw was not released, the new value of the reference count of the RCW {referenceNativeCountHolder}.");
      }

      _optionPricingContextHolderAx = null;

      // The tabs are unsubscribed and reset after this control has dropped its own references,
      // mirroring the order in SetCallback.
      foreach(OptionWindowAx tabView in TabViews)
      {
        tabView.InstancePreferences.Unsubscribe(GroupName);
        tabView.ResetCallback();
      }
    }

    /// <inheritdoc />
    public void SetOptionPricingContextHolderManager(IOptionPricingContextHolderManagerAx optionPricingContextHolderManagerAx)
    {
      _optionPricingContextHolderManagerAx = optionPricingContextHolderManagerAx;
    }

    /// <inheritdoc />
    public void SetOptionPricingContextHolder(IOptionPricingContextHolderAx optionPricingContextHolderAx)
    {
      // The value returned by EnsureArgumentNotNull is what gets stored.
      _optionPricingContextHolderAx = optionPricingContextHolderAx.EnsureArgumentNotNull(nameof(optionPricingContextHolderAx));
    }

    /// <inheritdoc />
    protected override void OnTabTitleChanged(OptionWindowAx tabToRename, string newTabName)
    {
      // A tab rename becomes that tab's custom name.
      tabToRename.SetCustomName(newTabName);
    }

    /// <inheritdoc />
    protected override void SetTabViewCallback(IOptionWindowAx tabView)
    {
      base.SetTabViewCallback(tabView);
      // The callback and both pricing context holders must already be stored, since each new tab
      // gets a clone of all three.
      tabView.SetCallback(_optionWindowAxCallback.CloneRcw());
      ((OptionWindowAx)tabView).InstancePreferences.Subscribe(GroupName);
      tabView.SetOptionPricingContextHolderManager(_optionPricingContextHolderManagerAx.CloneRcw());
      tabView.SetOptionPricingContextHolder(_optionPricingContextHolderAx.CloneRcw());
    }

    /// <inheritdoc />
    protected override void ResetTabViewCallback(IOptionWindowAx tabView)
    {
      // Reverses SetTabViewCallback: the tab is reset and unsubscribed before the base undoes its
      // own setup.
      tabView.ResetCallback();
      ((OptionWindowAx)tabView).InstancePreferences.Unsubscribe(GroupName);
      base.ResetTabViewCallback(tabView);
    }

    protected override OptionWindowAx AddNewTab2(bool openDefault)
    {
      var tab = base.AddNewTab2(openDefault);
      if(openDefault)
      {
        // Only a tab opened with default content shows the symbol entry control.
        tab.ShowSymbolEntryControl();
      }
      return tab;
    }

    /// <inheritdoc />
    protected override void OnSelectedTabViewChanged(OptionWindowAx deselectedTabView, OptionWindowAx selectedTabView)
    {
      base.OnSelectedTabViewChanged(deselectedTabView, selectedTabView);
      // The context holder follows the selection, so the column manager sees the selected tab's
      // column storage.
      _contextHolder.SetActiveTab(selectedTabView);
    }

    /// <inheritdoc />
    protected override void CompleteInitialization()
    {
      base.CompleteInitialization();
      // The window name is pushed to the context holder once initialization completes and again on
      // every custom name change.
      setWindowNameToColumnManagerContextHolder();
    }

    protected override void OnSetCustomName()
    {
      base.OnSetCustomName();
      setWindowNameToColumnManagerContextHolder();
    }

    /// <inheritdoc/>
    protected override void WndProc(ref System.Windows.Forms.Message m)
    {
      // To be sure that column manager is attached to a dialog after it is shown,
      // even after Hide() or Activate() is called, the Show() should be overridden.
      // For some reason in c# there is such a code the code doesn't actually override Show()
      // but still calls this method - ShowWindowCommon(nCmdShow) before processing the message
      // queue, thus exact message is checked to specifically attach the holder to the dialog.
      if(m.Msg == COM_INTEROP.WM_SHOWWINDOW)
      {
        // Only the message type is checked, so the attach call runs on every show-window message,
        // including when the window is being hidden.
        _contextHolder.AttachToDialog();
      }

      base.WndProc(ref m);
    }

    /// <inheritdoc/>
    protected override void Dispose(bool disposing)
    {
      if(disposing)
      {
        Log.Debug("[TabbedOptionWindowAx.Dispose] Disposing Ax control started.");
        // Disposing the holder detaches it from the dialog and clears its active tab before the
        // base tears down the tabs.
        _contextHolder.Dispose();
        Log.Debug("[TabbedOptionWindowAx.Dispose] Disposing Ax control finished.");
      }

      base.Dispose(disposing);
    }

    private void setWindowNameToColumnManagerContextHolder()
    {
      // The custom name wins when it is set; a null or empty CustomName falls back to ShortName,
      // so "" with a ShortName of "Options" yields "Options".
      var winName = string.IsNullOrEmpty(CustomName) ? ShortName : CustomName;
      _contextHolder.SetWindowName(winName);
    }
  }
}
