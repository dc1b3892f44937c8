/*
 * Shows option-chain data from an attached data source in a banded grid, with a strip of
 * option-series toggle buttons docked above it. Synchronize mirrors the data source's columns into
 * grid columns and bands, then rebuilds the captions. Cells and top-level captions are redrawn
 * only where the data source sets a HasNewData flag, and this control clears that flag once it has
 * handled the change. Right clicks, double clicks, the Delete key, typed characters and series
 * switches become events carrying a hit context, row and column indices or the chosen series, and
 * subscribers act on them. The grid layout is saved and restored as a version byte followed by a
 * counted byte array. Most members read _dataSource without a null check, so AttachDataSource must
 * run before them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Service.MetricsContract;
using QUAREVIA.Framework.UI.Controls;
using QUAREVIA.Framework.UI.Controls.ButtonStrip;
using QUAREVIA.Framework.UI.Controls.Table;
using QUAREVIA.Framework.UI.Controls.Table.Grid;
using QUAREVIA.Framework.UI.Controls.Table.Grid.ThemedView;
using QUAREVIA.Framework.UI.Controls.Types;
using QUAREVIA.Framework.UI.Controls.Utility;
using QUAREVIA.Framework.UI.SymbolEntryContract;
using QUAREVIA.Framework.UI.SymbolEntryIC;
using QUAREVIA.Framework.UI.SymbolEntryIC.SymbolAutosuggest;
using QUAREVIA.Market.UI.Accessories.Preferences;
using QUAREVIA.Options.OptionWindow.Controller.Contract;
using QUAREVIA.Options.OptionWindow.Domain;
using QUAREVIA.Options.OptionWindow.UI.Contract;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.BandedGrid;
using DevExpress.XtraGrid.Views.BandedGrid.ViewInfo;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using ExpressionResolutionOptionSeries = QUAREVIA.Framework.Service.ExpressionResolutionManagerContract.OptionSeries;

namespace QUAREVIA.Options.OptionWindow.UI
{
	/// <summary>
	/// Backs IOptionWindowControl with a ThemedBandedGridView. Root bands are keyed by a column's
	/// BandKey, and each non-strike column gets its own child band named by the column key, which
	/// acts as its header.
	/// </summary>
	public class OptionWindowControl : UserControl, IOptionWindowControl, IArchiveSerializable
	{
		/// <summary>
		/// Serialize writes this as the first byte, and Deserialize accepts only this exact value.
		/// </summary>
		private const byte SERIALIZATION_VERSION = 1;
		/// <summary>
		/// Caption templates use the grid's HTML header markup, which is enabled in the constructor
		/// through AllowHtmlDrawHeaders.
		/// </summary>
		private const string SIMPLE_BAND_CAPTION_TEMPLATE = "<b>{0}</b>";
		private const string BAND_CAPTION_TEMPLATE = "<b>{0}</b> ({1})";
		private const string OPTION_PARAMETER_TEXT_TEMPLATE = "<color={0},{1},{2}>{3}</color>";
		/// <summary>
		/// Separator appended after each formatted parameter. The trailing copy is removed by
		/// TrimEnd when the caption is assembled.
		/// </summary>
		private const string INTER_PARAMETER_SPACE = "   ";
		/// <summary>
		/// {0}-{2} take the RGB of _optionParameterNameTextColor, {3} the parameter name and {4}
		/// the value. This template already ends with three spaces, so the actual-only branch does
		/// not add INTER_PARAMETER_SPACE.
		/// </summary>
		private const string ACTUAL_OPTION_PARAMETER_TEMPLATE = "<color={0},{1},{2}>{3}</color>=<b><size=+2>{4}</size></b>   ";
		/// <summary>
		/// The what-if value is drawn in white on a blue background so it stands apart from actual
		/// values.
		/// </summary>
		private const string WHAT_IF_OPTION_PARAMETER_TEMPLATE = "<color={0},{1},{2}>{3}</color>=<b><backcolor=51,153,255><color=white><size=+2>{4}</size></color></backcolor></b>";
		/// <summary>
		/// The what-if value is highlighted and the actual value follows it in parentheses, e.g.
		/// Vol=25(22).
		/// </summary>
		private const string WHAT_IF_AND_ACTUAL_OPTION_PARAMETER_TEMPLATE = "<color={0},{1},{2}>{3}</color>=<b><backcolor=51,153,255><color=white><size=+2>{4}</size></color></backcolor></b>(<b><size=+2>{5}</size></b>)";
		/// <summary>
		/// Plain variants are used for clipboard text. For example, UndPr with what-if 101 and
		/// actual 100 gives "UndPr=101(100)".
		/// </summary>
		private const string PLAIN_OPTION_PARAMETER_TEMPLATE = "{0}={1}";
		private const string PLAIN_WHAT_IF_AND_ACTUAL_OPTION_PARAMETER_TEMPLATE = "{0}={1}({2})";
		private const string PLAIN_BAND_CAPTION_TEMPLATE = "{0} ({1})";
		private const string ADJACENT_STRIKES_COUNT_SEPARATOR = ",";
		/// <summary>
		/// Parameter labels, listed in the order they appear in a band caption.
		/// </summary>
		private const string UNDERLYING_PRICE_PARAMETER_NAME = "UndPr";
		private const string DAYS_TO_EXPIRATION_PARAMETER_NAME = "DTE";
		private const string EXPIRATION_PARAMETER_NAME = "Exp";
		private const string VOLATILITY_PARAMETER_NAME = "Vol";
		private const string IMPLIED_VOLATILITY_SHIFT_PARAMETER_NAME = "IVS";
		private const string INTEREST_RATE_PARAMETER_NAME = "IR";
		/// <summary>
		/// Static, so the SelectOptionSeries metric is sent only for the first series switch among
		/// all instances in the process.
		/// </summary>
		private static bool _selectOptionSeriesReported;

		public event EventHandler<SymbolEnteredEventArgs> SymbolEntered;
		public event EventHandler<EventArgs> CellVisibilityChanged;
		public event EventHandler<DataEventArgs<IEnumerable<IOptionWindowColumn>>> ColumnsRemovalRequested;
		/// <summary>
		/// Row indices are data source indices and column values are grid ColumnHandles. Either
		/// side is int.MinValue when there is no cell.
		/// </summary>
		public event EventHandler<FocusedCellChangedEventArgs> FocusedCellChanged;
		public event EventHandler<EventArgs> LayoutChanged;
		public event EventHandler<ContextMenuRequestedEventArgs> ContextMenuRequested;
		public event EventHandler<CommandExecutionRequestedEventArgs> CommandExecutionRequested;
		public event EventHandler<DataEventArgs<ExpressionResolutionOptionSeries>> OptionSeriesChanged;

		/// <summary>
		/// Both dependencies are optional. A null reporter turns off metric reporting, and a null
		/// pricing context is passed on to each series button's Refresh. InitializeComponent must
		/// run first because every later step uses _gridView.
		/// </summary>
		public OptionWindowControl(IOptionPricingContextHolder pricingContextHolder = null, IMetricReporter metricReporter = null)
		{
			InitializeComponent();

			// These options make SaveLayoutToStream keep column appearance and layout.
			// RemoveOldColumns=false keeps grid columns that a restored layout does not mention.
			_gridView.OptionsLayout.StoreAllOptions = true;
			_gridView.OptionsLayout.Columns.RemoveOldColumns = false;
			_gridView.OptionsLayout.Columns.StoreAllOptions = true;
			_gridView.OptionsLayout.Columns.StoreAppearance = true;
			_gridView.OptionsLayout.Columns.StoreLayout = true;
			_gridView.OptionsView.AllowHtmlDrawHeaders = true;
			_gridView.AllowSelectHeadersOnClick = true;
			// Column headers are hidden. Each column's child band draws its caption instead.
			_gridView.OptionsView.ShowColumnHeaders = false;
			_gridView.OptionsFind.AllowFindPanel = false;
			_gridView.FocusRectStyle = DrawFocusRectStyle.None;
			_gridView.Appearance.BandPanel.TextOptions.Trimming = Trimming.EllipsisCharacter;
			_gridView.Appearance.HeaderPanel.TextOptions.Trimming = Trimming.EllipsisCharacter;
			_gridView.Appearance.HeaderPanelSelected.TextOptions.Trimming = Trimming.EllipsisCharacter;
			_gridView.AllowDragRows = false;
			_gridView.DrawFocusedCellSelection = true;
			_gridView.OptionsCustomization.AllowQuickHideColumns = false;
			_gridView.AllowSortUsingBands = true;
			_gridView.DrawSortingShape = true;
			// Keeps the focused row when the data changes, so CenterRow and SetFocusedRowIndex are
			// not undone.
			_gridView.AllowAutoResetFocusedRow = false;

			// _font is null at this point, so setFont always creates the first font here.
			setFont(FontSize.Original);

			// No parent is given here; ShowSymbolEntryControl passes this control to Show.
			_symbolEntryController = new NoHistorySymbolEntryController(null);

			_contextMenuManager = new OptionWindowContextMenuManager();
			_contextMenuManager.ContextMenuCommandSelected += onContextMenuCommandSelected;

			// The clipboard manager reads cell content straight from the grid view.
			_clipboardManager = new OptionWindowClipboardManager(_gridView);

			_pricingContextHolder = pricingContextHolder;
			_metricReporter = metricReporter;
		}

		/// <summary>
		/// Binds the data source's DataTable to the grid and then synchronizes columns and
		/// captions. A null argument fails when DataTable is read.
		/// </summary>
		public void AttachDataSource(IOptionWindowDataSource dataSource)
		{
			_dataSource = dataSource;
			_gridTable.DataSource = dataSource.DataTable;
			Synchronize();
		}

		public void ShowSymbolEntryControl(string initialText)
		{
			// Screen point at the horizontal centre of the control's top edge, which is where the
			// entry popup is anchored.
			var pointLocation = PointToScreen(new Point(ClientSize.Width / 2, 0));
			var padding = new Padding(14);
			// Once the popup closes, processSymbolEntryResult receives the dialog result, the text
			// and the modifier keys.
			_symbolEntryController.Show(this, pointLocation, HorizontalAlignment.Center, System.Windows.Forms.VisualStyles.VerticalAlignment.Center, padding, false, initialText,
				processSymbolEntryResult, true);
		}

		/// <summary>
		/// The index follows data source column order. The grid column is matched by FieldName
		/// equal to the column Key. The method returns false for an out-of-range index, a column
		/// that is not in the grid, a hidden control, or a column scrolled off screen.
		/// </summary>
		public bool IsColumnVisible(int dataSourceColumnIndex)
		{
			var dataSourceColumn = _dataSource.Columns.ElementAtOrDefault(dataSourceColumnIndex);
			if (dataSourceColumn == null)
			{
				return false;
			}
			var gridColumn = _gridView.Columns.OfType<BandedGridColumn>().FirstOrDefault(column => column.FieldName == dataSourceColumn.Key);
			return gridColumn != null && Visible && _gridView.IsColumnVisibleOnScreen(gridColumn, enforceMinimalVisibility: true);
		}

		public bool IsRowVisible(int dataSourceRowIndex)
		{
			// Maps the data source index to a grid row handle, which can differ once rows are
			// sorted.
			var rowHandle = _gridView.GetRowHandle(dataSourceRowIndex);
			return Visible && _gridView.IsValidRowHandle(rowHandle) && _gridView.IsRowVisible(rowHandle) != RowVisibleState.Hidden;
		}

		/// <summary>
		/// Columns are added and removed before captions are adjusted, because the caption code
		/// looks up each band's first column. Subscribers are notified after the layout pass, so
		/// their visibility queries see the new state.
		/// </summary>
		public void Synchronize()
		{
			synchronizeColumns();
			adjustSecondLevelBandCaptions();
			_gridView.LayoutChanged();
			onCellVisibilityChanged();
			Refresh();
		}

		public int GetFocusedColumnIndex()
		{
			// The value returned is the grid ColumnHandle, the same value refreshCells passes to
			// GetCell as a column index.
			return _gridView.FocusedColumn?.ColumnHandle ?? int.MinValue;
		}

		public int GetFocusedRowIndex()
		{
			return _gridView.GetFocusedDataSourceRowIndex();
		}

		public void SetFocusedRowIndex(int dataSourceRowIndex)
		{
			var rowHandle = _gridView.GetRowHandle(dataSourceRowIndex);
			if (!_gridView.IsValidRowHandle(rowHandle))
			{
				return;
			}
			_gridView.FocusedRowHandle = rowHandle;
		}

		/// <summary>
		/// Converts the top visible index to a row handle and then to a data source index, so the
		/// caller gets a data-level row that survives re-sorting.
		/// </summary>
		public int GetTopRowIndex()
		{
			var topRowIndex = _gridView.TopRowIndex;
			var topRowHandle = _gridView.GetVisibleRowHandle(topRowIndex);
			return _gridView.GetDataSourceRowIndex(topRowHandle);
		}

		public void SetTopRowIndex(int dataSourceRowIndex)
		{
			var rowHandle = _gridView.GetRowHandle(dataSourceRowIndex);
			if (!_gridView.IsValidRowHandle(rowHandle))
			{
				return;
			}
			// TopRowIndex takes a visible index, so the handle is converted again rather than
			// using the data source index directly.
			_gridView.TopRowIndex = _gridView.GetVisibleIndex(rowHandle);
		}

		/// <summary>
		/// Scrolls so the row sits mid-screen and focuses it. With the row at visible index 40 and
		/// 20 rows on screen, the top becomes 30. With the row at 5, the result of -5 is clamped to
		/// 0.
		/// </summary>
		public void CenterRow(int dataSourceRowIndex)
		{
			if (dataSourceRowIndex < 0 || dataSourceRowIndex >= _dataSource.Rows.Count())
			{
				Log.Error("[OptionWindowControl.CenterRow] Invalid data source row index specified: {0}.", dataSourceRowIndex);
				return;
			}
			var rowHandle = _gridView.GetRowHandle(dataSourceRowIndex);
			if (!_gridView.IsValidRowHandle(rowHandle))
			{
				Log.Error("[OptionWindowControl.CenterRow] Invalid row handle received for data source row index: {0}.", dataSourceRowIndex);
				return;
			}
			_gridView.LayoutChanged(); 	// ensure visible rows are updated.
			var visibleRowIndex = _gridView.GetVisibleIndex(rowHandle);
			// RowsInfo holds only the rows currently laid out, so this is the number of rows that
			// fit on screen.
			var visibleRowCount = ((GridViewInfo)_gridView.GetViewInfo()).RowsInfo.Count;
			var topRowIndex = visibleRowIndex - visibleRowCount / 2;
			if (topRowIndex < 0)
			{
				topRowIndex = 0;
			}
			_gridView.TopRowIndex = topRowIndex;
			_gridView.FocusedRowHandle = rowHandle;
		}

		/// <summary>
		/// Returns data source indices in displayed order. For three rows sorted descending, the
		/// result is [2, 1, 0].
		/// </summary>
		public IEnumerable<int> GetOrderedRowIndices()
		{
			var orderedRowIndices = new List<int>(_gridView.RowCount);
			for (var visibleIndex = 0; visibleIndex < _gridView.RowCount; ++visibleIndex)
			{
				var rowHandle = _gridView.GetVisibleRowHandle(visibleIndex);
				var dataSourceRowIndex = _gridView.GetDataSourceRowIndex(rowHandle);
				orderedRowIndices.Add(dataSourceRowIndex);
			}
			return orderedRowIndices;
		}

		/// <summary>
		/// Returns grid ColumnHandles from left to right as they are currently shown.
		/// </summary>
		public IEnumerable<int> GetOrderedColumnIndices()
		{
			var orderedColumnIndices = new List<int>(_gridView.VisibleColumns.Count);
			for (var visibleIndex = 0; visibleIndex < _gridView.VisibleColumns.Count; ++visibleIndex)
			{
				var columnHandle = _gridView.VisibleColumns[visibleIndex].ColumnHandle;
				orderedColumnIndices.Add(columnHandle);
			}
			return orderedColumnIndices;
		}

		public void ScrollToLeft()
		{
			_gridView.LeftCoord = 0;
		}

		/// <summary>
		/// Looks for a band literally named "Strike", so this works only if the data source uses
		/// that BandKey. The middle position is Count / 2; with 5 bands the strike band moves to
		/// index 2.
		/// </summary>
		public void MoveStrikeBand(ItemRelativePosition position)
		{
			var strikeBand = _gridView.Bands.Cast<GridBand>().FirstOrDefault(band => band.Name == "Strike");
			if (strikeBand == null)
			{
				return;
			}
			switch (position)
			{
				case ItemRelativePosition.Begin:
					_gridView.Bands.MoveTo(0, strikeBand);
					break;
				case ItemRelativePosition.End:
					_gridView.Bands.MoveTo(_gridView.Bands.Count, strikeBand);
					break;
				default:
					_gridView.Bands.MoveTo(_gridView.Bands.Count / 2, strikeBand);
					break;
			}
		}

		/// <summary>
		/// Repaints only cells and top-level captions whose HasNewData flag is set, then refreshes
		/// every series button with the data source's LineTime, or null before a data source is
		/// attached.
		/// </summary>
		public void Refresh()
		{
			refreshCells();
			refreshTopLevelBandCaptions(false);
			foreach (ButtonStripItem item in _buttonsOptionSeries.Items)
			{
				var button = item.Tag as OptionSeriesButton;
				button?.Refresh(_dataSource?.LineTime, _pricingContextHolder);
			}
		}

		/// <summary>
		/// Rebuilds the strip from scratch. The button whose series Id matches selectedId is
		/// toggled, or the first button if none matches. A null selectedId never matches any Id,
		/// and an empty list leaves nothing toggled.
		/// </summary>
		public void UpdateOptionSeries(IEnumerable<ExpressionResolutionOptionSeries> optionSeries, int? selectedId)
		{
			_buttonsOptionSeries.Items.Clear();
			var buttons = optionSeries.Select(series => new OptionSeriesButton(series)).ToList();
			buttons.ForEach(button => button.Refresh(_dataSource?.LineTime, _pricingContextHolder));
			buttons.ForEach(button => _buttonsOptionSeries.Items.Add(button.Item));
			var selectedButton = buttons.FirstOrDefault(button => button.OptionSeries.Id == selectedId) ?? buttons.FirstOrDefault();
			if (selectedButton != null)
			{
				_buttonsOptionSeries.Toggle(selectedButton.Item);
			}
		}

		#region Disposing

		/// <summary>
		/// Unhooks every handler wired in InitializeComponent and the constructor. The context menu
		/// manager is disposed here because it is not held in components.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				_gridView.CustomDrawCell -= onCustomDrawCell;
				_gridView.TopRowChanged -= onCellVisibilityChanged;
				_gridView.LeftCoordChanged -= onCellVisibilityChanged;
				_gridView.ColumnWidthChanged -= onCellVisibilityChanged;
				_gridView.BandWidthChanged -= onCellVisibilityChanged;
				_gridView.EndSorting -= onCellVisibilityChanged;
				_gridView.KeyDown -= onGridKeyDown;
				_gridView.KeyPress -= onKeyPress;
				_gridView.FocusedCellChanged -= onFocusedCellDataChanged;
				_gridView.SortedBandChanged -= onSortedBandChanged;
				_gridView.BestFitBandRequested -= onBestFitBandRequested;
				_gridView.BandWidthChanged -= onBandWidthChanged;
				_gridView.DragObjectDrop -= onDragObjectDrop;
				_gridTable.MouseClick -= onGridControlMouseClick;
				_gridTable.MouseDoubleClick -= onGridControlMouseDoubleClick;
				_buttonsOptionSeries.ToggledItemChanged -= onSeriesChanged;
				_contextMenuManager.ContextMenuCommandSelected -= onContextMenuCommandSelected;
				_contextMenuManager.Dispose();
			}
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		#endregion

		#region Serialization
		/// <summary>
		/// Writes one version byte and then the grid layout as a counted byte array. Deserialize
		/// reads them back in the same order.
		/// </summary>
		public void Serialize(IBitWriter archive)
		{
			Log.Debug("[OptionWindowControl.Serialize] Started. Version: {0}.", SERIALIZATION_VERSION);
			archive.WriteByte(SERIALIZATION_VERSION);
			serializeRecentVersion(archive);
			Log.Debug("[OptionWindowControl.Serialize] Finished.");
		}

		/// <summary>
		/// Only version 1 is understood; any other byte goes to Verify(false, ...). Either way, all
		/// top-level captions are then rebuilt from the data source, so a data source must be
		/// attached if the grid has bands.
		/// </summary>
		public void Deserialize(IBitReader archive)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");
			var version = archive.ReadByte();
			Log.Info("[OptionWindowControl.Deserialize] Started. Version: {0}.", version);
			if (version == SERIALIZATION_VERSION)
			{
				deserializeVersion1(archive);
			}
			else
			{
				QUAREVIAUtils.Verify(false, "Not supported serialization version {0} of type {1}.", version, GetType());
			}
			refreshTopLevelBandCaptions(true);
			Log.Info("[OptionWindowControl.Deserialize] Finished.");
		}
		#endregion

		/// <summary>
		/// Measures the grid for all of its rows and adds the button strip's height, giving the
		/// size that shows everything without scrolling.
		/// </summary>
		public Size GetFitSize()
		{
			// The series buttons sit above the grid.
			Size gridSize = _gridView.GetFitSize(_gridView.RowCount);
			return new Size(gridSize.Width, gridSize.Height + _buttonsOptionSeries.Height);
		}

		/// <summary>
		/// Order matters here. _useHighContrast must be set before assignStyleToGridView reads it,
		/// and the parameter-name color must be computed before the captions are rebuilt, because
		/// formatCaption embeds that color.
		/// </summary>
		public void SetStyle(OptionGridStyle style)
		{
			_useHighContrast = style.UseHighContrast;
			_clipboardManager.UseHighContrast = _useHighContrast;
			setFont(style.FontSize);
			assignStyleToGridView(style);
			_optionParameterNameTextColor = getOptionParametersHeaderTextColor(style);
			refreshTopLevelBandCaptions(true); 	// refresh band captions with new option parameter text color.
			_gridView.InvalidateRows(); // invalidate existing rows with new style.
		}

		/// <summary>
		/// Resizing changes which cells are on screen, so subscribers are told to re-query
		/// visibility.
		/// </summary>
		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			onCellVisibilityChanged();
		}

		/// <summary>
		/// The metric is sent only when a previous item existed, which marks a switch between
		/// series rather than the first selection, and only when a reporter is present.
		/// OptionSeriesChanged fires only when the new item carries an OptionSeriesButton tag.
		/// </summary>
		private void onSeriesChanged(object sender, ButtonStripToggledItemChangedEventArgs e)
		{
			if (e.PreviousItem != null && _metricReporter != null && !_selectOptionSeriesReported)
			{
				_selectOptionSeriesReported = true;
				_metricReporter.Report(MetricCategory.Monitors, "SelectOptionSeries", String.Empty);
			}
			
			if (e.NewItem?.Tag is OptionSeriesButton optionSeriesButton)
			{
				OptionSeriesChanged?.Invoke(this, new DataEventArgs<ExpressionResolutionOptionSeries>(optionSeriesButton.OptionSeries));
			}
		}

		/// <summary>
		/// Blends the header background and header text colors. For example, black text on white
		/// makes the text darker, so the weight is 0.8, giving 0.2×255 + 0 = 51 per channel. White
		/// text on black gives the weight 0.6, so 0 + 153 = 153. The weights add up to 1, so no
		/// channel can exceed 255.
		/// </summary>
		private Color getOptionParametersHeaderTextColor(OptionGridStyle style)
		{
			var headerBackColorBrightness = ColorUtilities.GetBrightness(style.HeaderBackColor);
			var headerTextColorBrightness = ColorUtilities.GetBrightness(style.HeaderTextColor);
			var optionParameterNameTextDominantColor = headerTextColorBrightness < headerBackColorBrightness ? 0.8 : 0.6; // [0.0 - 1.0]
			var backColor = multiplyColor(1 - optionParameterNameTextDominantColor, style.HeaderBackColor);
			var foreColor = multiplyColor(optionParameterNameTextDominantColor, style.HeaderTextColor);
			return Color.FromArgb(backColor.R + foreColor.R, backColor.G + foreColor.G, backColor.B + foreColor.B);
		}

		/// <summary>
		/// Each channel is truncated toward zero. The three-argument FromArgb returns an opaque
		/// color, so any alpha is dropped.
		/// </summary>
		private Color multiplyColor(double multiplier, Color color)
		{
			return Color.FromArgb((int)(color.R * multiplier), (int)(color.G * multiplier), (int)(color.B * multiplier));
		}

		/// <summary>
		/// Only the right button opens a menu. Left clicks are left to the grid.
		/// </summary>
		private void onGridControlMouseClick(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				openContextMenu(e.Location);
			}
		}

		/// <summary>
		/// A left double click asks subscribers to open the default view for whatever lies under
		/// the pointer.
		/// </summary>
		private void onGridControlMouseDoubleClick(object sender, MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Left)
			{
				return;
			}
			var hitActionContext = createHitActionContext(e.Location);
			var eventArgs = new CommandExecutionRequestedEventArgs(OptionWindowCommand.OpenDefaultDoubleClickView, hitActionContext);
			EventsHelper.InvokeEventHandler(CommandExecutionRequested, this, eventArgs);
		}

		/// <summary>
		/// Subscribers fill in ContextMenuData on the event args. If it is left null or set to
		/// Empty, no menu is shown.
		/// </summary>
		private void openContextMenu(Point hitLocation)
		{
			var eventArgs = new ContextMenuRequestedEventArgs(createHitActionContext(hitLocation));
			EventsHelper.InvokeEventHandler(ContextMenuRequested, this, eventArgs);

			if (eventArgs.ContextMenuData == null || eventArgs.ContextMenuData == OptionWindowContextMenuData.Empty) { return; }
			_contextMenuManager.ShowMenu(this, eventArgs.ContextMenuData, hitLocation);
		}

		/// <summary>
		/// Unknown commands are ignored. CopyAll is handled here without raising an event. All
		/// other commands, including SaveColumnsAsDefault after a Yes, are forwarded with the hit
		/// context at the menu position.
		/// </summary>
		private void onContextMenuCommandSelected(object sender, ContextMenuCommandSelectedEventArgs e)
		{
			if (e.Command == OptionWindowCommand.Unknown) { return; }

			if (e.Command == OptionWindowCommand.CopyAll)
			{
				// The dictionary is keyed by band name, which is unique because addColumns reuses
				// an existing root band for each BandKey.
				var dataForCopy = _gridView.Bands.OfType<GridBand>()
					.ToDictionary(band => band.Name, band => formatPlainCaption(_dataSource.GetBand(band.Name).BandCaptionData));
				_clipboardManager.CopyAll(dataForCopy);
				return;
			}

			// The command goes ahead only if the user answers Yes. Any other answer ends the
			// handling here.
			if (e.Command == OptionWindowCommand.SaveColumnsAsDefault)
			{
				var result = QUAREVIA.Framework.UI.Controls.MessageBox.MessageBox.Show(this, Resources.DialogMessageSaveColumnsAsDefault, Resources.DialogTitleSaveColumnsAsDefault, 
					new QUAREVIA.Framework.UI.Controls.MessageBox.MessageBoxCustomButton(QUAREVIA.Framework.UI.Controls.MessageBox.DialogResult.Yes, "Yes"),
					new QUAREVIA.Framework.UI.Controls.MessageBox.MessageBoxCustomButton(QUAREVIA.Framework.UI.Controls.MessageBox.DialogResult.No, "No"),
					QUAREVIA.Framework.UI.Controls.MessageBox.MessageBoxIcon.Question, QUAREVIA.Framework.UI.Controls.MessageBox.DialogResult.Yes, QUAREVIA.Framework.UI.Controls.MessageBox.DialogResult.No);
				if (result != QUAREVIA.Framework.UI.Controls.MessageBox.DialogResult.Yes)
				{
					return;
				}
			}

			var hitActionContext = createHitActionContext(e.Position);
			var eventArgs = new CommandExecutionRequestedEventArgs(e.Command, hitActionContext);
			EventsHelper.InvokeEventHandler(CommandExecutionRequested, this, eventArgs);
		}

		/// <summary>
		/// Builds the context for a point. The band is set only for top-level bands. The column
		/// comes from a nested band's first column or from the hit column. The row is null where
		/// the handle maps to a negative index, such as headers or empty space.
		/// </summary>
		private OptionWindowActionContext createHitActionContext(Point hitLocation)
		{
			var hitInfo = _gridView.CalcHitInfo(hitLocation);
			var areaType = convertHitArea(hitInfo);
			var band = hitInfo.Band != null && hitInfo.Band.BandLevel == 0 ? _dataSource.GetBand(hitInfo.Band.Name) : null;
			IOptionWindowColumn column;
			if (hitInfo.Band != null && hitInfo.Band.BandLevel != 0)
			{
				column = findColumnByUniqueName(hitInfo.Band.Columns[0].FieldName); 	// "double band" has both strikes only with "strike" field name of any unique underlying column, use any underlying by default
			}
			else
			{
				column = hitInfo.Column == null ? null : findColumnByUniqueName(hitInfo.Column.FieldName);
			}
			var rowIndex = _gridView.GetDataSourceRowIndex(hitInfo.RowHandle);
			// ElementAt walks the row sequence up to the index.
			var row = rowIndex < 0 ? null : _dataSource.Rows.ElementAt(rowIndex);
			return new OptionWindowActionContext(areaType, band, column, row);
		}

		/// <summary>
		/// A hit on a nested band counts as a column hit, because every non-strike column is drawn
		/// under its own child band.
		/// </summary>
		private static OptionWindowAreaType convertHitArea(BandedGridHitInfo hitInfo)
		{
			switch (hitInfo.HitTest)
			{
				case BandedGridHitTest.RowCell:
					return OptionWindowAreaType.Cell;
				case BandedGridHitTest.Band:
					if (hitInfo.Band != null && hitInfo.Band.BandLevel == 0) // it is top level band (not double strike or underlying price rows)
					{
						return OptionWindowAreaType.Band;
					}
					return OptionWindowAreaType.Column;
				default:
					return OptionWindowAreaType.Empty;
			}
		}

		/// <summary>
		/// Text colors pass through CalculateForeColor against their own background, so
		/// high-contrast mode can adjust them.
		/// </summary>
		private void assignStyleToGridView(OptionGridStyle style)
		{
			// customize table style
			_gridView.TableStyle.HeaderBackColor = style.HeaderBackColor;
			_gridView.TableStyle.HeaderSplitterLeftColor = style.HeaderDividerColor;
			_gridView.TableStyle.HeaderSplitterRightColor = style.HeaderDividerShadowColor;
			_gridView.TableStyle.HeaderTextColor = Utility.CalculateForeColor(style.HeaderTextColor, style.HeaderBackColor, _useHighContrast);

			_gridView.TableStyle.EvenRowBackColor = style.EvenRowBackColor;
			_gridView.TableStyle.OddRowBackColor = style.OddRowBackColor;
			_gridView.TableStyle.RowColumnDividerColor = style.RowColumnDividerColor;
			_gridView.TableStyle.EvenRowTextColor = Utility.CalculateForeColor(style.TextColor, style.EvenRowBackColor, _useHighContrast);
			_gridView.TableStyle.OddRowTextColor = Utility.CalculateForeColor(style.TextColor, style.OddRowBackColor, _useHighContrast);
			_gridView.TableStyle.SelectionBackColor = style.SelectionBackColor;
			_gridView.TableStyle.SelectionForeColor = Utility.CalculateForeColor(style.SelectionForeColor, style.SelectionBackColor, _useHighContrast);
			_gridView.TableStyle.TableBorderColor = style.TableBorderColor;
			// The strike root band holds its column directly and has no children, so the first
			// childless root band is the strike band. Its cells are painted like the header.
			var lastLevelBand = _gridView.Bands.Cast<GridBand>().FirstOrDefault(band => band.Children.Count == 0);
			if (lastLevelBand != null)
			{
				lastLevelBand.Columns[0].AppearanceCell.BackColor = style.HeaderBackColor;
				lastLevelBand.Columns[0].AppearanceCell.ForeColor = Utility.CalculateForeColor(lastLevelBand.Columns[0].AppearanceCell.ForeColor, style.HeaderBackColor, _useHighContrast);
			}
		}

		/// <summary>
		/// Delete removes the columns under the currently selected band.
		/// </summary>
		private void onGridKeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Delete)
			{
				processRemoveCommand();
			}
		}

		/// <summary>
		/// A selected parent band removes all of its child columns. A band without children removes
		/// its single column, which covers the strike band and a lone column band. Nothing is
		/// raised when no band is selected.
		/// </summary>
		private void processRemoveCommand()
		{
			var columns = new List<IOptionWindowColumn>();
			if (_gridView.SelectedBand == null)
			{
				return;
			}
			if (_gridView.SelectedBand.HasChildren)
			{
				foreach (GridBand childBand in _gridView.SelectedBand.Children)
				{
					var column = findColumnByUniqueName(childBand.Columns[0].FieldName);
					columns.Add(column);
				}
			}
			else
			{
				var column = findColumnByUniqueName(_gridView.SelectedBand.Columns[0].FieldName);
				columns.Add(column);
			}

			if (columns.Count > 0)
			{
				EventsHelper.InvokeEventHandler(ColumnsRemovalRequested, this, new DataEventArgs<IEnumerable<IOptionWindowColumn>>(columns));
			}
		}

		private IOptionWindowColumn findColumnByUniqueName(string uniqueName)
		{
			return _dataSource.Columns.FirstOrDefault(column => column.Key == uniqueName);
		}

		private void synchronizeColumns()
		{
			// Columns are added before stale ones are removed; the removal pass only drops grid
			// columns whose key is no longer in the data source.
			addColumns();
			removeColumns();
		}

		/// <summary>
		/// Stale columns are collected first so the grid's column collection is not changed while
		/// it is being enumerated. The horizontal scroll position is saved and restored around the
		/// removal.
		/// </summary>
		private void removeColumns()
		{
			var leftCoord = _gridView.LeftCoord;
			var columns = new List<BandedGridColumn>();
			foreach (BandedGridColumn column in _gridView.Columns)
			{
				if (findColumnByUniqueName(column.FieldName) == null)
				{
					columns.Add(column);
				}
			}

			foreach (var column in columns)
			{
				var band = column.OwnerBand;
				var parentBand = band.ParentBand;
				_gridView.Columns.Remove(column);
				// A column owned directly by a root band, such as the strike column, takes that
				// whole band with it. Otherwise its child band is removed, along with the parent
				// once the parent has no children left.
				if (parentBand == null)
				{
					_gridView.Bands.Remove(band);
					continue;
				}
				parentBand.Children.Remove(band);
				if (parentBand.Children.Count == 0)
				{
					_gridView.Bands.Remove(parentBand);
				}
			}
			_gridView.LeftCoord = leftCoord;
		}

		/// <summary>
		/// Creates a grid column for each data source column whose key is missing. A strike-band
		/// column goes straight into its root band with header colors; any other column gets a
		/// child band named by its key. Sortable columns start sorted ascending.
		/// </summary>
		private void addColumns()
		{
			BandedGridColumn focusedColumn = null;
			foreach (var column in _dataSource.Columns)
			{
				if (_gridView.Columns.ColumnByFieldName(column.Key) == null)
				{
					var newColumn = _gridView.Columns.Add();
					focusedColumn = newColumn;
					newColumn.FieldName = column.Key;
					newColumn.Name = column.Key;
					newColumn.Visible = true;
					newColumn.SortOrder = column.IsSortable ? ColumnSortOrder.Ascending : ColumnSortOrder.None;
					newColumn.OptionsColumn.AllowEdit = false;
					newColumn.OptionsColumn.AllowShowHide = false;
					newColumn.AppearanceHeader.Font = _font;
					newColumn.AppearanceCell.Font = _font;
					newColumn.AppearanceCell.TextOptions.HAlignment = HorzAlignment.Far;
					newColumn.OptionsColumn.AllowSort = column.IsSortable ? DefaultBoolean.True : DefaultBoolean.False;

					// Looks up the root band by BandKey. When it is missing, a new root band is
					// appended at the end of the band list.
					var rootBand = _gridView.Bands[column.BandKey];
					if (rootBand == null)
					{
						rootBand = _gridView.Bands.Add();
						rootBand.Name = column.BandKey;
						rootBand.AppearanceHeader.Font = _font;
					}
					var rootBandDataSourceBand = _dataSource.GetBand(rootBand.Name);
					if (rootBandDataSourceBand.BandType == BandType.Strike)
					{
						// the strike is single in the root band.
						newColumn.OwnerBand = rootBand;
						newColumn.AppearanceCell.BackColor = _gridView.TableStyle.HeaderBackColor;
					}
					else
					{
						// create double strike.
						var doubleStrikeBand = new GridBand();
						doubleStrikeBand.Name = column.Key;
						doubleStrikeBand.AppearanceHeader.Font = _font;
						newColumn.OwnerBand = doubleStrikeBand;
						rootBand.Children.Add(doubleStrikeBand);

					}
				}
			}
			// force column synchronization with grid view.
			if (focusedColumn != null)
			{
				// Scrolls to the last column added, which also makes the view pick up the new
				// columns.
				_gridView.MakeColumnVisible(focusedColumn); 	// force sync
			}
		}

		/// <summary>
		/// Only root bands are visited. Each band's HasNewData flag is cleared once its caption is
		/// rebuilt, and forceUpdate rebuilds every caption whatever its flag. Nothing happens while
		/// the user is dragging or sizing.
		/// </summary>
		private void refreshTopLevelBandCaptions(bool forceUpdate)
		{
			if (_gridView.IsDraggingState || _gridView.IsSizingState) { return; }		// ignore this to avoid starnge behavior of dragging
			foreach (GridBand band in _gridView.Bands)
			{
				var dataSourceBand = _dataSource.GetBand(band.Name);
				if (dataSourceBand.HasNewData || forceUpdate)
				{
					band.Caption = formatCaption(dataSourceBand.BandCaptionData);
					dataSourceBand.HasNewData = false;
				}
			}
		}

		private void adjustSecondLevelBandCaptions()
		{
			foreach (GridBand band in _gridView.Bands)
			{
				adjustSecondLevelBandCaptions(band);
			}
		}

		/// <summary>
		/// A root band without children, the strike band, is skipped. A parent band adjusts each
		/// child band, and a nested band passed in directly adjusts only itself. The long caption
		/// is tried first. If a column is 60 px wide and the long caption needs 85 px, the short
		/// caption is used instead.
		/// </summary>
		private void adjustSecondLevelBandCaptions(GridBand gridBand)
		{
			if(gridBand.BandLevel == 0 && !gridBand.HasChildren)
				return;

			var bands = gridBand.HasChildren ? gridBand.Children.OfType<GridBand>() : new[] { gridBand };

			foreach (GridBand childBand in bands)
			{
				var column = childBand.Columns[0];
				var shortCaption = findColumnByUniqueName(column.FieldName);
				if (shortCaption == null)
				{
					Log.Error("[OptionWindowControl.adjustSecondLevelBandCaptions] Data source column is not found for grid column {0}", column.FieldName);
					continue;
				}
				column.Caption = shortCaption.LongCaption;
				column.OwnerBand.Caption = shortCaption.LongCaption;
				if (column.GetBestWidth() > column.Width)
				{
					column.Caption = shortCaption.ShortCaption;
					column.OwnerBand.Caption = shortCaption.ShortCaption;
				}
			}
		}

		/// <summary>
		/// Clipboard version of formatCaption. For Caption "Calls" with UndPr actual 100 and
		/// what-if 101, the result is "Calls (UndPr=101(100))". With no parameters it returns the
		/// bare caption.
		/// </summary>
		private static string formatPlainCaption(BandCaptionData bandCaptionData)
		{
			var optionCalculationParameter = bandCaptionData.OptionCalculationParameterData;
			var texts = new StringBuilder();
			texts.AppendFormat(formatPlainOptionCalculationParameter(UNDERLYING_PRICE_PARAMETER_NAME, optionCalculationParameter.UnderlyingPrice, optionCalculationParameter.WhatIfUnderlyingPrice));
			texts.AppendFormat(formatPlainOptionCalculationParameter(DAYS_TO_EXPIRATION_PARAMETER_NAME, optionCalculationParameter.DaysToExpiration, optionCalculationParameter.WhatIfDaysToExpiration));
			texts.AppendFormat(formatPlainOptionCalculationParameter(EXPIRATION_PARAMETER_NAME, optionCalculationParameter.ExpirationDate, string.Empty));
			texts.AppendFormat(formatPlainOptionCalculationParameter(VOLATILITY_PARAMETER_NAME, optionCalculationParameter.Volatility, optionCalculationParameter.WhatIfVolatility));
			texts.AppendFormat(formatPlainOptionCalculationParameter(IMPLIED_VOLATILITY_SHIFT_PARAMETER_NAME, optionCalculationParameter.ImpliedVolatilityShift, optionCalculationParameter.WhatIfImpliedVolatilityShift));
			texts.AppendFormat(formatPlainOptionCalculationParameter(INTEREST_RATE_PARAMETER_NAME, optionCalculationParameter.InterestRate, optionCalculationParameter.WhatIfInterestRate));
			if (texts.Length > 0)
			{
				var bandCaptionParameters = texts.ToString().TrimEnd();
				return string.Format(PLAIN_BAND_CAPTION_TEMPLATE, bandCaptionData.Caption, bandCaptionParameters);
			}
			return bandCaptionData.Caption;
		}

		/// <summary>
		/// The what-if value takes priority. When both values exist, the what-if value comes first
		/// and the actual value follows in parentheses. When both are empty the result is an empty
		/// string, so the parameter is left out. Every non-empty result ends with three spaces.
		/// </summary>
		private static string formatPlainOptionCalculationParameter(string parameterName, string actualValue, string whatIfValue)
		{
			if (string.IsNullOrEmpty(whatIfValue))
			{
				if (!string.IsNullOrEmpty(actualValue))
				{
					return string.Format(PLAIN_OPTION_PARAMETER_TEMPLATE + INTER_PARAMETER_SPACE, parameterName, actualValue);
				}
				return string.Empty;
			}
			return string.IsNullOrEmpty(actualValue)
				? string.Format(PLAIN_OPTION_PARAMETER_TEMPLATE + INTER_PARAMETER_SPACE, parameterName, whatIfValue)
				: string.Format(PLAIN_WHAT_IF_AND_ACTUAL_OPTION_PARAMETER_TEMPLATE + INTER_PARAMETER_SPACE, parameterName, whatIfValue, actualValue);
		}

		/// <summary>
		/// Same assembly as formatPlainCaption, but with colored names and emphasized values. With
		/// no parameters, only the bold caption is returned.
		/// </summary>
		private string formatCaption(BandCaptionData bandCaptionData)
		{
			var optionCalculationParameter = bandCaptionData.OptionCalculationParameterData;
			var texts = new StringBuilder();
			texts.AppendFormat(formatOptionCalculationParameter(UNDERLYING_PRICE_PARAMETER_NAME, optionCalculationParameter.UnderlyingPrice, optionCalculationParameter.WhatIfUnderlyingPrice));
			texts.AppendFormat(formatOptionCalculationParameter(DAYS_TO_EXPIRATION_PARAMETER_NAME, optionCalculationParameter.DaysToExpiration, optionCalculationParameter.WhatIfDaysToExpiration));
			texts.AppendFormat(formatOptionCalculationParameter(EXPIRATION_PARAMETER_NAME, optionCalculationParameter.ExpirationDate, string.Empty));
			texts.AppendFormat(formatOptionCalculationParameter(VOLATILITY_PARAMETER_NAME, optionCalculationParameter.Volatility, optionCalculationParameter.WhatIfVolatility));
			texts.AppendFormat(formatOptionCalculationParameter(IMPLIED_VOLATILITY_SHIFT_PARAMETER_NAME, optionCalculationParameter.ImpliedVolatilityShift, optionCalculationParameter.WhatIfImpliedVolatilityShift));
			texts.AppendFormat(formatOptionCalculationParameter(INTEREST_RATE_PARAMETER_NAME, optionCalculationParameter.InterestRate, optionCalculationParameter.WhatIfInterestRate));
			if (texts.Length > 0)
			{
				var bandCaptionParameters = texts.ToString().TrimEnd();
				return string.Format(BAND_CAPTION_TEMPLATE, bandCaptionData.Caption, bandCaptionParameters);
			}
			return string.Format(SIMPLE_BAND_CAPTION_TEMPLATE, bandCaptionData.Caption);
		}

		private string formatOptionCalculationParameter(string parameterName, string actualValue, string whatIfValue)
		{
			if (string.IsNullOrEmpty(whatIfValue))
			{
				if (!string.IsNullOrEmpty(actualValue))
				{
					return string.Format(ACTUAL_OPTION_PARAMETER_TEMPLATE, 
						_optionParameterNameTextColor.R, _optionParameterNameTextColor.G, _optionParameterNameTextColor.B,
						parameterName, actualValue);
				}
				return string.Empty;
			}
			// Unlike ACTUAL_OPTION_PARAMETER_TEMPLATE, these two templates do not end with spaces,
			// so the separator is appended here.
			return string.IsNullOrEmpty(actualValue) 
				? string.Format(WHAT_IF_OPTION_PARAMETER_TEMPLATE + INTER_PARAMETER_SPACE, 
					_optionParameterNameTextColor.R, _optionParameterNameTextColor.G, _optionParameterNameTextColor.B, 
					parameterName, whatIfValue) 
				: string.Format(WHAT_IF_AND_ACTUAL_OPTION_PARAMETER_TEMPLATE + INTER_PARAMETER_SPACE, 
					_optionParameterNameTextColor.R, _optionParameterNameTextColor.G, _optionParameterNameTextColor.B, 
					parameterName, whatIfValue, actualValue);
		}

		/// <summary>
		/// rowIndex serves both as the data source row for GetCell and for GetRowHandle.
		/// Invalidations are batched, and finally ensures EndInvalidate runs even if GetCell
		/// throws. Each flag is cleared so a change is repainted once.
		/// </summary>
		private void refreshCells()
		{
			try
			{
				_gridView.BeginInvalidate();
				for (int rowIndex = 0; rowIndex < _gridView.DataRowCount; rowIndex++)
				{
					var rowHandle = _gridView.GetRowHandle(rowIndex);
					foreach (BandedGridColumn gridColumn in _gridView.Columns)
					{
						var cell = _dataSource.GetCell(rowIndex, gridColumn.ColumnHandle);
						if (cell.HasNewData)
						{
							cell.HasNewData = false;
							_gridView.InvalidateRowCell(rowHandle, gridColumn);
						}
					}
				}
			}
			finally
			{
				_gridView.EndInvalidate();
			}
		}

		private void onCellVisibilityChanged()
		{
			onCellVisibilityChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// This overload matches the EventHandler signature, so it is subscribed directly to
		/// several grid events and forwards their sender.
		/// </summary>
		private void onCellVisibilityChanged(object sender, EventArgs e)
		{
			EventsHelper.InvokeEventHandler(CellVisibilityChanged, sender, e);
		}

		/// <summary>
		/// Converts both cells' row handles into data source indices. Either side is reported as
		/// int.MinValue when its cell or column is missing.
		/// </summary>
		private void onFocusedCellDataChanged(object sender, DataChangedEventArgs<GridCell> e)
		{
			int rowIndex = int.MinValue;
			int newColumnHandle = int.MinValue;
			var newCell = e.NewValue;
			if (newCell != null && newCell.Column != null)
			{
				rowIndex = _gridView.GetDataSourceRowIndex(newCell.RowHandle);
				newColumnHandle = newCell.Column.ColumnHandle;
			}

			int oldRowIndex = int.MinValue;
			int oldColumnHandle = int.MinValue;
			var oldCell = e.OldValue;
			if (oldCell != null && oldCell.Column != null)
			{
				oldRowIndex = _gridView.GetDataSourceRowIndex(oldCell.RowHandle);
				oldColumnHandle = oldCell.Column.ColumnHandle;
			}
			EventsHelper.InvokeEventHandler(FocusedCellChanged, this, new FocusedCellChangedEventArgs(rowIndex, newColumnHandle, oldRowIndex, oldColumnHandle));
		}

		private void onSortedBandChanged(object sender, EventArgs e)
		{
			onLayoutChanged();
		}

		/// <summary>
		/// Replaces the grid's default best fit. IsHandled stops the built-in sizing from running
		/// afterwards.
		/// </summary>
		private void onBestFitBandRequested(object sender, BestFitBandRequestedEventArgs e)
		{
			adjustBandWidth(e.Band);
			adjustSecondLevelBandCaptions(e.Band);
			e.IsHandled = true;
		}

		private void onBandWidthChanged(object sender, BandEventArgs e)
		{
			// BandWidthChanged is also wired to onCellVisibilityChanged, so both handlers run on
			// each resize.
			adjustSecondLevelBandCaptions(e.Band);
		}

		/// <summary>
		/// A cancelled drop changes nothing. A completed one can move columns, so both visibility
		/// and layout subscribers are notified.
		/// </summary>
		private void onDragObjectDrop(object sender, DragObjectDropEventArgs e)
		{
			if (e.Canceled)
			{
				return;
			}
			onCellVisibilityChanged();
			onLayoutChanged();
		}

		private void onLayoutChanged()
		{
			EventsHelper.InvokeEventHandler(LayoutChanged, this, EventArgs.Empty);
		}

		/// <summary>
		/// A parent band sizes its children to their short-caption widths and scales them up when
		/// the band caption is wider. For example, children of 40 and 60 px (total 100) under a
		/// caption needing 130 px give a factor of 1.3, so widths become 52 and 78. A caption
		/// needing 90 px leaves the factor at 1.
		/// </summary>
		private void adjustBandWidth(GridBand band)
		{
			BandedGridColumn column;
			int columnsTotalWidth;
			if (band.HasChildren)
			{
				column = band.Children[0].Columns[0];
				columnsTotalWidth = band.Children.OfType<GridBand>().Sum(childBand => getBestWidth(childBand.Columns[0]));
			}
			else if (band.BandLevel == 0)
			{
				// root level.
				column = band.Columns[0];
				columnsTotalWidth = getBestWidth(column);
			}
			else
			{
				// strike column.
				column = band.Columns[0];
				column.Width = getBestWidth(column);
				return;
			}

			// The band caption is measured by putting it into the column caption for a moment and
			// then restoring the old text.
			var bandCaption = column.Caption;
			column.Caption = band.Caption;
			var bandWidth = column.GetBestWidth();
			column.Caption = bandCaption;
			if (!band.HasChildren)
			{
				column.Width = bandWidth;
				return;
			}
			var headerWidthDifference = bandWidth - columnsTotalWidth;
			var columnsWidthGrowFactor = 1 + (headerWidthDifference <= 0 ? 0 : headerWidthDifference / (double)columnsTotalWidth);
			foreach (GridBand childBand in band.Children)
			{
				BandedGridColumn childColumn = childBand.Columns[0];
				childColumn.Width = (int)Math.Ceiling(getBestWidth(childColumn) * columnsWidthGrowFactor);
			}
		}

		/// <summary>
		/// Measures the column with its data source ShortCaption and then restores the previous
		/// caption. If the data source column is missing, the error is logged and the current
		/// caption is measured instead.
		/// </summary>
		private int getBestWidth(GridColumn column)
		{
			var dataSourceColumn = findColumnByUniqueName(column.FieldName);
			if (dataSourceColumn == null)
			{
				Log.Error("[OptionWindowControl.getBestWidth] Data source column is not found for grid column {0}", column.FieldName);
				return column.GetBestWidth();
			}
			var oldCaption = column.Caption;
			column.Caption = dataSourceColumn.ShortCaption;
			var bestWidth = column.GetBestWidth();
			column.Caption = oldCaption;
			return bestWidth;
		}

		/// <summary>
		/// Each DataTable value is expected to be an IOptionWindowCell. Its colors are merged with
		/// the grid's row appearance, which includes striping and selection, and its Text replaces
		/// the display text.
		/// </summary>
		private void onCustomDrawCell(object sender, RowCellCustomDrawEventArgs e)
		{
			if (_dataSource == null)
			{
				return;
			}
			var cell = e.CellValue as IOptionWindowCell;
			if (cell == null)
			{
				Log.Error("[OptionWindowControl.onCustomDrawCell] Cell shouldn't be null. Data source is in incomplete state. Row handle {0}, column id: {1}, column caption {2}.\n {3}",
					e.RowHandle, e.Column.FieldName, e.Column.Caption, System.Environment.StackTrace);
				return;
			}
			var appearanceColor = new BasicColors(e.Appearance.BackColor, e.Appearance.ForeColor);
			var cellColor = new BasicColors(cell.BackgroundColor, cell.ForegroundColor);
			var mergedColors = Utility.MergeColors(appearanceColor, cellColor, _useHighContrast);
			e.Appearance.BackColor = mergedColors.BackColor;
			e.Appearance.ForeColor = mergedColors.ForeColor;

			// set text cell based on provided formatter
			e.DisplayText = cell.Text;
		}

		/// <summary>
		/// A printable character typed without Ctrl opens symbol entry prefilled with that
		/// character. It is marked handled so the grid ignores it.
		/// </summary>
		private void onKeyPress(object sender, KeyPressEventArgs e)
		{
			var ctrl = (ModifierKeys & Keys.Control) == Keys.Control;
			bool handled = (char.IsLetterOrDigit(e.KeyChar) || char.IsPunctuation(e.KeyChar) || char.IsSymbol(e.KeyChar) || e.KeyChar == ' ') && !ctrl;
			if (handled)
			{
				ShowSymbolEntryControl(e.KeyChar.ToString());
			}
			e.Handled = handled;
		}

		/// <summary>
		/// Without exactly Ctrl as the modifier, the trimmed text is raised as a symbol. With Ctrl,
		/// "ABC,3" or "ABC 3" splits into exactly two parts and raises symbol "ABC" with id 3.
		/// Three parts, a non-numeric second part or a negative id such as "ABC,-1" fall back to
		/// the whole trimmed text.
		/// </summary>
		private void processSymbolEntryResult(DialogResult dialogResult, string userInput, Keys modifierKeys)
		{
			if (dialogResult != DialogResult.OK || string.IsNullOrEmpty(userInput))
			{
				return;
			}
			var symbol = userInput.Trim();
			if (string.IsNullOrEmpty(symbol))
			{
				return;
			}
			if (modifierKeys != Keys.Control)
			{
				EventsHelper.InvokeEventHandler(SymbolEntered, this, new SymbolEnteredEventArgs(symbol));
				return;
			}
			var data = userInput.Split(new[] { ",", " " }, StringSplitOptions.RemoveEmptyEntries);
			if (data.Length != 2)
			{
				EventsHelper.InvokeEventHandler(SymbolEntered, this, new SymbolEnteredEventArgs(symbol));
				return;
			}
			if (!int.TryParse(data[1], out int id) || id < 0)
			{
				EventsHelper.InvokeEventHandler(SymbolEntered, this, new SymbolEnteredEventArgs(symbol));
				return;
			}
			EventsHelper.InvokeEventHandler(SymbolEntered, this, new SymbolEnteredEventArgs(data[0], id));
		}

		/// <summary>
		/// Reads back the counted byte array written by serializeRecentVersion and restores the
		/// grid layout from it.
		/// </summary>
		private void deserializeVersion1(IBitReader archive)
		{
			var layout = archive.ReadCountedByteArray();
			using (var memoryStream = new MemoryStream(layout))
			{
				// restore layout
				_gridView.RestoreLayoutFromStream(memoryStream);
			}
		}

		private void serializeRecentVersion(IBitWriter archive)
		{
			using (var memoryStream = new MemoryStream())
			{
				_gridView.SaveLayoutToStream(memoryStream);
				// MemoryStream.ToArray still returns the buffer after Close.
				memoryStream.Close();
				archive.WriteCountedByteArray(memoryStream.ToArray());
			}
		}

		/// <summary>
		/// Batched within BeginUpdate/EndUpdate. Sets the font on the view-level appearances, on
		/// each column's header, cell and owning band, and on every root band.
		/// </summary>
		private void assignFontToGridView()
		{
			_gridView.Appearance.BeginUpdate();
			_gridView.Appearance.EvenRow.Font = _font;
			_gridView.Appearance.OddRow.Font = _font;
			_gridView.Appearance.BandPanel.Font = _font;
			_gridView.Appearance.HeaderPanelSelected.Font = _font;
			_gridView.Appearance.HeaderPanel.Font = _font;
			_gridView.Appearance.RowHeader.Font = _font;
			_gridView.Appearance.RowHeaderSelected.Font = _font;
			foreach (BandedGridColumn column in _gridView.Columns)
			{
				column.AppearanceHeader.Font = _font;
				column.AppearanceCell.Font = _font;
				// The child band of a column (its second caption row) is not among the view's root bands.
				if (column.OwnerBand != null)
				{
					column.OwnerBand.AppearanceHeader.Font = _font;
				}
			}
			foreach (GridBand gridBand in _gridView.Bands)
			{
				gridBand.AppearanceHeader.Font = _font;
			}
			_gridView.Appearance.EndUpdate();
		}

		/// <summary>
		/// Does nothing when the size is unchanged and a font already exists. The previous font is
		/// disposed, and assignFontToGridView then replaces the references this control set.
		/// Subscribers are notified because row height and column widths can change.
		/// </summary>
		private void setFont(FontSize fontSize)
		{
			if (_fontSize == fontSize && _font != null)
			{
				return;
			}
			_fontSize = fontSize;
			if (_font != null)
			{
				_font.Dispose();
			}
			_font = FontFactory.CreateFont(QUAREVIA.Market.UI.Accessories.Preferences.FontFamily.Verdana, fontSize);
			assignFontToGridView();
			onCellVisibilityChanged();
		}

		/// <summary>
		/// Creates the button strip docked to the top and the grid docked to fill, and wires every
		/// handler that Dispose removes. The grid is listed first in AddRange, so it is docked
		/// after the strip and takes the remaining space.
		/// </summary>
		private void InitializeComponent()
		{
			components = new Container();
			_buttonsOptionSeries = new ButtonStrip();
			_gridTable = new GridTable();
			_gridView = new ThemedBandedGridView(null);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.SuspendLayout();
			// 
			// _buttonsOptionSeries
			// 
			_buttonsOptionSeries.Dock = DockStyle.Top;
			_buttonsOptionSeries.MaximumItemWidth = 350;
			_buttonsOptionSeries.Location = new Point(0, 0);
			_buttonsOptionSeries.Name = "_buttonsOptionSeries";
			_buttonsOptionSeries.Size = new Size(420, 0);
			_buttonsOptionSeries.TabIndex = 1;
			_buttonsOptionSeries.Toggle2 = true;
			_buttonsOptionSeries.ToggledItemChanged += onSeriesChanged;
			// 
			// _gridView
			// 
			_gridView.GridControl = _gridTable;
			_gridView.CustomDrawCell += onCustomDrawCell;
			_gridView.TopRowChanged += onCellVisibilityChanged;
			_gridView.LeftCoordChanged += onCellVisibilityChanged;
			_gridView.ColumnWidthChanged += onCellVisibilityChanged;
			_gridView.BandWidthChanged += onCellVisibilityChanged;
			_gridView.EndSorting += onCellVisibilityChanged;
			_gridView.KeyDown += onGridKeyDown;
			_gridView.KeyPress += onKeyPress;
			_gridView.FocusedCellChanged += onFocusedCellDataChanged;
			_gridView.SortedBandChanged += onSortedBandChanged;
			_gridView.BestFitBandRequested += onBestFitBandRequested;
			_gridView.BandWidthChanged += onBandWidthChanged;
			_gridView.DragObjectDrop += onDragObjectDrop;
			// 
			// _gridTable
			// 
			_gridTable.Dock = DockStyle.Fill;
			_gridTable.Location = new Point(0, 0);
			_gridTable.MainView = _gridView;
			_gridTable.Name = "_gridTable";
			_gridTable.Size = new Size(420, 235);
			_gridTable.TabIndex = 0;
			_gridTable.ViewCollection.Add(_gridView);
			_gridTable.MouseClick += onGridControlMouseClick;
			_gridTable.MouseDoubleClick += onGridControlMouseDoubleClick;
			// 
			// OptionWindowControl
			// 
			this.MinimumSize = new Size(100, 100);
			this.Controls.AddRange(new Control[] { _gridTable, _buttonsOptionSeries });
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Owned by this control and disposed by setFont when it is replaced.
		/// </summary>
		private Font _font;
		private FontSize _fontSize;
		/// <summary>
		/// Null until AttachDataSource runs. Only onCustomDrawCell and Refresh check for null.
		/// </summary>
		private IOptionWindowDataSource _dataSource;
		private readonly ISymbolEntryController _symbolEntryController;
		private readonly OptionWindowContextMenuManager _contextMenuManager;
 		/// <summary>
 		/// Optional; when it is null, series switches are not reported.
 		/// </summary>
 		public readonly IMetricReporter _metricReporter;
		/// <summary>
		/// Stays default(Color), whose channels are 0,0,0, until SetStyle computes it.
		/// </summary>
		private Color _optionParameterNameTextColor;
		/// <summary>
		/// Copied into the clipboard manager by SetStyle and passed to every color calculation.
		/// </summary>
		private bool _useHighContrast;
		private readonly OptionWindowClipboardManager _clipboardManager;
		private readonly IOptionPricingContextHolder _pricingContextHolder;
		private IContainer components;
		private GridTable _gridTable;
		private ThemedBandedGridView _gridView;
		private ButtonStrip _buttonsOptionSeries;
	}
}
