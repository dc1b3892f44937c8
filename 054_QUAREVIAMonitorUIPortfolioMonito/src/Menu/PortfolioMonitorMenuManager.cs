/*
 * Builds the portfolio monitor grid's context menu for each click, decides which commands are
 * enabled or hidden, and reports the command the user picks. Initialize must run before any Set or
 * Show method, because they all go through the menu it creates. Callers first push state with the
 * Set methods: visibility flags, portfolios, and template and visual parameter flags.
 * ShowContextMenu then sets up the menu for the clicked area and re-enables a fixed list of
 * commands. It narrows that list by menu type, data source contents, row selection and grid band
 * style. When the menu closes after a command was picked, MenuCommandSelected carries the command,
 * its tag and the clicked area.
 */
namespace QUAREVIA.Monitor.UI.PortfolioMonitor.Menu
{
	using QUAREVIA.Framework.Core.Utility;
	using QUAREVIA.Market.Service.TradingComponentsContract.OrderGraphics;
	using QUAREVIA.Monitor.Domain.Data;
	using QUAREVIA.Monitor.Service.MonitorControllerContract;
	using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;
	using QUAREVIA.Monitor.UI.PortfolioMonitor.Grid;
	using QUAREVIA.Monitor.UI.PortfolioMonitor.Utility;
	using QUAREVIA.Market.Service.VisualParametersContract;
	using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View;
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Windows.Forms;

	/// <summary>
	/// Works on the GridControl passed to the base constructor and reads DataSource to decide what
	/// the menu offers.
	/// </summary>
	internal sealed class PortfolioMonitorMenuManager : GridControlExtension, IDisposable
	{
		#region  Private Fields

		/// <summary>
		/// Created in Initialize and set back to null in Dispose, so it is null before Initialize
		/// and after disposal.
		/// </summary>
		private PortfolioMonitorMenu _menu;
		/// <summary>
		/// Read on every show; when false, SetKeywords is disabled.
		/// </summary>
		private bool _canSaveToTemplate;
		/// <summary>
		/// When false, CopyVisualParameterCell is disabled in the Symbol menu.
		/// </summary>
		private bool _isVisualParametersGroupKnown;
		/// <summary>
		/// When false, PasteVisualParameterCell is disabled in the Symbol menu, in label and
		/// trading headers, and in child-band indicator headers.
		/// </summary>
		private bool _copiedVisualParametersExist;

		#endregion


		#region  Events

		/// <summary>
		/// Raised only from onMenuClosed, and only when a menu item was actually clicked.
		/// </summary>
		public event EventHandler<MenuCommandEventArgs> MenuCommandSelected;

		#endregion


		#region  Constructors and Destructor

		public PortfolioMonitorMenuManager(GridControl gridControl)		
			: base(gridControl)
		{
		}
		
		/// <summary>
		/// Calling Dispose again does nothing, because the first call sets the menu to null.
		/// </summary>
		public void Dispose()
		{
			if (_menu != null)
			{                
                // The handler is detached before disposal, so onMenuClosed does not run for a
                // Closed event raised while the menu is being disposed.
                _menu.Closed -= onMenuClosed;
			    _menu.Dispose();
				_menu = null;
			}
		}                              

		#endregion		
		

		#region  Public Methods

        /// <summary>
        /// Must be called before any other member, since the Set and Show methods use the menu
        /// without a null check.
        /// </summary>
        public override void Initialize()
		{
			base.Initialize();

            _menu = new PortfolioMonitorMenu(GridControl.ShortcutKeysCache);
            _menu.Closed += onMenuClosed;
		}

		/// <summary>
		/// The flag is read at each show by hideAnalyticsMenuItemsIfNecessary and
		/// hideSymbolPriceAlertMenuItem.
		/// </summary>
		public void SetAnalyticsMenuItemsVisibility(bool analyticsMenuItemsVisibile)
		{
			_menu.AnalyticsMenuItemsVisibile = analyticsMenuItemsVisibile;
		}

		/// <summary>
		/// Read by disableCopyToExcelMenuItems, where false disables CopyFilteredValue.
		/// </summary>
		public void SetLabelMenuItemsVisibility(bool labelMenuItemsVisibile)
		{
			_menu.LabelMenuItemsVisibile = labelMenuItemsVisibile;
		}

		/// <summary>
		/// Read only for position cells, where false hides OrderSpeculation and OrderFillEffect.
		/// </summary>
		public void SetTradingMenuItemsVisibility(bool tradingMenuItemsVisibile)
		{
			_menu.TradingMenuItemsVisibile = tradingMenuItemsVisibile;
		}

		public void SetPortfolios(IList<string> portfolios)
		{
			_menu.SetPortfolios(portfolios);
		}

		/// <summary>
		/// The value is only stored here and takes effect at the next ShowContextMenu.
		/// </summary>
		public void SetCanSaveToTemplate(bool canSave)
		{
			_canSaveToTemplate = canSave;
		}

		/// <summary>
		/// Stored here and used at the next show for the Symbol menu.
		/// </summary>
		public void SetVisualParametersGroupKnown(bool isKnown)
		{
			_isVisualParametersGroupKnown = isKnown;
		}

		/// <summary>
		/// Stored here and used at the next show by the Symbol and header paste rules.
		/// </summary>
		public void SetCopiedVisualParametersExist(bool exist)
		{
			_copiedVisualParametersExist = exist;
		}

		public void SetOrderGraphics(IOrderGraphics orderGraphics)
		{
			_menu.SetOrderGraphics(orderGraphics);
		}

		public void SetOrderFillEffectValues(IEnumerable<OrderFillEffect> orderFillEffects)
		{
			_menu.SetOrderFillEffectValues(orderFillEffects);
		}

