/*
 * Chooses the DevExpress repository editors that cells of the portfolio monitor grid display and
 * edit with, builds those editors, and turns presses on in-cell buttons into monitor commands. The
 * CustomRowCellEdit handlers pick among editors held in fields such as _domButtonsEditor,
 * _workingOrderEditor and _priceCellEditor, so the factory methods must have filled those fields
 * before the grid raises the events. Trading-button editors are created on demand and cached in
 * _cellEditorButtons, keyed by caption and enabled state, so identical buttons share one
 * repository item. Button presses and band renames become MonitorContextInfo lists passed to
 * raiseCommandExecutionRequested; speculation and fill-effect buttons open a context menu instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.UI.Controls.Autosuggest;
using QUAREVIA.Framework.UI.Controls.Table.CellEditors;
using QUAREVIA.Framework.UI.Controls.Table.Grid;
using QUAREVIA.Framework.UI.Controls.Table.Grid.RowIndicator;
using QUAREVIA.Framework.UI.Controls.Table.Grid.ThemedView;
using QUAREVIA.Framework.UI.Controls.Utility;
using QUAREVIA.Market.Domain.Data.OrderTickets;
using QUAREVIA.Market.UI.Accessories;
using QUAREVIA.Market.UI.Utility;
using QUAREVIA.Monitor.Domain.Data.Domom;
using QUAREVIA.Monitor.Service.ComponentsContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View;
using QUAREVIA.Monitor.Service.MonitorControllerContract.VisualParameters;
using QUAREVIA.Monitor.UI.Domain.Shared;
using QUAREVIA.Monitor.UI.PortfolioMonitor.DataSource;
using QUAREVIA.Monitor.UI.PortfolioMonitor.Grid.Header;
using QUAREVIA.Monitor.UI.PortfolioMonitor.Utility;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Mask;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Base.Handler;
using DevExpress.XtraGrid.Views.BandedGrid;
using DevExpress.XtraGrid.Views.Grid;

namespace QUAREVIA.Monitor.UI.PortfolioMonitor.Grid
{
    internal sealed partial class GridControl : GridTable, IGridControl, IArchiveSerializable
    {
        #region Private methods related to cell editors and buttons states updates

        /// <summary>
        /// Picks the display editor for three kinds of column; for any other column, or for a
        /// handle or column not mapped to the data source, e.RepositoryItem stays as the grid set
        /// it. Trading-button columns get a cached editor only when the cell is enabled for trading
        /// and its button kind is visible. Working-order cells choose between two shared editors,
        /// and symbol cells show DOM buttons only on a first child row.
        /// </summary>
        private void onGridViewCustomRowCellEditForCellEditor(object sender, CustomRowCellEditEventArgs e)
        {
            var row = GetDataSourceRow(e.RowHandle);
            if (row == null) return;

            IPortfolioMonitorColumn monitorColumn = GetDataSourceColumn(e.Column);
            if (monitorColumn == null) return;

            // Trading-button columns return from this branch whatever the outcome, so they never
            // reach the working-order or symbol checks.
            if (monitorColumn.Match(ColumnTypeFilter.TradingButtonColumnFilter))
            {
                var cell = _dataSource.GetCell(monitorColumn, row) as IButtonCell;
                if (cell == null) return;
                if (cell.IsEnabledForTrading && isButtonVisible(monitorColumn))
                {
                    // getOrCreateButtonEditor reuses an earlier editor when the same caption and
                    // enabled state were already seen, so the cache holds one editor per pair, not
                    // one per cell.
                    e.RepositoryItem = getOrCreateButtonEditor(cell.Text, cell.IsEnabled);
                }
                return;
            }

            if (monitorColumn.Match(ColumnTypeFilter.WorkingOrdersColumnFilter))
            {
                var cell = _dataSource.GetCell(monitorColumn, row) as IWorkingOrderTradingCell;
                if (cell == null) return;
                // Inside-market orders need the variant with an extra fixed-width stripe button on
                // the left (see createWorkingOrderEditor).
                e.RepositoryItem = cell.IsInsideMarketOrdersExist
                    ? _workingInsideMarketOrderEditor
                    : _workingOrderEditor;
                return;
            }

            if (IsSymbolColumn(e.Column))
            {
                // Only the first child of a parent row carries DOM buttons; parent rows and later
                // children keep the default editor, since isFirstChildRow is false for a row
                // without a parent.
                if (isFirstChildRow(row))
                {
                    // The detailed-DOM variant adds one more button and is chosen only when the
                    // symbol has a detailed order book and the row also has detailed DOM enabled.
                    e.RepositoryItem = row.SymbolSpecification.HasDetailedOrderBook && row.IsExchangeDetailedDomEnabled
                        ? _domButtonsEditorWithDetailedDom
                        : _domButtonsEditor;
                }
                return;
            }
        }

        /// <summary>
        /// &amp;&amp; binds tighter than ||, so each visibility flag gates only its own filter:
        /// buy/sell buttons need _areTradingButtonsVisible, RFQ buttons need _areRfqButtonsVisible,
        /// while speculation and fill-effect buttons count as visible whatever the flags say.
        /// </summary>
        private bool isButtonVisible(IPortfolioMonitorColumn column)
        {
            return
                column.Match(ColumnTypeFilter.BuySellButtonColumnFilter) && _areTradingButtonsVisible ||
                    column.Match(ColumnTypeFilter.RfqButtonColumnFilter) && _areRfqButtonsVisible ||
                        column.Match(ColumnTypeFilter.OrderSpeculationButtonColumnFilter) ||
                            column.Match(ColumnTypeFilter.OrderFillEffectColumnFilter);
        }

        /// <summary>
        /// Picks the editor used while a cell is being edited. A symbol cell on a top-level row, or
        /// on a handle that maps to no data row, gets the autosuggest symbol editor. A price cell
        /// gets _priceCellEditor when isParentCellInColumnOfType accepts the column and row against
        /// the price filter; every other case keeps the grid's choice.
        /// </summary>
        private void onGridViewCustomRowCellEditForEditing(object sender, CustomRowCellEditEventArgs e)
        {
            var row = GetDataSourceRow(e.RowHandle);
            if(IsSymbolColumn(e.Column))
            {
                // A null row is accepted only in this symbol branch, so symbol entry works on a
                // handle without a data row; every check after this one needs a row.
                if (row == null || row.ParentRow == null)
                {
                    e.RepositoryItem = _symbolCellEditor;
                    return;
                }
            }

            if (row == null) return;
            IPortfolioMonitorColumn monitorColumn = GetDataSourceColumn(e.Column);
            if (monitorColumn == null) return;
            if (isParentCellInColumnOfType(monitorColumn, ColumnTypeFilter.PriceColumnFilter, row))
            {
                e.RepositoryItem = _priceCellEditor;
            }
        }

        #endregion

        #region Private methods related to band renaming implementation

        /// <summary>
        /// Turns a committed band rename into a RenameColumn command. The band is identified
        /// through its first visible child column, whose index in MonitorDataSource.Columns becomes
        /// ColumnId, and the new name travels in Tag.
        /// </summary>
        private void onBandRenameHelperNewNameCommitted(object sender, DataEventArgs<RenameBandEventArgs> e)
        {
            GridBand band = e.Data.Band;
            var column = ThemedBandedGridView.GetFirstChildVisibleColumn(band);

            IPortfolioMonitorColumn monitorColumn = GetDataSourceColumn(column);
            int columnId = MonitorDataSource.Columns.IndexOf(monitorColumn);
            // The context comes from the header area type of this band and column, so the command
            // carries which header area was renamed.
            MonitorContext context =
                ViewAreaInfoProvider.GetMonitorContext(ViewAreaInfoProvider.GetAreaTypeForHeader(band, column));
            var monitorContext = new MonitorContextInfo
                                     {
                                         ColumnId = columnId,
                                         Context = context,
                                         Tag = e.Data.NewName
                                     };
            raiseCommandExecutionRequested(MonitorCommand.RenameColumn, new List<MonitorContextInfo> { monitorContext });
        }

        #endregion

        #region Private utility methods

        /// <summary>
        /// Every condition must hold: the feature flag is on, the pointer is over a price column,
        /// mayPerformCellAction passes, the pointed row exists and is top-level (ParentRow is null,
        /// so child rows are excluded), and no rows are selected.
        /// </summary>
        private bool isCustomPriceCellEditingAllowed(ViewAreaInfo viewAreaInfo)
        {
            return IsCustomPriceCellEditingAllowed &&
                   viewAreaInfo.Column != null &&
                       viewAreaInfo.Column.Match(ColumnTypeFilter.PriceColumnFilter) &&
                           mayPerformCellAction(viewAreaInfo) &&
                               viewAreaInfo.PointedRow != null &&
                                   viewAreaInfo.PointedRow.ParentRow == null &&
                                       !viewAreaInfo.HasRowSelection;
        }

        /// <summary>
        /// For a parent whose ChildRows are [A, B], A gives true and B gives false; a top-level row
        /// or null gives false before ChildRows is touched.
        /// </summary>
        private static bool isFirstChildRow(IPortfolioMonitorRow row)
        {
            return row != null && row.ParentRow != null && row.ParentRow.ChildRows.IndexOf(row) == 0;
        }

        /// <summary>
        /// Creates an editor only on a cache miss; the cache gains an entry for each new caption
        /// and enabled pair and is not pruned here.
        /// </summary>
        private RepositoryItemButtonEdit getOrCreateButtonEditor(string caption, bool isEnabled)
        {
            RepositoryItemButtonEdit editor;
            var editorKey = getButtonEditorKey(caption, isEnabled);
            if (!_cellEditorButtons.TryGetValue(editorKey, out editor))
            {
                editor = createButtonEditor(caption, isEnabled);
                _cellEditorButtons.Add(editorKey, editor);
            }
            return editor;
        }

        /// <summary>
        /// Joins the caption with the bool's text, so caption "Buy" with true gives "BuyTrue" and
        /// with false gives "BuyFalse", keeping the two states apart.
        /// </summary>
        private static string getButtonEditorKey(string caption, bool isEnabled)
        {
            return caption + isEnabled;
        }

        #endregion

        #region Cell editors creation implementation...

        /// <summary>
        /// Builds an editor showing one glyph button that carries the caption; hiding the text
        /// editor leaves only the button visible in the cell. MouseDown goes to
        /// onTradingButtonMouseDown, which finds the pressed cell by screen position rather than
        /// from the editor.
        /// </summary>
        private RepositoryItemButtonEdit createButtonEditor(string caption, bool isEnabled)
        {
            var editor = createDefaultButtonEditor();
            editor.BeginInit();

            var button = new EditorButton(ButtonPredefines.Glyph);
            button.Caption = caption;
            button.Enabled = isEnabled;

            editor.Buttons.AddRange(new[] { button });
            // Reusing the cache key gives each cached editor a distinct name.
            editor.Name = "_cellButtonEdit" + getButtonEditorKey(caption, isEnabled);
            editor.TextEditStyle = TextEditStyles.HideTextEditor;
            editor.MouseDown += onTradingButtonMouseDown;

            RepositoryItems.Add(editor);
            editor.EndInit();
            return editor;
        }

        /// <summary>
        /// Builds the DOM buttons editor: an optional detailed-DOM button, then "+", "-" and a
        /// compression-mode button placed on the left. Each button carries a DomButtonTag in Tag,
        /// and the click, draw and right-click handlers wired below act on these buttons.
        /// </summary>
        private RepositoryItemInTableButtonEdit createDomButtonsEditor(bool includeDetailedDom)
        {
            var editor = createDefaultButtonEditor();
            editor.BeginInit();

            editor.ButtonsStyle = BorderStyles.Simple;

            // When included, the detailed-DOM button is added before "+" and "-", so it comes
            // first in the Buttons collection.
            if (includeDetailedDom)
            {
                var buttonDetailedDom = new EditorButton(ButtonPredefines.Glyph)
                                            {
                                                Width = DOM_BUTTONS_WIDTH, // host would resize them anyway, just set default value
                                                ToolTip = Monitor.Service.Resources.PortfolioMonitor.DetailedDomButtonTooltip,
                                                Tag = DomButtonTag.DetailedDom
                                            };
                editor.Buttons.Add(buttonDetailedDom);
            }
            
            var buttonPlus = new EditorButton(ButtonPredefines.Glyph)
                                 {
                                     Caption = "+",
                                     Width = DOM_BUTTONS_WIDTH, // host would resize them anyway, just set default value
                                     ToolTip = Monitor.Service.Resources.PortfolioMonitor.AddDomRowsToolTip,
                                     Tag = DomButtonTag.AddDomRows
                                 };
            var buttonMinus = new EditorButton(ButtonPredefines.Glyph)
                                  {
                                      Caption = "-",
                                      Width = DOM_BUTTONS_WIDTH, // host would resize them anyway, just set default value
                                      ToolTip = Monitor.Service.Resources.PortfolioMonitor.RemoveDomRowsToolTip,
                                      Tag = DomButtonTag.RemoveDomRows
                                  };

            var buttonDomCompressionMode = new EditorButton(ButtonPredefines.Glyph)
                                               {
                                                   Width = DOM_BUTTONS_WIDTH, // host would resize them anyway, just set default value
                                                   ToolTip = Monitor.Service.Resources.PortfolioMonitor.DomCompressionModeToolTip,
                                                   IsLeft = true,
                                                   Tag = DomButtonTag.DomCompressionMode,
                                                   Image = Monitor.Service.Resources.PortfolioMonitor.DomCompressionMode
                                               };
            editor.Buttons.AddRange(new[] { buttonPlus, buttonMinus, buttonDomCompressionMode });

            editor.Name = "_domButtonsEditor";

            // DisableTextEditor keeps the cell text from being typed into while the buttons stay
            // usable.
            editor.TextEditStyle = TextEditStyles.DisableTextEditor;
            editor.MouseDown += onDomButtonsEditMouseDown;
            editor.Click += onDomButtonsEditClick;
            editor.DoubleClick += onDomButtonsEditDoubleClick;
            // onDomButtonsCustomDraw paints only the detailed-DOM and compression-mode buttons;
            // "+" and "-" keep default painting.
            editor.CustomDrawButton += onDomButtonsCustomDraw;
            // Right click is reported as supported only for the compression-mode button.
            editor.RequestRightClickSupported += onDomButtonsRequestRightClickSupported;
            
            // cells have to be of right size, grid owner draws content really badly for the cells shorter than the one in screen
            editor.Height = 16;

            RepositoryItems.Add(editor);
            editor.EndInit();

            return editor;
        }

        /// <summary>
        /// Paints the detailed-DOM and compression-mode buttons itself and then suppresses default
        /// painting; any other button returns early and is painted normally. The detailed-DOM
        /// button draws its pressed state from the cell value, with an image obtained for the
        /// current fore color. The compression-mode button draws with a back color derived from the
        /// cell value.
        /// </summary>
        private void onDomButtonsCustomDraw(object sender, CustomDrawButtonEventArgs e)
        {
            bool isDomButton = IsDetailedDomButton(e.EditorButtonObjectInfoArgs.Button) ||
                IsDomCompressionModeButton(e.EditorButtonObjectInfoArgs.Button);
            if (!isDomButton) return;

            bool pressed = false;
            Image drawImage = null;
            var button = e.EditorButtonObjectInfoArgs;
            // createDefaultButtonEditor sets UseBackAppearance to true, so the back appearance is
            // normally the one drawn with.
            var appearanceDraw = _domButtonsEditor.InTableButtonProperties.UseBackAppearance ? button.BackAppearance : button.Appearance;

            if (IsDetailedDomButton(e.EditorButtonObjectInfoArgs.Button))
            {
                pressed = IsDetailedDomButtonPressed(e.EditorButtonObjectInfoArgs.Button, e.CellValue);
                drawImage = GetOrCreateDetailedDomButtonImage(appearanceDraw.GetForeColor());
                TablePaint.DrawButton(e.EditorButtonObjectInfoArgs, _domButtonsEditor.InTableButtonProperties, pressed, drawImage, true);
            }
            else if (IsDomCompressionModeButton(e.EditorButtonObjectInfoArgs.Button))
            {
                // The back color is swapped only for this one paint and restored after DrawButton,
                // so the state color does not stay on the appearance for later paints.
                var currentBackColor = appearanceDraw.BackColor;
                appearanceDraw.BackColor = GetDomCompressionModeButtonBackColor(e.CellValue);
                drawImage = e.EditorButtonObjectInfoArgs.Button.Image;
                TablePaint.DrawButton(e.EditorButtonObjectInfoArgs, _domButtonsEditor.InTableButtonProperties, pressed, drawImage, false);
                appearanceDraw.BackColor = currentBackColor;
            }

            // Tells the editor the button is already painted, so it is not drawn a second time
            // over the custom result.
            e.ToDrawButton = false;
        }

        private void onDomButtonsRequestRightClickSupported(object sender, ButtonRightClickSupportEventArgs e)
        {
            e.IsRightClickSupported = IsDomCompressionModeButton(e.Button);
        }

        /// <summary>
        /// Plain text editor; CustomCalcBestFitSize is hooked so best-fit column sizing goes
        /// through onTextCellEditorCustomCalcBestFitSize.
        /// </summary>
        private RepositoryItemInTableTextEdit createTextCellEditor()
        {
            var editor = new RepositoryItemInTableTextEdit();
            editor.BeginInit();

            editor.Name = TEXT_CELL_EDITOR_NAME;

            RepositoryItems.Add(editor);
            editor.EndInit();
            editor.CustomCalcBestFitSize += onTextCellEditorCustomCalcBestFitSize;
            return editor;
        }

        /// <summary>
        /// Autosuggest editor used for symbol entry, with HTML drawing enabled; unlike the other
        /// factories it is registered without BeginInit and EndInit.
        /// </summary>
        private RepositoryItemAutosuggestTextEdit createSymbolCellEditor()
        {
            var symbolEditor = new RepositoryItemAutosuggestTextEdit();
            symbolEditor.Name = SYMBOL_CELL_EDITOR_NAME;
            symbolEditor.InvertCharacterCasing = true;
            ((RepositoryItem)symbolEditor).AllowHtmlDraw = DefaultBoolean.True;
            RepositoryItemAutosuggestTextEdit result = symbolEditor;
            RepositoryItems.Add(result);

            symbolEditor.Closed += onSymbolEditorClosed;
            return result;
        }

        /// <summary>
        /// Shared spin editor setup used by the spin and custom price editors: a regex mask that
        /// keeps literals, export of the raw value, and no automatic height.
        /// </summary>
        private RepositoryItemBaseSpinEdit createSpinEditor(string editorName, string mask)
        {
            var editor = new RepositoryItemInTableSpinEdit();
            editor.BeginInit();

            editor.IntializeDefaultSpinner();
            editor.InTableButtonProperties.ButtonImages = _buttonImageCache;

            editor.AutoHeight = false;

            editor.Mask.SaveLiteral = true;
            editor.Mask.MaskType = MaskType.RegEx;
            editor.Mask.EditMask = mask;

            editor.ExportMode = ExportMode.Value;
            editor.Name = editorName;
            // An empty context menu replaces the default one so no "Help" menu appears.
            editor.ContextMenu = new ContextMenu(); // to prevent "Help" menu
            editor.UseParentBackground = true; // Unselected rows have content drawn over a non-transparent background. Doing this fixes that problem.

            RepositoryItems.Add(editor);
            editor.EndInit();
            return editor;
        }

        private RepositoryItemBaseSpinEdit createSpinCellEditor()
        {
            var spinEditor = createSpinEditor(SPIN_CELL_EDITOR_NAME, String.Empty);

            // Up and Down are routed to the spin handler so arrow keys step the value the same way
            // the spin buttons do.
            spinEditor.KeyDown += onSpinKeyDown;
            spinEditor.Validating += onSpinCellEditorValidating;
            spinEditor.Spin += onSpinCellEditorSpin;

            return spinEditor;
        }

        /// <summary>
        /// Same setup as the spin cell editor but with the custom price mask, its own handlers, and
        /// an EditValueChanged hook.
        /// </summary>
        private RepositoryItemBaseSpinEdit createCustomPriceCellEditor()
        {
            var spinEditor = createSpinEditor("_customPriceCellEditor", CUSTOM_PRICE_CELL_MASK_EDITOR);

            spinEditor.KeyDown += onCustomPriceCellEditKeyDown;
            spinEditor.Validating += onCustomPriceCellEditorValidating;
            spinEditor.Spin += onCustomPriceCellEditorSpin;
            spinEditor.EditValueChanged += onCustomPriceEditValueChanged;

            return spinEditor;
        }

        /// <summary>
        /// Builds a working-order editor with cancel and properties buttons on the right; the
        /// inside-market variant adds a left stripe button. Standard text style is needed for
        /// RowAutoHeight calculations, and only right-side buttons are later resized by
        /// applyWorkingOrderColumnWidth, so the stripe keeps WORKING_ORDERS_ICON_MIN_WIDTH.
        /// </summary>
        private RepositoryItemInTableButtonEdit createWorkingOrderEditor(string name, bool insideMarketEditor)
        {
            var editor = createDefaultButtonEditor();
            editor.BeginInit();

            editor.Appearance.TextOptions.HAlignment = HorzAlignment.Near;
            editor.Name = name;
            editor.TextEditStyle = TextEditStyles.Standard; // for calculations of RowAutoHeight property - have to be standard
            editor.ButtonsStyle = BorderStyles.UltraFlat;
            editor.BorderStyle = BorderStyles.NoBorder; // for not to harm of look
            editor.UseAdvancedTruncationFromRightToLeft = true;
            // This editor is registered before its buttons are added, unlike the other factories;
            // all changes still happen before EndInit.
            RepositoryItems.Add(editor);

            var buttonCancel = new EditorButton(ButtonPredefines.Glyph);
            var buttonProperties = new EditorButton(ButtonPredefines.Glyph); // do not set text here - it will not be visible

            editor.Buttons.AddRange(new[] { buttonCancel, buttonProperties });

            if (insideMarketEditor)
            {
                // The next button should have a fixed width, so stretching is not applied to it
                var buttonMarkupStripe = new EditorButton(ButtonPredefines.Glyph) { IsLeft = true };
                buttonMarkupStripe.Width = WORKING_ORDERS_ICON_MIN_WIDTH;
                editor.Buttons.Add(buttonMarkupStripe);
            }
            editor.EndInit();

            return editor;
        }

        #region Private methods

        /// <summary>
        /// Base for every button editor here: transparent backgrounds, centered text trimmed with
        /// an ellipsis, the shared button image cache, and back appearance for in-table buttons.
        /// Clearing Buttons removes any default buttons so callers start from an empty collection.
        /// </summary>
        private RepositoryItemInTableButtonEdit createDefaultButtonEditor()
        {
            var buttonEdit = new RepositoryItemInTableButtonEdit();
            buttonEdit.Appearance.BackColor = Color.Transparent;
            buttonEdit.AppearanceFocused.BackColor = Color.Transparent;

            // get rid of VStudio characters truncation problem in some characters: for symbols: |#_
            buttonEdit.Appearance.Options.UseTextOptions = true;
            buttonEdit.Appearance.TextOptions.HAlignment = HorzAlignment.Center;
            buttonEdit.Appearance.TextOptions.Trimming = Trimming.EllipsisCharacter;
            buttonEdit.Appearance.TextOptions.VAlignment = VertAlignment.Center;

            buttonEdit.InTableButtonProperties.ButtonImages = _buttonImageCache;
            buttonEdit.InTableButtonProperties.UseBackAppearance = true;

            buttonEdit.Buttons.Clear();

            return buttonEdit;
        }

        /// <summary>
        /// Finds the first width in _workingOrdersButtonValidWidth not above maxWidth and applies
        /// it to every right-side button of both working-order editors. For example, with a list of
        /// [60, 40, 24] and maxWidth 50, Find returns 40; with maxWidth 10 nothing fits, Find
        /// returns 0, and WORKING_ORDERS_ICON_MIN_WIDTH is used instead. Because Find takes the
        /// first match, the largest fitting width is chosen only when the list is in descending
        /// order.
        /// </summary>
        private void applyWorkingOrderColumnWidth(int maxWidth)
        {
            int maxOptimalWidth = _workingOrdersButtonValidWidth.Find(currentWidth => currentWidth <= maxWidth);
            if (maxOptimalWidth == 0)
            {
                maxOptimalWidth = WORKING_ORDERS_ICON_MIN_WIDTH;
            }

            foreach (EditorButton button in _workingOrderEditor.Buttons)
            {
                // Left buttons, such as the inside-market stripe, keep their fixed width.
                if (button.IsLeft == false)
                {
                    button.Width = maxOptimalWidth;
                }
            }

            foreach (EditorButton button in _workingInsideMarketOrderEditor.Buttons)
            {
                if (button.IsLeft == false)
                {
                    button.Width = maxOptimalWidth;
                }
            }
        }

        #endregion

        #endregion

        #region Private methods related to editing

        /// <summary>
        /// Converts the press location from editor coordinates to grid client coordinates to find
        /// the cell under the mouse. It ignores a sender that is not a Control, a point outside the
        /// control's bounds, and an area with no column; only trading-button columns go on to
        /// onCellButtonEditMouseDown.
        /// </summary>
        private void onTradingButtonMouseDown(object sender, MouseEventArgs e)
        {
            var control = sender as Control;
            if (control == null)
            {
                return;
            }
            var screenPoint = control.PointToScreen(e.Location);
            var point = PointToClient(screenPoint);
            if (!control.Bounds.Contains(point))
            {
                return;
            }

            ViewAreaInfo viewAreaInfo = _viewAreaInfoProvider.GetViewAreaInfo(point);
            if (viewAreaInfo.Column == null)
            {
                return;
            }
            if (viewAreaInfo.Column.Match(ColumnTypeFilter.TradingButtonColumnFilter))
            {
                onCellButtonEditMouseDown(e, viewAreaInfo);
                return;
            }
        }

        /// <summary>
        /// Starts symbol editing on Enter or on a symbol-entry character and marks the key handled.
        /// Enter opens the editor with no starting text, while a character seeds it with that
        /// character.
        /// </summary>
        private void tryStartSymbolEditing(KeyPressEventArgs e)
        {
            char keyChar = e.KeyChar;
            var isEnterPressed = keyChar == '\r';
            // The comparison blocks only Control alone; combinations such as Ctrl+Shift still
            // pass.
            if (ModifierKeys != Keys.Control && 
                (isEnterPressed || SymbolEntryUtils.IsSymbolEntryKeyChar(keyChar)))
            {
                e.Handled = true;
                startSymbolEditing(isEnterPressed ? null : keyChar.ToString(), isEnterPressed);
            }
        }

        /// <summary>
        /// Only Up and Down are translated into a spin step and marked handled; every other key
        /// passes through.
        /// </summary>
        private void onSpinKeyDown(object sender, KeyEventArgs e)
        {
            var up = e.KeyCode == Keys.Up;
            if (up || e.KeyCode == Keys.Down)
            {
                onSpinCellEditorSpin(sender, new SpinEventArgs(up));
                e.Handled = true;
            }
        }

        /// <summary>
        /// Same Up and Down translation as onSpinKeyDown, but routed to the custom price spin
        /// handler.
        /// </summary>
        private void onCustomPriceCellEditKeyDown(object sender, KeyEventArgs e)
        {
            var up = e.KeyCode == Keys.Up;
            if (up || e.KeyCode == Keys.Down)
            {
                onCustomPriceCellEditorSpin(sender, new SpinEventArgs(up));
                e.Handled = true;
            }
        }

        /// <summary>
        /// Ignores cells that are not button cells or are disabled. It builds context infos that
        /// include the modifier keys and mouse button, then dispatches by column kind: market
        /// order, default order or RFQ commands, or a context menu for speculation and fill-effect
        /// buttons. Checks run in order, so a column matching several filters takes the first
        /// branch.
        /// </summary>
        private void onCellButtonEditMouseDown(MouseEventArgs eventArgs, ViewAreaInfo viewAreaInfo)
        {
            IButtonCell cell = viewAreaInfo.Cell as IButtonCell;
            if (cell == null || !cell.IsEnabled)
            {
                return;
            }

            var mouseButtonInfo = new MouseButtonInfo(ModifierKeys, eventArgs.Button);
            IEnumerable<MonitorContextInfo> monitorContextInfos = ViewAreaInfoProvider.ConvertToMonitorContextInfo(
                viewAreaInfo,
                _dataSource,
                mouseButtonInfo);

            if (viewAreaInfo.Column.Match(ColumnTypeFilter.TradingMarketOrderButtonColumnFilter))
            {
                raiseCommandExecutionRequested(MonitorCommand.TriggerMarketOrder, monitorContextInfos);
            }
            else if (viewAreaInfo.Column.Match(ColumnTypeFilter.TradingDefaultOrderButtonColumnFilter))
            {
                raiseCommandExecutionRequested(MonitorCommand.TriggerDefaultOrder, monitorContextInfos);
            }
            else if (viewAreaInfo.Column.Match(ColumnTypeFilter.RfqButtonColumnFilter))
            {
                raiseCommandExecutionRequested(MonitorCommand.TriggerRfqOrder, monitorContextInfos);
            }
            else if (viewAreaInfo.Column.Match(ColumnTypeFilter.OrderSpeculationButtonColumnFilter) ||
                viewAreaInfo.Column.Match(ColumnTypeFilter.OrderFillEffectColumnFilter))
            {
                // Anchors the menu on the active editor when there is one, otherwise on the grid
                // itself.
                var eventRaiser = _gridView.ActiveEditor ?? (Control)this;
                showContextMenu(eventRaiser, viewAreaInfo, eventArgs.Location);
            }
        }
        #endregion
    }
}
