/*
 * Hosts a preferences page for monitor windows. The constructor builds a working
 * MonitorControlStyle and loads the child editors from it. Each editor's change handler writes the
 * new value back into that style, or into its GridStyle and WatchListStyle parts, and then calls
 * onModified. onModified raises Modified and refits the preview. The style's own Changed event
 * reloads every editor through updateControls and copies the style onto the attached preview. The
 * content flags given to the constructor decide which options are enabled and whether the
 * thermometer color rows exist, and Initialize attaches a preview once, after construction.
 */
namespace QUAREVIA.Monitor.UI.Domain.Preferences {

  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Diagnostics;
  using System.Drawing;
  using System.Windows.Forms;
  using QUAREVIA.Framework.Core.Utility;
  using QUAREVIA.Framework.UI.Controls.ColorListBox;
  using QUAREVIA.Framework.UI.Controls.Types;
  using QUAREVIA.Framework.UI.Controls.ComboBox;
  using QUAREVIA.Market.UI.Accessories.Preferences;
  using QUAREVIA.Market.UI.AccessoriesContract.Preferences;
  using QUAREVIA.Market.Service.ColumnManagerContract;
  using QUAREVIA.Monitor.Service.Components.Preferences;

  /// <summary>
  /// A UserControl whose state lives partly in the child controls and partly in
  /// _monitorControlStyle; callers read results through the properties below and listen to Modified
  /// to learn when anything changed.
  /// </summary>
  public sealed class DisplayPreferencesControl : UserControl {
    /// <summary>
    /// Raised by onModified after a handled editor change: colors, font size, check boxes, target,
    /// price value, button style, close confirmation or sleeping timeout. The sender is this
    /// control.
    /// </summary>
    public event EventHandler<EventArgs> Modified;
    /// <summary>
    /// The add and remove accessors pass handlers straight to the target selector's value, so
    /// subscribers see that selector's sender, not this control; the same change also raises
    /// Modified through this control's own subscription.
    /// </summary>
    public event EventHandler<EventArgs> PreferencesTargetChanged {
      [DebuggerStepThrough]
      add {
        _preferencesTargetSelector.PreferencesTarget.ValueChanged += value;
      }
      [DebuggerStepThrough]
      remove {
        _preferencesTargetSelector.PreferencesTarget.ValueChanged -= value;
      }
    }
    /// <summary>
    /// Forwarded like PreferencesTargetChanged; a change of the selector's apply-to-all flag also
    /// reaches onPreferencesTargetSelectorPreferencesTargetChanged and so raises Modified.
    /// </summary>
    public event EventHandler<EventArgs> ToApplyToAllNewMonitorsChanged {
      [DebuggerStepThrough]
      add {
        _preferencesTargetSelector.ToApplyToAllNewViewsOfTypeChanged += value;
      }
      [DebuggerStepThrough]
      remove {
        _preferencesTargetSelector.ToApplyToAllNewViewsOfTypeChanged -= value;
      }
    }
    /// <summary>
    /// Raised only from onColorListBoxColorChanged, after a recognized color row has been written
    /// into the style and just before Modified.
    /// </summary>
    public event EventHandler<EventArgs> ThemeColorsChanged;

    /// <summary>
    /// Kept only in the check box, not in the working style; the designer starts it checked.
    /// </summary>
    public bool ShowCloseConfirmationDialog {
      [DebuggerStepThrough]
      get {
        return _showCloseConfirmationDialog.Checked;
      }
      [DebuggerStepThrough]
      set {
        _showCloseConfirmationDialog.Checked = value;
      }
    }

    /// <summary>
    /// Writes go to the selector; if the selector raises its changed event for the write, the
    /// handler copies the choice to the preview and raises Modified.
    /// </summary>
    public bool IsStudyParametersSelected {
      [DebuggerStepThrough]
      get {
        return _studyTitleOptionsSelector.IsStudyParametersSelected;
      }
      [DebuggerStepThrough]
      set {
        _studyTitleOptionsSelector.IsStudyParametersSelected = value;
      }
    }
    /// <summary>
    /// Enabling is left to the caller and is not tied to any content flag.
    /// </summary>
    public bool IsStudyParametersEnabled {
      [DebuggerStepThrough]
      get {
        return _studyTitleOptionsSelector.Enabled;
      }
      [DebuggerStepThrough]
      set {
        _studyTitleOptionsSelector.Enabled = value;
      }
    }

    /// <summary>
    /// Passes the selector's nullable value through unchanged; it is never copied into the working
    /// style.
    /// </summary>
    public QuoteMode? QuoteMode {
      [DebuggerStepThrough]
      get {
        return _priceValueSelector.PriceValue.Value;
      }
      [DebuggerStepThrough]
      set {
        _priceValueSelector.PriceValue.Value = value;
      }
    }
    /// <summary>
    /// Exposed through its interface for callers that load or choose themes; a selection change
    /// here updates the title label and decides whether the color rows can be edited.
    /// </summary>
    public QUAREVIA.Market.UI.AccessoriesContract.Preferences.IColorThemeEditor ColorThemeEditor {
      [DebuggerStepThrough]
      get {
        return _customColorThemeEditor;
      }
    }
    /// <summary>
    /// Nullable pass-through of the target selector value; a set that changes it raises
    /// PreferencesTargetChanged and Modified through the selector's event.
    /// </summary>
    public PreferencesTarget? PreferencesTarget {
      [DebuggerStepThrough]
      get {
        return _preferencesTargetSelector.PreferencesTarget.Value;
      }
      [DebuggerStepThrough]
      set {
        _preferencesTargetSelector.PreferencesTarget.Value = value;
      }
    }
    public bool ToApplyToAllNewMonitors {
      [DebuggerStepThrough]
      get {
        return _preferencesTargetSelector.ToApplyToAllNewViewsOfType;
      }
      [DebuggerStepThrough]
      set {
        _preferencesTargetSelector.ToApplyToAllNewViewsOfType = value;
      }
    }
    /// <summary>
    /// Returns the working style this control owns and disposes in Dispose; a caller holding it
    /// past disposal holds a disposed object.
    /// </summary>
    public MonitorControlStyle MonitorControlStyle {
      [DebuggerStepThrough]
      get {
        return _monitorControlStyle;
      }
    }
    /// <summary>
    /// The same instance as MonitorControlStyle, seen through its theme colors interface.
    /// </summary>
    public IThemeColors ThemeColors {
      [DebuggerStepThrough]
      get {
        return _monitorControlStyle;
      }
    }

    /// <summary>
    /// The drop-down is bound with ValueMember "Timeout", so SelectedValue is that member of the
    /// chosen SleepingTimeoutData and the getter unboxes it to int. Setting it selects the matching
    /// entry; when the selection moves, SelectedIndexChanged raises Modified.
    /// </summary>
    public int SleepingTimeout {
      get {
        return (int)_sleepingTimeoutDropDown.SelectedValue;
      }
      set {
        _sleepingTimeoutDropDown.SelectedValue = value;
      }
    }

    /// <summary>
    /// Chains with None as the content flags.
    /// </summary>
    public DisplayPreferencesControl() : this( DisplayPreferencesContentFlags.None ) {}
    /// <summary>
    /// Order matters: the designer controls must exist before the style is built, and the style
    /// must exist before initializeControls reads it. Editor handlers are attached last, inside
    /// initializeControls, so loading the first values raises no Modified.
    /// </summary>
    public DisplayPreferencesControl( DisplayPreferencesContentFlags contentFlags ) {
      _contentFlags = contentFlags;
      InitializeComponent();

      initializeMonitorControlStyle();
      initializeControls();
    }

    /// <summary>
    /// Attaches a preview once. It checks the argument and that the preview panel is still empty,
    /// then copies the preview control's style and indicator setting into this page before adding
    /// the control to the panel. The control is undocked and its own scrolling is turned off, so
    /// the panel, with AutoScroll on, does the scrolling. Layout is suspended so the panel lays out
    /// once at the end.
    /// </summary>
    public void Initialize( IPreferencesPreviewController previewController ) {
      QUAREVIAUtils.VerifyArgumentNotNull( previewController, "previewController" );
      QUAREVIAUtils.Verify( _previewPanel.Controls.Count == 0, "Preview can be initialized only once!" );

      _previewPanel.SuspendLayout();
      // Set before synchronizing, so handlers fired during synchronization already reach the
      // preview instead of skipping it.
      _previewController = previewController;
      MonitorControlBase previewControl = previewController.PreviewControl;
      previewControl.Dock = DockStyle.None;
      previewControl.AutoScroll = false;
      // If Assign raises the style's Changed event, updateControls runs here with the controller
      // set and copies the style back onto the preview.
      synchronizeWithPreviewController( previewController );
      _previewPanel.Controls.Add( previewControl );
      _previewPanel.AutoScroll = true;
      _previewPanel.ResumeLayout( false );
    }