		/// <summary>
		/// Setup must come first, because the state update reads the menu's Type and
		/// ClickedAreaInfo. Items are enabled and disabled before Show, so the user never sees a
		/// stale state.
		/// </summary>
		public void ShowContextMenu(Control control, PortfolioMonitorMenuType type, ViewAreaInfo clickedAreaInfo, Point location)
		{			
			_menu.Setup(clickedAreaInfo, type);			
			updateContextMenuItemsState();
			_menu.Show(control, location);
		}

		#endregion


		#region  Private Methods

		/// <summary>
		/// Disabling happens on the same menu object across shows, so each show starts by
		/// re-enabling these commands. Each command that a later rule in this class can disable
		/// appears in this list; a new disable rule needs a matching entry here, or the command
		/// stays disabled after it is disabled once.
		/// </summary>
		private void enableContextMenuItems()
		{
			_menu.EnableShownItems();
			_menu.EnableCommands(MonitorCommand.ChartForPositionContext);
			_menu.EnableCommands(MonitorCommand.ChartFeedForPositionContext);
			_menu.EnableCommands(MonitorCommand.ModifyConditions);
			_menu.EnableCommands(MonitorCommand.ChartNoPositionContext);
			_menu.EnableCommands(MonitorCommand.ChartFeedNoPositionContext);
			_menu.EnableCommands(MonitorCommand.ConvertPriceToChart);
			_menu.EnableCommands(MonitorCommand.ModifyCellPriceContext);
			_menu.EnableCommands(MonitorCommand.ModifyCellContext);
			_menu.EnableCommands(MonitorCommand.RemovePriceContext);
			_menu.EnableCommands(MonitorCommand.RemoveAlertConditionContext);
			_menu.EnableCommands(MonitorCommand.RemoveStudyContext);
			_menu.EnableCommands(MonitorCommand.ModifyCell);
			_menu.EnableCommands(MonitorCommand.ModifyCellPrice);
			_menu.EnableCommands(MonitorCommand.AddStudyOnStudy);
			_menu.EnableCommands(MonitorCommand.EditColumnsContext);
			_menu.EnableCommands(MonitorCommand.ModifyStudy);
			_menu.EnableCommands(MonitorCommand.RemoveChartContext);
			_menu.EnableCommands(MonitorCommand.ModifyAlertConditions);
			_menu.EnableCommands(MonitorCommand.ClearAlertsContext);
			_menu.EnableCommands(MonitorCommand.ConvertPriceToStudyContext);
			_menu.EnableCommands(MonitorCommand.ClearAlertHistory);
			_menu.EnableCommands(MonitorCommand.ResetCell);
			_menu.EnableCommands(MonitorCommand.ModifyStudies);
			_menu.EnableCommands(MonitorCommand.ConvertIndicatorToChartContext);
			_menu.EnableCommands(MonitorCommand.ConvertStudyToChartContext);
			_menu.EnableCommands(MonitorCommand.ConvertToChart);
			_menu.EnableCommands(MonitorCommand.Settings);
			_menu.EnableCommands(MonitorCommand.DefaultSizeColumnsToFit);
			_menu.EnableCommands(MonitorCommand.RecalculateOutputs);
			_menu.EnableCommands(MonitorCommand.DefaultSortBy);
			_menu.EnableCommands(MonitorCommand.DefaultSorting);
			_menu.EnableCommands(MonitorCommand.GridConfiguration);
			_menu.EnableCommands(MonitorCommand.OpenPortfolio);
			_menu.EnableCommands(MonitorCommand.FilterBy);
			_menu.EnableCommands(MonitorCommand.MoveSelectedRows);
			_menu.EnableCommands(MonitorCommand.SendPortfolio);
			_menu.EnableCommands(MonitorCommand.SetKeywords);
			_menu.EnableCommands(MonitorCommand.CopyValue);
			_menu.EnableCommands(MonitorCommand.RemoveOptionSeriesPriceAlertContext);
			_menu.EnableCommands(MonitorCommand.PriceAlerts);
			_menu.EnableCommands(MonitorCommand.AddOptionSeriesStudyAlertsContext);
			_menu.EnableCommands(MonitorCommand.RemovePriceAlertContext);
			_menu.EnableCommands(MonitorCommand.AddStudyAlertsContext);
			_menu.EnableCommands(MonitorCommand.AddNewStudyAlerts);
			_menu.EnableCommands(MonitorCommand.AddNewConditionAlerts);
			_menu.EnableCommands(MonitorCommand.AddConditionAlertsContext);
			_menu.EnableCommands(MonitorCommand.SendSelectedRows);
			_menu.EnableCommands(MonitorCommand.SaveAs);
			_menu.EnableCommands(MonitorCommand.SetPriceAlert);
			_menu.EnableCommands(MonitorCommand.RemovePriceAlert);
			_menu.EnableCommands(MonitorCommand.PasteSymbolsFromClipboard);
			_menu.EnableCommands(MonitorCommand.CopySymbolsForPasteSpecial);
			_menu.EnableCommands(MonitorCommand.CopySymbolsToClipboard);
			_menu.EnableCommands(MonitorCommand.CopyVisualParameters);
			_menu.EnableCommands(MonitorCommand.PasteVisualParameters);
			_menu.EnableCommands(MonitorCommand.ResetVisualParameterCells);
			_menu.EnableCommands(MonitorCommand.UsePortfolioVisualParameters);
			_menu.EnableCommands(MonitorCommand.UseMonitorVisualParameters);
			_menu.EnableCommands(MonitorCommand.CopyVisualParameterCell);
			_menu.EnableCommands(MonitorCommand.PasteVisualParameterCell);
			_menu.EnableCommands(MonitorCommand.AddNewAlerts);
			_menu.EnableCommands(MonitorCommand.ModifyConditionCells);
			_menu.EnableCommands(MonitorCommand.EditFormulaRawIndicator);
			_menu.EnableCommands(MonitorCommand.EditFormulaContext);
			_menu.EnableCommands(MonitorCommand.VisualParameters);
			_menu.EnableCommands(MonitorCommand.DefaultSizeColumn);
			_menu.EnableCommands(MonitorCommand.Sort);
			_menu.EnableCommands(MonitorCommand.DefaultSortDescending);
			_menu.EnableCommands(MonitorCommand.FilterDlg);
			_menu.EnableCommands(MonitorCommand.FilterClear);
			_menu.EnableCommands(MonitorCommand.DefaultSortAscending);
			_menu.EnableCommands(MonitorCommand.OrderSpeculation);
			_menu.EnableCommands(MonitorCommand.OrderFillEffect);
			_menu.EnableCommands(MonitorCommand.CopyFilteredValue);
			_menu.EnableCommands(MonitorCommand.ViewSettings);
			_menu.EnableCommands(MonitorCommand.TradingTrustedBuyMarket);
			_menu.EnableCommands(MonitorCommand.TradingTrustedBuyLimit);
			_menu.EnableCommands(MonitorCommand.TradingMenuSeparator);
			_menu.EnableCommands(MonitorCommand.TradingTrustedSell);
			_menu.EnableCommands(MonitorCommand.BuildOptionStrategyMask);
			_menu.EnableCommands(MonitorCommand.EditOptionChain);
			_menu.EnableCommands(MonitorCommand.QuoteDisseminationResponsiveQuoting);
			_menu.EnableCommands(MonitorCommand.QuoteDisseminationEnableTightLimit);
			_menu.EnableCommands(MonitorCommand.QuoteDisseminationSetPublish);
			_menu.EnableCommands(MonitorCommand.QuoteEntryMenuSeparator);
			_menu.EnableCommands(MonitorCommand.OpenPortfolioExplorer);
			_menu.EnableCommands(MonitorCommand.AnchoredRowsView);
			_menu.EnableCommands(MonitorCommand.CopyCondition);
			_menu.EnableCommands(MonitorCommand.CopyStudy);
		}

