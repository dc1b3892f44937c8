/*
 * Presents trading-display preferences as one panel whose public properties forward reads and
 * writes to three child controls: a checkbox, the trading columns-and-data control and the order
 * placement methods control. The constructor builds the children and then attaches one shared
 * handler to eight of their change events. That handler turns any of those changes into a single
 * TradingDisplayPreferencesModified event. Dispose detaches the same handlers.
 */
using System;
using System.Windows.Forms;

using QUAREVIA.Framework.UI.Controls.Utility;
using QUAREVIA.Monitor.Domain.Data;
using EventsHelper = QUAREVIA.Framework.Core.Utility.EventsHelper;

namespace QUAREVIA.Monitor.UI.Domain.Preferences
{
  public partial class TradingDisplayPreferencesControl : UserControl
  {
    #region Constructors
    public TradingDisplayPreferencesControl()
    {
      InitializeComponent();

      // Must follow InitializeComponent, because the child controls whose events are attached are
      // only created there.
      subscribeToControls();
    }
    #endregion

    #region Public events
    /// <summary>
    /// Raised with this control as sender and empty args, so subscribers cannot tell which setting
    /// changed and must re-read the properties they need.
    /// </summary>
    public event EventHandler<EventArgs> TradingDisplayPreferencesModified;
    #endregion

    #region Public methods and properties
    public bool AreDifferentAccountsForEachTabAllowed
    {
      get { return _allowDifferentTradingAccountsForEachTabCheckBox.Checked; }
      // Assigning a value different from the current one raises CheckedChanged, so setting this
      // property also raises TradingDisplayPreferencesModified.
      set { _allowDifferentTradingAccountsForEachTabCheckBox.Checked = value; }
    }

    public bool ToShowHighLowIndication
    {
      get { return _availableTradingColumnsAndDataControl.ToShowHighLowIndication; }
      set { _availableTradingColumnsAndDataControl.ToShowHighLowIndication = value; }
    }

    public bool ToShowAverageFillPriceIndication
    {
      get { return _availableTradingColumnsAndDataControl.ToShowAverageFillPriceIndication; }
      set { _availableTradingColumnsAndDataControl.ToShowAverageFillPriceIndication = value; }
    }
    
    public HighLowMode HighLowModeValue
    {
      get
      {
        // The child holds a nullable value; when it is null, the getter returns
        // default(HighLowMode), the enum's zero value, instead of null.
        return _availableTradingColumnsAndDataControl.HighLowModeValue.Value ??
               default(HighLowMode);
      }
      set { _availableTradingColumnsAndDataControl.HighLowModeValue.Value = value; }
    }

    public bool IsFastClickEnabled
    {
      get { return _orderPlacementMethodsControl.IsFastClickEnabled; }
      set { _orderPlacementMethodsControl.IsFastClickEnabled = value; }
    }

    public bool IsMiddleClickEnabled
    {
      get { return _orderPlacementMethodsControl.IsMiddleClickEnabled; }
      set { _orderPlacementMethodsControl.IsMiddleClickEnabled = value; }
    }

    /// <summary>
    /// Reads and writes the child's ToUseImpliedColoring flag, so this name and that one refer to
    /// the same setting.
    /// </summary>
    public bool ToRequestImpliedVolume
    {
      get { return _availableTradingColumnsAndDataControl.ToUseImpliedColoring; }
      set { _availableTradingColumnsAndDataControl.ToUseImpliedColoring = value; }
    }

    public bool IsSweepModeEnabled
    {
      get { return _orderPlacementMethodsControl.IsSweepModeEnabled;  }
      set { _orderPlacementMethodsControl.IsSweepModeEnabled = value; }
    }
    #endregion

    /// <summary>
    /// Each of the eight change sources feeds the same handler. A setting added later needs a
    /// matching line here and in unsubscribeFromControls, or its changes go unreported or its
    /// handler stays attached.
    /// </summary>
    private void subscribeToControls()
    {
      _allowDifferentTradingAccountsForEachTabCheckBox.CheckedChanged += onTradingDisplayPreferencesModified;
      _availableTradingColumnsAndDataControl.ToShowHighLowIndicationChanged += onTradingDisplayPreferencesModified;
      _availableTradingColumnsAndDataControl.ToShowAverageFillPriceIndicationChanged += onTradingDisplayPreferencesModified;
      _availableTradingColumnsAndDataControl.ToUseImpliedColoringChanged += onTradingDisplayPreferencesModified;
      _availableTradingColumnsAndDataControl.HighLowModeValue.ValueChanged += onTradingDisplayPreferencesModified;
      _orderPlacementMethodsControl.IsFastClickEnabledChanged += onTradingDisplayPreferencesModified;
      _orderPlacementMethodsControl.IsMiddleClickEnabledChanged += onTradingDisplayPreferencesModified;
      _orderPlacementMethodsControl.IsSweepModeEnabledChanged += onTradingDisplayPreferencesModified;
    }

    private void unsubscribeFromControls()
    {
      _allowDifferentTradingAccountsForEachTabCheckBox.CheckedChanged -= onTradingDisplayPreferencesModified;
      _availableTradingColumnsAndDataControl.ToShowHighLowIndicationChanged -= onTradingDisplayPreferencesModified;
      _availableTradingColumnsAndDataControl.ToShowAverageFillPriceIndicationChanged -= onTradingDisplayPreferencesModified;
      _availableTradingColumnsAndDataControl.ToUseImpliedColoringChanged -= onTradingDisplayPreferencesModified;
      _availableTradingColumnsAndDataControl.HighLowModeValue.ValueChanged -= onTradingDisplayPreferencesModified;
      _orderPlacementMethodsControl.IsFastClickEnabledChanged -= onTradingDisplayPreferencesModified;
      _orderPlacementMethodsControl.IsMiddleClickEnabledChanged -= onTradingDisplayPreferencesModified;
      _orderPlacementMethodsControl.IsSweepModeEnabledChanged -= onTradingDisplayPreferencesModified;
    }

    private void onTradingDisplayPreferencesModified(object sender, EventArgs e)
    {
      // The child's sender and args are dropped; listeners always see this control as the sender.
      EventsHelper.InvokeEventHandler(TradingDisplayPreferencesModified, this, EventArgs.Empty);
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (components != null)
          components.Dispose();

        // Runs only when disposing is true, removing the eight handlers attached in the
        // constructor.
        unsubscribeFromControls();
      }
      base.Dispose(disposing);
    }
  }
}