    /// <summary>
    /// Pushes the chosen button style onto the theme editor's buttons; callers read other settings
    /// through the properties.
    /// </summary>
    public void Apply() {
      ButtonStyleUtils.ApplyButtonStyle( _customColorThemeEditor, _monitorControlStyle.ButtonStyle );
    }

    /// <summary>
    /// Without a selected theme the placeholder name is kept, giving "Colors for
    /// &lt;ColorThemeName&gt;". With a theme named Dark it gives "Colors for Dark".
    /// </summary>
    private void updateColorListBoxTitleLabel() {
      string colorThemeName = "<ColorThemeName>";
      if( _customColorThemeEditor.HasSelectedColorTheme )
        colorThemeName = _customColorThemeEditor.GetColorThemeName( _customColorThemeEditor.SelectedColorThemeId );
      _colorListBoxTitleLabel.Text = String.Format(COLOR_LIST_BOX_TITLE_FORMAT, colorThemeName );
    }

    /// <summary>
    /// Called only from Initialize: the style is copied first, then the indicator flag, which goes
    /// through the public property and its selector.
    /// </summary>
    private void synchronizeWithPreviewController( IPreferencesPreviewController previewController ) {
      _monitorControlStyle.Assign( previewController.PreviewControl.Style );

      IsStudyParametersSelected = previewController.AreIndicatorParametersShown;
    }

    /// <summary>
    /// Every editor handler ends here. Besides notifying listeners it refits the preview to the
    /// panel size, which does nothing before Initialize.
    /// </summary>
    private void onModified() {
      EventsHelper.InvokeEventHandler( Modified, this, EventArgs.Empty );
      applyNewSizeToPreview();
    }
    private void onThemeColorsChanged() {
      EventsHelper.InvokeEventHandler( ThemeColorsChanged, this, EventArgs.Empty );
    }
    /// <summary>
    /// Each line here has a matching removal in unsubscribeFromControls, and Dispose relies on that
    /// pairing. Both target selector events go to the same handler, so either one raises Modified.
    /// </summary>
    private void subscribeToControls() {
      _customColorThemeEditor.SelectedColorThemeChanged += onColorThemeSelectorColorThemeChanged;
      _customColorThemeEditor.SelectedColorThemeRenamed += onColorThemeEditorSelectedColorThemeRenamed;
      _colorListBox.ColorChanged += onColorListBoxColorChanged;
      _colorListBox.ColorPicker.Closed += onColorPickerClosed;
      _fontSizeSelector.FontSize.ValueChanged += onFontSizeSelectorFontSizeChanged;
      _studyTitleOptionsSelector.IsStudyParametersSelectedChanged += onStudyTitleOptionsSelectorIsStudyParametersSelectedChanged;
      _priceOptionsSelector.ToUsePriceColoringChanged += onPriceOptionsSelectorToUsePriceColoringChanged;
      _tradeOptionsSelector.CheckedChanged += onTradeOptionsSelectorToUseTradeColoringChanged;
      _useCompactRowHeightCheckBox.CheckedChanged += onUseCompactRowHeightCheckBoxCheckedChanged;
      _showRowHeadersColumnCheckBox.CheckedChanged += onShowRowHeadersColumnCheckBoxCheckedChanged;
      _useHighContrastTextColoringCheckBox.CheckedChanged += onUseHighContrastTextColoringCheckBoxCheckedChanged;
      _preferencesTargetSelector.PreferencesTarget.ValueChanged += onPreferencesTargetSelectorPreferencesTargetChanged;
      _preferencesTargetSelector.ToApplyToAllNewViewsOfTypeChanged += onPreferencesTargetSelectorPreferencesTargetChanged;
      _priceValueSelector.PriceValue.ValueChanged += onPriceValueSelectorPriceValueChanged;
      _buttonStyleSelector.ButtonStyle.ValueChanged += onButtonStyleSelectorButtonStyleChanged;
      _showCloseConfirmationDialog.CheckedChanged += onCloseConfirmationDialogDisplayingChanged;
      _sleepingTimeoutDropDown.SelectedIndexChanged += onSleepingTimeoutDropDownSelectedIndexChanged;
      _highlightLastTradeCheckBox.CheckedChanged += onHighlightLastTradeCheckBoxCheckedChanged;
    }
    /// <summary>
    /// Mirror of subscribeToControls, called from Dispose before the style is released; a handler
    /// added in one must be removed here.
    /// </summary>
    private void unsubscribeFromControls() {
      _customColorThemeEditor.SelectedColorThemeChanged -= onColorThemeSelectorColorThemeChanged;
      _customColorThemeEditor.SelectedColorThemeRenamed -= onColorThemeEditorSelectedColorThemeRenamed;
      _colorListBox.ColorChanged -= onColorListBoxColorChanged;
      _colorListBox.ColorPicker.Closed -= onColorPickerClosed;
      _fontSizeSelector.FontSize.ValueChanged -= onFontSizeSelectorFontSizeChanged;
      _studyTitleOptionsSelector.IsStudyParametersSelectedChanged -= onStudyTitleOptionsSelectorIsStudyParametersSelectedChanged;
      _priceOptionsSelector.ToUsePriceColoringChanged -= onPriceOptionsSelectorToUsePriceColoringChanged;
      _tradeOptionsSelector.CheckedChanged -= onTradeOptionsSelectorToUseTradeColoringChanged;
      _useCompactRowHeightCheckBox.CheckedChanged -= onUseCompactRowHeightCheckBoxCheckedChanged;
      _showRowHeadersColumnCheckBox.CheckedChanged -= onShowRowHeadersColumnCheckBoxCheckedChanged;
      _useHighContrastTextColoringCheckBox.CheckedChanged -= onUseHighContrastTextColoringCheckBoxCheckedChanged;
      _preferencesTargetSelector.PreferencesTarget.ValueChanged -= onPreferencesTargetSelectorPreferencesTargetChanged;
      _preferencesTargetSelector.ToApplyToAllNewViewsOfTypeChanged -= onPreferencesTargetSelectorPreferencesTargetChanged;
      _priceValueSelector.PriceValue.ValueChanged -= onPriceValueSelectorPriceValueChanged;
      _buttonStyleSelector.ButtonStyle.ValueChanged -= onButtonStyleSelectorButtonStyleChanged;
      _showCloseConfirmationDialog.CheckedChanged -= onCloseConfirmationDialogDisplayingChanged;
      _sleepingTimeoutDropDown.SelectedIndexChanged -= onSleepingTimeoutDropDownSelectedIndexChanged;
      _highlightLastTradeCheckBox.CheckedChanged -= onHighlightLastTradeCheckBoxCheckedChanged;
    }
    /// <summary>
    /// Creates the working style and hooks its change events; it runs in the constructor before
    /// initializeControls, because updateControls reads the style.
    /// </summary>
    private void initializeMonitorControlStyle() {
      _monitorControlStyle = new MonitorControlStyle();
      subscribeToMonitorControlStyle();
    }
    /// <summary>
    /// The null check makes a second call, such as from a repeated Dispose, return at once.
    /// Handlers are removed before disposing, so style events no longer reach this control.
    /// </summary>
    private void releaseMonitorControlStyle() {
      if( _monitorControlStyle == null )
        return;
      unsubscribeFromMonitorControlStyle();
      _monitorControlStyle.Dispose();
      _monitorControlStyle = null;
    }
    private void subscribeToMonitorControlStyle() {
      _monitorControlStyle.Changed += onMonitorControlStyleChanged;
      _monitorControlStyle.ColorPickerStyle.Changed += onColorPickerStyleChanged;
    }
    private void unsubscribeFromMonitorControlStyle() {
      _monitorControlStyle.Changed -= onMonitorControlStyleChanged;
      _monitorControlStyle.ColorPickerStyle.Changed -= onColorPickerStyleChanged;
    }
    /// <summary>
    /// Keeps the color picker's custom and predefined palettes in step with the style's color
    /// picker settings whenever those change.
    /// </summary>
    private void onColorPickerStyleChanged( object sender, EventArgs e ) {
      ColorPickerStyle colorPickerStyle = _monitorControlStyle.ColorPickerStyle;
      _colorListBox.ColorPicker.CustomColors = colorPickerStyle.CustomColors;
      _colorListBox.ColorPicker.DefaultColors = colorPickerStyle.PredefinedColors;
    }
    /// <summary>
    /// Any change of the working style, from Initialize or from a handler, reloads all editors and
    /// copies the style to the preview.
    /// </summary>
    private void onMonitorControlStyleChanged( object sender, EventArgs e ) {
      updateControls();
    }
    /// <summary>
    /// The picker's custom colors go into the style only when the user changed them, so closing it
    /// unchanged leaves the style alone. If the style then raises its ColorPickerStyle Changed
    /// event, onColorPickerStyleChanged copies the colors back to the picker.
    /// </summary>
    private void onColorPickerClosed(object sender, EventArgs e) {
      if(_colorListBox.ColorPicker.WereCustomColorsModified)
        _monitorControlStyle.ColorPickerStyle.CustomColors = _colorListBox.ColorPicker.CustomColors;
    }
    /// <summary>
    /// The row index comes from the list box, so these enum values must line up with the order in
    /// which initializeColorListBoxItems adds rows. Some rows write both the grid and the watch
    /// list: the odd row background sets OddRowBackColor on the grid and FilterListBackColor on the
    /// watch list. Even rows, grid lines and the thermometer rows touch only the grid. An index
    /// with no case returns early, raising neither ThemeColorsChanged nor Modified.
    /// </summary>
    private void onColorListBoxColorChanged( object sender, ColorChangedEventArgs e ) {
      var itemChanged = _colorListBox.GetColorItem( e.ItemIndex );
      Color color;
      switch( e.ItemIndex ) {
        case ( int )DefaultColorSchemeItem.PART_HEADER_BACKGROUND:
          color = itemChanged.ColorPick.Color;
          GridStyle.HeaderBackColor = color;
          WatchListStyle.HeaderBackColor = color;
          break;
        case ( int )DefaultColorSchemeItem.PART_HEADER_TEXT:
          color = itemChanged.ColorPick.Color;
          GridStyle.HeaderTextColor = color;
          WatchListStyle.HeaderTextColor = color;
          break;
        case ( int )DefaultColorSchemeItem.PART_TEXT:
          color = itemChanged.ColorPick.Color;
          GridStyle.TextColor = color;
          WatchListStyle.TextColor = color;
          break;
        case ( int )DefaultColorSchemeItem.PART_ODD_BACKGROUND:
          color = itemChanged.ColorPick.Color;
          GridStyle.OddRowBackColor = color;
          WatchListStyle.FilterListBackColor = color;
          break;
        case ( int )DefaultColorSchemeItem.PART_EVEN_BACKGROUND:
          color = itemChanged.ColorPick.Color;
          GridStyle.EvenRowBackColor = color;
          break;
        case ( int )DefaultColorSchemeItem.PART_GRID:
          color = itemChanged.ColorPick.Color;
          GridStyle.RowColumnDividerColor = color;
          break;
        case ( int )DefaultColorSchemeItem.PART_HEADER_GRID:
          color = itemChanged.ColorPick.Color;
          GridStyle.HeaderDividerColor = color;
          WatchListStyle.HeaderDividerColor = color;
          break;
        case ( int )DefaultColorSchemeItem.PART_THERMO_HIGH:
          GridStyle.ThermometerHighColor = itemChanged.ColorPick.Color;
          break;
        case ( int )DefaultColorSchemeItem.PART_THERMO_LOW:
          GridStyle.ThermometerLowColor = itemChanged.ColorPick.Color;
          break;
        case ( int )DefaultColorSchemeItem.PART_THERMO_OPEN:
          GridStyle.ThermometerOpenColor = itemChanged.ColorPick.Color;
          break;
        default:
          return;
      }
      // Theme listeners are told first, then Modified is raised and the preview refitted.
      onThemeColorsChanged();
      onModified();
    }
    /// <summary>
    /// A cleared font size selection is ignored, so a null value neither changes the style nor
    /// raises Modified.
    /// </summary>
    private void onFontSizeSelectorFontSizeChanged( object sender, EventArgs e ) {
      if( _fontSizeSelector.FontSize.Value.HasValue ) {
        _monitorControlStyle.FontSize = _fontSizeSelector.FontSize.Value.Value;
        onModified();
      }
    }