		/// <summary>
		/// The order matters. Everything is enabled first, then the template and analytics rules
		/// apply, and then the rules for the menu type, so later steps only take items away.
		/// Indicator menu types (ChartHeader, OutputHeader, ConditionHeader, OutputCell,
		/// ConditionCell) and any other type go through the default branch.
		/// </summary>
		private void updateContextMenuItemsState()
		{
			enableContextMenuItems();

			if (!_canSaveToTemplate)
			{
				_menu.DisableCommands(MonitorCommand.SetKeywords);
			}

			hideAnalyticsMenuItemsIfNecessary();

			// Each case combines helper rules for one clicked area. For example, a LabelCell
			// checks price alert removal, copy-to-Excel and filtering.
			switch (_menu.Type)
			{
				case PortfolioMonitorMenuType.Default:
					disableStudyRelatedItem(MonitorCommand.RemoveStudyContext);
					disableStudyRelatedItem(MonitorCommand.RemoveChartContext);
					disableSortingMenuItems();
					disableDefaultMenuSizeColumnToFitItem();
					break;
				case PortfolioMonitorMenuType.Symbol:
					disablePriceAlertsMenuItem();
					disableSymbolMenuItems();
					hideSymbolPriceAlertMenuItem();
					break;
				case PortfolioMonitorMenuType.LabelHeader:
					disableCopyToExcelMenuItems();
					disableLabelAndTradingHeaderMenuItems();
					disableFilterMenuItem();
					break;
				case PortfolioMonitorMenuType.TradingHeader:
					disableLabelAndTradingHeaderMenuItems();
					disableFilterMenuItem();
					disableTradingColumnsSortingGroupMenuItem();
					break;
				case PortfolioMonitorMenuType.LabelCell:
					disablePriceCellMenuItems();
					disableCopyToExcelMenuItems();
					disableFilterMenuItem();
					break;
				case PortfolioMonitorMenuType.PositionCell:
					disablePositionCellMenuItems();
					hideTradingMenuItemsIfNecessary();
					break;
				default:
					updateContextMenuIndicatorItemsState();
					break;
			}
		}

		/// <summary>
		/// If analytics items are visible and the data source has indicator columns,
		/// RemovePriceAlertContext is hidden and PriceAlerts stays. Otherwise PriceAlerts is hidden
		/// and RemovePriceAlertContext stays, so only one of the two is shown.
		/// </summary>
		private void hideSymbolPriceAlertMenuItem()
		{
			if (_menu.AnalyticsMenuItemsVisibile && DataSource.ContainsIndicatorColumns)
			{
				_menu.HideCommands(MonitorCommand.RemovePriceAlertContext);
			}
			else
			{
				_menu.HideCommands(MonitorCommand.PriceAlerts);
			}
		}

