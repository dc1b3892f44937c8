/*
 * Shows a single-commodity spread matrix in which all cells are drawn by one PyramidPainter over a
 * PyramidCellStorage, which is rebuilt when the model changes. Month and strategy filters reach
 * the storage from preferences, from the series-and-strategies picker, or from archives. Each of
 * these paths applies strategies first and then months through SetMonthsFilter, and this class's
 * override of SetMonthsFilter writes the resulting month count back as PyramidBasisLength. The
 * context menu is rebuilt each time it opens: items are added first, then enabled and relabelled.
 * Scroll bar events move the painter's offsets and repaint its area. Archives hold a version
 * number, then the months/strategies pair, then the base data; reading an archive can be deferred
 * while no model is set.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.UI.Controls.Grid;
using QUAREVIA.Framework.UI.Controls.Menu;
using QUAREVIA.Framework.UI.Controls.ScrollBar;
using QUAREVIA.Market.Model.SpreadMatrixContract;
using QUAREVIA.Framework.UI.Nugget;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.Service.TradingComponentsContract.OrderGraphics;
using QUAREVIA.Market.Service.TradingComponentsContract.TradingStateProvider;
using QUAREVIA.Market.UI.Widget.SpreadMatrix.ColumnPicker;
using QUAREVIA.Market.UI.Widget.SpreadMatrix.Nugget;
using QUAREVIA.Market.UI.Widget.SpreadMatrix.Utility;

using SizeF = System.Drawing.SizeF;
using RectangleF = System.Drawing.RectangleF;
using PointF = System.Drawing.PointF;
using PaintEventArgs = System.Windows.Forms.PaintEventArgs;

namespace QUAREVIA.Market.UI.Widget.SpreadMatrix.PyramidView
{
	// ReSharper disable once UnusedMember.Global
	/// <summary>SpreadMatrix view that is intended for multiple strategy sets inside of a single commodity.</summary>
	internal class SpreadMatrixPyramidView : SpreadMatrixViewBase<IPyramidStorage>
	{
		/// <exclude/>
		public const ushort SPREAD_MATRIX_PIRAMYD_VIEW_VERSION = 0;

		/// <summary>
		/// The view's only painter. It is the only tab stop, the only entry in Painters, the
		/// scrollable painter, and what both GetPainter overloads return, so every painter index in
		/// this class refers to it.
		/// </summary>
		private readonly PyramidPainter _painter;

		#region Context menu

		/// <summary>
		/// Owned by this view: created by initializeContextMenu from the constructor, added to the
		/// strip on each open by constructContextMenu, then unhooked and disposed by
		/// disposeContextMenu.
		/// </summary>
		private ToolStripMenuItem _removeCellMenuItem;
		private ToolStripMenuItem _removeStrategyMenuItem;

		/// <summary>Construct extended context menu</summary>
		/// <param name="location">The location relative to top-left corner of the control.</param>
		protected override void ConstructContextMenuStrip(Point location)
		{
			// Order matters here. constructContextMenu decides which items are in the strip, and
			// customizeContextMenu then sets their Enabled state and the strategy-specific "Remove
			// ..." label.
			constructContextMenu();
			customizeContextMenu();
		}

		private void removeCellMenuItem_Click(object sender, EventArgs e)
		{
			// Only a spread nugget can be removed, and without a storage or model there is nothing
			// to change.
			if (!(_contextMenuNugget is ISpreadNugget nugget) || (CellStorage == null) || (CellStorage.Model == null))
			{
				return;
			}

			GridIndex gridIndex;
			// gridIndex is the nugget's storage position; its Row later indexes the displayed
			// month list.
			if (!CellStorage.FindNugget(nugget, out gridIndex))
			{
				return;
			}
			
			
			// Takes only the first entry of DisplayedMonthIndices. Its key is passed to
			// RemoveMonth, and its list maps storage rows to time-record numbers.
			var yearAndMonth = string.Empty;
			IList<int> timeRecordIndices = null;
			foreach (KeyValuePair<string, IList<int>> kvp in CellStorage.DisplayedMonthIndices)
			{
				yearAndMonth = kvp.Key;
				timeRecordIndices = kvp.Value;
				break;
			}
			
			var numberOfTimeRecords = timeRecordIndices.Count;
			
			// Removal stops at the minimum: with MinimumContractsToBeDisplayed at 2 and two
			// records shown, nothing is removed.
			if (numberOfTimeRecords <= CellStorage.MinimumContractsToBeDisplayed)
			{
				return;
			}

			// The confirmation appears only while this preference is on; ticking DoNotWarnAgain
			// turns it off for later removals.
			if (_spreadMatrix.PreferencesTable.GetPreference<bool>(PreferencesKey.ShowWarningOnRemove))
			{
				var dialogWrapper = new DialogWrapper<ConfirmDialogView>();
				dialogWrapper.ShowFixedDialog(_spreadMatrixPanel.TopLevelControl);
				_spreadMatrix.PreferencesTable.SetPreference(PreferencesKey.ShowWarningOnRemove, !dialogWrapper.View.DoNotWarnAgain);
				
				// Instead of removing the cell, the dialog can send the user to the full
				// series-and-strategies configurator.
				if (dialogWrapper.View.DialogResult == ConfirmDialogResult.OpenFullListConfigurator)
				{
					ErrorHandlingUtils.Assert(
						Model != null,
						"Model should not be null when open series and strategies configurator request obtained.");
					OnManageSeriesDialogOpened();
					return;
				}

				if (dialogWrapper.View.DialogResult == ConfirmDialogResult.OperationCanceled)
				{
					return;
				}
			}

			// Maps the clicked row to its time-record number. For example, with displayed indices
			// [3, 5, 8] and row 1, record 5 is removed under that month key.
			var numberOfTimeRecordToDelete = timeRecordIndices[gridIndex.Row];
			_activityListener.RemoveMonth(yearAndMonth, numberOfTimeRecordToDelete);
			// Focus is reset because the grid has changed shape.
			ResetFocusedPair();
		}

		private void removeStrategyMenuItem_Click(object sender, EventArgs e)
		{
			// The menu was opened where no storage cell lies.
			if (_contextMenuNuggetStorageIndex == PainterBase.InvalidIndex)
			{
				return;
			}

			if (!CellStorage.CanRemoveStrategy)
			{
				return;
			}

			// Copies the displayed strategies, drops the clicked cell's strategy, and reapplies
			// the rest as the filter; List.Remove drops only the first match.
			var strategies = new List<SpreadStrategy>(CellStorage.DisplayedStrategies);
			strategies.Remove(
				CellStorage.GetStategy(_contextMenuNuggetStorageIndex.Column, _contextMenuNuggetStorageIndex.Row));

			CellStorage.ApplyStrategiesFilter(strategies);
			ResetFocusedPair();
		}

		private void constructContextMenu()
		{
			// Only cells whose strategy is Outrights get the "Remove this cell" item.
			bool removableNugget = isRemovableNugget(_contextMenuNuggetStorageIndex);

			// The strip is cleared and refilled on every open, and SuspendLayout/ResumeLayout
			// batch the additions into one layout pass.
			_contextMenuStrip.SuspendLayout();
			_contextMenuStrip.Items.Clear();
			
			_contextMenuStrip.Items.Add(_preferencesToolStripMenuItem);
			_contextMenuStrip.Items.Add(new ToolStripSeparator());
			
			_contextMenuStrip.Items.Add(_copyToolStripMenuItem);
			
			_contextMenuStrip.Items.Add(new ToolStripSeparator());
			
			if (removableNugget)
			{
				_contextMenuStrip.Items.Add(_removeCellMenuItem);
			}
			
			_contextMenuStrip.Items.Add(_deactivateToolStripMenuItem);
			
			// The strategy item is offered only when the menu was opened over a nugget.
			if (_contextMenuNugget != null)
			{
				_contextMenuStrip.Items.Add(_removeStrategyMenuItem);
			}
			
			_contextMenuStrip.Items.Add(_manageSeriesToolStripMenuItem);
			
			_contextMenuStrip.Items.Add(new ToolStripSeparator());
			
			_contextMenuStrip.Items.Add(_chartToolStripMenuItem);
			
			_contextMenuStrip.Items.Add(new ToolStripSeparator());
			
			_contextMenuStrip.Items.Add(_placeOrderToolStripMenuItem);
			
			// The cancel-orders item is appended only when the base class's check allows it.
			if (ToAddCancelOrdersContextMenu())
				_contextMenuStrip.Items.Add(_cancelOrdersToolStripMenuItem);
			
			_contextMenuStrip.ResumeLayout();
		}

		private void initializeContextMenu()
		{
			_removeCellMenuItem = InitializeContextMenuItem("Remove this cell");
			_removeCellMenuItem.Click += removeCellMenuItem_Click;
			
			_removeStrategyMenuItem = InitializeContextMenuItem("Remove Strategy");
			_removeStrategyMenuItem.Click += removeStrategyMenuItem_Click;
			
			// In menu text "&&" shows as one ampersand; a single '&' would mark a mnemonic key
			// instead.
			_manageSeriesToolStripMenuItem.Text = "Configure Months && Strategies";
		}

		private void disposeContextMenu()
		{
			// Handlers are detached before each item is disposed, so the items keep no references
			// back to this view.
			_removeCellMenuItem.Click -= removeCellMenuItem_Click;
			_removeCellMenuItem.Dispose();
			
			_removeStrategyMenuItem.Click -= removeStrategyMenuItem_Click;
			_removeStrategyMenuItem.Dispose();
		}

		private void customizeContextMenu()
		{
			CustomizeCommonMenuItems();
			
			// Same minimum rule as removeCellMenuItem_Click, but counted on
			// DisplayedContractIndices.
			var canRemoveSeries = (CellStorage.DisplayedContractIndices.Count > CellStorage.MinimumContractsToBeDisplayed);
			
			var nugget = _contextMenuNugget as ISpreadNugget;
			_removeCellMenuItem.Enabled = (nugget != null && canRemoveSeries);
			
			// A nugget under the pointer enables strategy removal, and the label then names that
			// cell's strategy, built as "Remove " followed by the strategy's text.
			var intraCommodity = (_contextMenuNugget != null);
			_removeStrategyMenuItem.Enabled = (CellStorage.CanRemoveStrategy && intraCommodity);
			if (intraCommodity)
			{
				_removeStrategyMenuItem.Text = "Remove " + CellStorage.GetStategy(_contextMenuNuggetStorageIndex.Column, _contextMenuNuggetStorageIndex.Row);
			}
			
			_manageSeriesToolStripMenuItem.Enabled = Model != null;
		}
		
		private bool isRemovableNugget(GridIndex storageIndex)
		{
			if (storageIndex == PainterBase.InvalidIndex)
			{
				return false;
			}

			return CellStorage.GetStategy(storageIndex.Column, storageIndex.Row) == SpreadStrategy.Outrights;
		}
		#endregion

		/// <exclude/>
		internal SpreadMatrixPyramidView(SpreadMatrixPanel spreadMatrixPanel, ISpreadMatrix spreadMatrix,
										 IDialogAndViewLauncher dialogLauncher, IOrderGraphics orderGraphics,
										 IAccountProvider accountProvider, ITradingStateProvider tradingStateProvider)
			: base(spreadMatrixPanel, spreadMatrix, dialogLauncher, orderGraphics, accountProvider, tradingStateProvider)
		{
			// Created first, since the tab stops, the focus pair, the preferences and the cell
			// size that follow all refer to it.
			_painter = new PyramidPainter(spreadMatrix.Style) { Location = new Point(0, 0) };

			initializeContextMenu();

			// There is a single tab stop, and focus starts at cell (0, 0) of the pyramid painter.
			_currentTabIndex = 0;
			_tabStops.Add(_painter);
			_focusedPair = new PainterIndexPair(_painter, new GridIndex(0, 0));

			SubscribeToSpreadMatrix();
			subscribeToSpreadMatrixPanel();

			// Settings on the shared nugget style: the symbol is hidden and nuggets use the
			// pyramid layout.
			_spreadNuggetStyle.IsSymbolShown = false;
			_spreadNuggetStyle.IsPyramid = true;

			// Applies every preference key once, so label visibility, label height and the
			// month/strategy filters are set before the first cell-size update.
			ApplyPreferences(PreferencesTable.BuildFullListOfKeys());
			UpdateCellSize();
		}

		/// <exclude/>
		protected KeyValuePair<IList<int>, IList<SpreadStrategy>> DisplayedContractsAndStrategies
		{
			// With no storage, returns two empty lists. Otherwise months come from
			// ConfiguredMonthIndices, which is null when nothing is configured, and strategies
			// come from the storage.
			get
			{
				IList<int> months;
				IList<SpreadStrategy> strategies;
				if (CellStorage == null)
				{
					months = new List<int>();
					strategies = new List<SpreadStrategy>();
				}
				else
				{
					months = ConfiguredMonthIndices;
					strategies = CellStorage.DisplayedStrategies;
				}
				return new KeyValuePair<IList<int>, IList<SpreadStrategy>>(months, strategies);
			}

			set
			{
				// Strategies are applied first. The months are then wrapped in a one-entry
				// dictionary keyed by the first commodity symbol (the empty string without a
				// model) and passed to SetMonthsFilter, which also updates PyramidBasisLength.
				if (CellStorage != null)
				{
					var filter = new Dictionary<string, IList<int>>(1);
					var commoditySymbol = Model == null ? string.Empty : Model.CommoditySymbols[0];
					filter.Add(commoditySymbol, value.Key);
					CellStorage.ApplyStrategiesFilter(value.Value);
					SetMonthsFilter(filter);
				}
			}
		}

		/// <exclude/>
		protected IList<int> ConfiguredMonthIndices
		{
			get
			{
				// Returns the first list in the listener's configured-month dictionary, or null
				// when the dictionary is empty.
				IList<int> result = null;
				foreach (var timeRecordIndices in _activityListener.ConfiguredMonthIndices.Values)
				{
					result = timeRecordIndices;
					break;
				}

				return result;
			}
		}

		/// <exclude/>
		protected override void Dispose(bool disposing)
		{
			// Subscriptions and menu items are released only when disposing is true; base disposal
			// runs last in both cases.
			if (disposing)
			{
				UnsubscribeFromSpreadMatrix();
				unsubscribeFromSpreadMatrixPanel();
				disposeContextMenu();
			}
			base.Dispose(disposing);
		}

		/// <exclude/>
		protected override void ApplyPreferences(IList<PreferencesKey> keys)
		{
			// Base preferences are applied first; the keys below affect only the pyramid painter
			// and the filters.
			base.ApplyPreferences(keys);
			if (keys.Contains(PreferencesKey.ShowStrategyColumnsLabel))
			{
				_painter.AreStrategyColumnLabelsVisible =
					_spreadMatrix.PreferencesTable.GetPreference<bool>(PreferencesKey.ShowStrategyColumnsLabel);
				UpdateLayout();
			}
			if (keys.Contains(PreferencesKey.FontSize))
			{
				var fontData = _spreadMatrix.Style.StrategyColumnLabelFontData;
				// Label height in pixels comes from the label font's point size, and the int cast
				// drops any fraction.
				_painter.StrategyColumnLabelHeight =
					(int)SpreadNuggetLayoutMetrics.PointsToPixels(fontData.Family, fontData.Size);
			}

			// A change to either key resets focus and rebuilds both filters from preferences, not
			// just the changed one.
			if (keys.Contains(PreferencesKey.Months) || keys.Contains(PreferencesKey.Strategies))
			{
				ResetFocusedPair();
				applyMonthAndStrategiesFromPreferences(false);
			}
		}

		/// <exclude/>
		public override Size PreferredSize
		{
			[System.Diagnostics.DebuggerStepThrough]
			get { return new Size(154, 589); }
		}

		/// <exclude/>
		protected override void OnManageSeriesDialogOpened()
		{
			if (Model == null)
			{
				return;
			}

			// The picker opens only for a model whose first commodity symbol is non-empty. Its
			// contracts, the configured months, the displayed strategies and the activity filter
			// seed the dialog.
			var commoditySymbol = Model.CommoditySymbols[0];
			if (string.IsNullOrEmpty(commoditySymbol))
			{
				return;
			}

			var pickerWrapper = new DialogWrapper<SeriesAndStrategiesPickerView>();
			pickerWrapper.View.SetSeriesAndStrategies(
				Model.Contracts[commoditySymbol],
				_activityListener.ConfiguredMonthIndices,
				CellStorage.DisplayedStrategies,
				_activityListener.Filter);
			// The picker's selection comes back through this event, not through a dialog result.
			pickerWrapper.View.SelectedIndicesChanged += seriesAndStrategiesPicker_FiltersApplied;
			pickerWrapper.ShowSizableDialog(_spreadMatrixPanel.TopLevelControl);
		}

		/// <exclude/>
		private void seriesAndStrategiesPicker_FiltersApplied(
			object sender,
			SeriesAndStrategiesAppliedEventArgs e)
		{
			// Without a commodity there is no month key to filter on.
			if (Model == null ||
				Model.CommoditySymbols.Length == 0)
			{
				return;
			}

			ResetFocusedPair();

			// Strategies first, then months, as in the other filter paths; this class's
			// SetMonthsFilter override also stores the new basis length.
			CellStorage.ApplyStrategiesFilter(e.StrategiesFilter);
			SetMonthsFilter(e.SelectedIndices, e.DataActivityFilter);

			// Put data to preferences
			_spreadMatrix.PreferencesTable.SuspendChanged();
			// Months and Strategies are both written between SuspendChanged and ResumeChanged, so
			// the two keys are set before notification resumes.
			_spreadMatrix.PreferencesTable.SetPreference(
				PreferencesKey.Months,
				e.SelectedIndices.SerializeMonths(e.DataActivityFilter));
			_spreadMatrix.PreferencesTable.SetPreference(PreferencesKey.Strategies, e.StrategiesFilter.ToArray());

			_spreadMatrix.PreferencesTable.ResumeChanged(true);
			OnDocumentChanged();
		}

		/// <exclude/>
		protected override void OnInitializeFilters(ModelChangedEventArgs e)
		{
			base.OnInitializeFilters(e);
			// On rollback, the months preference is not read, so only the strategies preference is
			// applied again.
			applyMonthAndStrategiesFromPreferences(e.IsRollback);
		}

		/// <exclude/>
		protected override void OnModelChanged(ModelChangedEventArgs e)
		{
			base.OnModelChanged(e);
			// A new storage is built only when there is no model or the model has exactly one
			// commodity; any other model keeps the previous storage.
			if (e.Model == null || e.Model.CommoditySymbols.Length == 1)
			{
				var storage = new PyramidCellStorage(_nuggetFactory, e.Model)
				{
				};
				CellStorage = storage;
				ResetFocusedPair();
			}
		}

		/// <exclude/>
		public override bool Draw(PaintEventArgs e)
		{
			// Drawing order: background over the clip area, then the cells, then the selection,
			// focus and highlight overlays, and base drawing last.
			e.Graphics.FillRectangle(_spreadMatrix.Style.DrawingObjects.BackgroundBrush, e.ClipRectangle);
			_painter.Paint(e);
			DrawSelectionFocusingAndHighlighting(e);

			return base.Draw(e);
		}


		/// <exclude/>
		protected override void PaintHighlighting(PaintEventArgs args)
		{
			if (!_hoveredPair.IsValid)
			{
				return;
			}

			// The hovered index is in painter coordinates; translating it to storage coordinates
			// finds the nugget. A missing, non-spread or disabled nugget is highlighted with the
			// flag set to false.
			var storageIndex = _hoveredPair.Painter.TranslateToCellStorageIndex(_hoveredPair.Index);
			var nugget = CellStorage[storageIndex.Column, storageIndex.Row] as ISpreadNugget;

			_painter.PaintHighlighting(args, _hoveredPair.Index, nugget != null && !nugget.IsDisabled);
		}

		/// <exclude/>
		public override Rectangle GetNuggetBounds(INugget nugget)
		{
			GridIndex storageIndex;
			if (!CellStorage.FindNugget(nugget, out storageIndex))
			{
				return Rectangle.Empty;
			}
			return _painter.GetNuggetBounds(_painter.TranslateToPainterIndex(storageIndex));
		}

		/// <exclude/>
		protected override PainterBase GetPainter(Point pointInClientArea)
		{
			if (_painter.ClientRectangle.Contains(pointInClientArea))
			{
				return _painter;
			}
			return null;
		}

		/// <exclude/>
		protected override PainterBase GetPainter(int storageColumn, int storageRow)
		{
			return _painter;
		}

		/// <exclude/>
		protected override void InvalidateHighlightedCells()
		{
			if (!_hoveredPair.IsValid || _hoveredPair.Painter != _painter)
			{
				return;
			}

			// The hovered cell is always repainted. Its dependent cells are repainted only for an
			// enabled spread nugget, matching the flag used in PaintHighlighting.
			InvalidateCell(_painter, _hoveredPair.Index);
			var storageIndex = _hoveredPair.Painter.TranslateToCellStorageIndex(_hoveredPair.Index);
			var nugget = CellStorage[storageIndex.Column, storageIndex.Row] as ISpreadNugget;

			if (nugget == null || nugget.IsDisabled)
			{
				return;
			}

			var dependentIndices = _painter.GetDependentIndices(_hoveredPair.Index);
			foreach (var index in dependentIndices)
			{
				InvalidateCell(_painter, index);
			}
		}

		/// <exclude/>
		protected override void InvalidateSelectedCell(GridIndex storageIndex)
		{
			// The storage index is converted to painter coordinates, and that cell and each of its
			// dependent cells are invalidated.
			var painterIndex = _painter.TranslateToPainterIndex(storageIndex);
			InvalidateCell(_painter, painterIndex);
			var dependentIndices = _painter.GetDependentIndices(painterIndex);
			foreach (var index in dependentIndices)
			{
				InvalidateCell(_painter, index);
			}
		}

		/// <exclude/>
		protected override int CalculateInitialCountOfDisplayedContracts(int commodityIndex, int commodityCount, int totalContractCount)
		{
			QUAREVIAUtils.VerifyArgument(commodityCount == 1, "Pyramid view supports only intra-commodity model");
			QUAREVIAUtils.VerifyArgument(commodityIndex < commodityCount, "Argument commodityIndex shall be less than commodityCount.");

			// Default basis length capped by the contract count: a default of 12 with 8 contracts
			// gives 8, and with 20 contracts gives 12.
			return Math.Min(_spreadMatrix.PreferencesTable.GetDefaultValue<int>(PreferencesKey.PyramidBasisLength), totalContractCount);
		}

		/// <exclude/>
		protected override int MouseScrollValue
		{
			// One wheel step scrolls by the height of one cell area.
			get { return _painter.CellAreaSize.Height; }
		}

		/// <exclude/>
		protected override GridIndex GetPreferableIndexToFocus(PainterBase painter)
		{
			// With one painter, the index to focus is whatever index is already focused.
			return _focusedPair.Index;
		}

		#region Serialization
		/// <exclude/>
		public override void SerializeToRollbackArchive(IBitWriter archive)
		{
			if (archive == null)
				return;
			// The rollback archive carries no version field, unlike SerializeToArchive.
			// DeserializeFromRollbackArchive must read this pair back before the base data.
			archive.SerializeListOfInt32AndListOfSpreadStrategy(DisplayedContractsAndStrategies);
			
			base.SerializeToRollbackArchive(archive);
		}

		///<exclude/>
		public override void DeserializeFromRollbackArchive(IBitReader archive, bool applySpreadExpression)
		{
			if (archive == null)
				return;
			
			DisplayedContractsAndStrategies = archive.DeserializeListOfInt32AndListOfSpreadStrategy();
			base.DeserializeFromRollbackArchive(archive, applySpreadExpression);
		}

		#endregion

		/// <exclude/>
		protected override PainterBase[] Painters
		{
			// A new one-element array is returned on every call.
			get { return new PainterBase[] { _painter }; }
		}

		/// <exclude/>
		protected override void AdjustPaintersSize(Size size)
		{
			_painter.Size = size;
		}

		/// <exclude/>
		protected override void AdjustPaintersLocation()
		{
			// The painter stays at (0, 0), so only its cell size is refreshed, using the Spread
			// layout.
			_painter.CellSize = GetCellSize(SpreadNuggetLayoutType.Spread);
		}

		/// <exclude/>
		protected override void OnCellStorageChanged()
		{
			if (CellStorage == null)
			{
				_painter.SetStorage(null);
			}
			else
			{
				_painter.SetStorage(CellStorage);
			}
			base.OnCellStorageChanged();
		}

		/// <exclude/>
		protected override void SetMonthsFilter(IDictionary<string, IList<int>> monthsFilter, DataActivityFilters dataActivityFilter)
		{
			base.SetMonthsFilter(monthsFilter, dataActivityFilter);
			// Stores the number of configured months as PyramidBasisLength.
			// applyMonthAndStrategiesFromPreferences uses that value as the column count when
			// there is no commodity symbol.
			_spreadMatrix.PreferencesTable.SetPreference(PreferencesKey.PyramidBasisLength, ConfiguredMonthIndices.Count);
		}

		private void spreadMatrixPanel_HScrollBarValueChanged(object sender, EventArgs e)
		{
			// The scroll value becomes the painter's offset; nugget visibility is recomputed, the
			// painter area repainted, and the document marked as changed.
			_painter.HorizontalPaintingOffset = _spreadMatrixPanel.HScrollBar.Value;
			ResetNuggetsVisibility();
			_spreadMatrixPanel.Invalidate(_painter.ClientRectangle);
			OnDocumentChanged();
		}

		private void spreadMatrixPanel_VScrollBarValueChanged(object sender, EventArgs e)
		{
			_painter.VerticalPaintingOffset = _spreadMatrixPanel.VScrollBar.Value;
			ResetNuggetsVisibility();
			_spreadMatrixPanel.Invalidate(_painter.ClientRectangle);
			OnDocumentChanged();
		}

		/// <exclude/>
		private void applyMonthAndStrategiesFromPreferences(bool isRollback)
		{
			Log.Debug($"[SpreadMatrixPyramidView] applyMonthAndStrategiesFromPreferences({isRollback})"); 
			
			var dataActivityFilter = DataActivityFilters.EmptyFilter;
			// Falls back to the default strategies when the preference holds none.
			var strategies = _spreadMatrix.PreferencesTable.GetPreference<SpreadStrategy[]>(PreferencesKey.Strategies);
			if (strategies == null)
			{
				strategies = _spreadMatrix.PreferencesTable.GetDefaultValue<SpreadStrategy[]>(PreferencesKey.Strategies);
			}
			var strategiesFilter = new List<SpreadStrategy>(strategies);

			IList<int> monthIndexes = null;

			// Stays empty unless the model has exactly one commodity.
			var commoditySymbol = string.Empty;
			if (Model != null)
			{
				var commodities = Model.CommoditySymbols;
				if (commodities.Length == 1)
				{
					commoditySymbol = commodities[0];
				}
			}

			// On rollback this block is skipped, monthIndexes stays null, and only the strategies
			// are applied below.
			if (!isRollback)
			{
				if (!string.IsNullOrEmpty(commoditySymbol))
				{
					// It's possible that calendar in preferences differes, so we need to adjust current calendar to it.
					var monthsFilter =
						_spreadMatrix.PreferencesTable.GetPreference<byte[]>(PreferencesKey.Months)
							.DeserializeMonths(out dataActivityFilter);
					// Months from preferences are first expanded into an initial filter, then
					// fitted to the model's contracts, and only then is this commodity's list
					// taken.
					monthsFilter = ConstructInitialMonthFilter(monthsFilter);
					monthsFilter = FitFilter(monthsFilter, Model.Contracts);

					monthIndexes = monthsFilter[commoditySymbol];
				}
				else
				{
					// Without a commodity symbol, months are 0 to n-1 for the stored basis length;
					// a length of 4 gives [0, 1, 2, 3].
					var columnCount = _spreadMatrix.PreferencesTable.GetPreference<int>(PreferencesKey.PyramidBasisLength);
					monthIndexes = new List<int>(columnCount);
					for (var i = 0; i < columnCount; i++)
					{
						monthIndexes.Add(i);
					}
				}

				// Do not change this line. There could have any issues because we need to compare months configured for Pyramid View with
				// strategies only (which determine horizontal axis of spread matrix).
				if (!PyramidCellStorage.VerifyFilterConsistency(strategiesFilter, monthIndexes))
				{
					strategiesFilter =
						new List<SpreadStrategy>(
							_spreadMatrix.PreferencesTable.GetDefaultValue<SpreadStrategy[]>(PreferencesKey.Strategies));
				}
			}

			// Strategies are set before months in both the rollback and the normal path.
			CellStorage.ApplyStrategiesFilter(strategiesFilter);

			if (monthIndexes != null && commoditySymbol != null)
			{
				// ReSharper disable once PossibleNullReferenceException
				var monthFilterToApply = new Dictionary<string, IList<int>>(1);
				monthFilterToApply.Add(commoditySymbol, monthIndexes);
				SetMonthsFilter(monthFilterToApply, dataActivityFilter);
			}
		}

		private void subscribeToSpreadMatrixPanel()
		{
			_spreadMatrixPanel.HScrollBar.ValueChanged += spreadMatrixPanel_HScrollBarValueChanged;
			_spreadMatrixPanel.VScrollBar.ValueChanged += spreadMatrixPanel_VScrollBarValueChanged;
		}

		private void unsubscribeFromSpreadMatrixPanel()
		{
			_spreadMatrixPanel.HScrollBar.ValueChanged -= spreadMatrixPanel_HScrollBarValueChanged;
			_spreadMatrixPanel.VScrollBar.ValueChanged -= spreadMatrixPanel_VScrollBarValueChanged;
		}

		/// <exclude/>
		protected override void UpdateMinimumSize()
		{
			// Minimum size is the cell area plus any visible scroll bar; a 100x40 area with a
			// 17-pixel horizontal bar gives 100x57.
			var minumimSize = _painter.CellAreaSize;
			if (_spreadMatrixPanel.HScrollBar.Visible)
			{
				minumimSize.Height += _spreadMatrixPanel.HScrollBar.Height;
			}
			if (_spreadMatrixPanel.VScrollBar.Visible)
			{
				minumimSize.Width += _spreadMatrixPanel.VScrollBar.Width;
			}
			_spreadMatrixPanel.MinimumSize = minumimSize;
		}

		/// <exclude/>
		protected internal PyramidPainter PyramidPainter
		{
			get { return _painter; }
		}

		/// <exclude/>
		public override void SerializeToArchive(IBitWriter archive)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");
			
			archive.SerializeUInt16(SPREAD_MATRIX_PIRAMYD_VIEW_VERSION);
			archive.SerializeListOfInt32AndListOfSpreadStrategy(DisplayedContractsAndStrategies);
			
			base.SerializeToArchive(archive);
		}

		/// <exclude/>
		public override void DeserializeFromArchive(IBitReader archive)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");
			
			// The lock orders this against model changes. With no model, an archive seen for the
			// first time is kept in _pendingArchive and the method returns. When the same archive
			// comes back, it is read even if Model is still null.
			lock (_modelSyncObj)
			{
				if (Model == null)
				{
					if (_pendingArchive != archive)
					{
						_pendingArchive = archive;
						return;
					}
				}
				
				// The version is read first, and only version 0 has a reader; any other value is
				// passed to Verify with false.
				var version = archive.DeserializeUInt16();
				if (version == SPREAD_MATRIX_PIRAMYD_VIEW_VERSION)
				{
					deserializeVersion0(archive);
				}
				else
				{
					QUAREVIAUtils.Verify(false, "Version {0} is not supported by {1}!", version, GetType());
				}
				
				base.DeserializeFromArchive(archive);
			}
		}

		private void deserializeVersion0(IBitReader archive)
		{
			DisplayedContractsAndStrategies = archive.DeserializeListOfInt32AndListOfSpreadStrategy();
		}

		/// <exclude/>
		protected override PainterBase ScrollablePainter
		{
			get { return _painter; }
		}

		/// <exclude/>
		protected override void UpdateSrollBars(bool isHorizontalScrollBarShallBeVisible, bool isVerticalScrollBarShallBeVisible)
		{
			// The horizontal bar sits along the bottom edge and loses the intersection square's
			// width when that square is visible. Its LargeChange is the painter width, so a page
			// step moves one screenful.
			if (isHorizontalScrollBarShallBeVisible)
			{
				_spreadMatrixPanel.HScrollBar.Location = new Point(0, _spreadMatrixPanel.Size.Height - _spreadMatrixPanel.HScrollBar.Height);
				_spreadMatrixPanel.HScrollBar.Width = _spreadMatrixPanel.Size.Width -
				                                      (_spreadMatrixPanel.ScrollbarIntersection.Visible ? _spreadMatrixPanel.ScrollbarIntersection.Width : 0);
				_spreadMatrixPanel.HScrollBar.LargeChange = _painter.Size.Width;
			}
			if (isVerticalScrollBarShallBeVisible)
			{
				// The vertical bar sits along the right edge, following the same rules with
				// heights in place of widths.
				_spreadMatrixPanel.VScrollBar.Location = new Point(_spreadMatrixPanel.Size.Width - _spreadMatrixPanel.VScrollBar.Width, 0);
				_spreadMatrixPanel.VScrollBar.Height = _spreadMatrixPanel.Size.Height -
				                                       (_spreadMatrixPanel.ScrollbarIntersection.Visible ? _spreadMatrixPanel.ScrollbarIntersection.Height : 0);
				_spreadMatrixPanel.VScrollBar.LargeChange = _painter.Size.Height;
			}
		}
	}
}