    /// <summary>
    /// Fits the preview control to the panel's current size; skipped until Initialize has set the
    /// controller.
    /// </summary>
    private void applyNewSizeToPreview() {
      if( _previewController != null )
        _previewController.PreviewControl.ApplyNewFitSize( _previewPanel.Size );
    }
    /// <summary>
    /// Passes the choice to the preview only once Initialize has attached one.
    /// </summary>
    private void onStudyTitleOptionsSelectorIsStudyParametersSelectedChanged( object sender, EventArgs e ) {
      if( _previewController != null )
        _previewController.AreIndicatorParametersShown = _studyTitleOptionsSelector.IsStudyParametersSelected;
      onModified();
    }
    /// <summary>
    /// The style flag follows the selector; updateControls disables the selector and shows it off
    /// when the PriceColoring flag is absent.
    /// </summary>
    private void onPriceOptionsSelectorToUsePriceColoringChanged( object sender, EventArgs e ) {
      GridStyle.IsPriceColoringUsed = _priceOptionsSelector.ToUsePriceColoring;
      onModified();
    }
    /// <summary>
    /// Same pattern for trade coloring, gated by the TradeColoring flag in updateControls.
    /// </summary>
    private void onTradeOptionsSelectorToUseTradeColoringChanged( object sender, EventArgs e ) {
      GridStyle.IsTradeColoringUsed = _tradeOptionsSelector.Checked;
      onModified();
    }
    private void onUseCompactRowHeightCheckBoxCheckedChanged( object sender, EventArgs e ) {
      GridStyle.UseSlimRowAutoHeight = _useCompactRowHeightCheckBox.Checked;
      onModified();
    }
    private void onShowRowHeadersColumnCheckBoxCheckedChanged( object sender, EventArgs e ) {
      GridStyle.ShowRowHeadersColumn = _showRowHeadersColumnCheckBox.Checked;
      onModified();
    }
    private void onHighlightLastTradeCheckBoxCheckedChanged( object sender, EventArgs e ) {
      GridStyle.HighlightLastTrade = _highlightLastTradeCheckBox.Checked;
      onModified();
    }
    /// <summary>
    /// Unlike the grid flags above, this is stored on the top-level style, and its check box is
    /// never disabled by a content flag.
    /// </summary>
    private void onUseHighContrastTextColoringCheckBoxCheckedChanged( object sender, EventArgs e ) {
      _monitorControlStyle.UseHighContrastTextColoring = _useHighContrastTextColoringCheckBox.Checked;
      onModified();
    }
    /// <summary>
    /// Shared by the target value and the apply-to-all flag. Both only raise Modified, since the
    /// target is read back through properties and is not stored in the style.
    /// </summary>
    private void onPreferencesTargetSelectorPreferencesTargetChanged( object sender, EventArgs e ) {
      onModified();
    }
    /// <summary>
    /// A cleared button style selection is ignored, as for the font size.
    /// </summary>
    private void onButtonStyleSelectorButtonStyleChanged( object sender, EventArgs e ) {
      if( _buttonStyleSelector.ButtonStyle.Value.HasValue ) {
        _monitorControlStyle.ButtonStyle = _buttonStyleSelector.ButtonStyle.Value.Value;
        onModified();
      }
    }
    /// <summary>
    /// The price value is not written into the style; callers read it through QuoteMode.
    /// </summary>
    private void onPriceValueSelectorPriceValueChanged( object sender, EventArgs e ) {
      onModified();
    }
    /// <summary>
    /// Only signals the change; the value stays in the check box and is read through
    /// ShowCloseConfirmationDialog.
    /// </summary>
    private void onCloseConfirmationDialogDisplayingChanged( object sender, EventArgs e ) {
      onModified();
    }
    /// <summary>
    /// Rows become editable only when a theme is selected and the editor reports it as editable.
    /// Otherwise the list box stays disabled, which is also how the designer starts it.
    /// </summary>
    private void onColorThemeSelectorColorThemeChanged( object sender, EventArgs e ) {
      updateColorListBoxTitleLabel();
      _colorListBox.Enabled = _customColorThemeEditor.HasSelectedColorTheme && _customColorThemeEditor.IsEditable( _customColorThemeEditor.SelectedColorThemeId );
    }
    private void onColorThemeEditorSelectedColorThemeRenamed( object sender, EventArgs e ) {
      updateColorListBoxTitleLabel();
    }
    /// <summary>
    /// Only signals the change; the timeout is read back through SleepingTimeout.
    /// </summary>
    private void onSleepingTimeoutDropDownSelectedIndexChanged( object sender, EventArgs e ) {
      onModified();
    }
    /// <summary>
    /// Row order here fixes the indices used by the color handler and updateControls. There are
    /// seven base rows, then three thermometer rows only with the ThermometerColors flag, giving 7
    /// or 10 rows. Colors start empty until updateControls fills them.
    /// </summary>
    private void initializeColorListBoxItems() {
      _colorListBox.Items.Clear();
      _colorListBox.Items.Add( new ColorListBoxItem( HEADER_BACK_COLOR_NAME, Color.Empty, false ) );
      _colorListBox.Items.Add( new ColorListBoxItem( HEADER_TEXT_COLOR_NAME, Color.Empty, false ) );
      _colorListBox.Items.Add( new ColorListBoxItem( TEXT_COLOR_NAME, Color.Empty, false ) );
      _colorListBox.Items.Add( new ColorListBoxItem( ODD_ROWS_BACK_COLOR_NAME, Color.Empty, false ) );
      _colorListBox.Items.Add( new ColorListBoxItem( EVEN_ROWS_BACK_COLOR_NAME, Color.Empty, false ) );
      _colorListBox.Items.Add( new ColorListBoxItem( GRID_LINES_COLOR_NAME, Color.Empty, false ) );
      _colorListBox.Items.Add( new ColorListBoxItem( HEADERS_GRID_LINES_COLOR_NAME, Color.Empty, false ) );
      if( HasThermometerColors ) {
        _colorListBox.Items.Add( new ColorListBoxItem( THERMO_HIGH_COLOR_NAME, Color.Empty, false ) );
        _colorListBox.Items.Add( new ColorListBoxItem( THERMO_LOW_COLOR_NAME, Color.Empty, false ) );
        _colorListBox.Items.Add( new ColorListBoxItem( THERMO_OPEN_COLOR_NAME, Color.Empty, false ) );
      }
    }
    /// <summary>
    /// The color rows and timeout entries must exist before updateControls sets colors by row
    /// index. Subscribing after loading keeps the initial values from raising Modified.
    /// </summary>
    private void initializeControls() {
      initializeColorListBoxItems();
      initializeSleepingTimeoutDropDownItems();
      updateControls();
      updateColorListBoxTitleLabel();
      subscribeToControls();
      _preferencesTargetSelector.SetViewName( MONITOR_VIEW_NAME );
    }
    /// <summary>
    /// Offers 5, 15, 30 and 60 plus the NeverSleep entry. ValueMember and DisplayMember are set
    /// before DataSource, so the binding uses them as soon as the list is attached.
    /// </summary>
    private void initializeSleepingTimeoutDropDownItems() {
      List<SleepingTimeoutData> sleepingTimeoutDataCollection = new List<SleepingTimeoutData>();

      sleepingTimeoutDataCollection.Add( new SleepingTimeoutData( 5 ) );
      sleepingTimeoutDataCollection.Add( new SleepingTimeoutData( 15 ) );
      sleepingTimeoutDataCollection.Add( new SleepingTimeoutData( 30 ) );
      sleepingTimeoutDataCollection.Add( new SleepingTimeoutData( 60 ) );
      sleepingTimeoutDataCollection.Add( SleepingTimeoutData.NeverSleep );
      _sleepingTimeoutDropDown.ValueMember = "Timeout";
      _sleepingTimeoutDropDown.DisplayMember = "Description";
      _sleepingTimeoutDropDown.DataSource = sleepingTimeoutDataCollection;
    }
    /// <summary>
    /// When a preview is attached, the style is copied onto it first; then every editor is loaded
    /// from the style. An option missing from the content flags is disabled, and most such options
    /// are also shown off whatever the style says. For example, without TradeColoring the trade box
    /// is unchecked even if IsTradeColoringUsed is true. The row header and last trade boxes still
    /// show the style value while disabled.
    /// </summary>
    private void updateControls() {
      if( _previewController != null )
        _previewController.PreviewControl.Style.Assign( _monitorControlStyle );
      _colorListBox.SetColor( ( int )DefaultColorSchemeItem.PART_HEADER_BACKGROUND, GridStyle.HeaderBackColor );//0
      _colorListBox.SetColor( ( int )DefaultColorSchemeItem.PART_HEADER_TEXT, GridStyle.HeaderTextColor );//1
      _colorListBox.SetColor( ( int )DefaultColorSchemeItem.PART_TEXT, GridStyle.TextColor );//2
      _colorListBox.SetColor( ( int )DefaultColorSchemeItem.PART_ODD_BACKGROUND, GridStyle.OddRowBackColor );//3
      _colorListBox.SetColor( ( int )DefaultColorSchemeItem.PART_EVEN_BACKGROUND, GridStyle.EvenRowBackColor );//4
      _colorListBox.SetColor( ( int )DefaultColorSchemeItem.PART_GRID, GridStyle.RowColumnDividerColor );//5
      _colorListBox.SetColor( ( int )DefaultColorSchemeItem.PART_HEADER_GRID, GridStyle.HeaderDividerColor );//6
      if( HasThermometerColors ) {
        _colorListBox.SetColor( ( int )DefaultColorSchemeItem.PART_THERMO_HIGH, GridStyle.ThermometerHighColor );//7
        _colorListBox.SetColor( (int)DefaultColorSchemeItem.PART_THERMO_LOW, GridStyle.ThermometerLowColor );//8
        _colorListBox.SetColor( ( int )DefaultColorSchemeItem.PART_THERMO_OPEN, GridStyle.ThermometerOpenColor );//9
      }
      // One local is reused for the price flag and then the trade flag, so each selector is
      // enabled and checked from its own flag.
      bool hasColoringOptions = HasPriceColoringOption;
      _priceOptionsSelector.Enabled = hasColoringOptions;
      _priceOptionsSelector.ToUsePriceColoring = hasColoringOptions && GridStyle.IsPriceColoringUsed;
      hasColoringOptions = HasTradeColoringOption;
      _tradeOptionsSelector.Enabled = hasColoringOptions;
      _tradeOptionsSelector.Checked = hasColoringOptions && GridStyle.IsTradeColoringUsed;
      _fontSizeSelector.FontSize.Value = _monitorControlStyle.FontSize;
      _buttonStyleSelector.Enabled = HasButtonStyleOption;
      // The selector is loaded only when the option is offered and the style holds a button style
      // (a new style holds none until it is reset or assigned). Otherwise it keeps whatever value
      // it had.
      if( HasButtonStyleOption && _monitorControlStyle.ButtonStyle != AppearanceStyle.Default )
        _buttonStyleSelector.ButtonStyle.Value = _monitorControlStyle.ButtonStyle;
      _useCompactRowHeightCheckBox.Enabled = HasCompactRowHeightOption;
      _useCompactRowHeightCheckBox.Checked = HasCompactRowHeightOption && GridStyle.UseSlimRowAutoHeight;
      _showRowHeadersColumnCheckBox.Enabled = HasShowRowHeadersColumnOption;
      _showRowHeadersColumnCheckBox.Checked = GridStyle.ShowRowHeadersColumn;
      _useHighContrastTextColoringCheckBox.Checked = _monitorControlStyle.UseHighContrastTextColoring;
      _highlightLastTradeCheckBox.Enabled = HasHighlightLastTradeOption;
      _highlightLastTradeCheckBox.Checked = GridStyle.HighlightLastTrade;
    }