		/// <summary>
		/// Returns early when analytics items are visible; otherwise it hides the study, condition,
		/// chart and alert commands for every menu type.
		/// </summary>
		private void hideAnalyticsMenuItemsIfNecessary()
		{
			if (_menu.AnalyticsMenuItemsVisibile)
			{
				return;
			}
			
			_menu.HideCommands(MonitorCommand.ChartForPositionContext);
			_menu.HideCommands(MonitorCommand.ChartFeedForPositionContext);
			_menu.HideCommands(MonitorCommand.ModifyConditions);
			_menu.HideCommands(MonitorCommand.AddStudyOnStudy);
			_menu.HideCommands(MonitorCommand.EditColumnsContext);
			_menu.HideCommands(MonitorCommand.ModifyStudy);
			_menu.HideCommands(MonitorCommand.RemoveChartContext);
			_menu.HideCommands(MonitorCommand.ModifyAlertConditions);
			_menu.HideCommands(MonitorCommand.ConvertPriceToStudyContext);
			_menu.HideCommands(MonitorCommand.ResetCell);
			_menu.HideCommands(MonitorCommand.ModifyStudies);
			_menu.HideCommands(MonitorCommand.ConvertIndicatorToChartContext);
			_menu.HideCommands(MonitorCommand.ConvertStudyToChartContext);
			_menu.HideCommands(MonitorCommand.ConvertToChart);
			_menu.HideCommands(MonitorCommand.AddStudyAlertsContext);
			_menu.HideCommands(MonitorCommand.AddNewStudyAlerts);
			_menu.HideCommands(MonitorCommand.AddNewConditionAlerts);
			_menu.HideCommands(MonitorCommand.AddConditionAlertsContext);
			_menu.HideCommands(MonitorCommand.AddNewAlerts);
			_menu.HideCommands(MonitorCommand.ModifyConditionCells);
			_menu.HideCommands(MonitorCommand.EditFormulaRawIndicator);
			
			// For indicator output, output header and chart header menus, the value and filter
			// commands are hidden as well, since those areas show analytics data.
			if (_menu.Type == PortfolioMonitorMenuType.OutputCell ||
				_menu.Type == PortfolioMonitorMenuType.OutputHeader ||
				_menu.Type == PortfolioMonitorMenuType.ChartHeader)

			{
				_menu.HideCommands(MonitorCommand.CopyValue);
				_menu.HideCommands(MonitorCommand.FilterBy);
			}
		}

		/// <summary>
		/// Trading items are hidden only when the trading flag is off; otherwise enablement is left
		/// to disablePositionCellMenuItems.
		/// </summary>
		private void hideTradingMenuItemsIfNecessary()
		{
			if (_menu.TradingMenuItemsVisibile)
			{
				return;
			}

			_menu.HideCommands(MonitorCommand.OrderSpeculation);
			_menu.HideCommands(MonitorCommand.OrderFillEffect);
		}

		/// <summary>
		/// Shared by the LabelHeader and TradingHeader cases, which differ only in their other
		/// rules.
		/// </summary>
		private void disableLabelAndTradingHeaderMenuItems()
		{
			disablePriceAlertsMenuItem();
			disableStudyRelatedItem(MonitorCommand.RemoveStudyContext);
			disableStudyRelatedItem(MonitorCommand.RemoveChartContext);
			disablePasteVisualParametersMenuItem();
		}

		/// <summary>
		/// Does nothing unless the clicked column exists and matches the indicator column filter;
		/// types outside the indicator set also reach this method from the default branch and stop
		/// here.
		/// </summary>
		private void updateContextMenuIndicatorItemsState()
		{		
			if (_menu.ClickedAreaInfo.Column == null ||
				!_menu.ClickedAreaInfo.Column.Match(ColumnTypeFilter.IndicatorColumnFilter))
			{
				return;
			}

			// The cast depends on IndicatorColumnFilter matching only
			// IPortfolioMonitorIndicatorColumn instances; a non-matching column would throw
			// InvalidCastException here.
			var column = (IPortfolioMonitorIndicatorColumn)_menu.ClickedAreaInfo.Column;

			switch (_menu.Type)
			{
				// ChartHeader and ConditionHeader pass a fixed convert command to
				// disableConvertToChartItem. OutputHeader uses disableConvertStudyToChartItem,
				// which adds a compatibility check.
				case PortfolioMonitorMenuType.ChartHeader:
					disableConditionItems(column);
					disablePriceAlertsMenuItem();
					disableAddStudyAlertsMenuItem(column);
					disableAddConditionAlertsMenuItem(column);
					disableConvertToChartItem(MonitorCommand.ConvertIndicatorToChartContext);
					disableVisualParametersMenuItemsConsideringPivot();
					disableSortingGroupMenuItem();
					disableIndicatorRelatedFilterMenuItem();
					break;
				case PortfolioMonitorMenuType.OutputHeader:
					disableOutputHeaderMenuItems(column);
					disableAddStudyAlertsMenuItem(column);
					disableAddConditionAlertsMenuItem(column);
					disableConvertStudyToChartItem(column);
					disableStudyAdditionOnCurveItem(column);
					disableEditFormulaItem(column);
					disableConditionsModificationItem(MonitorCommand.EditColumnsContext, column);
					disableVisualParametersMenuItemsConsideringPivot();
					disableSortingGroupMenuItem();
					disableIndicatorRelatedFilterMenuItem();
					break;
				case PortfolioMonitorMenuType.ConditionHeader:
					disableConditionItems(column);
					disableAddConditionAlertsMenuItem(column);
					disableConvertToChartItem(MonitorCommand.ConvertStudyToChartContext);
					disableVisualParametersMenuItemsConsideringPivot();
					disableSortingGroupMenuItem();
					disableIndicatorRelatedFilterMenuItem();
					break;
				// Cell menus skip the visual parameter, sorting and filter rules that the header
				// cases apply.
				case PortfolioMonitorMenuType.OutputCell:
					disableAddStudyAlertsMenuItem(column);
					disableAddConditionAlertsMenuItem(column);
					disableConvertIndicatorCellToChartItem(column);
					disableModifyCellMenuItems(column);
					break;
				case PortfolioMonitorMenuType.ConditionCell:
					disableAddConditionAlertsMenuItem(column);
					disableConditionsModificationItem(MonitorCommand.ResetCell, column);
					disableConvertIndicatorCellToChartItem(column);
					disableModifyCellMenuItems(column);
					break;
			}
		}

		/// <summary>
		/// For indicator headers, FilterBy needs both a child-band click and a filterable data
		/// type; failing either one disables it.
		/// </summary>
		private void disableIndicatorRelatedFilterMenuItem()
		{
			if (!isChildBandClicked() || !isColumnDataTypeSupported(_menu.ClickedAreaInfo.Column))
			{
				_menu.DisableCommands(MonitorCommand.FilterBy);
			}
		}

		private void disableFilterMenuItem()
		{
			if (!isColumnDataTypeSupported(_menu.ClickedAreaInfo.Column))
			{
				_menu.DisableCommands(MonitorCommand.FilterBy);
			}
		}

