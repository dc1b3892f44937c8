/*
 * Hosts a modeless picker window where the user chooses columns in a selector panel, narrows them
 * through a column-source panel, and hands the chosen columns to subscribers through
 * ColumnsAdditionRequested. A model given through SetModel feeds both panels and the title label.
 * initializeModel and releaseModel pair each model subscription with its removal, and _model stays
 * null while no model is set. Hidden-element flags, the filter drawer button and F10 all lead into
 * applyColumnSourceVisibility, which widens or narrows the form by the source panel's fit width.
 * Font changes, source list changes and visibility changes each end in applyMinimumSize, so the
 * minimum size follows the current layout.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.PreferencesContract.SystemWide;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data.Collections;
using QUAREVIA.Framework.Domain.DataContract.Collections;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.UI.BrandingContract;
using QUAREVIA.Framework.UI.Controls.Button;
using QUAREVIA.Framework.UI.Controls.Menu;
using QUAREVIA.Framework.UI.Controls.MessageBox;
using QUAREVIA.Framework.UI.Controls.Separator;
using QUAREVIA.Framework.UI.Controls.Theming;
using QUAREVIA.Framework.UI.Controls.ToolTip;
using QUAREVIA.Framework.UI.Controls.Types;
using QUAREVIA.Framework.UI.Controls.Utility;
using QUAREVIA.Framework.UI.Controls.VerticalLayout;
using QUAREVIA.Market.UI.ColumnManagerDialog.Properties;
using QUAREVIA.Market.UI.ColumnManagerDialogContract;
using QUAREVIA.Market.UI.ColumnManagerDialogContract.ColumnSelector;

namespace QUAREVIA.Market.UI.ColumnManagerDialog
{
    /// <summary>
    /// Class represents a panel to manage columns (to view all avaliable columns and to select columns to add).
    /// </summary>
    public sealed partial class ColumnManagerDialog : Form, IColumnManagerDialog
    {
        #region constants
        /// <summary>
        /// Applied to the shared tooltip in initializeBranding, replacing the unbounded width set
        /// in InitializeComponent.
        /// </summary>
        internal const int TOOL_TIP_MAX_WIDTH = 285;
        internal const int TOOL_TIP_INITIAL_DELAY = 1000;
        /// <summary>
        /// Used as the tooltip PopUpDelay; this is the largest int value.
        /// </summary>
        internal const int TOOL_TIP_DURATION = int.MaxValue;
        private const ColumnManagerDialogOptionalElements DEFAULT_HIDDEN_ELEMENTS = ColumnManagerDialogOptionalElements.None;
        /// <summary>
        /// Index of the left column of _layoutPanel, where InitializeComponent places
        /// _columnSourceManagerPanel. Its style is swapped to show, hide or resize that panel.
        /// </summary>
        private const int COLUMN_SOURCE_MANAGER_PANEL_INDEX = 0;
        /// <summary>
        /// Built once per type. It maps the contract's button styles to control appearance styles
        /// and back, for the AppearanceStyle property.
        /// </summary>
        private static readonly IReadOnlyDualMap<QUAREVIAButtonStyle, AppearanceStyle> ButtonStyleMap = generateButtonStyleMap();

        private const string DEFAULT_FONT_FAMILY = "Tahoma";
        /// <summary>
        /// Matches the 11-pixel Tahoma font set in InitializeComponent, and is the size applied
        /// when branding is initialized.
        /// </summary>
        private const int EXTRA_SMALL_FONT_SIZE = 11;
        #endregion constants

        #region events
        /// <summary>
        /// Occures when the dialog has been destroyed.
        /// </summary>
        public event EventHandler<EventArgs> Destroyed;

        /// <summary>
        /// Occures when user want to get help for the current context.
        /// </summary>
        public event EventHandler<DataEventArgs<int>> ContextHelpRequested;

        /// <summary>
        /// Occures when columns addition has been requested.
        /// </summary>
        public event EventHandler<ColumnItemListCancelEventArgs> ColumnsAdditionRequested;
        #endregion events

        #region fields
        /// <summary>
        /// While suspended, OnHandleDestroyed does not raise Destroyed. The constructor holds the
        /// suspension for its whole body.
        /// </summary>
        private readonly CallSuspender _destroyedEventLocker = new CallSuspender(true);

        /// <summary>
        /// Current model, or null when detached. Its events are subscribed in initializeModel and
        /// removed in releaseModel.
        /// </summary>
        private IColumnManagerDialogModel _model;
        /// <summary>
        /// Owner passed to Show. OnFormClosed reactivates it after a user close, and
        /// OnHandleDestroyed clears it.
        /// </summary>
        private IWin32Window _ownerWindow;

        /// <summary>
        /// Last style passed to applyButtonStyle. The AppearanceStyle getter maps it back to the
        /// contract style.
        /// </summary>
        private AppearanceStyle _buttonStyle;
        /// <summary>
        /// Stores only the LinkedContext, AddAllColumns and ColumnSource flags as they were
        /// actually applied. Other bits of a value assigned to HiddenElements are not kept.
        /// </summary>
        private ColumnManagerDialogOptionalElements _hiddenElements;
        private int _fontSize = EXTRA_SMALL_FONT_SIZE;
        /// <summary>
        /// Set before InitializeComponent so that applyHiddenElements, reached from
        /// initializeBranding, already sees it.
        /// </summary>
        private readonly bool _isSimplifiedMode;

        /// <summary>
        /// Shared by every RequestContinueOperation call. Yes is shown as Continue and No as
        /// Cancel.
        /// </summary>
        private static readonly MessageBoxCustomButton[] RequestToContinueMessageBoxButtons = new[]
            {
                new MessageBoxCustomButton(QUAREVIA.Framework.UI.Controls.MessageBox.DialogResult.Yes, "Continue"),
                new MessageBoxCustomButton(QUAREVIA.Framework.UI.Controls.MessageBox.DialogResult.No, "Cancel")
            };
        #endregion fields

        #region construction and destruction
        /// <summary>
        /// Builds the controls, wires the panel events, applies branding, then resets to the
        /// detached state. That reset empties the label text set in InitializeComponent and
        /// disables both add buttons. The using scope releases the destroyed-event suspension on
        /// exit, even if a step throws.
        /// </summary>
        public ColumnManagerDialog(bool isSimplifiedMode)
        {
            using (_destroyedEventLocker.Suspend())
            {
                _isSimplifiedMode = isSimplifiedMode;
                InitializeComponent();

                // Subscribing before initializeBranding means the
                // FilterDrawerButtonPressedStateChanged handler is already attached when branding
                // sets the drawer button's pressed state.
                subscribeToControls();

                initializeBranding();

                onContextDetached();
            }
        }
        #endregion construction and destruction

        #region properties
        /// <summary>
        /// Gets buttons.
        /// </summary>
        private IEnumerable<QUAREVIA.Framework.UI.Controls.Button.Button> InnerButtons
        {
            // Yields add-all, add and close in that order. applyButtonStyle uses this to style all
            // three alike.
            get
            {
                yield return _addAllButton;
                yield return _addButton;
                yield return _closeButton;
            }
        }
        #endregion properties

        #region event handlers
        private void onAddButtonClick(object sender, EventArgs e)
        {
            // Passes true, the same call made when the selector asks to add its selected columns.
            // Add All passes false.
            var columns = _columnSelectorPanel.GetColumns(true);
            onColumnsAdded(columns);
        }

        private void onAddAllButtonClick(object sender, EventArgs e)
        {
            var columns = _columnSelectorPanel.GetColumns(false);
            onColumnsAdded(columns);
        }

        private void onCloseButtonClick(object sender, EventArgs e)
        {
            Close();
        }
        #endregion event handlers

        #region private methods
        /// <summary>
        /// InitializeComponent stores these tags as strings. They are replaced with boxed ints
        /// because applyFontSize and onFontMenuItemClicked unbox Tag with an (int) cast, which a
        /// string tag would fail. The header and separator items keep a null Tag, so both methods
        /// skip them.
        /// </summary>
        private void initializeFontSizes()
        {
            _extraSmallFontMenuItem.Tag = EXTRA_SMALL_FONT_SIZE;
            _smallFontMenuItem.Tag = 12;
            _mediumFontMenuItem.Tag = 13;
            _largeFontMenuItem.Tag = 14;
        }

        /// <summary>
        /// Stores the size and builds a pixel-unit Tahoma font. It then hands ApplyDialogFont two
        /// callbacks: one sets the form font and pushes it to child controls and tooltips, and
        /// adjustFormSize handles relayout.
        /// </summary>
        private void applyFontSize(int fontSizeInPixels)
        {
            _fontSize = fontSizeInPixels;
            var newFont = new Font(DEFAULT_FONT_FAMILY, fontSizeInPixels, GraphicsUnit.Pixel);
            VerticalLayoutDialogUtil.ApplyDialogFont(
                this,
                () =>
                {
                    Font = newFont;
                    updateInnerFonts();
                },
                adjustFormSize);
            // Recomputed here because the new font changes the label height and the selector's
            // minimum size.
            applyMinimumSize();
            // Checks only the item whose tag equals the new size. For example, 13 checks Medium
            // and unchecks Extra small, Small and Large. A size with no matching item, such as 15
            // set through FontSize, leaves every item unchecked.
            foreach (var item in _fontSizeMenu.Items)
            {
                var menuItem = item as System.Windows.Forms.ToolStripMenuItem;
                if (menuItem != null && menuItem.Tag != null)
                {
                    menuItem.Checked = (int)menuItem.Tag == fontSizeInPixels;
                }
            }
        }

        /// <summary>
        /// Resizes the context label to its preferred height for the current font and refits the
        /// source column, all inside one layout suspension.
        /// </summary>
        private void adjustFormSize()
        {
            SuspendLayout();
            _contextNameLabel.Height = _contextNameLabel.GetPreferredSize(Size.Empty).Height;
            updateSourceManagerPanelWidth();
            ResumeLayout(true);
        }

        /// <summary>
        /// The disabled header item and the separator have no tag and are ignored.
        /// </summary>
        private void onFontMenuItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            if (e.ClickedItem.Tag != null)
            {
                applyFontSize((int)e.ClickedItem.Tag);
            }
        }

        #region Model

        /// <summary>
        /// Releases the previous model first, so its handlers are removed and the panels detached.
        /// A null model leaves both panels without a source. Both source-manager events share one
        /// handler because each can change the fit width of the source panel.
        /// </summary>
        private void initializeModel(IColumnManagerDialogModel model)
        {
            releaseModel();

            _model = model;

            _columnSelectorPanel.SetColumnSelector(_model == null
                                                       ? null
                                                       : _model.ColumnSelector);

            _columnSourceManagerPanel.SetColumnSourceManager(_model == null
                                                                 ? null
                                                                 : _model.ColumnSourceManager);

            updateAttachedContectInfo();

            // Subscriptions are made after the panels are set, and releaseModel removes these same
            // three.
            if (_model != null)
            {
                _model.AttachedContextInfoChanged += onModelAttachedContextInfoChanged;
                _model.ColumnSourceManager.AreSourcesReadyChanged += onColumnSourceManagerSourceItemsChanged;
                _model.ColumnSourceManager.SourceItemsChanged += onColumnSourceManagerSourceItemsChanged;
            }

            updateSourceManagerPanelWidth();
        }

        private void onColumnSourceManagerSourceItemsChanged(
            object sender,
            EventArgs e)
        {
            updateSourceManagerPanelWidth();
        }

        private void onModelAttachedContextInfoChanged(
            object sender,
            EventArgs e)
        {
            updateAttachedContectInfo();
        }

        /// <summary>
        /// Both panels are usable only while a model is present. The title and its tooltip follow
        /// the model's context name.
        /// </summary>
        private void updateAttachedContectInfo()
        {
            updateTitle();

            _columnSelectorPanel.CanSelectColumns = _model != null;
            _columnSourceManagerPanel.Enabled = _model != null;
        }

        /// <summary>
        /// Returns at once when there is no model, so it can be called repeatedly, as
        /// initializeModel and Dispose do.
        /// </summary>
        private void releaseModel()
        {
            if (_model == null)
            {
                return;
            }

            _model.AttachedContextInfoChanged -= onModelAttachedContextInfoChanged;
            _model.ColumnSourceManager.AreSourcesReadyChanged -= onColumnSourceManagerSourceItemsChanged;
            _model.ColumnSourceManager.SourceItemsChanged -= onColumnSourceManagerSourceItemsChanged;

            _columnSelectorPanel.SetColumnSelector(null);
            _columnSourceManagerPanel.SetColumnSourceManager(null);

            _model = null;
        }

        #endregion Model

        #region Branding

        /// <summary>
        /// Skipped in design mode. Tags must be ints before applyFontSize runs. applyHiddenElements
        /// then overrides the pressed state set here with whether the source panel is visible,
        /// which is false in simplified mode.
        /// </summary>
        private void initializeBranding()
        {
            if (DesignMode)
            {
                return;
            }

            Icon = BrandingHelper.Instance.Icon;

            applyButtonStyle(DefaultColors.DEFAULT_STYLE);

            _columnSelectorPanel.IsFilterDrawerButtonPressed = true;

            applyHiddenElements(ColumnManagerDialogOptionalElements.None);

            _dialogToolTip.MaxWidth = TOOL_TIP_MAX_WIDTH;
            _dialogToolTip.InitialDelay = TOOL_TIP_INITIAL_DELAY;
            _dialogToolTip.PopUpDelay = TOOL_TIP_DURATION;

            initializeFontSizes();
            applyFontSize(EXTRA_SMALL_FONT_SIZE);

            intializeToolTips();
        }

        /// <summary>
        /// The label uses a bold copy of the form font. Tooltips are set again so they pick up the
        /// new font through setToolTip.
        /// </summary>
        private void updateInnerFonts()
        {
            _contextNameLabel.Font = new Font(Font, FontStyle.Bold);
            _fontSizeMenu.Font = Font;

            _columnSourceManagerPanel.Font = Font;
            _columnSelectorPanel.Font = Font;

            updateToolTips();
        }

        /// <summary>
        /// The same style goes to the three buttons and to both panels.
        /// </summary>
        private void applyButtonStyle(AppearanceStyle buttonStyle)
        {
            _buttonStyle = buttonStyle;

            InnerButtons.ForEach(button => button.Appearance = buttonStyle);

            _columnSelectorPanel.ButtonStyle = buttonStyle;
            _columnSourceManagerPanel.ButtonStyle = buttonStyle;
        }

        /// <summary>
        /// For each flag, a set bit hides its element, and the matching bit in _hiddenElements is
        /// written from what was applied. The ColumnSource bit is written by
        /// applyColumnSourceVisibility, which returns early when the panel is already in the wanted
        /// state.
        /// </summary>
        private void applyHiddenElements(ColumnManagerDialogOptionalElements hiddenElements)
        {
            SuspendLayout();

            var labelShouldBeVisible = (hiddenElements & ColumnManagerDialogOptionalElements.LinkedContext) == 0;
            _contextNameLabel.Visible = labelShouldBeVisible;
            _hiddenElements = _hiddenElements.SetFlag(ColumnManagerDialogOptionalElements.LinkedContext, !labelShouldBeVisible);

            var addAllButtonShouldBeVisible = (hiddenElements & ColumnManagerDialogOptionalElements.AddAllColumns) == 0;
            _addAllButton.Visible = addAllButtonShouldBeVisible;
            _hiddenElements = _hiddenElements.SetFlag(ColumnManagerDialogOptionalElements.AddAllColumns, !addAllButtonShouldBeVisible);

            var columnSourceShouldBeVisible = isColumnSourceVisible(hiddenElements);
            applyColumnSourceVisibility(columnSourceShouldBeVisible);

            // In simplified mode the drawer button is hidden whatever the flags say.
            _columnSelectorPanel.IsFilterDrawerButtonVisible = !_isSimplifiedMode;

            this.ResumeLayout();

            // Set after layout resumes. If this raises FilterDrawerButtonPressedStateChanged, the
            // handler passes the same visibility to applyColumnSourceVisibility, which finds
            // nothing to change and returns.
            _columnSelectorPanel.IsFilterDrawerButtonPressed = columnSourceShouldBeVisible;
        }

        /// <summary>
        /// The source panel shows only when the ColumnSource bit is clear and the dialog is not in
        /// simplified mode. For example, None in simplified mode still gives false.
        /// </summary>
        private bool isColumnSourceVisible(ColumnManagerDialogOptionalElements hiddenElements)
        {
            return ((hiddenElements & ColumnManagerDialogOptionalElements.ColumnSource) == 0) && !_isSimplifiedMode;
        }

        /// <summary>
        /// Minimum height is the caption plus two frame borders, plus the button row, separator,
        /// label and the selector's minimum height. With the heights from InitializeComponent (27,
        /// 1 and 20), that adds 48 pixels before the selector. Minimum width is two frame borders
        /// plus the selector's minimum width, plus the source panel width only while that panel is
        /// visible.
        /// </summary>
        private void applyMinimumSize()
        {
            var minHeight = SystemInformation.CaptionHeight + SystemInformation.FrameBorderSize.Height * 2;
            var minWidth = SystemInformation.FrameBorderSize.Width * 2;

            if (isColumnSourceVisible(_hiddenElements))
            {
                minWidth += _columnSourceManagerPanel.Width;
            }

            minHeight += _buttonsPanel.Height + _bottomSeparator.Height + _contextNameLabel.Height;
            var searchPanelMinSize = _columnSelectorPanel.GetMinimumSize();
            minHeight += searchPanelMinSize.Height;
            minWidth += searchPanelMinSize.Width;

            MinimumSize = new Size(minWidth, minHeight);
        }

        /// <summary>
        /// Compares against the recorded state, so a repeated request does nothing.
        /// </summary>
        private void applyColumnSourceVisibility(bool isVisible)
        {
            if (isColumnSourceVisible(_hiddenElements) == isVisible)
            {
                return;
            }

            // Cleared first so that narrowing the form when hiding is not blocked by the old
            // minimum width. applyMinimumSize restores it at the end.
            MinimumSize = new Size(0, 0);

            // Redraw is locked on the three areas so the column change and the form move appear as
            // one step.
            using (RedrawLocker.Lock(_layoutPanel))
            using (RedrawLocker.Lock(_buttonsPanel))
            using (RedrawLocker.Lock(_contextNameLabel))
            {
                _layoutPanel.SuspendLayout();
                _buttonsPanel.SuspendLayout();
                SuspendLayout();

                _layoutPanel.ColumnStyles[COLUMN_SOURCE_MANAGER_PANEL_INDEX] = getSourceManagerPanelStyle(isVisible);

                _columnSourceManagerPanel.Visible = isVisible;

                // The form grows or shrinks by the panel's fit width, and its left edge moves the
                // opposite way, so the right edge stays put before the screen adjustment. For
                // example, with fit width 188, Left 500 and Width 444, showing gives Left 312 and
                // Width 632; hiding from there gives back Left 500 and Width 444.
                var widthChangingSign = (isVisible ? 1 : -1);
                var xshift = widthChangingSign * (int)getSourceManagerPanelStyle(true).Width;
                var newWidth = Width + xshift;
                var newLeft = new Point(Left - xshift, Top);
                // The shifted position goes through FormUtil.AdjustDialogScreenLocation before the
                // bounds are applied.
                newLeft = FormUtil.AdjustDialogScreenLocation(newLeft);
                Bounds = new Rectangle(newLeft, new Size(newWidth, Height));

                _layoutPanel.ResumeLayout(false);
                _buttonsPanel.ResumeLayout(false);
                ResumeLayout();

                _layoutPanel.PerformLayout();
                _buttonsPanel.PerformLayout();
            }

            Refresh();

            // Recorded after the layout change and before applyMinimumSize. That method reads this
            // flag to decide whether the source panel width counts toward the minimum width.
            _hiddenElements = _hiddenElements.SetFlag(ColumnManagerDialogOptionalElements.ColumnSource, !isVisible);

            applyMinimumSize();
        }

        /// <summary>
        /// A hidden panel gets a 0 percent column, so its Width is 0. A visible one gets an
        /// absolute column sized by the panel's GetFitWidth.
        /// </summary>
        private ColumnStyle getSourceManagerPanelStyle(bool isVisible)
        {
            return isVisible
                       ? new ColumnStyle(SizeType.Absolute, _columnSourceManagerPanel.GetFitWidth())
                       : new ColumnStyle(SizeType.Percent, 0);
        }

        /// <summary>
        /// Keeps the left column at the width wanted for the current visibility and fit width. Only
        /// the widths are compared, truncated to int. For example, a current 188 with fit 188
        /// returns early, while fit 210 rewrites the column and refreshes the minimum size.
        /// </summary>
        private void updateSourceManagerPanelWidth()
        {
            var currentLeftColumntStyle = _layoutPanel.ColumnStyles[COLUMN_SOURCE_MANAGER_PANEL_INDEX];
            var needShow = isColumnSourceVisible(HiddenElements);

            var needStyle = getSourceManagerPanelStyle(needShow);

            if ((int)currentLeftColumntStyle.Width == (int)needStyle.Width)
            {
                return;
            }

            _layoutPanel.SuspendLayout();
            SuspendLayout();

            _layoutPanel.ColumnStyles[COLUMN_SOURCE_MANAGER_PANEL_INDEX] = needStyle;

            _layoutPanel.ResumeLayout(false);
            ResumeLayout();

            _layoutPanel.PerformLayout();

            applyMinimumSize();
        }

        /// <summary>
        /// Shows an empty title and disables both add buttons, since no model is attached.
        /// </summary>
        private void onContextDetached()
        {
            updateTitle();
            updateAddColumnsEnabledState();
        }

        #endregion Branding

        /// <summary>
        /// A null or empty text removes the control's tooltip instead of setting one. A tooltip
        /// that is set takes the current form font.
        /// </summary>
        private void setToolTip(Control control, string toolTipText)
        {
            if (string.IsNullOrEmpty(toolTipText))
            {
                _dialogToolTip.RemoveToolTip(control);
                return;
            }
            var tooltip = _dialogToolTip.SetToolTip(control, toolTipText);
            tooltip.Font = Font;
        }

        private void intializeToolTips()
        {
            setToolTip(_addButton, Resources.AddButtonTooltip);
            setToolTip(_addAllButton, Resources.AddAllButtonTooltip);
            setToolTip(_closeButton, Resources.CloseButtonTooltip);
        }

        /// <summary>
        /// The label uses AutoEllipsis, so its tooltip carries the full context name. Without a
        /// model the tooltip is removed.
        /// </summary>
        private void updateTitleToolTip()
        {
            if (_model == null)
            {
                _dialogToolTip.RemoveToolTip(_contextNameLabel);
                return;
            }
            setToolTip(_contextNameLabel, _model.AttachedContextName);
        }

        private void updateToolTips()
        {
            intializeToolTips();
            updateTitleToolTip();
        }

        /// <summary>
        /// Empty text without a model; otherwise the model's attached context name.
        /// </summary>
        private void updateTitle()
        {
            _contextNameLabel.Text = _model == null ? string.Empty : _model.AttachedContextName;
            updateTitleToolTip();
        }

        /// <summary>
        /// Wraps the help id for ContextHelpRequested. It is reached from OnHelpRequested.
        /// </summary>
        private void onContextHelpRequested(int helpId)
        {
            var eventArgs = new DataEventArgs<int>(helpId);
            ContextHelpRequested.InvokeEventHandler(this, eventArgs);
        }

        /// <summary>
        /// Nothing is raised when the model has no attached context. Subscribers may set Cancel.
        /// Only an uncancelled request clears the selector's selection, so a refused addition keeps
        /// the user's choice.
        /// </summary>
        private void onColumnsAdded(IEnumerable<IColumnItem> columns)
        {
            if (!_model.HasAttachedContext)
            {
                return;
            }

            var eventArgs = new ColumnItemListCancelEventArgs(columns);

            ColumnsAdditionRequested.InvokeEventHandler(this, eventArgs);

            if (!eventArgs.Cancel)
            {
                _columnSelectorPanel.ResetSelectedColumns();
            }
        }

        /// <summary>
        /// Holds three pairs. The dual map lets the same table answer both directions of the
        /// AppearanceStyle property.
        /// </summary>
        private static IReadOnlyDualMap<QUAREVIAButtonStyle, AppearanceStyle> generateButtonStyleMap()
        {
            var result = new DualMap<QUAREVIAButtonStyle, AppearanceStyle>();

            result.Add(QUAREVIAButtonStyle.Standard, AppearanceStyle.Standard);
            result.Add(QUAREVIAButtonStyle.Flat, AppearanceStyle.Web);
            result.Add(QUAREVIAButtonStyle.Simple, AppearanceStyle.Trading);

            return result;
        }

        #region buttons
        /// <summary>
        /// Each add button needs an attached context and the selector's matching permission.
        /// </summary>
        private void updateAddColumnsEnabledState()
        {
            var hasAttachedContext = _model != null && _model.HasAttachedContext;

            _addButton.Enabled = hasAttachedContext && _columnSelectorPanel.CanAddSelectedColumns;
            _addAllButton.Enabled = hasAttachedContext && _columnSelectorPanel.CanAddAllColumns;
        }
        #endregion buttons

        #region events subscription
        private void onColumnSelectorPanelAddColumnsEnabledStateChanged(
            object sender,
            EventArgs e)
        {
            updateAddColumnsEnabledState();
        }

        /// <summary>
        /// A double-clicked column is added on its own, through the same path and cancellation as
        /// the buttons.
        /// </summary>
        private void onColumnSelectorPanelColumnDoubleClick(
            object sender,
            DataEventArgs<IColumnItem> e)
        {
            var columns = new List<IColumnItem>
                {
                    e.Data
                };

            onColumnsAdded(columns);
        }

        /// <summary>
        /// Checks for a model and the selector's permission here, then takes the same path as the
        /// Add button.
        /// </summary>
        private void onColumnSelectorPanelAddSelectedColumnsRequested(
            object sender,
            EventArgs eventArgs)
        {
            if (_model == null || !_columnSelectorPanel.CanAddSelectedColumns)
            {
                return;
            }

            var columns = _columnSelectorPanel.GetColumns(true);
            onColumnsAdded(columns);
        }

        /// <summary>
        /// The drawer button's pressed state drives the source panel's visibility.
        /// </summary>
        private void onFilterDrawerButtonPressedStateChanged(
            object sender,
            EventArgs eventArgs)
        {
            applyColumnSourceVisibility(_columnSelectorPanel.IsFilterDrawerButtonPressed);
        }

        /// <summary>
        /// Mirrors whether a column source is selected onto the drawer button's highlight.
        /// </summary>
        private void onColumnSourceManagerPanelHasSelectedColumnSourceChanged(
            object sender,
            EventArgs e)
        {
            _columnSelectorPanel.IsFilterDrawerButtonHighlighted = _columnSourceManagerPanel.HasSelectedColumnSource;
        }

        /// <summary>
        /// Each handler added here is removed in unsubscribeFromControls, which Dispose calls.
        /// </summary>
        private void subscribeToControls()
        {
            // Column selector. 
            _columnSelectorPanel.AddColumnsEnabledStateChanged += onColumnSelectorPanelAddColumnsEnabledStateChanged;
            _columnSelectorPanel.ColumnDoubleClick += onColumnSelectorPanelColumnDoubleClick;
            _columnSelectorPanel.AddSelectedColumnsRequested += onColumnSelectorPanelAddSelectedColumnsRequested;

            _columnSelectorPanel.FilterDrawerButtonPressedStateChanged += onFilterDrawerButtonPressedStateChanged;

            // Column source
            _columnSourceManagerPanel.HasSelectedColumnSourceChanged += onColumnSourceManagerPanelHasSelectedColumnSourceChanged;
        }

        private void unsubscribeFromControls()
        {
            // Column selector. 
            _columnSelectorPanel.AddColumnsEnabledStateChanged -= onColumnSelectorPanelAddColumnsEnabledStateChanged;
            _columnSelectorPanel.ColumnDoubleClick -= onColumnSelectorPanelColumnDoubleClick;
            _columnSelectorPanel.AddSelectedColumnsRequested -= onColumnSelectorPanelAddSelectedColumnsRequested;
            _columnSelectorPanel.FilterDrawerButtonPressedStateChanged -= onFilterDrawerButtonPressedStateChanged;

            // Column source
            _columnSourceManagerPanel.HasSelectedColumnSourceChanged -= onColumnSourceManagerPanelHasSelectedColumnSourceChanged;
        }
        #endregion events subscription
        #endregion private methods

        #region IColumnManagerDialog

        #region IColumnsManagerDialog implementation
        /// <summary>
        /// Gets or sets a button style.
        /// </summary>
        QUAREVIAButtonStyle IColumnManagerDialog.AppearanceStyle
        {
            // Looks up the stored appearance style in reverse to get the contract style.
            get
            {
                return ButtonStyleMap[_buttonStyle];
            }

            set
            {
                // Maps the contract style to an appearance style and applies it to the buttons and
                // panels.
                applyButtonStyle(ButtonStyleMap[value]);
            }
        }

        /// <summary>
        /// Gets or sets elements that should be hidden.
        /// </summary>
        public ColumnManagerDialogOptionalElements HiddenElements
        {
            [DebuggerStepThrough]
            get
            {
                return _hiddenElements;
            }

            set
            {
                // Assigning the current value does nothing.
                if (_hiddenElements == value)
                {
                    return;
                }

                applyHiddenElements(value);
            }
        }

        int IColumnManagerDialog.FontSize
        {
            [DebuggerStepThrough]
            get
            {
                return _fontSize;
            }

            set
            {
                // The equality check runs before validation, so assigning the current size returns
                // without a check. Any other value must be positive.
                if (_fontSize == value)
                {
                    return;
                }

                QUAREVIAUtils.VerifyArgument(value > 0, "Font size should be greater than zero!");

                applyFontSize(value);
            }
        }

        /// <summary>
        /// Shows the dialog.
        /// </summary>
        void IColumnManagerDialog.Show(IntPtr owner)
        {
            // A handle that does not wrap to a window gives a null owner and an ownerless show.
            var ownerWindow = Win32Window.WrapWindow(owner);
            if (ownerWindow == null)
            {
                Show();
            }
            else
            {
                Show(ownerWindow);
            }

            // Stored after showing, for use when the form closes.
            _ownerWindow = ownerWindow;
        }

        /// <summary>
        /// Sets a model.
        /// </summary>
        /// <param name="model">A model.</param>
        void IColumnManagerDialog.SetModel(IColumnManagerDialogModel model)
        {
            // Setting the same model again is ignored, so its subscriptions are not dropped and
            // added back.
            if (_model == model)
            {
                return;
            }

            initializeModel(model);

            // Both branches refresh the title and the add-button state for the new model.
            if (_model == null)
            {
                onContextDetached();
            }
            else
            {
                updateTitle();
                updateAddColumnsEnabledState();
            }
        }

        /// <summary>
        /// Requests from the user a confirmation of the operation please.
        /// </summary>
        /// <param name="requestMessage">The request message.</param>
        /// <param name="requestTitle">The request title.</param>
        /// <returns>True if the operation should be continued.</returns>
        bool IColumnManagerDialog.RequestContinueOperation(
            string requestMessage,
            string requestTitle)
        {
            // Both strings must be non-empty before the box is shown.
            QUAREVIAUtils.EnsureArgumentNotNullOrEmpty(requestMessage, "requestMessage");
            QUAREVIAUtils.EnsureArgumentNotNullOrEmpty(requestTitle, "requestTitle");

            // Returns true only when the user picks Continue, which maps to Yes; any other result
            // gives false.
            return QUAREVIA.Framework.UI.Controls.MessageBox.MessageBox.Show(
                this,
                requestMessage,
                requestTitle,
                RequestToContinueMessageBoxButtons,
                QUAREVIA.Framework.UI.Controls.MessageBox.MessageBoxIcon.Question,
                QUAREVIA.Framework.UI.Controls.MessageBox.DialogResult.Yes,
                QUAREVIA.Framework.UI.Controls.MessageBox.DialogResult.No,
                false) == QUAREVIA.Framework.UI.Controls.MessageBox.DialogResult.Yes;
        }

        Size IColumnManagerDialog.ClientSize
        {
            get
            {
                return ClientSize;
            }
            set
            {
                ClientSize = value;
            }
        }

        Point IColumnManagerDialog.Location
        {
            get
            {
                return Location;
            }
            set
            {
                Location = value;
            }
        }

        void IColumnManagerDialog.Close()
        {
            Close();
        }

        void IColumnManagerDialog.Activate()
        {
            Activate();
        }
        #endregion IColumnsManagerDialog implementation
        #endregion IColumnManagerDialog

        #region Form overrides
        /// <summary>
        /// Processes dialog-box shortcut keys.
        /// </summary>
        /// <param name="keyData">One of the System.Windows.Forms.Keys values that represents the key to process.</param>
        /// <returns>True if the key was processed by the control; otherwise, false.</returns>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            // The base handler gets the key first. Only keys it leaves unprocessed are checked for
            // F10.
            if (!base.ProcessDialogKey(keyData))
            {
                if (keyData == Keys.F10)
                {
                    // Flipping the pressed state is the keyboard route to the drawer button, whose
                    // state-change handler shows or hides the source panel.
                    _columnSelectorPanel.IsFilterDrawerButtonPressed = !_columnSelectorPanel.IsFilterDrawerButtonPressed;
                    return true;
                }
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Raises the HelpRequested event.
        /// </summary>
        /// <param name="eventargs">A HelpEventArgs that contains the event data.</param>
        protected override void OnHelpRequested(HelpEventArgs eventargs)
        {
            // Handled here only when the model supplies a help id; otherwise the base behavior
            // runs.
            if ((_model != null) && _model.ContextHelpId.HasValue)
            {
                onContextHelpRequested(_model.ContextHelpId.Value);
                eventargs.Handled = true;
            }
            else
            {
                base.OnHelpRequested(eventargs);
            }
        }

        /// <summary>
        /// Raises the System.Windows.Forms.Control.HandleDestroyed event.
        /// </summary>
        /// <param name="e">An System.EventArgs that contains the event data.</param>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            // Destroyed is raised only outside the construction-time suspension. The owner
            // reference is cleared in finally, even if a handler or the base call throws.
            try
            {
                if (!_destroyedEventLocker.IsSuspended)
                {
                    Destroyed.InvokeEventHandler(this, EventArgs.Empty);
                }

                base.OnHandleDestroyed(e);
            }

            finally
            {
                _ownerWindow = null;
            }
        }

        /// <summary>
        /// Closes the System.Windows.Forms.Form.
        /// </summary>
        /// <param name="e">A System.Windows.Forms.FormClosedEventArgs that contains the event data.</param>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // Only user-initiated closes return activation to the owner, and only when an owner
            // was passed to Show.
            if (e.CloseReason == CloseReason.UserClosing
                && (_ownerWindow != null))
            {
                FormUtil.ActivateForm(_ownerWindow.Handle);
            }

            base.OnFormClosed(e);
        }

        /// <summary>
        /// Once the form is shown, the source column is refitted, the filter box gets focus and the
        /// source panel is initialized.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            updateSourceManagerPanelWidth();
            _columnSelectorPanel.FocusFilterTextBox();
            _columnSourceManagerPanel.Initialize();
        }
        #endregion Form overrides

        #region IDisposable Members
        /// <summary>
        /// Releases the unmanaged resources used by the System.Windows.Forms.Form and optionally releases the managed resources.
        /// </summary>   
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // Managed cleanup covers panel handlers, model handlers and the component container
            // from InitializeComponent. Releasing the model also detaches both panels.
            if (disposing)
            {
                unsubscribeFromControls();
                releaseModel();

                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }
        #endregion
    }
}