    /// <summary>
    /// Shortcuts into the working style that read the field on each call, so they fail once
    /// releaseMonitorControlStyle has set it to null.
    /// </summary>
    private MonitorGridStyle GridStyle {
      [DebuggerStepThrough]
      get {
        return _monitorControlStyle.GridStyle;
      }
    }
    private WatchListStyle WatchListStyle {
      [DebuggerStepThrough]
      get {
        return _monitorControlStyle.WatchListStyle;
      }
    }
    /// <summary>
    /// Each Has property tests one flag of the constructor's content flags, which stay fixed for
    /// the life of the control.
    /// </summary>
    private bool HasThermometerColors {
      [DebuggerStepThrough]
      get {
        return _contentFlags.Contains( DisplayPreferencesContentFlags.ThermometerColors );
      }
    }
    private bool HasPriceColoringOption {
      [DebuggerStepThrough]
      get {
        return _contentFlags.Contains( DisplayPreferencesContentFlags.PriceColoring );
      }
    }
    private bool HasTradeColoringOption {
      [DebuggerStepThrough]
      get {
        return _contentFlags.Contains( DisplayPreferencesContentFlags.TradeColoring );
      }
    }
    private bool HasButtonStyleOption {
      [DebuggerStepThrough]
      get {
        return _contentFlags.Contains( DisplayPreferencesContentFlags.ButtonStyle );
      }
    }
    private bool HasCompactRowHeightOption {
      [DebuggerStepThrough]
      get {
        return _contentFlags.Contains( DisplayPreferencesContentFlags.CompactRowHeight );
      }
    }
    private bool HasShowRowHeadersColumnOption {
      [DebuggerStepThrough]
      get {
        return _contentFlags.Contains( DisplayPreferencesContentFlags.ShowRowHeadersColumn );
      }
    }
    private bool HasHighlightLastTradeOption {
      [DebuggerStepThrough]
      get {
        return _contentFlags.Contains( DisplayPreferencesContentFlags.HighlightLastTrade );
      }
    }

    /// <summary>
    /// Disposes the designer components if present, then removes editor handlers, then releases the
    /// style. The style's null check makes a repeated call skip that last step.
    /// </summary>
    protected override void Dispose( bool disposing ) {
      if( disposing ) {
        if (components != null) {
          components.Dispose();
        }
        unsubscribeFromControls();
        releaseMonitorControlStyle();
      }
      base.Dispose( disposing );
    }