		/// <summary>
		/// A null column is treated as not filterable. Only String, Time and Number data types
		/// support filtering; other types return false.
		/// </summary>
		private static bool isColumnDataTypeSupported(IPortfolioMonitorColumn column)
		{
			if (column == null)
			{
				return false;
			}

			var dataType = column.DataType;
			return dataType == DataType.String ||
				   dataType == DataType.Time ||
				   dataType == DataType.Number;
		}

		/// <summary>
		/// Paste is possible only after visual parameters have been copied, as reported through
		/// SetCopiedVisualParametersExist.
		/// </summary>
		private void disablePasteVisualParametersMenuItem()
		{
			if (!_copiedVisualParametersExist)
			{
				_menu.DisableCommands(MonitorCommand.PasteVisualParameterCell);
			}
		}

		/// <summary>
		/// On a parent-band header, all three visual parameter commands are disabled. On a child
		/// band, only paste is checked, against the copied parameters flag.
		/// </summary>
		private void disableVisualParametersMenuItemsConsideringPivot()
		{
			if (!isChildBandClicked())
			{
				_menu.DisableCommands(MonitorCommand.VisualParameters);
				_menu.DisableCommands(MonitorCommand.CopyVisualParameterCell);
				_menu.DisableCommands(MonitorCommand.PasteVisualParameterCell);
			}
			else 
			{
				disablePasteVisualParametersMenuItem();
			}
		}

		/// <summary>
		/// DefaultSortAscending stays enabled only when the child band was clicked.
		/// </summary>
		private void disableSortingGroupMenuItem()
		{
			if (!isChildBandClicked())
			{
				_menu.DisableCommands(MonitorCommand.DefaultSortAscending);
			}
		}

		/// <summary>
		/// A null column or any order, working-order, RFQ, speculation or fill-effect button column
		/// disables DefaultSortAscending. Other trading header columns keep it.
		/// </summary>
		private void disableTradingColumnsSortingGroupMenuItem()
		{
			var column = _menu.ClickedAreaInfo.Column;

			if (column == null || 
				column.Match(ColumnTypeFilter.TradingMarketOrderButtonColumnFilter) ||
				column.Match(ColumnTypeFilter.TradingDefaultOrderButtonColumnFilter) || 
                column.Match(ColumnTypeFilter.WorkingOrdersColumnFilter) || 
                column.Match(ColumnTypeFilter.RfqButtonColumnFilter) ||
				column.Match(ColumnTypeFilter.OrderSpeculationButtonColumnFilter) ||
				column.Match(ColumnTypeFilter.OrderFillEffectColumnFilter))
			{
				_menu.DisableCommands(MonitorCommand.DefaultSortAscending);
			}
		}

		/// <summary>
		/// Outside the symbol header, Sort is disabled and the double-pass check is skipped. In the
		/// symbol header, double-pass sorting disables DefaultSortBy and DefaultSorting instead.
		/// </summary>
		private void disableSortingMenuItems()
		{
			if (_menu.ClickedAreaInfo.ViewAreaType != ViewAreaType.SymbolHeader)
			{
				_menu.DisableCommands(MonitorCommand.Sort);
				return;
			}
			
			if (GridControl.SortingData.SortingType == SortingType.DoublePass)
			{
				_menu.DisableCommands(MonitorCommand.DefaultSortBy);
				_menu.DisableCommands(MonitorCommand.DefaultSorting);
			}
		}

		/// <summary>
		/// EditFormulaRawIndicator needs both colors and study compatibility, while ModifyStudy
		/// needs only compatibility. For example, a compatible column without colors keeps
		/// ModifyStudy but loses EditFormulaRawIndicator.
		/// </summary>
		private void disableOutputHeaderMenuItems(IPortfolioMonitorIndicatorColumn column)
		{
			if (!column.HasColors || !column.IsStudyCompatibleWithUnderlying)
			{
				_menu.DisableCommands(MonitorCommand.EditFormulaRawIndicator);
			}
			if (!column.IsStudyCompatibleWithUnderlying)
			{
				_menu.DisableCommands(MonitorCommand.ModifyStudy);
			}
		}

		/// <summary>
		/// Only custom studies keep EditFormulaContext enabled.
		/// </summary>
		private void disableEditFormulaItem(IPortfolioMonitorIndicatorColumn column)
		{
			if (!column.IsCustomStudy)
			{
				_menu.DisableCommands(MonitorCommand.EditFormulaContext);
			}
		}

