/*
 * Hosts a portfolio grid and a watch list side by side in a split container. An information bar
 * sits above them, and a stacked analytics info bar and metrics box sit over the grid. The control
 * turns events from these parts into monitor commands and layout notifications. Watch list
 * visibility, collapse and width live in one shared state object. Changes from the splitter or
 * from callers go through applyWatchListState, which locks that state while it pushes minimum
 * sizes and splitter settings and raises WatchListStateChanged. Initialize must run once before
 * data flows, and Serialize writes a version byte followed by grid, watch list and watch list
 * layout data, which Deserialize reads back by version.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.UI.Controls.InformationBar;
using QUAREVIA.Framework.UI.Controls.Splitter;
using QUAREVIA.Framework.UI.DirectX;
using QUAREVIA.Framework.UI.SymbolEntryIC.SymbolAutosuggest;
using QUAREVIA.Market.Service.VisualParametersContract;
using QUAREVIA.Market.Service.TradingComponentsContract.OrderGraphics;
using QUAREVIA.Market.UI.Accessories.Preferences;
using QUAREVIA.Monitor.Service.MonitorControllerContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View.ColumnsVisibility;
using IDataflowTracker = QUAREVIA.Framework.Core.ComponentsContract.Diagnostics.DataflowTracker.IDataflowTracker;
using LockObject = QUAREVIA.Monitor.UI.Domain.LockObject;
using MetricsData = QUAREVIA.Monitor.Service.MonitorControllerContract.MetricsData;

namespace QUAREVIA.Monitor.UI.PortfolioMonitor
{
    public sealed partial class PortfolioMonitorControl
        : QUAREVIA.Monitor.UI.Domain.MonitorControlBase, Monitor.Service.MonitorControllerContract.PortfolioMonitor.View.IPortfolioMonitorControl
    {
        /// <summary>
        /// Written as the first byte of every archive. Version 2 stores the watch list panel width
        /// as is, version 1 stored a value that deserializeVersion1 converts, and version 0 has no
        /// version byte at all.
        /// </summary>
        private const byte SERIALIZATION_VERSION = 2; // Width of watch list is support in serialziaion.
        /// <summary>
        /// Applied as the split container's minimum height. The control's own minimum adds the
        /// information bar height, e.g. 125 + 17 = 142 with the designer's bar size.
        /// </summary>
        private const int MINIMUM_HEIGHT = 125;         // Mininmum height not to read-only edit background overlapping info bar component.
        /// <summary>
        /// Used as the Panel1 minimum, and added to the control's minimum width, while the watch
        /// list is visible and expanded.
        /// </summary>
        private const int WATCH_LIST_MINIMUM_WIDTH = 220;
        /// <summary>
        /// Win32 key message ids compared with Message.Msg in ProcessKeyPreview to detect Ctrl
        /// transitions.
        /// </summary>
        private const int WM_KEYDOWN = 0x0100;
        private const int WM_KEYUP = 0x0101;

        private bool _isInitialized;
        /// <summary>
        /// Last Ctrl state sent through AdjustOrderType, so repeated key-down messages while Ctrl
        /// is held raise the command only once.
        /// </summary>
        private bool _isControlKeyPressed;
        /// <summary>
        /// Shared watch list layout. Its IsLocked flag blocks re-entry while the splitter is being
        /// updated, and its IsChanged flag decides whether anything gets applied.
        /// </summary>
        private QUAREVIA.Monitor.UI.Domain.WatchListState _watchListState = new QUAREVIA.Monitor.UI.Domain.WatchListState(false, false, 225);
        private QUAREVIA.Monitor.Service.MonitorControllerContract.MetricsData _metricsData;

        public PortfolioMonitorControl()
        {
            // Starts with all-zero metrics, so a DisplayMetrics call carrying the same zero values
            // is ignored.
            _metricsData = new MetricsData(0, 0, 0, 0, 0, 0);
            this.InitializeComponent();
            // Minimum size and watch list state are synced from the designer layout before the
            // subscriptions below, so these first updates reach none of the handlers and raise no
            // LayoutModified.
            this.updateMinimumSize();
            this.updateWatchListState();

            _gridControl.CommandExecutionRequested += this.onGridControlCommandExecutionRequested;
            _gridControl.LayoutModified += this.onGridControlLayoutModified;
            _gridControl.CellsVisibilityChanged += this.onGridControlCellVisibilityChanged;
            _gridControl.View.SelectedContextChanged += this.onGridControlViewSelectedContextChanged;
            _watchListControl.SizeChanged += this.onWatchListSizeChanged;
            _watchListControl.WatchListDialogRequested += this.onWatchListControlDialogRequested;
            _splitContainer.SplitterCollapsed += this.onSplitContainerSplitterCollapsed;

            // The cache holds several commands per key: Delete alone is bound to five commands and
            // Shift+Delete to both CutCells and ClearCells, so choosing among them is left to the
            // dispatch in HandleShortcutKeys.
            this.ShortcutKeysCache.AssignShortcutKeys(MonitorCommand.ShowHideWatchList, Keys.F10);
            this.ShortcutKeysCache.AssignShortcutKeys(MonitorCommand.ToggleShowHideTableHeaders, Keys.Control | Keys.R);

            this.ShortcutKeysCache.AssignShortcutKeys(MonitorCommand.CutCells, Keys.Control | Keys.X);
            this.ShortcutKeysCache.AssignShortcutKeys(MonitorCommand.CutCells, Keys.Shift | Keys.Delete);

            this.ShortcutKeysCache.AssignShortcutKeys(MonitorCommand.CopyCells, Keys.Control | Keys.C);
            this.ShortcutKeysCache.AssignShortcutKeys(MonitorCommand.CopyCells, Keys.Control | Keys.Insert);
            this.ShortcutKeysCache.AssignShortcutKeys(MonitorCommand.PasteCells, Keys.Control | Keys.V);
            this.ShortcutKeysCache.AssignShortcutKeys(MonitorCommand.PasteCells, Keys.Shift | Keys.Insert);
            this.ShortcutKeysCache.AssignShortcutKeys(MonitorCommand.PerformDefaultAction, Keys.Enter);

            this.ShortcutKeysCache.AssignShortcutKeys(MonitorCommand.ClearCells, Keys.Delete);
            this.ShortcutKeysCache.AssignShortcutKeys(MonitorCommand.ClearCellsInRows, Keys.Delete);
            this.ShortcutKeysCache.AssignShortcutKeys(MonitorCommand.DeleteSelectedRows, Keys.Delete);
            this.ShortcutKeysCache.AssignShortcutKeys(MonitorCommand.RemoveSelectedItems, Keys.Delete);
            this.ShortcutKeysCache.AssignShortcutKeys(MonitorCommand.DeleteSelectedNotes, Keys.Delete);

            this.ShortcutKeysCache.AssignShortcutKeys(MonitorCommand.ClearCells, Keys.Shift | Keys.Delete);

            this.ShortcutKeysCache.AssignShortcutKeys(MonitorCommand.SavePredefinedLayout, Keys.Control | Keys.Shift | Keys.H);
            this.ShortcutKeysCache.AssignShortcutKeys(MonitorCommand.ApplyPredefinedLayout, Keys.Control | Keys.Shift | Keys.V);

            this.ShortcutKeysCache.AssignShortcutKeys(MonitorCommand.CopySelectionLayout, Keys.Control | Keys.Shift | Keys.C | Keys.Alt);
            this.ShortcutKeysCache.AssignShortcutKeys(MonitorCommand.ApplySelectionLayout, Keys.Control | Keys.Shift | Keys.V | Keys.Alt);

            this.ShortcutKeysCache.AssignShortcutKeys(MonitorCommand.ToggleQuickTrading, Keys.Control | Keys.Q);

            this.ShortcutKeysCache.AssignShortcutKeys(MonitorCommand.IncreaseDecimalPlaces, Keys.Control | Keys.OemPeriod);

            this.ShortcutKeysCache.AssignShortcutKeys(MonitorCommand.DecreaseDecimalPlaces, Keys.Control | Keys.Oemcomma);
            this.ShortcutKeysCache.AssignShortcutKeys(MonitorCommand.IncreaseFontSize, Keys.Control | Keys.Shift | Keys.OemPeriod);
            this.ShortcutKeysCache.AssignShortcutKeys(MonitorCommand.DecreaseFontSize, Keys.Control | Keys.Shift | Keys.Oemcomma);
            this.ShortcutKeysCache.AssignShortcutKeys(MonitorCommand.ApplyBasicFormattingToColumn, Keys.Control | Keys.Alt | Keys.F);

            this.ShortcutKeysCache.AssignShortcutKeys(MonitorCommand.OpenSearchDialog, Keys.Alt | Keys.R);
        }

        /// <remarks>Designed for unit testing only.</remarks>
        internal PortfolioMonitorControl(bool enableSorting, bool useDisabledStatePainter)
            : this()
        {
            _gridControl.View.AllowSortUsingBands = enableSorting;
            _gridControl.UseDisabledStatePainter = useDisabledStatePainter;
        }

        public override void RefreshAppearance()
        {
            _gridControl.RefreshAppearance();
        }

        public override IEnumerable<IVisualParametersContext> GetSelectedContexts()
        {
            return _gridControl.GetSelectedContexts();
        }

        public override bool SelectContexts(IEnumerable<IVisualParametersContextProvider> contexts)
        {
            return _gridControl.SelectContexts(contexts);
        }

        public override void ApplyBasicFormattingToColumn(IVisualParametersContextProvider column)
        {
            _gridControl.ApplyBasicFormattingToColumn(column);
        }

        public event EventHandler<EventArgs> WatchListStateChanged;

        public IGridControl GridControl
        {
            get { return _gridControl; }
        }

        public IWatchListControl WatchListControl
        {
            get { return _watchListControl; }
        }

        public event EventHandler<EventArgs> AddDefaultChartRequested;

        public event EventHandler<EventArgs> AddDefaultStudyRequested;

        public event EventHandler<EventArgs> RowHeadersColumnVisibleStateToggleRequested;

        public void ExpandWatchListPanel()
        {
            // Forces the watch list visible and expanded;
            // applyWatchListStateAndNotfiyLayoutModified then acts only if the state reports a
            // change.
            _watchListState.IsVisible = true;
            _watchListState.IsCollapsed = false;
            this.applyWatchListStateAndNotfiyLayoutModified();
        }

        public void Initialize(IPortfolioMonitorDataSource dataSource,
            IMetadataProvider metadataProvider,
            IOrderTooltipManager orderTooltipManager,
            IVisualTradingNotificationsManager visualTradingNotificationsManager,
            IVisualColumnNotificationsManager columnNotificationsManager,
            IDataflowTracker dataflowTracker,
            IDirectXEngineManager directXEngineManager,
            ISymbolAutosuggestProvider symbolAutosuggestProvider,
            IOrderGraphics orderGraphics)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(dataSource, "dataSource");
            // Initialization is one-shot; a second call fails this verification.
            QUAREVIAUtils.Verify(!_isInitialized, "Portfolio Monitor control is already initialized.");

            // The grid is given the same ShortcutKeysCache that the constructor filled.
            _gridControl.Initialize(dataSource, this.Style, this.ShortcutKeysCache, metadataProvider, orderTooltipManager,
                visualTradingNotificationsManager, columnNotificationsManager, dataflowTracker, directXEngineManager,
                symbolAutosuggestProvider, orderGraphics);
            _watchListControl.Initialize(dataSource, this.Style.WatchListStyle, this.Style.ToolTipStyle);

            _isInitialized = true;
        }

        public void DisplayMetrics(MetricsData metricsData)
        {
            // Equal snapshots are skipped. The box stays visible only while the metrics are not
            // completed.
            if (_metricsData.Equals(metricsData))
            {
                return;
            }

            _metricsData = metricsData;
            _informationBox.Visible = !_metricsData.IsCompleted;
            _informationBox.DisplayMetrics(_metricsData);
        }

        public void DisplayNoChartsOnAddingStudyMessage()
        {
            // The enum value is formatted into the template. When a link in the message is
            // clicked, its name is parsed back to this enum in onChartStudyInfoBarLinkClicked to
            // choose the event to raise. The bar fades after the ten-second interval set in the
            // designer.
            string message = string.Format(QUAREVIA.Monitor.Service.Resources.PortfolioMonitor.DisplayNoChartsWhenAddingStudyTemplate, AnalyticsInfoBarType.NoChartOnAddingStudy);
            _addChartStudyInfoBar.ShowMessage(message, InformationBarShowOptions.ParseLinks);
        }

        public void DisplayNoChartsOnAddingConditionMessage()
        {
            string message = string.Format(QUAREVIA.Monitor.Service.Resources.PortfolioMonitor.DisplayNoChartsWhenAddingConditionTemplate, AnalyticsInfoBarType.NoChartOnAddingCondition);
            _addChartStudyInfoBar.ShowMessage(message, InformationBarShowOptions.ParseLinks);
        }

        public void DisplayNoStudiesOnAddingChartMessage()
        {
            string message = string.Format(QUAREVIA.Monitor.Service.Resources.PortfolioMonitor.DisplayNoStudiesWhenAddingChartTemplate, AnalyticsInfoBarType.NoStudyOnAddingChart);
            _addChartStudyInfoBar.ShowMessage(message, InformationBarShowOptions.ParseLinks);
        }

        public override void UpdateData()
        {
            _gridControl.UpdateData();
            _watchListControl.UpdateData();
        }

        public override void SizeAllColumnsToFit()
        {
            _gridControl.SizeAllColumnsToFit();
        }

        public IHideColumnsDialog CreateHideColumnsDialog()
        {
            HideColumnsDialog.HideColumnsDialog dialog = new HideColumnsDialog.HideColumnsDialog();
            ButtonStyleUtils.ApplyButtonStyle(dialog, this.Style.ButtonStyle);

            return dialog;
        }

        public void ShowResetChartToDefaultOnUpgradeMessage()
        {
            _informationBar.ShowMessage(QUAREVIA.Monitor.Service.Resources.PortfolioMonitor.ChangedOnVersionUpgradeMessage);
            // The information bar height is part of the control's minimum height, so the minimum
            // is recomputed after a message is shown.
            this.updateMinimumSize();
        }

        public void Serialize(IBitWriter archive)
        {
            Log.Debug("[PortfolioMonitorControl.Serialize] Started. Version: {0}.", SERIALIZATION_VERSION);
            // Layout: version byte, grid data, watch list data, Panel1 width as Int32, then the
            // collapsed flag and the visible flag. deserializeVersion2 reads the same order.
            archive.WriteByte(SERIALIZATION_VERSION);
            this.serializeRecentVersion(archive);
            Log.Debug("[PortfolioMonitorControl.Serialize] Finished.");
        }

        public void Deserialize(IBitReader archive)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");

            // Peeked rather than read because version 0 archives start directly with grid data and
            // carry no version byte. Versions 1 and 2 consume the byte before reading their
            // payload.
            byte version = archive.PeekByte();
            Log.Info("[PortfolioMonitorControl.Deserialize] Started. Version: {0}.", version);
            switch (version)
            {
                case 0:
                    _gridControl.Deserialize(archive);
                    break;

                case 1:
                    archive.ReadByte();
                    this.deserializeVersion1(archive);
                    break;

                case 2:
                    archive.ReadByte();
                    this.deserializeVersion2(archive);
                    break;

                default:
                    // Any other version fails verification.
                    QUAREVIAUtils.Verify(false, "Not supported serialization version {0} of type {1}.", version, this.GetType());
                    break;
            }

            Log.Info("[PortfolioMonitorControl.Deserialize] Finished.");
        }

        internal void ResetMinimumSize()
        {
            // Clears every minimum so the control can be laid out at any size. Panel2MinSize stays
            // zero afterwards, so a later updateMinimumSize starts its width from zero.
            _splitContainer.Panel1MinSize = 0;
            _splitContainer.Panel2MinSize = 0;
            _splitContainer.MinimumSize = new Size(0, 0);
            this.MinimumSize = new Size(0, 0);
        }

        public override Size FitSize
        {
            get
            {
                // Starts from the grid's own fit size and adds the splitter width, plus the watch
                // list panel while the container is not collapsed. E.g. grid 400 wide, splitter 5
                // and panel 225 give 630. Height stays the grid's.
                Size size = _gridControl.GetFitSize();
                if (_watchListState.IsVisible)
                {
                    size.Width += _splitContainer.SplitterWidth;
                    if (!_splitContainer.Collapsed)
                    {
                        size.Width += _splitContainer.Panel1.Size.Width;
                    }
                }
                return size;
            }
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            // While a band is being renamed, no dialog key is handled here, so keys pass on to the
            // rename editing.
            if (_gridControl.IsBandBeingRenamed)
            {
                return false;
            }
            // Keys that no other handler takes are offered as a CopyCellsInColumns command for the
            // grid's affected contexts.
            return base.ProcessDialogKey(keyData) || this.tryProcessUnhandledShortcutKeys(keyData);
        }

        protected override bool HandleShortcutKeys(Keys shortcutKeys)
        {
            // With the grid focused, the base shortcut handling goes first. Otherwise, or if it
            // declines, the focused view may veto further handling. Any remaining keys are mapped
            // to commands through tryProcessCommandCalledByShortcutKeys.
            if (_gridControl.ContainsFocus && base.HandleShortcutKeys(shortcutKeys))
            {
                return true;
            }
            var view = _gridControl.ContainsFocus ? _gridControl.MainView : null;
            if (view != null && view.AreSubscribersNotAllowedToHandleKeyDown)
            {
                return false;
            }
            return base.TryProcessCommandsCalledByShortcutKeys(shortcutKeys, this.tryProcessCommandCalledByShortcutKeys);
        }

        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);
            // Entering the control always moves focus into the grid.
            _gridControl.Select();
        }

        protected override bool ProcessKeyPreview(ref Message m)
        {
            // When the focused grid view refuses key subscribers, the preview stops here and
            // AdjustOrderType is not raised.
            var view = _gridControl.ContainsFocus ? _gridControl.MainView : null;
            if (view != null && view.AreSubscribersNotAllowedToHandleKeyDown)
            {
                return false;
            }

            // AdjustOrderType is raised with true on a key-down seen with Ctrl held when the last
            // reported state was false. It is raised with false on any key-up where the current
            // Ctrl state differs from the last reported one. Example: pressing Ctrl sends true
            // once, and releasing it then sends false.
            bool isControlKeyPressed = (Control.ModifierKeys & Keys.Control) == Keys.Control;
            if (m.Msg == WM_KEYDOWN && isControlKeyPressed && !_isControlKeyPressed)
            {
                this.adjustOrderType(isControlKeyPressed: true);
            }
            else if (m.Msg == WM_KEYUP && isControlKeyPressed != _isControlKeyPressed)
            {
                this.adjustOrderType(isControlKeyPressed: false);
            }
            return base.ProcessKeyPreview(ref m);
        }

        protected override void Select(bool directed, bool forward)
        {
            base.Select(directed, forward);
            if (this.IsHandleCreated)
            {
                // Posted so the reset to false runs after the selection has been processed.
                // BeginInvoke needs a window handle, hence the check.
                this.BeginInvoke(new MethodInvoker(() => this.adjustOrderType(isControlKeyPressed: false)));
            }
        }

        #region Private methods

        private void onChartStudyInfoBarLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Log.Debug("[PortfolioMonitorControl.onChartStudyInfoBarLinkClicked] started.");
            // The bar is closed before the link is interpreted, so it closes even when the link
            // name fails to parse.
            _addChartStudyInfoBar.Close();
            AnalyticsInfoBarType barType;            
            // Link names are the enum values formatted into the messages by the Display...Message
            // methods.
            if (!Enum.TryParse(e.Link.Name, out barType))
            {
                Log.Error("[PortfolioMonitorControl.onChartStudyInfoBarLinkClicked] Failed to convert link name '{0}' to info bar type.", e.Link.Name);
                return;
            }
            switch (barType)
            {
                case AnalyticsInfoBarType.NoChartOnAddingStudy:
                case AnalyticsInfoBarType.NoChartOnAddingCondition:
                    EventsHelper.InvokeEventHandler(this.AddDefaultChartRequested, this, EventArgs.Empty);
                    break;
                case AnalyticsInfoBarType.NoStudyOnAddingChart:
                    EventsHelper.InvokeEventHandler(this.AddDefaultStudyRequested, this, EventArgs.Empty);                    
                    break;
                default:
                    QUAREVIAUtils.Verify(false, "Unknown information bar type: {0}.", barType);
                    break;
            }
            Log.Info("[PortfolioMonitorControl.onChartStudyInfoBarLinkClicked] finished. Bar linked clicked: {0}", e.Link.Name);
        }
        private void adjustOrderType(bool isControlKeyPressed)
        {
            // Records the reported Ctrl state before raising the command, so ProcessKeyPreview
            // compares the next key message against it. The command carries an empty context info.
            MonitorCommandEventArgs commandEventArgs = new MonitorCommandEventArgs(MonitorCommand.AdjustOrderType, new MonitorContextInfo());
            _isControlKeyPressed = isControlKeyPressed;
            this.OnCommandExecutionRequested(commandEventArgs);
        }

        private bool tryProcessUnhandledShortcutKeys(Keys keys)
        {
            var contexts = _gridControl.GetAffectedContexts(keys);
            var argsCopyCellsInColumns = new MonitorCommandEventArgs(MonitorCommand.CopyCellsInColumns, contexts);
            this.OnCommandExecutionRequested(argsCopyCellsInColumns);
            // Returns whether a handler marked the command handled. False leaves the key
            // unprocessed in ProcessDialogKey.
            return argsCopyCellsInColumns.IsHandled;
        }

        private bool tryProcessCommandCalledByShortcutKeys(MonitorCommand command)
        {
            // The watch list toggle, header toggle and basic formatting commands are handled
            // wherever focus is. Any other command goes to the grid only when the grid contains
            // focus; otherwise it is reported unhandled.
            switch (command)
            {
                case MonitorCommand.ShowHideWatchList:
                    this.processShowHideWatchListCommand();
                    return true;
                case MonitorCommand.ToggleShowHideTableHeaders:
                    EventsHelper.InvokeEventHandler(this.RowHeadersColumnVisibleStateToggleRequested, this, EventArgs.Empty);
                    return true;
                case MonitorCommand.ApplyBasicFormattingToColumn:
                    var toggleApplyBasicFormattingArgs = new MonitorCommandEventArgs(command, new MonitorContextInfo());
                    this.OnCommandExecutionRequested(toggleApplyBasicFormattingArgs);
                    return true;
                default:
                    return _gridControl.ContainsFocus && _gridControl.TryProcessCommandCalledByShortcutKeys(command);
            }
        }

        private void processShowHideWatchListCommand()
        {
            QUAREVIA.Monitor.UI.Domain.WatchListState state = this.WatchListState; // Use copying to lock 'IsChanged' and prevent floating messing up.
            // The toggled state is assigned back through the setter, which applies it. After
            // hiding, focus moves to the grid.
            state.IsVisible = !state.IsVisible;
            this.WatchListState = state;
            if (!state.IsVisible)
            {
                _gridControl.Focus();
            }
            _splitContainer.Invalidate(); // To update Collapsed state button.
        }

        private void onGridControlCellVisibilityChanged(object sender, EventArgs e)
        {
            this.OnCellsVisibilityChanged();
        }

        private void onGridControlViewSelectedContextChanged(object sender, EventArgs e)
        {
            this.OnSelectedContextChanged();
        }

        private void onGridControlCommandExecutionRequested(object sender, MonitorCommandEventArgs e)
        {
            // Editing the watch list filter first requests the filtering parameters dialog and
            // then still forwards the original command.
            if (e.Command == MonitorCommand.EditWatchListFilter)
            {
                this.requestOpenFilteringParametersDialog();
            }
            this.OnCommandExecutionRequested(e);

            // Checked after forwarding, so the grid regains focus once in-place editing has ended
            // and no editor remains active.
            if (e.Command == MonitorCommand.EndGridControlInplaceEditorEdit && _gridControl.View.ActiveEditor == null)
            {
                _gridControl.Select();
            }
        }

        private void onGridControlLayoutModified(object sender, EventArgs e)
        {
            this.OnLayoutModified();
        }

        private void onWatchListSizeChanged(object sender, EventArgs e)
        {
            if (_watchListState.IsCollapsed != _splitContainer.Collapsed)
            {
                return; // Size might have been changed due to collapsing, ignore it.
            }
            // Otherwise the current panel width is captured into the state, and the layout is
            // reported as modified.
            this.updateWatchListState();
            this.OnLayoutModified();
        }

        private void onWatchListControlDialogRequested(object sender, EventArgs eventArgs)
        {
            this.requestOpenFilteringParametersDialog();
        }

        private void requestOpenFilteringParametersDialog()
        {
            MonitorCommandEventArgs commandEventArgs = new MonitorCommandEventArgs(MonitorCommand.OpenFilteringParametersDialog, new MonitorContextInfo());
            this.OnCommandExecutionRequested(commandEventArgs);
        }

        private void onSplitContainerSplitterCollapsed(object sender, EventArgs e)
        {
            // Reads the new collapsed flag and width back from the splitter. While
            // applyWatchListState runs, the state is locked and updateWatchListState returns at
            // once.
            this.updateWatchListState();
            this.OnLayoutModified();
        }

        private void updateMinimumSize()
        {
            // Width sums the grid panel minimum, the splitter when the list is visible, and the
            // list minimum when it is also expanded. With the designer values, 150 + 5 + 220 =
            // 375; a collapsed list gives 155 and a hidden one 150.
            int width = _splitContainer.Panel2MinSize;
            if (_watchListState.IsVisible)
            {
                width += _splitContainer.SplitterWidth;
                if (!_watchListState.IsCollapsed)
                {
                    width += WATCH_LIST_MINIMUM_WIDTH;
                }
            }

            _splitContainer.MinimumSize = new Size(width, MINIMUM_HEIGHT);
            this.MinimumSize = new Size(_splitContainer.MinimumSize.Width, MINIMUM_HEIGHT + _informationBar.Height);

            if (_watchListState.IsVisible && !_watchListState.IsCollapsed)
            {
                _splitContainer.Panel1MinSize = WATCH_LIST_MINIMUM_WIDTH;
            }
            else
            {
                _splitContainer.Panel1MinSize = 0;
                _gridControl.Focus();
            }

            // Reports the new bounds through the base class once both minimums are set.
            this.OnMinMaxSizeChanged();
        }

        private void serializeRecentVersion(IBitWriter archive)
        {
            _gridControl.Serialize(archive);
            _watchListControl.Serialize(archive);

            // The width actually laid out in Panel1 is stored, not the state's Width.
            int watchListWidth = this.getWatchListWidth();
            ArchiveUtils.WriteInt32(archive, watchListWidth);
            archive.WriteBool(_watchListState.IsCollapsed);
            archive.WriteBool(_watchListState.IsVisible);
        }

        private void deserializeVersion1(IBitReader archive)
        {
            _gridControl.Deserialize(archive);
            _watchListControl.Deserialize(archive);

            int watchListWidth = ArchiveUtils.ReadInt32(archive);
            // Version 1 stored a value that calcWatchListWidth converts by subtracting it and the
            // splitter from the container width.
            _watchListState.Width = calcWatchListWidth(watchListWidth);
            _watchListState.IsCollapsed = archive.ReadBool();
            _watchListState.IsVisible = archive.ReadBool();
            // Applied only if the values read changed the state; the container is then updated
            // while the state is locked.
            this.applyWatchListState();
        }

        private void deserializeVersion2(IBitReader archive)
        {
            _gridControl.Deserialize(archive);
            _watchListControl.Deserialize(archive);

            // Version 2 width is used as stored.
            _watchListState.Width = ArchiveUtils.ReadInt32(archive);
            _watchListState.IsCollapsed = archive.ReadBool();
            _watchListState.IsVisible = archive.ReadBool();
            this.applyWatchListState();
        }

        public QUAREVIA.Monitor.UI.Domain.WatchListState WatchListState
        {
            get { return _watchListState; }
            set
            {
                // Values are copied into the existing state object instead of replacing the
                // reference. The change is applied and reported only when the state reports
                // IsChanged.
                _watchListState.CopyFrom(value);
                this.applyWatchListStateAndNotfiyLayoutModified();
            }
        }

        private void raiseWatchListStateChangedEvent()
        {
            EventsHelper.InvokeEventHandler(this.WatchListStateChanged, this, EventArgs.Empty);
        }

        private void updateSplitContainer()
        {
            // The collapse button is shown only for a visible list. A hidden list collapses the
            // container just as a collapsed one does, and SplitterDistance takes the stored width.
            _splitContainer.ToShowCollapsedSplitter = _watchListState.IsVisible;
            _splitContainer.Collapsed = !_watchListState.IsVisible || _watchListState.IsCollapsed;
            _splitContainer.SplitterDistance = _watchListState.Width;
        }

        private void updateWatchListState()
        {
            // Skipped while applyWatchListState holds the lock, so splitter events fired by its
            // own updates cannot feed back into the state.
            if (_watchListState.IsLocked)
            {
                return;
            }
            // Visibility is taken from whether the collapse button is shown. The collapsed flag is
            // read only for a visible list, so hiding the list keeps its previous collapsed flag.
            _watchListState.IsVisible = _splitContainer.ToShowCollapsedSplitter;
            if (_watchListState.IsVisible)
            {
                _watchListState.IsCollapsed = _splitContainer.Collapsed;
            }
            _watchListState.Width = this.getWatchListWidth();
            this.applyWatchListState();
        }

        private void applyWatchListState()
        {
            // Nothing happens while the state is locked or when no field has changed.
            if (_watchListState.IsLocked || !_watchListState.IsChanged)
            {
                return;
            }

            // The LockObject carries unlockWatchListStateAndResetChangedFlag, which clears
            // IsChanged and then releases the lock.
            using(this.lockWatchListState())
            {
                this.updateMinimumSize();
                this.updateSplitContainer();
                this.raiseWatchListStateChangedEvent();
            }
        }

        private LockObject lockWatchListState()
        {
            _watchListState.IsLocked = true;
            return new LockObject(this.unlockWatchListStateAndResetChangedFlag);
        }

        private void unlockWatchListStateAndResetChangedFlag()
        {
            // The changed flag is reset before unlocking, so code running after the unlock sees no
            // pending change.
            _watchListState.ResetChanged();
            _watchListState.IsLocked = false;
        }

        private void applyWatchListStateAndNotfiyLayoutModified()
        {
            // LayoutModified is raised only for an actual change.
            if (_watchListState.IsChanged)
            {
                this.applyWatchListState();
                this.OnLayoutModified();
            }
        }

        private int calcWatchListWidth(int splitterDistance)
        {
            int width = _splitContainer.Width - _splitContainer.SplitterWidth - splitterDistance; // Arithmetical difference between the widths of resolution which are used to split panels of container.
            // Clamped to the Panel1 minimum. E.g. container 650, splitter 5 and stored 420 give
            // 225, while a stored 640 gives 5 and becomes the minimum, which is 220 when the list
            // is expanded.
            width = Math.Max(_splitContainer.Panel1MinSize, width);
            return width;
        }

        private int getWatchListWidth()
        {
            // Read from the Panel1 bounds rather than the state, so this is the width currently
            // laid out.
            return _splitContainer.Panel1.Bounds.Width;
        }

        #endregion Private methods
    }
}