    /// <summary>
    /// Builds and places the child controls at fixed positions and sizes. It also sets starting
    /// states the rest of the class relies on: the color list disabled, price options disabled and
    /// off, study parameters selected, apply-to-all off and close confirmation checked.
    /// </summary>
    private void InitializeComponent() {
      _previewPanel = new System.Windows.Forms.Panel();
      _customThemePanel = new System.Windows.Forms.Panel();
      _colorListBox = new QUAREVIA.Framework.UI.Controls.ColorListBox.ColorListBox();
      _colorListBoxTitleLabel = new System.Windows.Forms.Label();
      _studyTitleOptionsPanel = new System.Windows.Forms.Panel();
      _showRowHeadersColumnCheckBox = new QUAREVIA.Framework.UI.Controls.CheckBox.CheckBox();
      _studyTitleOptionsSelector = new QUAREVIA.Monitor.UI.Domain.Preferences.StudyTitleOptionsSelector();
      _priceValueSelector = new QUAREVIA.Monitor.UI.Domain.Preferences.PriceValueSelector();
      _priceOptionsSelector = new QUAREVIA.Monitor.UI.Domain.Preferences.PriceOptionsSelector();
      _tradeOptionsSelector = new QUAREVIA.Framework.UI.Controls.CheckBox.CheckBox();
      _highlightLastTradeCheckBox = new QUAREVIA.Framework.UI.Controls.CheckBox.CheckBox();
      _useCompactRowHeightCheckBox = new QUAREVIA.Framework.UI.Controls.CheckBox.CheckBox();
      _useHighContrastTextColoringCheckBox = new QUAREVIA.Framework.UI.Controls.CheckBox.CheckBox();
      _fontSizeSelector = new QUAREVIA.Market.UI.Accessories.Preferences.FontSizeSelector();
      _preferencesTargetPanel = new System.Windows.Forms.Panel();
      _preferencesTargetSelector = new QUAREVIA.Market.UI.Accessories.Preferences.PreferencesTargetSelector();
      _globalPreferencesPanel = new System.Windows.Forms.Panel();
      _globalPreferencesPanelFirstTitleLabel = new System.Windows.Forms.Label();
      _buttonStyleSelector = new QUAREVIA.Monitor.UI.Domain.Preferences.ButtonStyleSelector();
      _showCloseConfirmationDialog = new QUAREVIA.Framework.UI.Controls.CheckBox.CheckBox();
      _performanceHeaderLabel = new System.Windows.Forms.Label();
      _sleepingDescriptionLabel = new System.Windows.Forms.Label();
      _sleepingTimeoutDropDown = new QUAREVIA.Framework.UI.Controls.ComboBox.DropDownList();
      _sleepingTimeoutLabel = new System.Windows.Forms.Label();
      _customColorThemeEditor = new QUAREVIA.Market.UI.Accessories.Preferences.CustomColorThemeEditor();
      _customThemePanel.SuspendLayout();
      _studyTitleOptionsPanel.SuspendLayout();
      _preferencesTargetPanel.SuspendLayout();
      _globalPreferencesPanel.SuspendLayout();
      this.SuspendLayout();
      // 
      // _previewPanel
      // 
      _previewPanel.BackColor = System.Drawing.SystemColors.Control;
      _previewPanel.Location = new System.Drawing.Point( 249, 10 );
      _previewPanel.Name = "_previewPanel";
      _previewPanel.Size = new System.Drawing.Size( 384, 162 );
      _previewPanel.TabIndex = 0;
      // 
      // _customThemePanel
      // 
      _customThemePanel.BackColor = System.Drawing.Color.FromArgb( ( ( int )( ( ( byte )( 233 ) ) ) ), ( ( int )( ( ( byte )( 233 ) ) ) ), ( ( int )( ( ( byte )( 233 ) ) ) ) );
      _customThemePanel.Controls.Add( _colorListBox );
      _customThemePanel.Controls.Add( _colorListBoxTitleLabel );
      _customThemePanel.Location = new System.Drawing.Point( 12, 185 );
      _customThemePanel.Name = "_customThemePanel";
      _customThemePanel.Size = new System.Drawing.Size( 225, 513 );
      _customThemePanel.TabIndex = 1;
      _customThemePanel.TabStop = true;
      // 
      // _colorListBox
      // 
      _colorListBox.ClickOnColorBox = false;
      _colorListBox.Enabled = false;
      _colorListBox.Font = new System.Drawing.Font( "Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ( ( byte )( 0 ) ) );
      _colorListBox.Location = new System.Drawing.Point( 8, 24 );
      _colorListBox.Name = "_colorListBox";
      _colorListBox.Size = new System.Drawing.Size( 208, 194 );
      _colorListBox.TabIndex = 0;
      _colorListBox.ColorChanged += new System.EventHandler<ColorChangedEventArgs>( onColorListBoxColorChanged );
      // 
      // _colorListBoxTitleLabel
      // 
      _colorListBoxTitleLabel.AutoEllipsis = true;
      _colorListBoxTitleLabel.Font = new System.Drawing.Font( "Tahoma", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel );
      _colorListBoxTitleLabel.ForeColor = System.Drawing.Color.FromArgb( ( ( int )( ( ( byte )( 66 ) ) ) ), ( ( int )( ( ( byte )( 66 ) ) ) ), ( ( int )( ( ( byte )( 66 ) ) ) ) );
      _colorListBoxTitleLabel.Location = new System.Drawing.Point( 6, 6 );
      _colorListBoxTitleLabel.Name = "_colorListBoxTitleLabel";
      _colorListBoxTitleLabel.Size = new System.Drawing.Size( 210, 14 );
      _colorListBoxTitleLabel.TabIndex = 0;
      _colorListBoxTitleLabel.Text = "Colors for <ColorThemeName>";
      // 
      // _studyTitleOptionsPanel
      // 
      _studyTitleOptionsPanel.BackColor = System.Drawing.Color.FromArgb( ( ( int )( ( ( byte )( 233 ) ) ) ), ( ( int )( ( ( byte )( 233 ) ) ) ), ( ( int )( ( ( byte )( 233 ) ) ) ) );
      _studyTitleOptionsPanel.Controls.Add( _showRowHeadersColumnCheckBox );
      _studyTitleOptionsPanel.Controls.Add( _studyTitleOptionsSelector );
      _studyTitleOptionsPanel.Controls.Add( _priceValueSelector );
      _studyTitleOptionsPanel.Controls.Add( _priceOptionsSelector );
      _studyTitleOptionsPanel.Controls.Add( _tradeOptionsSelector );
      _studyTitleOptionsPanel.Controls.Add( _highlightLastTradeCheckBox );
      _studyTitleOptionsPanel.Controls.Add( _useCompactRowHeightCheckBox );
      _studyTitleOptionsPanel.Controls.Add( _useHighContrastTextColoringCheckBox );
      _studyTitleOptionsPanel.Controls.Add( _fontSizeSelector );
      _studyTitleOptionsPanel.Location = new System.Drawing.Point( 249, 185 );
      _studyTitleOptionsPanel.Name = "_studyTitleOptionsPanel";
      _studyTitleOptionsPanel.Size = new System.Drawing.Size( 204, 367 );
      _studyTitleOptionsPanel.TabIndex = 2;
      _studyTitleOptionsPanel.TabStop = true;
      // 
      // _showRowHeadersColumnCheckBox
      // 
      _showRowHeadersColumnCheckBox.FocusRectangleColor = System.Drawing.Color.FromArgb( ( ( int )( ( ( byte )( 119 ) ) ) ), ( ( int )( ( ( byte )( 119 ) ) ) ), ( ( int )( ( ( byte )( 119 ) ) ) ) );
      _showRowHeadersColumnCheckBox.FocusTextColor = System.Drawing.Color.FromArgb( ( ( int )( ( ( byte )( 51 ) ) ) ), ( ( int )( ( ( byte )( 51 ) ) ) ), ( ( int )( ( ( byte )( 51 ) ) ) ) );
      _showRowHeadersColumnCheckBox.Font = new System.Drawing.Font( "Tahoma", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ( ( byte )( 204 ) ) );
      _showRowHeadersColumnCheckBox.ForeColor = System.Drawing.Color.FromArgb( ( ( int )( ( ( byte )( 66 ) ) ) ), ( ( int )( ( ( byte )( 66 ) ) ) ), ( ( int )( ( ( byte )( 66 ) ) ) ) );
      _showRowHeadersColumnCheckBox.Location = new System.Drawing.Point( 9, 177 );
      _showRowHeadersColumnCheckBox.Name = "_showRowHeadersColumnCheckBox";
      _showRowHeadersColumnCheckBox.Size = new System.Drawing.Size( 195, 37 );
      _showRowHeadersColumnCheckBox.TabIndex = 6;
      _showRowHeadersColumnCheckBox.Text = "Show row header for selecting entire row (Ctrl + R)";
      _showRowHeadersColumnCheckBox.UseVisualStyleBackColor = true;
      // 
      // _studyTitleOptionsSelector
      // 
      _studyTitleOptionsSelector.IsStudyParametersSelected = true;
      _studyTitleOptionsSelector.Location = new System.Drawing.Point( 6, 130 );
      _studyTitleOptionsSelector.Name = "_studyTitleOptionsSelector";
      _studyTitleOptionsSelector.Size = new System.Drawing.Size( 194, 27 );
      _studyTitleOptionsSelector.TabIndex = 4;
      // 
      // _priceValueSelector
      // 
      _priceValueSelector.Location = new System.Drawing.Point( 6, 6 );
      _priceValueSelector.Name = "_priceValueSelector";
      _priceValueSelector.Size = new System.Drawing.Size( 143, 58 );
      _priceValueSelector.TabIndex = 0;
      // 
      // _priceOptionsSelector
      // 
      _priceOptionsSelector.Enabled = false;
      _priceOptionsSelector.Location = new System.Drawing.Point( 9, 84 );
      _priceOptionsSelector.Name = "_priceOptionsSelector";
      _priceOptionsSelector.Size = new System.Drawing.Size( 128, 24 );
      _priceOptionsSelector.TabIndex = 2;
      _priceOptionsSelector.ToUsePriceColoring = false;
      // 
      // _tradeOptionsSelector
      // 
      _tradeOptionsSelector.FocusRectangleColor = System.Drawing.Color.FromArgb( ( ( int )( ( ( byte )( 119 ) ) ) ), ( ( int )( ( ( byte )( 119 ) ) ) ), ( ( int )( ( ( byte )( 119 ) ) ) ) );
      _tradeOptionsSelector.FocusTextColor = System.Drawing.Color.FromArgb( ( ( int )( ( ( byte )( 51 ) ) ) ), ( ( int )( ( ( byte )( 51 ) ) ) ), ( ( int )( ( ( byte )( 51 ) ) ) ) );
      _tradeOptionsSelector.Font = new System.Drawing.Font( "Tahoma", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel );
      _tradeOptionsSelector.ForeColor = System.Drawing.Color.FromArgb( ( ( int )( ( ( byte )( 66 ) ) ) ), ( ( int )( ( ( byte )( 66 ) ) ) ), ( ( int )( ( ( byte )( 66 ) ) ) ) );
      _tradeOptionsSelector.Location = new System.Drawing.Point( 9, 104 );
      _tradeOptionsSelector.Margin = new System.Windows.Forms.Padding( 5 );
      _tradeOptionsSelector.Name = "_tradeOptionsSelector";
      _tradeOptionsSelector.Size = new System.Drawing.Size( 171, 30 );
      _tradeOptionsSelector.TabIndex = 3;
      _tradeOptionsSelector.Text = "Use trade coloring";
      // 
      // _highlightLastTradeCheckBox
      // 
      _highlightLastTradeCheckBox.AutoSize = true;
      _highlightLastTradeCheckBox.FocusRectangleColor = System.Drawing.Color.FromArgb( ( ( int )( ( ( byte )( 119 ) ) ) ), ( ( int )( ( ( byte )( 119 ) ) ) ), ( ( int )( ( ( byte )( 119 ) ) ) ) );
      _highlightLastTradeCheckBox.FocusTextColor = System.Drawing.Color.FromArgb( ( ( int )( ( ( byte )( 51 ) ) ) ), ( ( int )( ( ( byte )( 51 ) ) ) ), ( ( int )( ( ( byte )( 51 ) ) ) ) );
      _highlightLastTradeCheckBox.Font = new System.Drawing.Font( "Tahoma", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ( ( byte )( 204 ) ) );
      _highlightLastTradeCheckBox.ForeColor = System.Drawing.Color.FromArgb( ( ( int )( ( ( byte )( 66 ) ) ) ), ( ( int )( ( ( byte )( 66 ) ) ) ), ( ( int )( ( ( byte )( 66 ) ) ) ) );
      _highlightLastTradeCheckBox.Location = new System.Drawing.Point( 9, 214 );
      _highlightLastTradeCheckBox.Name = "_highlightLastTradeCheckBox";
      _highlightLastTradeCheckBox.Size = new System.Drawing.Size( 134, 15 );
      _highlightLastTradeCheckBox.TabIndex = 5;
      _highlightLastTradeCheckBox.Text = "Highlight trade side";
      _highlightLastTradeCheckBox.UseVisualStyleBackColor = true;
      // 
      // _useCompactRowHeightCheckBox
      // 
      _useCompactRowHeightCheckBox.AutoSize = true;
      _useCompactRowHeightCheckBox.FocusRectangleColor = System.Drawing.Color.FromArgb( ( ( int )( ( ( byte )( 119 ) ) ) ), ( ( int )( ( ( byte )( 119 ) ) ) ), ( ( int )( ( ( byte )( 119 ) ) ) ) );
      _useCompactRowHeightCheckBox.FocusTextColor = System.Drawing.Color.FromArgb( ( ( int )( ( ( byte )( 51 ) ) ) ), ( ( int )( ( ( byte )( 51 ) ) ) ), ( ( int )( ( ( byte )( 51 ) ) ) ) );
      _useCompactRowHeightCheckBox.Font = new System.Drawing.Font( "Tahoma", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ( ( byte )( 204 ) ) );
      _useCompactRowHeightCheckBox.ForeColor = System.Drawing.Color.FromArgb( ( ( int )( ( ( byte )( 66 ) ) ) ), ( ( int )( ( ( byte )( 66 ) ) ) ), ( ( int )( ( ( byte )( 66 ) ) ) ) );
      _useCompactRowHeightCheckBox.Location = new System.Drawing.Point( 9, 162 );
      _useCompactRowHeightCheckBox.Name = "_useCompactRowHeightCheckBox";
      _useCompactRowHeightCheckBox.Size = new System.Drawing.Size( 136, 15 );
      _useCompactRowHeightCheckBox.TabIndex = 5;
      _useCompactRowHeightCheckBox.Text = "Compact row height";
      _useCompactRowHeightCheckBox.UseVisualStyleBackColor = true;
      // 
      // _useHighContrastTextColoringCheckBox
      // 
      _useHighContrastTextColoringCheckBox.AutoSize = true;
      _useHighContrastTextColoringCheckBox.FocusRectangleColor = System.Drawing.Color.FromArgb( ( ( int )( ( ( byte )( 119 ) ) ) ), ( ( int )( ( ( byte )( 119 ) ) ) ), ( ( int )( ( ( byte )( 119 ) ) ) ) );
      _useHighContrastTextColoringCheckBox.FocusTextColor = System.Drawing.Color.FromArgb( ( ( int )( ( ( byte )( 51 ) ) ) ), ( ( int )( ( ( byte )( 51 ) ) ) ), ( ( int )( ( ( byte )( 51 ) ) ) ) );
      _useHighContrastTextColoringCheckBox.Font = new System.Drawing.Font( "Tahoma", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ( ( byte )( 204 ) ) );
      _useHighContrastTextColoringCheckBox.ForeColor = System.Drawing.Color.FromArgb( ( ( int )( ( ( byte )( 66 ) ) ) ), ( ( int )( ( ( byte )( 66 ) ) ) ), ( ( int )( ( ( byte )( 66 ) ) ) ) );
      _useHighContrastTextColoringCheckBox.Location = new System.Drawing.Point( 9, 64 );
      _useHighContrastTextColoringCheckBox.Name = "_useHighContrastTextColoringCheckBox";
      _useHighContrastTextColoringCheckBox.Size = new System.Drawing.Size( 197, 15 );
      _useHighContrastTextColoringCheckBox.TabIndex = 1;
      _useHighContrastTextColoringCheckBox.Text = "Use high contrast text coloring";
      _useHighContrastTextColoringCheckBox.UseVisualStyleBackColor = true;
      // 
      // _fontSizeSelector
      // 
      _fontSizeSelector.Location = new System.Drawing.Point( 7, 235 );
      _fontSizeSelector.Name = "_fontSizeSelector";
      _fontSizeSelector.Size = new System.Drawing.Size( 184, 130 );
      _fontSizeSelector.TabIndex = 7;
      // 
      // _preferencesTargetPanel
      // 
      _preferencesTargetPanel.BackColor = System.Drawing.Color.FromArgb( ( ( int )( ( ( byte )( 233 ) ) ) ), ( ( int )( ( ( byte )( 233 ) ) ) ), ( ( int )( ( ( byte )( 233 ) ) ) ) );
      _preferencesTargetPanel.Controls.Add( _preferencesTargetSelector );
      _preferencesTargetPanel.Location = new System.Drawing.Point( 249, 564 );
      _preferencesTargetPanel.Name = "_preferencesTargetPanel";
      _preferencesTargetPanel.Size = new System.Drawing.Size( 204, 134 );
      _preferencesTargetPanel.TabIndex = 3;
      // 
      // _preferencesTargetSelector
      // 
      _preferencesTargetSelector.Location = new System.Drawing.Point( 6, 6 );
      _preferencesTargetSelector.Name = "_preferencesTargetSelector";
      _preferencesTargetSelector.Size = new System.Drawing.Size( 194, 124 );
      _preferencesTargetSelector.TabIndex = 3;
      _preferencesTargetSelector.ToApplyToAllNewViewsOfType = false;
      // 
      // _globalPreferencesPanel
      // 
      _globalPreferencesPanel.BackColor = System.Drawing.Color.FromArgb( ( ( int )( ( ( byte )( 233 ) ) ) ), ( ( int )( ( ( byte )( 233 ) ) ) ), ( ( int )( ( ( byte )( 233 ) ) ) ) );
      _globalPreferencesPanel.Controls.Add( _globalPreferencesPanelFirstTitleLabel );
      _globalPreferencesPanel.Controls.Add( _buttonStyleSelector );
      _globalPreferencesPanel.Controls.Add( _showCloseConfirmationDialog );
      _globalPreferencesPanel.Controls.Add( _performanceHeaderLabel );
      _globalPreferencesPanel.Controls.Add( _sleepingDescriptionLabel );
      _globalPreferencesPanel.Controls.Add( _sleepingTimeoutDropDown );
      _globalPreferencesPanel.Controls.Add( _sleepingTimeoutLabel );
      _globalPreferencesPanel.Location = new System.Drawing.Point( 465, 185 );
      _globalPreferencesPanel.Name = "_globalPreferencesPanel";
      _globalPreferencesPanel.Size = new System.Drawing.Size( 168, 513 );
      _globalPreferencesPanel.TabIndex = 4;
      // 
      // _globalPreferencesPanelFirstTitleLabel
      // 
      _globalPreferencesPanelFirstTitleLabel.Font = new System.Drawing.Font( "Tahoma", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel );
      _globalPreferencesPanelFirstTitleLabel.ForeColor = System.Drawing.Color.FromArgb( ( ( int )( ( ( byte )( 66 ) ) ) ), ( ( int )( ( ( byte )( 66 ) ) ) ), ( ( int )( ( ( byte )( 66 ) ) ) ) );
      _globalPreferencesPanelFirstTitleLabel.Location = new System.Drawing.Point( 6, 6 );
      _globalPreferencesPanelFirstTitleLabel.Name = "_globalPreferencesPanelFirstTitleLabel";
      _globalPreferencesPanelFirstTitleLabel.Size = new System.Drawing.Size( 146, 35 );
      _globalPreferencesPanelFirstTitleLabel.TabIndex = 0;
      _globalPreferencesPanelFirstTitleLabel.Text = "Select preferences for all monitor windows";
      // 
      // _buttonStyleSelector
      // 
      _buttonStyleSelector.Location = new System.Drawing.Point( 6, 44 );
      _buttonStyleSelector.Name = "_buttonStyleSelector";
      _buttonStyleSelector.Size = new System.Drawing.Size( 120, 100 );
      _buttonStyleSelector.TabIndex = 0;
      // 
      // _showCloseConfirmationDialog
      // 
      _showCloseConfirmationDialog.Checked = true;
      _showCloseConfirmationDialog.CheckState = System.Windows.Forms.CheckState.Checked;
      _showCloseConfirmationDialog.FocusRectangleColor = System.Drawing.Color.FromArgb( ( ( int )( ( ( byte )( 119 ) ) ) ), ( ( int )( ( ( byte )( 119 ) ) ) ), ( ( int )( ( ( byte )( 119 ) ) ) ) );
      _showCloseConfirmationDialog.FocusTextColor = System.Drawing.Color.FromArgb( ( ( int )( ( ( byte )( 51 ) ) ) ), ( ( int )( ( ( byte )( 51 ) ) ) ), ( ( int )( ( ( byte )( 51 ) ) ) ) );
      _showCloseConfirmationDialog.Font = new System.Drawing.Font( "Tahoma", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel );
      _showCloseConfirmationDialog.Location = new System.Drawing.Point( 9, 150 );
      _showCloseConfirmationDialog.Name = "_showCloseConfirmationDialog";
      _showCloseConfirmationDialog.Size = new System.Drawing.Size( 156, 46 );
      _showCloseConfirmationDialog.TabIndex = 1;
      _showCloseConfirmationDialog.Text = "Show a confirmation when closing a monitor window";
      _showCloseConfirmationDialog.UseVisualStyleBackColor = true;
      // 
      // _performanceHeaderLabel
      // 
      _performanceHeaderLabel.AutoSize = true;
      _performanceHeaderLabel.Font = new System.Drawing.Font( "Tahoma", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel );
      _performanceHeaderLabel.ForeColor = System.Drawing.Color.Black;
      _performanceHeaderLabel.Location = new System.Drawing.Point( 6, 208 );
      _performanceHeaderLabel.Name = "_performanceHeaderLabel";
      _performanceHeaderLabel.Size = new System.Drawing.Size( 80, 13 );
      _performanceHeaderLabel.TabIndex = 2;
      _performanceHeaderLabel.Text = "Performance";
      // 
      // _sleepingDescriptionLabel
      // 
      _sleepingDescriptionLabel.AutoSize = true;
      _sleepingDescriptionLabel.Font = new System.Drawing.Font( "Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel );
      _sleepingDescriptionLabel.ForeColor = System.Drawing.Color.Black;
      _sleepingDescriptionLabel.Location = new System.Drawing.Point( 6, 225 );
      _sleepingDescriptionLabel.Name = "_sleepingDescriptionLabel";
      _sleepingDescriptionLabel.Size = new System.Drawing.Size( 143, 39 );
      _sleepingDescriptionLabel.TabIndex = 2;
      _sleepingDescriptionLabel.Text = "Stop pulling data and\r\ncalculating studies from tabs\r\nthat aren\'t visible after";
      // 
      // _sleepingTimeoutDropDown
      // 
      _sleepingTimeoutDropDown.DropDownWidth = 77;
      _sleepingTimeoutDropDown.Font = new System.Drawing.Font( "Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel );
      _sleepingTimeoutDropDown.FormattingEnabled = true;
      _sleepingTimeoutDropDown.InactiveBackgroundGradient = new DoubleColor( System.Drawing.Color.FromArgb( ( ( int )( ( ( byte )( 222 ) ) ) ), ( ( int )( ( ( byte )( 222 ) ) ) ), ( ( int )( ( ( byte )( 222 ) ) ) ) ), System.Drawing.Color.FromArgb( ( ( int )( ( ( byte )( 212 ) ) ) ), ( ( int )( ( ( byte )( 212 ) ) ) ), ( ( int )( ( ( byte )( 212 ) ) ) ) ) );
      _sleepingTimeoutDropDown.InactiveThumbBackgroundGradient = new DoubleColor( System.Drawing.Color.FromArgb( ( ( int )( ( ( byte )( 173 ) ) ) ), ( ( int )( ( ( byte )( 173 ) ) ) ), ( ( int )( ( ( byte )( 173 ) ) ) ) ), System.Drawing.Color.FromArgb( ( ( int )( ( ( byte )( 163 ) ) ) ), ( ( int )( ( ( byte )( 163 ) ) ) ), ( ( int )( ( ( byte )( 163 ) ) ) ) ) );
      _sleepingTimeoutDropDown.Location = new System.Drawing.Point( 9, 270 );
      _sleepingTimeoutDropDown.MouseOverBackgroundGradient = new DoubleColor( System.Drawing.Color.FromArgb( ( ( int )( ( ( byte )( 247 ) ) ) ), ( ( int )( ( ( byte )( 247 ) ) ) ), ( ( int )( ( ( byte )( 247 ) ) ) ) ), System.Drawing.Color.FromArgb( ( ( int )( ( ( byte )( 237 ) ) ) ), ( ( int )( ( ( byte )( 237 ) ) ) ), ( ( int )( ( ( byte )( 237 ) ) ) ) ) );
      _sleepingTimeoutDropDown.MouseOverThumbBackgroundGradient = new DoubleColor( System.Drawing.Color.FromArgb( ( ( int )( ( ( byte )( 199 ) ) ) ), ( ( int )( ( ( byte )( 199 ) ) ) ), ( ( int )( ( ( byte )( 199 ) ) ) ) ), System.Drawing.Color.FromArgb( ( ( int )( ( ( byte )( 189 ) ) ) ), ( ( int )( ( ( byte )( 189 ) ) ) ), ( ( int )( ( ( byte )( 189 ) ) ) ) ) );
      _sleepingTimeoutDropDown.Name = "_sleepingTimeoutDropDown";
      _sleepingTimeoutDropDown.NextFocus = null;
      _sleepingTimeoutDropDown.NormalBackgroundGradient = new DoubleColor( System.Drawing.Color.FromArgb( ( ( int )( ( ( byte )( 222 ) ) ) ), ( ( int )( ( ( byte )( 222 ) ) ) ), ( ( int )( ( ( byte )( 222 ) ) ) ) ), System.Drawing.Color.FromArgb( ( ( int )( ( ( byte )( 212 ) ) ) ), ( ( int )( ( ( byte )( 212 ) ) ) ), ( ( int )( ( ( byte )( 212 ) ) ) ) ) );
      _sleepingTimeoutDropDown.NormalThumbBackgroundGradient = new DoubleColor( System.Drawing.Color.FromArgb( ( ( int )( ( ( byte )( 173 ) ) ) ), ( ( int )( ( ( byte )( 173 ) ) ) ), ( ( int )( ( ( byte )( 173 ) ) ) ) ), System.Drawing.Color.FromArgb( ( ( int )( ( ( byte )( 163 ) ) ) ), ( ( int )( ( ( byte )( 163 ) ) ) ), ( ( int )( ( ( byte )( 163 ) ) ) ) ) );
      _sleepingTimeoutDropDown.PressedBackgroundGradient = new DoubleColor( System.Drawing.Color.FromArgb( ( ( int )( ( ( byte )( 196 ) ) ) ), ( ( int )( ( ( byte )( 196 ) ) ) ), ( ( int )( ( ( byte )( 196 ) ) ) ) ), System.Drawing.Color.FromArgb( ( ( int )( ( ( byte )( 186 ) ) ) ), ( ( int )( ( ( byte )( 186 ) ) ) ), ( ( int )( ( ( byte )( 186 ) ) ) ) ) );
      _sleepingTimeoutDropDown.PressedThumbBackgroundGradient = new DoubleColor( System.Drawing.Color.FromArgb( ( ( int )( ( ( byte )( 148 ) ) ) ), ( ( int )( ( ( byte )( 148 ) ) ) ), ( ( int )( ( ( byte )( 148 ) ) ) ) ), System.Drawing.Color.FromArgb( ( ( int )( ( ( byte )( 138 ) ) ) ), ( ( int )( ( ( byte )( 138 ) ) ) ), ( ( int )( ( ( byte )( 138 ) ) ) ) ) );
      _sleepingTimeoutDropDown.Size = new System.Drawing.Size( 77, 21 );
      _sleepingTimeoutDropDown.TabIndex = 2;
      // 
      // _sleepingTimeoutLabel
      // 
      _sleepingTimeoutLabel.AutoSize = true;
      _sleepingTimeoutLabel.Font = new System.Drawing.Font( "Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel );
      _sleepingTimeoutLabel.ForeColor = System.Drawing.Color.Black;
      _sleepingTimeoutLabel.Location = new System.Drawing.Point( 92, 273 );
      _sleepingTimeoutLabel.Name = "_sleepingTimeoutLabel";
      _sleepingTimeoutLabel.Size = new System.Drawing.Size( 44, 13 );
      _sleepingTimeoutLabel.TabIndex = 2;
      _sleepingTimeoutLabel.Text = "minutes";
      // 
      // _customColorThemeEditor
      // 
      _customColorThemeEditor.IsUserAllowedToAddRemoveColorThemes = false;
      _customColorThemeEditor.Location = new System.Drawing.Point( 12, 10 );
      _customColorThemeEditor.Name = "_customColorThemeEditor";
      _customColorThemeEditor.SelectedColorThemeId = new System.Guid( "00000000-0000-0000-0000-000000000000" );
      _customColorThemeEditor.Size = new System.Drawing.Size( 225, 162 );
      _customColorThemeEditor.TabIndex = 0;
      // 
      // DisplayPreferencesControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.Color.White;
      this.Controls.Add( _customColorThemeEditor );
      this.Controls.Add( _customThemePanel );
      this.Controls.Add( _studyTitleOptionsPanel );
      this.Controls.Add( _preferencesTargetPanel );
      this.Controls.Add( _globalPreferencesPanel );
      this.Controls.Add( _previewPanel );
      Name = "DisplayPreferencesControl";
      this.Size = new System.Drawing.Size( 645, 710 );
      _customThemePanel.ResumeLayout( false );
      _studyTitleOptionsPanel.ResumeLayout( false );
      _studyTitleOptionsPanel.PerformLayout();
      _preferencesTargetPanel.ResumeLayout( false );
      _globalPreferencesPanel.ResumeLayout( false );
      _globalPreferencesPanel.PerformLayout();
      this.ResumeLayout( false );
    }

    /// <summary>
    /// Row labels for the color list, in the order initializeColorListBoxItems adds them.
    /// </summary>
    private const string HEADER_BACK_COLOR_NAME = "Header Background";
    private const string HEADER_TEXT_COLOR_NAME = "Header Text";
    private const string TEXT_COLOR_NAME = "Text";
    private const string ODD_ROWS_BACK_COLOR_NAME = "Odd Rows Background";
    private const string EVEN_ROWS_BACK_COLOR_NAME = "Even Rows Background";
    private const string GRID_LINES_COLOR_NAME = "Grid lines";
    private const string HEADERS_GRID_LINES_COLOR_NAME = "Headers grid lines";
    private const string THERMO_HIGH_COLOR_NAME = "(Thermo) High to Last";
    private const string THERMO_LOW_COLOR_NAME = "(Thermo) Low to Last";
    private const string THERMO_OPEN_COLOR_NAME = "(Thermo) Open";
    /// <summary>
    /// Title format; {0} receives the selected theme's name or the placeholder.
    /// </summary>
    private const string COLOR_LIST_BOX_TITLE_FORMAT = "Colors for {0}";
    /// <summary>
    /// Given to the target selector as the view name it shows.
    /// </summary>
    private const string MONITOR_VIEW_NAME = "monitor";

    /// <summary>
    /// Working style owned by this control: created in the constructor, shared through
    /// MonitorControlStyle and ThemeColors, and disposed and set to null in Dispose.
    /// </summary>
    private MonitorControlStyle _monitorControlStyle;
    /// <summary>
    /// Null until Initialize; every step that touches the preview checks it first.
    /// </summary>
    private IPreferencesPreviewController _previewController;
    /// <summary>
    /// Fixed at construction; decides which options are enabled and whether the thermometer rows
    /// exist.
    /// </summary>
    private readonly DisplayPreferencesContentFlags _contentFlags;

    private IContainer components;
    private System.Windows.Forms.Panel _previewPanel;
    private System.Windows.Forms.Panel _customThemePanel;
    private System.Windows.Forms.Panel _studyTitleOptionsPanel;
    private StudyTitleOptionsSelector _studyTitleOptionsSelector;
    private PriceOptionsSelector _priceOptionsSelector;
    private System.Windows.Forms.Panel _preferencesTargetPanel;
    private QUAREVIA.Market.UI.Accessories.Preferences.PreferencesTargetSelector _preferencesTargetSelector;
    private QUAREVIA.Market.UI.Accessories.Preferences.FontSizeSelector _fontSizeSelector;
    private PriceValueSelector _priceValueSelector;
    private System.Windows.Forms.Panel _globalPreferencesPanel;
    private System.Windows.Forms.Label _globalPreferencesPanelFirstTitleLabel;
    private QUAREVIA.Market.UI.Accessories.Preferences.CustomColorThemeEditor _customColorThemeEditor;
    private QUAREVIA.Framework.UI.Controls.ColorListBox.ColorListBox _colorListBox;
    private System.Windows.Forms.Label _colorListBoxTitleLabel;
    private QUAREVIA.Framework.UI.Controls.CheckBox.CheckBox _useHighContrastTextColoringCheckBox;
    private QUAREVIA.Framework.UI.Controls.CheckBox.CheckBox _useCompactRowHeightCheckBox;
    private QUAREVIA.Framework.UI.Controls.CheckBox.CheckBox _showCloseConfirmationDialog;
    private System.Windows.Forms.Label _performanceHeaderLabel;
    private System.Windows.Forms.Label _sleepingDescriptionLabel;
    private System.Windows.Forms.Label _sleepingTimeoutLabel;
    private QUAREVIA.Framework.UI.Controls.ComboBox.DropDownList _sleepingTimeoutDropDown;
    private ButtonStyleSelector _buttonStyleSelector;
    private QUAREVIA.Framework.UI.Controls.CheckBox.CheckBox _tradeOptionsSelector;
    private QUAREVIA.Framework.UI.Controls.CheckBox.CheckBox _showRowHeadersColumnCheckBox;
    private QUAREVIA.Framework.UI.Controls.CheckBox.CheckBox _highlightLastTradeCheckBox;
  }
}