		/// <summary>
		/// Several rules can disable the same command. For example, AddNewAlerts is disabled when
		/// no selected row is resolved, when there are no indicator columns, when no row is pointed
		/// at, or when several symbols are selected.
		/// </summary>
		private void disableSymbolMenuItems()
		{
			// The clipboard is read on each show, so the paste commands reflect what is in it at
			// that moment.
			if (ClipboardUtility.GetSymbolsInClipboard().Count == 0)
			{
				_menu.DisableCommands(MonitorCommand.PasteSymbolsFromClipboard);
				_menu.DisableCommands(MonitorCommand.CopySymbolsForPasteSpecial);
			}

			// The boolean argument selects study outputs (true, for study alerts) or conditions
			// (false, for condition alerts).
			if (!containsIndicatorForAlert(_menu.ClickedAreaInfo.SelectedRows, true))
			{
				_menu.DisableCommands(MonitorCommand.AddStudyAlertsContext);
			}

			if (!containsIndicatorForAlert(_menu.ClickedAreaInfo.SelectedRows, false))
			{
				_menu.DisableCommands(MonitorCommand.AddNewConditionAlerts);
			}

			if (!_menu.ClickedAreaInfo.HasRowSelection)
			{
				_menu.DisableCommands(MonitorCommand.VisualParameters);
			}

			if (!_isVisualParametersGroupKnown)
			{
				_menu.DisableCommands(MonitorCommand.CopyVisualParameterCell);
			}

			if (!_copiedVisualParametersExist)
			{
				_menu.DisableCommands(MonitorCommand.PasteVisualParameterCell);
				
			}
			if (!containsResolvedSymbol(_menu.ClickedAreaInfo.SelectedRows) ||
				!DataSource.ContainsIndicatorColumns)
			{
				_menu.DisableCommands(MonitorCommand.ModifyStudies);
				_menu.DisableCommands(MonitorCommand.AddNewAlerts);
			}

			// Without a pointed row, all commands that act on one row are disabled. With a row
			// that is not options related, only EditOptionChain is disabled.
			if (_menu.ClickedAreaInfo.PointedRow == null)
			{
				_menu.DisableCommands(MonitorCommand.SetPriceAlert);
				_menu.DisableCommands(MonitorCommand.RemovePriceAlert);
				_menu.DisableCommands(MonitorCommand.ModifyCell);
				_menu.DisableCommands(MonitorCommand.AddNewAlerts);
				_menu.DisableCommands(MonitorCommand.CopyFilteredValue);
				_menu.DisableCommands(MonitorCommand.TradingTrustedBuyMarket);
				_menu.DisableCommands(MonitorCommand.TradingTrustedBuyLimit);
				_menu.DisableCommands(MonitorCommand.TradingTrustedSell);
				_menu.DisableCommands(MonitorCommand.BuildOptionStrategyMask);
				_menu.DisableCommands(MonitorCommand.EditOptionChain);
			}
            else if (!_menu.ClickedAreaInfo.PointedRow.SymbolSpecification.IsOptionsRelated)
            {
                //option menu
                _menu.DisableCommands(MonitorCommand.EditOptionChain);
            }

			if (_menu.ClickedAreaInfo.HasMultipleSymbolSelection)
			{
				_menu.DisableCommands(MonitorCommand.ModifyCellPrice);
				_menu.DisableCommands(MonitorCommand.AddNewAlerts);
			}

			// The null check is needed because isSymbolResolved dereferences the row. A pointed
			// but unresolved row also loses the trading and option commands.
			if (_menu.ClickedAreaInfo.PointedRow != null && !isSymbolResolved(_menu.ClickedAreaInfo.PointedRow))
			{
				_menu.DisableCommands(MonitorCommand.TradingTrustedBuyMarket);
				_menu.DisableCommands(MonitorCommand.TradingTrustedBuyLimit);
				_menu.DisableCommands(MonitorCommand.TradingTrustedSell);
				_menu.DisableCommands(MonitorCommand.BuildOptionStrategyMask);
				_menu.DisableCommands(MonitorCommand.EditOptionChain);
			}
		}

		/// <summary>
		/// An empty cell loses both editing commands. A filled cell follows the same color and
		/// compatibility rule as the output header. ResetCell depends only on compatibility.
		/// </summary>
		private void disableModifyCellMenuItems(IPortfolioMonitorIndicatorColumn column)
		{
			if (_menu.ClickedAreaInfo.Cell.IsEmpty)
			{
				_menu.DisableCommands(MonitorCommand.EditFormulaRawIndicator);
				_menu.DisableCommands(MonitorCommand.ModifyConditionCells);
			}
			else if (!column.HasColors || !column.IsStudyCompatibleWithUnderlying)
			{
				_menu.DisableCommands(MonitorCommand.EditFormulaRawIndicator);
			}

			if (!column.IsStudyCompatibleWithUnderlying)
			{
				_menu.DisableCommands(MonitorCommand.ResetCell);
			}
		}

		/// <summary>
		/// Skipped for a ConditionHeader in a two-band grid. In every other case, a column that
		/// cannot manage chart conditions loses the three condition-editing commands.
		/// </summary>
		private void disableConditionItems(IPortfolioMonitorIndicatorColumn column)
		{
			if (_menu.Type != PortfolioMonitorMenuType.ConditionHeader ||
				GridControl.GroupStyle != ColumnGroupStyle.TwoBands)
			{
				if (!column.CanChartManageConditions)
				{
					_menu.DisableCommands(MonitorCommand.ModifyConditions);
					_menu.DisableCommands(MonitorCommand.ModifyConditionCells);
					_menu.DisableCommands(MonitorCommand.EditFormulaRawIndicator);
				}
			}
		}

		/// <summary>
		/// RemovePriceAlertContext needs a resolved pointed row and price alert enablements in the
		/// data source.
		/// </summary>
		private void disablePriceCellMenuItems()
		{
			if (!isSymbolResolved(_menu.ClickedAreaInfo.PointedRow) || !DataSource.HasPriceAlertEnablements)
			{
				_menu.DisableCommands(MonitorCommand.RemovePriceAlertContext);
			}
		}

		/// <summary>
		/// Only the NotFound resolve state counts as invalid here, so rows in other unresolved
		/// states keep CopyFilteredValue unless the grid has no rows or label items are hidden.
		/// </summary>
		private void disableCopyToExcelMenuItems()
		{
			var isInvalidSymbol = false;

			if (_menu.ClickedAreaInfo.PointedRow != null)
			{
				isInvalidSymbol = (_menu.ClickedAreaInfo.PointedRow.SymbolSpecification.ResolveState == ResolveState.NotFound);
			}

			if (isInvalidSymbol || DataSource.Rows.Count == 0 || !_menu.LabelMenuItemsVisibile)
			{
				_menu.DisableCommands(MonitorCommand.CopyFilteredValue);
			}
		}

		/// <summary>
		/// All four price alert commands are enabled or disabled together, based on
		/// isPriceAlertsEnabled.
		/// </summary>
		private void disablePriceAlertsMenuItem()
		{
			if (!isPriceAlertsEnabled())
			{
				_menu.DisableCommands(MonitorCommand.AddOptionSeriesStudyAlertsContext);
				_menu.DisableCommands(MonitorCommand.RemovePriceAlertContext);
				_menu.DisableCommands(MonitorCommand.RemoveOptionSeriesPriceAlertContext);
				_menu.DisableCommands(MonitorCommand.PriceAlerts);
			}
		}

		/// <summary>
		/// The lookup key depends on band style and menu type, checked in order. A one-band
		/// ChartHeader looks up by ChartId. In two bands, a ConditionHeader always gets false and
		/// other types use IndicatorKey. Other one-band cases are an OutputCell, checked by cell
		/// and column, or a ConditionCell, which is always false. Anything else is checked by
		/// column. For example, a two-band OutputCell uses IndicatorKey, because the band check
		/// comes first.
		/// </summary>
		private void disableAddStudyAlertsMenuItem(IPortfolioMonitorIndicatorColumn column)
		{
			bool containsIndicatorForAlert;

			if (_menu.ClickedAreaInfo.GroupStyle == ColumnGroupStyle.OneBand &&
				_menu.Type == PortfolioMonitorMenuType.ChartHeader)
			{
				containsIndicatorForAlert = DataSource.ContainsIndicatorForAlert(column.ChartId, true);
			}
			else if (_menu.ClickedAreaInfo.GroupStyle == ColumnGroupStyle.TwoBands)
			{
				if (_menu.Type == PortfolioMonitorMenuType.ConditionHeader)
				{
					containsIndicatorForAlert = false;
				}
				else
				{
					containsIndicatorForAlert = DataSource.ContainsIndicatorForAlert(column.IndicatorKey, true);
				}
			}
			else if (_menu.Type == PortfolioMonitorMenuType.OutputCell)
			{
				containsIndicatorForAlert = DataSource.ContainsOutputForAlert(_menu.ClickedAreaInfo.Cell, _menu.ClickedAreaInfo.Column);
			}
			else if (_menu.Type == PortfolioMonitorMenuType.ConditionCell)
			{
				containsIndicatorForAlert = false;
			}
			else
			{
				containsIndicatorForAlert = DataSource.ContainsIndicatorForAlert(_menu.ClickedAreaInfo.Column, true);
			}

			if (!containsIndicatorForAlert)
			{
				_menu.DisableCommands(MonitorCommand.AddStudyAlertsContext);
				_menu.DisableCommands(MonitorCommand.AddNewStudyAlerts);
			}
		}

		/// <summary>
		/// Same pattern as the study alert check, but with false for conditions. A two-band
		/// ConditionHeader uses IndicatorKey, and output and condition cells are checked by cell
		/// and column in both band styles.
		/// </summary>
		private void disableAddConditionAlertsMenuItem(IPortfolioMonitorIndicatorColumn column)
		{
			bool containsIndicatorForAlert;

			if (_menu.ClickedAreaInfo.GroupStyle == ColumnGroupStyle.OneBand &&
				_menu.Type == PortfolioMonitorMenuType.ChartHeader)
			{
				containsIndicatorForAlert = DataSource.ContainsIndicatorForAlert(column.ChartId, false);
			}
			else if (_menu.ClickedAreaInfo.GroupStyle == ColumnGroupStyle.TwoBands &&
					_menu.Type == PortfolioMonitorMenuType.ConditionHeader)
			{
				containsIndicatorForAlert = DataSource.ContainsIndicatorForAlert(column.IndicatorKey, false);
			}
			else if (_menu.Type == PortfolioMonitorMenuType.OutputCell || _menu.Type == PortfolioMonitorMenuType.ConditionCell)
			{
				containsIndicatorForAlert = DataSource.ContainsConditionsForAlert(_menu.ClickedAreaInfo.Cell,
												_menu.ClickedAreaInfo.Column);
			}
			else
			{
				containsIndicatorForAlert = DataSource.ContainsConditionsForAlert(_menu.ClickedAreaInfo.Column);
			}

			if (!containsIndicatorForAlert)
			{
				_menu.DisableCommands(MonitorCommand.AddConditionAlertsContext);
				_menu.DisableCommands(MonitorCommand.AddNewConditionAlerts);
			}
		}

		/// <summary>
		/// The command is disabled if the study is incompatible with the underlying or if no
		/// filtered row is resolved; either condition is enough.
		/// </summary>
		private void disableConvertStudyToChartItem(IPortfolioMonitorIndicatorColumn column)
		{
			if (!column.IsStudyCompatibleWithUnderlying)
			{
				_menu.DisableCommands(MonitorCommand.ConvertStudyToChartContext);
			}

			disableConvertToChartItem(MonitorCommand.ConvertStudyToChartContext);
		}

		/// <summary>
		/// One resolved filtered row is enough to keep the command, and the loop returns at the
		/// first one. With no filtered rows, the command is disabled.
		/// </summary>
		private void disableConvertToChartItem(MonitorCommand menuCommand)
		{
			foreach (var row in DataSource.FilteredRows)
			{
				if (isSymbolResolved(row))
				{
					return;
				}
			}

			_menu.DisableCommands(menuCommand);
		}

		/// <summary>
		/// Cells whose status is Long, Short or Flat, or whose column is incompatible with the
		/// underlying, cannot be converted to a chart.
		/// </summary>
		private void disableConvertIndicatorCellToChartItem(IPortfolioMonitorIndicatorColumn column)
		{
			if (_menu.ClickedAreaInfo.Cell.CellState.Status == MonitorCellStatus.Long ||
				_menu.ClickedAreaInfo.Cell.CellState.Status == MonitorCellStatus.Short ||
				_menu.ClickedAreaInfo.Cell.CellState.Status == MonitorCellStatus.Flat ||
				!column.IsStudyCompatibleWithUnderlying)
			{
				_menu.DisableCommands(MonitorCommand.ConvertToChart);
			}
		}

		/// <summary>
		/// Disables the given study or chart removal command when the data source holds no studies.
		/// </summary>
		private void disableStudyRelatedItem(MonitorCommand menuCommand)
		{
			if (!DataSource.ContainsStudies)
			{
				_menu.DisableCommands(menuCommand);
			}
		}

		/// <summary>
		/// Size-to-fit in the default menu is allowed only from the symbol header.
		/// </summary>
		private void disableDefaultMenuSizeColumnToFitItem()
		{
			if (_menu.ClickedAreaInfo.ViewAreaType != ViewAreaType.SymbolHeader)
			{
				_menu.DisableCommands(MonitorCommand.DefaultSizeColumnsToFit);
			}
		}

		/// <summary>
		/// The caller picks the command: EditColumnsContext for output headers and ResetCell for
		/// condition cells.
		/// </summary>
		private void disableConditionsModificationItem(MonitorCommand menuCommand, IPortfolioMonitorIndicatorColumn column)
		{
			if (!column.CanManageConditions)
			{
				_menu.DisableCommands(menuCommand);
			}
		}

		/// <summary>
		/// A study can be added on the column only if it can serve as an underlying and is visible
		/// in the template.
		/// </summary>
		private void disableStudyAdditionOnCurveItem(IPortfolioMonitorIndicatorColumn column)
		{
			if (!column.CanBeUnderlyingForStudy || !column.IsVisibleInTemplate)
			{
				_menu.DisableCommands(MonitorCommand.AddStudyOnStudy);
			}
		}

		/// <summary>
		/// The as cast yields null when the clicked cell does not implement IPositionCell, and null
		/// is treated like an empty cell. Order commands need a non-empty cell with data and an
		/// actual position.
		/// </summary>
		private void disablePositionCellMenuItems()
        {
            var positionCell = _menu.ClickedAreaInfo.Cell as IPositionCell;

            if (positionCell == null ||
				positionCell.IsEmpty || 
				!positionCell.CellState.HasData ||
				!positionCell.HasPosition)
			{
				_menu.DisableCommands(MonitorCommand.OrderSpeculation);
				_menu.DisableCommands(MonitorCommand.OrderFillEffect);
			}
		}

		#endregion
        
        
		#region  Event Handling

        /// <summary>
        /// NoCommand means the menu closed without a selection, so no event is raised.
        /// </summary>
        private void onMenuClosed(object sender, EventArgs e)
		{
			if (_menu.LastClickedItemCommand != MonitorCommand.NoCommand)
			{
				EventsHelper.InvokeEventHandler(MenuCommandSelected,
											this,
											new MenuCommandEventArgs(_menu.LastClickedItemCommand,
													_menu.LastClickedItemTag,
													_menu.ClickedAreaInfo));
			}
		}		

		#endregion

		
		#region  Utilities

        /// <summary>
        /// An empty sequence returns false.
        /// </summary>
        private static bool containsResolvedSymbol(IEnumerable<IPortfolioMonitorRow> rows)
		{
            foreach (var row in rows)
			{
				if (isSymbolResolved(row))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// A row counts only if its symbol is resolved and the data source has an alertable
		/// indicator for it. The flag selects outputs or conditions, and the loop stops at the
		/// first match.
		/// </summary>
		private bool containsIndicatorForAlert(IEnumerable<IPortfolioMonitorRow> rows, bool toCheckOutputs)
		{
			foreach (var row in rows)
			{
				if (isSymbolResolved(row) && DataSource.ContainsIndicatorForAlert(row, toCheckOutputs))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Price alerts need four things: enablements in the data source, a click outside the
		/// new-row area, at least one resolved row anywhere in the grid, and, when rows are
		/// selected, at least one resolved row among them.
		/// </summary>
		private bool isPriceAlertsEnabled()
		{
			if (!DataSource.HasPriceAlertEnablements ||
				_menu.ClickedAreaInfo.ViewAreaType == ViewAreaType.NewRowHeaderOrSymbolCell)
			{
				return false;
			}

			var containsResolvedSymbolValue = false;

			// The loop stops at the first resolved row; with no rows, the flag stays false and the
			// method returns false.
			foreach (var row in DataSource.Rows)
			{
				containsResolvedSymbolValue = isSymbolResolved(row);

				if (containsResolvedSymbolValue)
				{
					break;
				}
			}

			if (!containsResolvedSymbolValue)
			{
				return false;
			}

			// Without a row selection, the grid-wide check above is enough.
			if (_menu.ClickedAreaInfo.HasRowSelection)
			{
				var containsPriceEnabledSymbol = false;

				foreach (var row in _menu.ClickedAreaInfo.SelectedRows)
				{
					containsPriceEnabledSymbol = (row.SymbolSpecification.ResolveState == ResolveState.Resolved);

					if (containsPriceEnabledSymbol)
					{
						break;
					}
				}

				if (!containsPriceEnabledSymbol)
				{
					return false;
				}
			}

			return true;
		}        

		/// <summary>
		/// A chart header counts as a child band in a two-band grid; any other menu type counts as
		/// one only in a one-band grid. For example, an OutputHeader in a two-band grid returns
		/// false.
		/// </summary>
		private bool isChildBandClicked()
		{
			return (_menu.Type == PortfolioMonitorMenuType.ChartHeader &&
					GridControl.GroupStyle == ColumnGroupStyle.TwoBands) || 
				   (_menu.Type != PortfolioMonitorMenuType.ChartHeader &&
					GridControl.GroupStyle == ColumnGroupStyle.OneBand);
		}

        /// <summary>
        /// Only the Resolved state counts; a null row throws NullReferenceException when
        /// SymbolSpecification is read.
        /// </summary>
        private static bool isSymbolResolved(IPortfolioMonitorRow row)
        {
            return row.SymbolSpecification.ResolveState == ResolveState.Resolved;
        }

		#endregion		
	}
}
