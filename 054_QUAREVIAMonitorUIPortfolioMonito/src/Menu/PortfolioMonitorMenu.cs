/*
 * Builds the right-click menus of a portfolio monitor grid. For each menu type it lists command
 * items, separators and portfolio entries, and it fills item captions with names taken from the
 * clicked column and row. Callers first hand over the portfolio names, the order graphics service
 * and the offered fill effects, because the builders and captions read those fields. Setup then
 * stores the clicked area, computes the caption parameters in updateMenuItemsText, and only
 * afterwards lets the base menu set up the requested type. The overrides give the base each type's
 * items, each command's drop-down type and each command's caption, and a click records the item's
 * tag for LastClickedItemTag.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using QUAREVIA.Framework.UI.Controls.Menu;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Service.ComponentsContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View;
using QUAREVIA.Monitor.UI.PortfolioMonitor.Utility;
using QUAREVIA.Monitor.Service.Resources;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Service.TradingComponentsContract.OrderGraphics;

using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;

using OrderFillEffect = QUAREVIA.Monitor.Domain.Data.OrderFillEffect;
using TradingOrderFillEffect = QUAREVIA.Market.Service.OrdPosTrkAdapterContract.OrderFillEffect;
using OrderSpeculationType = QUAREVIA.Market.Service.OrdPosTrkAdapterContract.OrderSpeculationType;
using ToolStripMenuItem = QUAREVIA.Framework.UI.Controls.Menu.ToolStripMenuItem;

namespace QUAREVIA.Monitor.UI.PortfolioMonitor.Menu
{
    using PortfolioMonitor = QUAREVIA.Monitor.Service.Resources.PortfolioMonitor;

    /// <summary>
    /// Portfolio Monitor menu class.
    /// </summary>
    internal sealed class PortfolioMonitorMenu : CommandMenuBase<PortfolioMonitorMenuType, MonitorCommand>
    {
        #region Fields

        /// <summary>
        /// Source of the speculation-type and fill-effect captions in GetMenuItemTextFormat. While
        /// it is null, the three speculation-type captions and the five fill-effect captions are
        /// empty strings.
        /// </summary>
        private IOrderGraphics _orderGraphics;
        /// <summary>
        /// Effects offered by the fill-effect cell menu, in the order given.
        /// createOrderFillEffectCellMenuItems enumerates it directly, so it must hold a non-null
        /// sequence before that menu type is built.
        /// </summary>
        private IEnumerable<OrderFillEffect> _orderFillEffects;
        /// <summary>
        /// Portfolio names in the order SetPortfolios received them. Each one becomes one indented
        /// item in the next Portfolios build.
        /// </summary>
        private readonly List<string> _portfolios = new List<string>();
        /// <summary>
        /// Items built for the portfolio names by the most recent Portfolios build. GetCommand
        /// recognises a portfolio click by membership in this list, so the list is cleared and
        /// refilled on each build and never holds the header or a separator.
        /// </summary>
        private readonly List<ToolStripItem> _portfolioItems = new List<ToolStripItem>();
        /// <summary>
        /// Area from the last Setup, null before it. updateMenuItemsText reads its column, row,
        /// area type, group style and multiple-selection flag, and several builders cast or switch
        /// on it, so it must describe the click the menu is being built for.
        /// </summary>
        private ViewAreaInfo _clickedAreaInfo;
        /// <summary>
        /// Tag of the most recently clicked item. It is replaced on every click and not cleared by
        /// Setup, so it can still belong to an earlier menu.
        /// </summary>
        private object _lastClickedItemTag;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Hands the base the Empty type, NoCommand and the shortcut-key cache. Everything else
        /// arrives later through the setters and Setup.
        /// </summary>
        public PortfolioMonitorMenu(ShortcutKeysCache<MonitorCommand> shortcutKeysCache)
            : base(PortfolioMonitorMenuType.Empty, MonitorCommand.NoCommand, shortcutKeysCache)
        { }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// For an item from the Portfolios drop-down this is the bare portfolio name, set as its
        /// Tag in createPortfoliosMenuItems. For any other item it is whatever Tag that item
        /// carries, possibly null.
        /// </summary>
        public object LastClickedItemTag
        {
            get { return _lastClickedItemTag; }
        }

        /// <summary>
        /// Null until the first Setup; afterwards it returns the value Setup stored, which is the
        /// same area updateMenuItemsText and the builders used.
        /// </summary>
        public ViewAreaInfo ClickedAreaInfo
        {
            get { return _clickedAreaInfo; }
        }

        public bool AnalyticsMenuItemsVisibile
        {
            get;
            set;
        }

        public bool LabelMenuItemsVisibile
        {
            get;
            set;
        }

        public bool TradingMenuItemsVisibile
        {
            get;
            set;
        }

        #endregion Properties

        #region Interface

        /// <summary>
        /// Replaces the stored names rather than merging them. A null argument leaves the list
        /// empty, so the next Portfolios build shows only its two fixed commands. The sequence is
        /// enumerated once here, so later changes to the caller's sequence do not reach the menu.
        /// </summary>
        public void SetPortfolios(IEnumerable<string> portfolios)
        {
            _portfolios.Clear();
            if (portfolios != null)
            {
                _portfolios.AddRange(portfolios);
            }
        }

        /// <summary>
        /// Null is accepted and makes the speculation-type and fill-effect captions empty strings.
        /// </summary>
        public void SetOrderGraphics(IOrderGraphics orderGraphics)
        {
            _orderGraphics = orderGraphics;
        }

        /// <summary>
        /// Disables the items of the commands, as the menu manager does after enabling the
        /// commands of the clicked area when one of them does not apply.
        /// </summary>
        public void DisableCommands(params MonitorCommand[] commands)
        {
            // An empty argument list disables nothing. Items are only switched off here;
            // EnableShownItems is what switches them back on.
            foreach (MonitorCommand command in commands)
            {
                GetOrCreateItemWithSubItems(command).Enabled = false;
            }
        }

        /// <summary>
        /// Enables the items the menu type set up last shows, with the items of their drop-downs,
        /// before the manager disables the commands that do not apply to the clicked area.
        /// </summary>
        public void EnableShownItems()
        {
            // Starts at the top-level Items and recurses through every drop-down, so items that an
            // earlier DisableCommands switched off inside a sub-menu come back on too.
            enableItems(Items);
        }

        /// <summary>
        /// The sequence is kept as given, not copied, and is enumerated again each time the
        /// fill-effect cell menu is built.
        /// </summary>
        public void SetOrderFillEffectValues(IEnumerable<OrderFillEffect> orderFillEffects)
        {
            _orderFillEffects = orderFillEffects;
        }

        public void Setup(ViewAreaInfo clickedAreaInfo, PortfolioMonitorMenuType menuType)
        {
            // The area is stored first, after passing EnsureArgumentNotNull, because
            // updateMenuItemsText and the item builders both read _clickedAreaInfo.
            _clickedAreaInfo = QUAREVIAUtils.EnsureArgumentNotNull(clickedAreaInfo, "clickedAreaInfo");

            // Runs before SetUpDisabledMenu so that the caption parameters already describe this
            // area when the base sets up the menu of menuType.
            updateMenuItemsText();

            SetUpDisabledMenu(menuType);
        }

        /// <summary>
        /// Returns true for ten menu types and false for the rest: Empty, every Edit type, every
        /// cell type except the fill-effect cell, and the drop-down groups. Portfolios reads
        /// _portfolios, OrderFillEffectCell reads _orderFillEffects, and Default and Symbol both
        /// hold AddPortfolioGroup, whose drop-down type is Portfolios.
        /// </summary>
        public static bool IsDataPreparationNeeded(PortfolioMonitorMenuType menuType)
        {
            return menuType == PortfolioMonitorMenuType.Default
                || menuType == PortfolioMonitorMenuType.Symbol
                || menuType == PortfolioMonitorMenuType.LabelHeader
                || menuType == PortfolioMonitorMenuType.Portfolios
                || menuType == PortfolioMonitorMenuType.ConditionHeader
                || menuType == PortfolioMonitorMenuType.OutputHeader
                || menuType == PortfolioMonitorMenuType.ChartHeader
                || menuType == PortfolioMonitorMenuType.TradingHeader
                || menuType == PortfolioMonitorMenuType.OrderFillEffectCell
                || menuType == PortfolioMonitorMenuType.UserValueHeader;
        }

        #endregion Interface

        #region Methods

        protected override void OnItemClicked(ToolStripItemClickedEventArgs e)
        {
            // The tag is stored before the base runs, so anything the base triggers for this click
            // already reads the new value through LastClickedItemTag.
            _lastClickedItemTag = e.ClickedItem.Tag;
            base.OnItemClicked(e);
        }

        /// <summary>
        /// Reports every type as dynamic. Portfolio items are rebuilt from _portfolios and caption
        /// parameters change with each Setup, so no type's items stay fixed between openings.
        /// </summary>
        protected override bool IsMenuDynamic(PortfolioMonitorMenuType menuType)
        {
            return true; // always re-create menus (e.g. for bar build spec name title)
        }

        /// <summary>Gets command by toolstrip menu item. Override the method in inheritor for custom logic.</summary>
        /// <param name="item">Clicked toolstrip menu item</param>
        /// <returns>Corresponding <see cref="MonitorCommand"/> or <see cref="MonitorCommand.NoCommand"/> if not found.</returns>
        protected override MonitorCommand GetCommand(ToolStripItem item)
        {
            // Portfolio items are made directly with new ToolStripMenuItem rather than by command,
            // so they are matched here by list membership. Any of them, whatever its name, gives
            // AddPortfolioInstruments, and the portfolio is told apart through LastClickedItemTag.
            // The disabled header is not in _portfolioItems and falls through to the base.
            if (_portfolioItems.Contains(item))
            {
                return MonitorCommand.AddPortfolioInstruments;
            }
            else
            {
                return base.GetCommand(item);
            }
        }

        /// <summary>
        /// Maps each command to the caption resource of its item. Commands given values in
        /// updateMenuItemsText, such as RenameColumn, ModifySymbol or RemoveChart, receive those
        /// values as the parameters of this caption.
        /// </summary>
        protected override string GetMenuItemTextFormat(MonitorCommand menuCommand)
        {
            switch (menuCommand)
            {
                case MonitorCommand.AddInstruments:
                    return PortfolioMonitor.MenuItemAddSymbol;
                case MonitorCommand.AddChart:
                    return Resource.MenuItemAddChart;
                case MonitorCommand.OpenColumnManagerDialog:
                    return PortfolioMonitor.MenuItemShowColumnManagerDialog;
                case MonitorCommand.OpenSaveToTemplateDialog:
                    return PortfolioMonitor.MenuItemShowSaveToTemplateDialog;
                case MonitorCommand.AddStudy:
                    return Resource.MenuItemAddStudy;
                case MonitorCommand.AddCondition:
                    return Resource.MenuItemSelectConditions;
                case MonitorCommand.AddConditionForStudy:
                    return Resource.MenuItemSelectConditionsForStudy;
                case MonitorCommand.AddStudyOnStudy:
                    return Resource.MenuItemAddStudyOnStudy;
                case MonitorCommand.ModifyBarBuildSpecification:
                    return PortfolioMonitor.MenuItemModifySymbolBarBuildSpecification;
                case MonitorCommand.ModifyInstrument:
                    return PortfolioMonitor.MenuItemModifySymbol;
                // Both edit-header Modify items share one caption. ModifyNotOnChart gets the chart
                // short title as its parameter and ModifyNotOnStudy gets the study short title.
                case MonitorCommand.ModifyNotOnChart:
                case MonitorCommand.ModifyNotOnStudy:
                    return Resource.MenuItemModify;
                case MonitorCommand.ModifyCell:
                    return Resource.MenuItemModifyCell;
                case MonitorCommand.ModifyAllStudies:
                    return Resource.MenuItemModifyAllStudies;
                case MonitorCommand.ModifyAllStudiesForChart:
                    return Resource.MenuItemModifyAllStudiesForChart;
                // All six remove commands share one caption and differ through their parameters.
                // RemoveStudy gets the input-parameter name, RemoveChart the chart title, the
                // label, trading and user-value removes the column caption, and RemoveInstrument
                // an empty string.
                case MonitorCommand.RemoveInstrument:
                case MonitorCommand.RemoveLabel:
                case MonitorCommand.RemoveChart:
                case MonitorCommand.RemoveStudy:
                case MonitorCommand.RemoveTradingColumn:
                case MonitorCommand.RemoveUserValue:
                    return Resource.MenuItemRemove;
                case MonitorCommand.RenameColumn:
                    return Resource.MenuItemRename;
                case MonitorCommand.RemoveStudyGlobal:
                    return Resource.MenuItemRemoveStudyGlobal;
                case MonitorCommand.Portfolio:
                    return Resource.MenuItemPortfolio;
                case MonitorCommand.AddPortfolioGroup:
                    return PortfolioMonitor.MenuItemAddPortfolioGroup;
                case MonitorCommand.AddPortfolio:
                    return PortfolioMonitor.MenuItemCreateNewPortfolio;
                case MonitorCommand.Preferences:
                    return Resource.MenuItemPreferences;
                case MonitorCommand.OpenOptionPreferencesDialog:
                    return Resource.MenuItemOptionPreferences;
                // Three convert commands share one caption: the symbol menu uses the first, chart
                // headers use the OnStudy one, and output and condition headers use the
                // OnCondition one.
                case MonitorCommand.ConvertToQuareviaChart:
                case MonitorCommand.ConvertToQuareviaChartOnStudy:
                case MonitorCommand.ConvertToQuareviaChartOnCondition:
                    return Resource.MenuItemConvertToQuareviaChart;
                case MonitorCommand.ConvertCellToQuareviaChart:
                    return Resource.MenuItemConvertCellToQuareviaChart;
                case MonitorCommand.PivotColumns:
                    return PortfolioMonitor.MenuItemPivotColumns;
                case MonitorCommand.SizeColumnToFit:
                    return Resource.MenuItemSizeColumnToFit;
                case MonitorCommand.SizeAllColumnsToFit:
                    return Resource.MenuItemSizeAllColumnsToFit;
                case MonitorCommand.SaveRowsOrderAsDefault:
                    return PortfolioMonitor.SaveRowsOrderAsDefault;
                case MonitorCommand.RestoreDefaultRowsOrder:
                    return PortfolioMonitor.RestoreDefaultRowsOrder;
                case MonitorCommand.CopyAll:
                    return Resource.MenuItemCopyAll;
                case MonitorCommand.OpenHideColumnsDialog:
                    return Resource.MenuItemHideShowColumns;
                case MonitorCommand.AddFilter:
                    return PortfolioMonitor.MenuItemAddFilter;
                case MonitorCommand.SetConditionSymbol:
                    return Resource.MenuItemSetConditionSymbol;
                case MonitorCommand.SetIndicatorColor:
                    return Resource.MenuItemSetIndicatorColor;
                case MonitorCommand.ModifyFormula:
                    return Resource.MenuItemModifyFormula;
                // The seven per-column Modify commands share one caption. GetDropDownMenuType
                // gives each of them an Edit drop-down type, and their parameters name the clicked
                // symbol, column, study, condition or chart.
                case MonitorCommand.ModifySymbol:
                case MonitorCommand.ModifyIdentifier:
                case MonitorCommand.ModifyTradingColumn:
                case MonitorCommand.ModifyStudy:
                case MonitorCommand.ModifyCondition:
                case MonitorCommand.ModifyChart:
                case MonitorCommand.ModifyUserValue:
                    return PortfolioMonitor.MenuItemEdit;
                case MonitorCommand.Cut:
                    return Resource.MenuItemCut;
                case MonitorCommand.Copy:
                    return Resource.MenuItemCopy;
                case MonitorCommand.Paste:
                    return Resource.MenuItemPaste;
                case MonitorCommand.Insert:
                    return Resource.MenuItemInsert;
                case MonitorCommand.PriceAlert:
                    return Resource.MenuItemAddPriceAlerts;
                case MonitorCommand.PriceAlertOnSymbol:
                    return Resource.MenuItemAddPriceAlertsOnSymbol;
                case MonitorCommand.DefaultPriceAlert:
                    return Resource.MenuItemAddDefaultPriceAlerts;
                case MonitorCommand.DefaultPriceAlertOnSymbol:
                    return Resource.MenuItemAddDefaultPriceAlertsOnSymbol;
                case MonitorCommand.AddAlerts:
                    return Resource.MenuItemAddAlerts;
                case MonitorCommand.AddStudyAlertOnStudy:
                    return Resource.MenuItemAddStudyAlerts;
                case MonitorCommand.AddStudyAlertOnStudyHeader:
                    return Resource.MenuItemAddStudyAlertsOnStudy;
                case MonitorCommand.AddConditionAlert:
                    return Resource.MenuItemAddConditionAlerts;
                case MonitorCommand.AddConditionAlertOnCondition:
                    return Resource.MenuItemAddConditionAlertsOnCondition;
                case MonitorCommand.OpenVisualParametersDialog:
                    return Resource.MenuItemOpenVisualParametersDialog;
                case MonitorCommand.ResizeColumns:
                    return Resource.MenuItemResizeColumns;
                case MonitorCommand.RowsOrder:
                    return Resource.MenuItemRowsOrder;
                case MonitorCommand.SortAscending:
                    return Resource.MenuItemSortAscending;
                case MonitorCommand.SortDescending:
                    return Resource.MenuItemSortDescending;
                case MonitorCommand.SortManual:
                    return Resource.MenuItemSortManual;
                case MonitorCommand.SortSubMenu:
                    return Resource.MenuItemSort;
                case MonitorCommand.CopyVisualParameters:
                    return PortfolioMonitor.MenuItemCopyVisualParameters;
                case MonitorCommand.PasteVisualParameters:
                    return PortfolioMonitor.MenuItemPasteVisualParameters;
                case MonitorCommand.LiquidatePosition:
                    return Resource.MenuItemLiquidatePosition;
                case MonitorCommand.ReversePosition:
                    return Resource.MenuItemReversePosition;
                case MonitorCommand.CopyToExcel:
                    return Resource.MenuItemCopyToExcel;
                case MonitorCommand.OpenIntradayChartView:
                    return PortfolioMonitor.MenuItemOpenIntradayChartView;
                case MonitorCommand.OpenHistoricalChartView:
                    return PortfolioMonitor.MenuItemOpenHistoricalChartView;
                case MonitorCommand.OpenRealtimeView:
                    return PortfolioMonitor.MenuItemOpenRealtimeView;
                case MonitorCommand.OpenTimeAndSalesView:
                    return PortfolioMonitor.MenuItemOpenTimeAndSalesView;
                case MonitorCommand.OpenSnapQuoteView:
                    return PortfolioMonitor.MenuItemOpenSnapQuoteView;
                case MonitorCommand.OpenOptionsView:
                    return PortfolioMonitor.MenuItemOpenOptionsView;
                // Speculation-type captions come from _orderGraphics, keyed by the trading
                // OrderSpeculationType, not from resources; each command maps to exactly one type.
                case MonitorCommand.SetToSpeculationOrder:
                    return getOrderSpeculationTypeName(OrderSpeculationType.OnlySpeculationOrder);
                case MonitorCommand.SetToSpecificHedgeOrder:
                    return getOrderSpeculationTypeName(OrderSpeculationType.OnlyHedgeOrder);
                case MonitorCommand.SetToPossibleHedgeOrder:
                    return getOrderSpeculationTypeName(OrderSpeculationType.PossibleHedgeOrder);
                // The five fill-effect commands take their captions from _orderGraphics, keyed by
                // the trading fill effect. Each pairing reverses convert, which maps the domain
                // effect of the same name to the command. For example, an Opening effect becomes
                // SetToPartialCoverage and is captioned with the trading Opening name.
                case MonitorCommand.SetToNoCoverage:
                    return getOrderFillEffectName(TradingOrderFillEffect.NoCoverage);
                case MonitorCommand.SetToPartialCoverage:
                    return getOrderFillEffectName(TradingOrderFillEffect.Opening);
                case MonitorCommand.SetToFullCoverage:
                    return getOrderFillEffectName(TradingOrderFillEffect.Closing);
                case MonitorCommand.SetToOverHedged:
                    return getOrderFillEffectName(TradingOrderFillEffect.ClosingAndOpening);
                case MonitorCommand.SetToBeforeOfPosition:
                    return getOrderFillEffectName(TradingOrderFillEffect.Unknown);
                // Commands with no caption here, including NoCommand and AddPortfolioInstruments,
                // get an empty format.
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Builds the item collection of one menu type by delegating to one builder per type. Each
        /// builder asks for items by command through GetOrCreateItemWithSubItems and takes
        /// separators from GetSeparator.
        /// </summary>
        protected override ToolStripItemCollection CreateMenuTypeItems(PortfolioMonitorMenuType menuType)
        {
            switch (menuType)
            {
                // Empty gives a new collection with no items. Every command that
                // GetDropDownMenuType does not list maps to this type.
                case PortfolioMonitorMenuType.Empty:
                    return new ToolStripItemCollection(this, new ToolStripItem[0]);
                case PortfolioMonitorMenuType.Default:
                    return createDefaultMenuItems();
                case PortfolioMonitorMenuType.Symbol:
                    return createSymbolMenuItems();
                case PortfolioMonitorMenuType.EditSymbols:
                    return createEditSymbolMenuItems();
                case PortfolioMonitorMenuType.EditLabel:
                    return createEditLabelHeaderMenuItems();
                case PortfolioMonitorMenuType.EditTradingColumn:
                    return createEditTradingColumnHeaderMenuItems();
                case PortfolioMonitorMenuType.EditUserValueColumn:
                    return createEditUserValueHeaderMenuItems();
                case PortfolioMonitorMenuType.EditOutput:
                    return createEditOutputHeaderMenuItems();
                case PortfolioMonitorMenuType.EditCondition:
                    return createEditConditionHeaderMenuItems();
                case PortfolioMonitorMenuType.EditChart:
                    return createEditChartHeaderMenuItems();
                case PortfolioMonitorMenuType.LabelCell:
                    return createLabelCellMenuItems();
                case PortfolioMonitorMenuType.UserValueCell:
                    return createUserValueCellMenuItems();
                case PortfolioMonitorMenuType.LabelHeader:
                    return createLabelHeaderMenuItems();
                case PortfolioMonitorMenuType.OutputHeader:
                    return createOutputHeaderMenuItems();
                case PortfolioMonitorMenuType.ConditionHeader:
                    return createConditionHeaderMenuItems();
                case PortfolioMonitorMenuType.ChartHeader:
                    return createChartHeaderMenuItems();
                case PortfolioMonitorMenuType.OutputCell:
                    return createOutputCellMenuItems();
                case PortfolioMonitorMenuType.ConditionCell:
                    return createConditionCellMenuItems();
                case PortfolioMonitorMenuType.Portfolios:
                    return createPortfoliosMenuItems();
                case PortfolioMonitorMenuType.AddAlerts:
                    return createAddAlertsMenuItems();
                case PortfolioMonitorMenuType.OpenRealtimeView:
                    return createOpenRealtimeViewMenuItems();
                case PortfolioMonitorMenuType.ResizeColumnsGroup:
                    return createColumnSizingGroupMenuItems();
                case PortfolioMonitorMenuType.RowsOrderGroup:
                    return createRowsOrderGroupMenuItems();
                case PortfolioMonitorMenuType.SortColumnGroup:
                    return createSortColumnGroupMenuItems();
                case PortfolioMonitorMenuType.TradingHeader:
                    return createTradingHeaderMenuItems();
                case PortfolioMonitorMenuType.UserValueHeader:
                    return createUserValueHeaderMenuItems();
                case PortfolioMonitorMenuType.PositionCell:
                    return createPositionCellMenuItems();
                case PortfolioMonitorMenuType.OrderSpeculationTypeCell:
                    return createSpeculationTypeCellMenuItems();
                case PortfolioMonitorMenuType.OrderFillEffectCell:
                    return createOrderFillEffectCellMenuItems();
                // A type not listed here returns null rather than an empty collection.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Names the menu type used as a command's drop-down; together with CreateMenuTypeItems
        /// this defines each sub-menu. Example: ResizeColumns maps to ResizeColumnsGroup, whose
        /// builder lists SizeColumnToFit and SizeAllColumnsToFit.
        /// </summary>
        protected override PortfolioMonitorMenuType GetDropDownMenuType(MonitorCommand menuCommand)
        {
            switch (menuCommand)
            {
                // This is how the portfolio list built from _portfolios appears under
                // AddPortfolioGroup in the Default and Symbol menus.
                case MonitorCommand.AddPortfolioGroup:
                    return PortfolioMonitorMenuType.Portfolios;
                case MonitorCommand.ModifySymbol:
                    return PortfolioMonitorMenuType.EditSymbols;
                case MonitorCommand.ModifyIdentifier:
                    return PortfolioMonitorMenuType.EditLabel;
                case MonitorCommand.ModifyUserValue:
                    return PortfolioMonitorMenuType.EditUserValueColumn;
                case MonitorCommand.ModifyTradingColumn:
                    return PortfolioMonitorMenuType.EditTradingColumn;
                case MonitorCommand.ModifyStudy:
                    return PortfolioMonitorMenuType.EditOutput;
                case MonitorCommand.ModifyCondition:
                    return PortfolioMonitorMenuType.EditCondition;
                case MonitorCommand.ModifyChart:
                    return PortfolioMonitorMenuType.EditChart;
                case MonitorCommand.AddAlerts:
                    return PortfolioMonitorMenuType.AddAlerts;
                case MonitorCommand.OpenRealtimeView:
                    return PortfolioMonitorMenuType.OpenRealtimeView;
                case MonitorCommand.ResizeColumns:
                    return PortfolioMonitorMenuType.ResizeColumnsGroup;
                case MonitorCommand.RowsOrder:
                    return PortfolioMonitorMenuType.RowsOrderGroup;
                case MonitorCommand.SortSubMenu:
                    return PortfolioMonitorMenuType.SortColumnGroup;
                // Every other command maps to Empty, whose builder returns an empty collection.
                default:
                    return PortfolioMonitorMenuType.Empty;
            }
        }

        /// <summary>
        /// Returns an empty string while no order graphics service is set, so the captions stay
        /// non-null without the service.
        /// </summary>
        private string getOrderSpeculationTypeName(OrderSpeculationType orderSpeculationType)
        {
            return _orderGraphics == null
                ? string.Empty
                : _orderGraphics.GetOrderSpeculationTypeName(orderSpeculationType);
        }

        /// <summary>
        /// Same null handling as getOrderSpeculationTypeName, applied to the fill-effect captions.
        /// </summary>
        private string getOrderFillEffectName(TradingOrderFillEffect fillEffect)
        {
            return _orderGraphics == null
                ? string.Empty
                : _orderGraphics.GetOrderFillEffectName(fillEffect);
        }

        /// <summary>
        /// Walks the collection depth-first, enabling each item before its drop-down items, so
        /// nested sub-menus at any depth are switched on.
        /// </summary>
        private static void enableItems(ToolStripItemCollection items)
        {
            foreach (ToolStripItem item in items)
            {
                item.Enabled = true;
                // Only drop-down items carry sub-items. Separators and plain items are enabled and
                // the walk stops there.
                var dropDownItem = item as ToolStripDropDownItem;
                if (dropDownItem != null)
                {
                    enableItems(dropDownItem.DropDownItems);
                }
            }
        }

        /// <summary>
        /// Menu of the Default type: column and analytics commands, bulk study commands, layout
        /// commands and the two preferences entries, split into four groups by separators.
        /// AddPortfolioGroup, ResizeColumns and RowsOrder open the Portfolios, ResizeColumnsGroup
        /// and RowsOrderGroup drop-downs.
        /// </summary>
        private ToolStripItemCollection createDefaultMenuItems()
        {
            // Each call returns a new collection owned by this menu; every builder below follows
            // the same pattern.
            return new ToolStripItemCollection(this, new ToolStripItem[0])
            {
                GetOrCreateItemWithSubItems(MonitorCommand.OpenColumnManagerDialog),
                GetOrCreateItemWithSubItems(MonitorCommand.AddChart),
                GetOrCreateItemWithSubItems(MonitorCommand.AddStudy),
                GetOrCreateItemWithSubItems(MonitorCommand.AddCondition),
                GetOrCreateItemWithSubItems(MonitorCommand.AddPortfolioGroup),
                GetSeparator(),
                GetOrCreateItemWithSubItems(MonitorCommand.RemoveStudyGlobal),
                GetOrCreateItemWithSubItems(MonitorCommand.CopyAll),
                GetOrCreateItemWithSubItems(MonitorCommand.ModifyAllStudies),
                GetOrCreateItemWithSubItems(MonitorCommand.OpenVisualParametersDialog),

                GetSeparator(),
                GetOrCreateItemWithSubItems(MonitorCommand.OpenHideColumnsDialog),
                GetOrCreateItemWithSubItems(MonitorCommand.ResizeColumns),
                GetOrCreateItemWithSubItems(MonitorCommand.RowsOrder),
                GetOrCreateItemWithSubItems(MonitorCommand.OpenSaveToTemplateDialog),

                GetSeparator(),
                GetOrCreateItemWithSubItems(MonitorCommand.OpenOptionPreferencesDialog),
                GetOrCreateItemWithSubItems(MonitorCommand.Preferences),
            };
        }

        /// <summary>
        /// Drop-down of ResizeColumns: size the clicked column to fit, or all columns.
        /// </summary>
        private ToolStripItemCollection createColumnSizingGroupMenuItems()
        {
            return new ToolStripItemCollection(this, new ToolStripItem[0])
            {
                GetOrCreateItemWithSubItems(MonitorCommand.SizeColumnToFit),
                GetOrCreateItemWithSubItems(MonitorCommand.SizeAllColumnsToFit)
            };
        }

        /// <summary>
        /// Drop-down of RowsOrder: save or restore the default row order, then the three sort
        /// commands. SortAscending and SortDescending also appear in the column sort drop-down.
        /// </summary>
        private ToolStripItemCollection createRowsOrderGroupMenuItems()
        {
            return new ToolStripItemCollection(this, new ToolStripItem[0])
            {
                GetOrCreateItemWithSubItems(MonitorCommand.SaveRowsOrderAsDefault),
                GetOrCreateItemWithSubItems(MonitorCommand.RestoreDefaultRowsOrder),
                GetSeparator(),
                GetOrCreateItemWithSubItems(MonitorCommand.SortAscending),
                GetOrCreateItemWithSubItems(MonitorCommand.SortDescending),
                GetOrCreateItemWithSubItems(MonitorCommand.SortManual)
            };
        }

        /// <summary>
        /// Drop-down of SortSubMenu on column headers, holding only the two directional sorts and
        /// no manual sort.
        /// </summary>
        private ToolStripItemCollection createSortColumnGroupMenuItems()
        {
            return new ToolStripItemCollection(this, new ToolStripItem[0])
            {
                GetOrCreateItemWithSubItems(MonitorCommand.SortAscending),
                GetOrCreateItemWithSubItems(MonitorCommand.SortDescending)
            };
        }

        /// <summary>
        /// Symbol menu. ModifySymbol opens EditSymbols, AddAlerts opens the alerts drop-down and
        /// OpenRealtimeView opens the view drop-down. ModifySymbol and ModifyBarBuildSpecification
        /// are captioned with the symbol values from updateMenuItemsText.
        /// </summary>
        private ToolStripItemCollection createSymbolMenuItems()
        {
            return new ToolStripItemCollection(this, new ToolStripItem[0])
            {
                GetOrCreateItemWithSubItems(MonitorCommand.AddInstruments),
                GetOrCreateItemWithSubItems(MonitorCommand.AddPortfolioGroup),
                GetSeparator(),
                GetOrCreateItemWithSubItems(MonitorCommand.ModifySymbol),
                GetOrCreateItemWithSubItems(MonitorCommand.CopyToExcel),
                GetOrCreateItemWithSubItems(MonitorCommand.ModifyBarBuildSpecification),
                GetOrCreateItemWithSubItems(MonitorCommand.OpenVisualParametersDialog),

                GetSeparator(),
                GetOrCreateItemWithSubItems(MonitorCommand.AddAlerts),
                GetOrCreateItemWithSubItems(MonitorCommand.ConvertToQuareviaChart),
                GetOrCreateItemWithSubItems(MonitorCommand.OpenIntradayChartView),
                GetOrCreateItemWithSubItems(MonitorCommand.OpenHistoricalChartView),
                GetOrCreateItemWithSubItems(MonitorCommand.OpenRealtimeView),

                GetSeparator(),
                GetOrCreateItemWithSubItems(MonitorCommand.OpenOptionPreferencesDialog),
                GetOrCreateItemWithSubItems(MonitorCommand.Preferences),
            };
        }

        /// <summary>
        /// Drop-down of ModifySymbol: row removal and editing, the clipboard commands, then copying
        /// or pasting visual parameters. RemoveInstrument gets an empty parameter in
        /// updateMenuItemsText.
        /// </summary>
        private ToolStripItemCollection createEditSymbolMenuItems()
        {
            return new ToolStripItemCollection(this, new ToolStripItem[0])
            {
                GetOrCreateItemWithSubItems(MonitorCommand.RemoveInstrument),
                GetOrCreateItemWithSubItems(MonitorCommand.ModifyInstrument),
                GetSeparator(),
                GetOrCreateItemWithSubItems(MonitorCommand.Copy),
                GetOrCreateItemWithSubItems(MonitorCommand.Cut),
                GetOrCreateItemWithSubItems(MonitorCommand.Paste),
                GetOrCreateItemWithSubItems(MonitorCommand.Insert),

                GetSeparator(),
                GetOrCreateItemWithSubItems(MonitorCommand.CopyVisualParameters),
                GetOrCreateItemWithSubItems(MonitorCommand.PasteVisualParameters),
            };
        }

        /// <summary>
        /// Drop-down of ModifyIdentifier on a label header. RemoveLabel and RenameColumn carry the
        /// column caption, which includes the custom column name when one is set.
        /// </summary>
        private ToolStripItemCollection createEditLabelHeaderMenuItems()
        {
            return new ToolStripItemCollection(this, new ToolStripItem[0])
            {
                GetOrCreateItemWithSubItems(MonitorCommand.RemoveLabel),
                GetOrCreateItemWithSubItems(MonitorCommand.RenameColumn),

                GetSeparator(),
                GetOrCreateItemWithSubItems(MonitorCommand.CopyVisualParameters),
                GetOrCreateItemWithSubItems(MonitorCommand.PasteVisualParameters),
            };
        }

        /// <summary>
        /// Drop-down of ModifyUserValue, built the same way as the label edit menu but with
        /// RemoveUserValue, which also carries the column caption.
        /// </summary>
        private ToolStripItemCollection createEditUserValueHeaderMenuItems()
        {
            return new ToolStripItemCollection(this, new ToolStripItem[0])
            {
                GetOrCreateItemWithSubItems(MonitorCommand.RemoveUserValue),
                GetOrCreateItemWithSubItems(MonitorCommand.RenameColumn),

                GetSeparator(),
                GetOrCreateItemWithSubItems(MonitorCommand.CopyVisualParameters),
                GetOrCreateItemWithSubItems(MonitorCommand.PasteVisualParameters),
            };
        }

        /// <summary>
        /// Label header menu. The column is cast to IPortfolioMonitorLabelColumn, so this type must
        /// only be set up when the clicked column is a label column. A null column fails at the
        /// property read, and any other column type fails at the cast.
        /// </summary>
        private ToolStripItemCollection createLabelHeaderMenuItems()
        {
            var menuItems = new ToolStripItemCollection(this, new ToolStripItem[0])
            {
                GetOrCreateItemWithSubItems(MonitorCommand.OpenColumnManagerDialog),
                GetOrCreateItemWithSubItems(MonitorCommand.AddChart),

                GetSeparator(),
                GetOrCreateItemWithSubItems(MonitorCommand.ModifyIdentifier),
                GetOrCreateItemWithSubItems(MonitorCommand.CopyToExcel),
                GetOrCreateItemWithSubItems(MonitorCommand.OpenVisualParametersDialog),

                GetSeparator(),
                GetOrCreateItemWithSubItems(MonitorCommand.OpenHideColumnsDialog),
                GetOrCreateItemWithSubItems(MonitorCommand.ResizeColumns),
                GetOrCreateItemWithSubItems(MonitorCommand.SortSubMenu),
                GetOrCreateItemWithSubItems(MonitorCommand.OpenSaveToTemplateDialog),

                GetSeparator(),
                GetOrCreateItemWithSubItems(MonitorCommand.AddFilter),
            };

            // The price-alert item must sit after AddFilter and before the preferences entries,
            // which is why those two entries are added one by one rather than in the initializer.
            if (((IPortfolioMonitorLabelColumn)_clickedAreaInfo.Column).IsPriceAlertSupported)
            {
                menuItems.Add(GetOrCreateItemWithSubItems(MonitorCommand.DefaultPriceAlertOnSymbol));
            }

            menuItems.Add(GetOrCreateItemWithSubItems(MonitorCommand.OpenOptionPreferencesDialog));
            menuItems.Add(GetOrCreateItemWithSubItems(MonitorCommand.Preferences));

            return menuItems;
        }

        /// <summary>
        /// User-value header menu. It matches the label header menu but uses ModifyUserValue, has
        /// no price-alert entry, and needs no cast, so any clicked column works here.
        /// </summary>
        private ToolStripItemCollection createUserValueHeaderMenuItems()
        {
            return new ToolStripItemCollection(this, new ToolStripItem[0])
            {
                GetOrCreateItemWithSubItems(MonitorCommand.OpenColumnManagerDialog),
                GetOrCreateItemWithSubItems(MonitorCommand.AddChart),

                GetSeparator(),
                GetOrCreateItemWithSubItems(MonitorCommand.ModifyUserValue),
                GetOrCreateItemWithSubItems(MonitorCommand.CopyToExcel),
                GetOrCreateItemWithSubItems(MonitorCommand.OpenVisualParametersDialog),

                GetSeparator(),
                GetOrCreateItemWithSubItems(MonitorCommand.OpenHideColumnsDialog),
                GetOrCreateItemWithSubItems(MonitorCommand.ResizeColumns),
                GetOrCreateItemWithSubItems(MonitorCommand.SortSubMenu),
                GetOrCreateItemWithSubItems(MonitorCommand.OpenSaveToTemplateDialog),

                GetSeparator(),
                GetOrCreateItemWithSubItems(MonitorCommand.AddFilter),
                GetOrCreateItemWithSubItems(MonitorCommand.OpenOptionPreferencesDialog),
                GetOrCreateItemWithSubItems(MonitorCommand.Preferences),
            };
        }

        /// <summary>
        /// Drop-down of ModifyStudy: removal, renaming and ModifyNotOnStudy, whose caption carries
        /// the study short title.
        /// </summary>
        private ToolStripItemCollection createEditOutputHeaderMenuItems()
        {
            return new ToolStripItemCollection(this, new ToolStripItem[0])
            {
                GetOrCreateItemWithSubItems(MonitorCommand.RemoveStudy),
                GetOrCreateItemWithSubItems(MonitorCommand.RenameColumn),
                GetOrCreateItemWithSubItems(MonitorCommand.ModifyNotOnStudy),

                GetSeparator(),
                GetOrCreateItemWithSubItems(MonitorCommand.CopyVisualParameters),
                GetOrCreateItemWithSubItems(MonitorCommand.PasteVisualParameters),
            };
        }

        /// <summary>
        /// Drop-down of ModifyTradingColumn. RemoveTradingColumn and RenameColumn are captioned
        /// from the column caption.
        /// </summary>
        private ToolStripItemCollection createEditTradingColumnHeaderMenuItems()
        {
            return new ToolStripItemCollection(this, new ToolStripItem[0])
            {
                GetOrCreateItemWithSubItems(MonitorCommand.RemoveTradingColumn),
                GetOrCreateItemWithSubItems(MonitorCommand.RenameColumn),

                GetSeparator(),
                GetOrCreateItemWithSubItems(MonitorCommand.CopyVisualParameters),
                GetOrCreateItemWithSubItems(MonitorCommand.PasteVisualParameters),
            };
        }

        /// <summary>
        /// Trading header menu. Unlike the label and user-value header menus it has no CopyToExcel
        /// entry.
        /// </summary>
        private ToolStripItemCollection createTradingHeaderMenuItems()
        {
            return new ToolStripItemCollection(this, new ToolStripItem[0])
            {
                GetOrCreateItemWithSubItems(MonitorCommand.OpenColumnManagerDialog),
                GetOrCreateItemWithSubItems(MonitorCommand.AddChart),

                GetSeparator(),
                GetOrCreateItemWithSubItems(MonitorCommand.ModifyTradingColumn),
                GetOrCreateItemWithSubItems(MonitorCommand.OpenVisualParametersDialog),

                GetSeparator(),
                GetOrCreateItemWithSubItems(MonitorCommand.OpenHideColumnsDialog),
                GetOrCreateItemWithSubItems(MonitorCommand.ResizeColumns),
                GetOrCreateItemWithSubItems(MonitorCommand.SortSubMenu),
                GetOrCreateItemWithSubItems(MonitorCommand.OpenSaveToTemplateDialog),

                GetSeparator(),
                GetOrCreateItemWithSubItems(MonitorCommand.AddFilter),
                GetOrCreateItemWithSubItems(MonitorCommand.OpenOptionPreferencesDialog),
                GetOrCreateItemWithSubItems(MonitorCommand.Preferences),
            };
        }

        /// <summary>
        /// Output header menu. AddStudyOnStudy and AddConditionForStudy are captioned with the
        /// curve title, which gains the custom study name on indicator headers and cells;
        /// PivotColumns shows the text from getGroupText.
        /// </summary>
        private ToolStripItemCollection createOutputHeaderMenuItems()
        {
            return new ToolStripItemCollection(this, new ToolStripItem[0])
            {
                GetOrCreateItemWithSubItems(MonitorCommand.OpenColumnManagerDialog),
                GetOrCreateItemWithSubItems(MonitorCommand.AddChart),
                GetOrCreateItemWithSubItems(MonitorCommand.AddStudyOnStudy),
                GetOrCreateItemWithSubItems(MonitorCommand.AddConditionForStudy),

                GetSeparator(),
                GetOrCreateItemWithSubItems(MonitorCommand.ModifyStudy),
                GetOrCreateItemWithSubItems(MonitorCommand.OpenVisualParametersDialog),

                GetSeparator(),
                GetOrCreateItemWithSubItems(MonitorCommand.PivotColumns),
                GetOrCreateItemWithSubItems(MonitorCommand.OpenHideColumnsDialog),
                GetOrCreateItemWithSubItems(MonitorCommand.ResizeColumns),
                GetOrCreateItemWithSubItems(MonitorCommand.SortSubMenu),
                GetOrCreateItemWithSubItems(MonitorCommand.OpenSaveToTemplateDialog),

                GetSeparator(),
                GetOrCreateItemWithSubItems(MonitorCommand.AddFilter),
                GetOrCreateItemWithSubItems(MonitorCommand.AddAlerts),
                GetOrCreateItemWithSubItems(MonitorCommand.ConvertToQuareviaChartOnCondition),
                GetOrCreateItemWithSubItems(MonitorCommand.OpenOptionPreferencesDialog),
                GetOrCreateItemWithSubItems(MonitorCommand.Preferences),
            };
        }

        /// <summary>
        /// Drop-down of ModifyCondition. A condition is removed through RemoveStudy, so its caption
        /// is displayInputParameterName, which is empty unless the click was on an indicator header
        /// or cell.
        /// </summary>
        private ToolStripItemCollection createEditConditionHeaderMenuItems()
        {
            return new ToolStripItemCollection(this, new ToolStripItem[0])
            {
                GetOrCreateItemWithSubItems(MonitorCommand.RemoveStudy),
                GetOrCreateItemWithSubItems(MonitorCommand.RenameColumn),

                GetSeparator(),
                GetOrCreateItemWithSubItems(MonitorCommand.CopyVisualParameters),
                GetOrCreateItemWithSubItems(MonitorCommand.PasteVisualParameters),
            };
        }

        /// <summary>
        /// Condition header menu: AddCondition and ModifyCondition near the top, and the condition
        /// alert and chart conversion for this condition in the last group.
        /// </summary>
        private ToolStripItemCollection createConditionHeaderMenuItems()
        {
            return new ToolStripItemCollection(this, new ToolStripItem[0])
            {
                GetOrCreateItemWithSubItems(MonitorCommand.OpenColumnManagerDialog),
                GetOrCreateItemWithSubItems(MonitorCommand.AddChart),
                GetOrCreateItemWithSubItems(MonitorCommand.AddCondition),

                GetSeparator(),
                GetOrCreateItemWithSubItems(MonitorCommand.ModifyCondition),
                GetOrCreateItemWithSubItems(MonitorCommand.OpenVisualParametersDialog),

                GetSeparator(),
                GetOrCreateItemWithSubItems(MonitorCommand.PivotColumns),
                GetOrCreateItemWithSubItems(MonitorCommand.OpenHideColumnsDialog),
                GetOrCreateItemWithSubItems(MonitorCommand.ResizeColumns),
                GetOrCreateItemWithSubItems(MonitorCommand.SortSubMenu),
                GetOrCreateItemWithSubItems(MonitorCommand.OpenSaveToTemplateDialog),

                GetSeparator(),
                GetOrCreateItemWithSubItems(MonitorCommand.AddFilter),
                GetOrCreateItemWithSubItems(MonitorCommand.AddConditionAlertOnCondition),
                GetOrCreateItemWithSubItems(MonitorCommand.ConvertToQuareviaChartOnCondition),
                GetOrCreateItemWithSubItems(MonitorCommand.OpenOptionPreferencesDialog),
                GetOrCreateItemWithSubItems(MonitorCommand.Preferences),
            };
        }

        /// <summary>
        /// Drop-down of ModifyChart: removal, renaming and ModifyNotOnChart, which is captioned
        /// with the chart short title.
        /// </summary>
        private ToolStripItemCollection createEditChartHeaderMenuItems()
        {
            return new ToolStripItemCollection(this, new ToolStripItem[0])
            {
                GetOrCreateItemWithSubItems(MonitorCommand.RemoveChart),
                GetOrCreateItemWithSubItems(MonitorCommand.RenameColumn),
                GetOrCreateItemWithSubItems(MonitorCommand.ModifyNotOnChart),

                GetSeparator(),
                GetOrCreateItemWithSubItems(MonitorCommand.CopyVisualParameters),
                GetOrCreateItemWithSubItems(MonitorCommand.PasteVisualParameters),
            };
        }

        /// <summary>
        /// Chart header menu. ModifyChart and ModifyAllStudiesForChart both carry chartShortTitle,
        /// which includes the custom chart name when the click is on a chart header.
        /// </summary>
        private ToolStripItemCollection createChartHeaderMenuItems()
        {
            return new ToolStripItemCollection(this, new ToolStripItem[0])
            {
                GetOrCreateItemWithSubItems(MonitorCommand.OpenColumnManagerDialog),
                GetOrCreateItemWithSubItems(MonitorCommand.AddChart),
                GetOrCreateItemWithSubItems(MonitorCommand.AddStudy),
                GetOrCreateItemWithSubItems(MonitorCommand.AddCondition),

                GetSeparator(),
                GetOrCreateItemWithSubItems(MonitorCommand.ModifyChart),
                GetOrCreateItemWithSubItems(MonitorCommand.ModifyAllStudiesForChart),
                GetOrCreateItemWithSubItems(MonitorCommand.OpenVisualParametersDialog),

                GetSeparator(),
                GetOrCreateItemWithSubItems(MonitorCommand.PivotColumns),
                GetOrCreateItemWithSubItems(MonitorCommand.OpenHideColumnsDialog),
                GetOrCreateItemWithSubItems(MonitorCommand.ResizeColumns),
                GetOrCreateItemWithSubItems(MonitorCommand.SortSubMenu),
                GetOrCreateItemWithSubItems(MonitorCommand.OpenSaveToTemplateDialog),

                GetSeparator(),
                GetOrCreateItemWithSubItems(MonitorCommand.AddFilter),
                GetOrCreateItemWithSubItems(MonitorCommand.AddAlerts),
                GetOrCreateItemWithSubItems(MonitorCommand.ConvertToQuareviaChartOnStudy),
                GetOrCreateItemWithSubItems(MonitorCommand.OpenOptionPreferencesDialog),
                GetOrCreateItemWithSubItems(MonitorCommand.Preferences),
            };
        }

        /// <summary>
        /// Output cell menu. ModifyCell carries titleForStudy, and AddAlerts opens the alerts
        /// drop-down chosen by the cell's area type.
        /// </summary>
        private ToolStripItemCollection createOutputCellMenuItems()
        {
            return new ToolStripItemCollection(this, new ToolStripItem[0])
            {
                GetOrCreateItemWithSubItems(MonitorCommand.ModifyCell),

                GetSeparator(),
                GetOrCreateItemWithSubItems(MonitorCommand.AddAlerts),
                GetOrCreateItemWithSubItems(MonitorCommand.ConvertCellToQuareviaChart),
                GetOrCreateItemWithSubItems(MonitorCommand.OpenOptionPreferencesDialog),
                GetOrCreateItemWithSubItems(MonitorCommand.Preferences),
            };
        }

        /// <summary>
        /// Condition cell menu, like the output cell menu but with the condition alert in place of
        /// the alerts drop-down.
        /// </summary>
        private ToolStripItemCollection createConditionCellMenuItems()
        {
            return new ToolStripItemCollection(this, new ToolStripItem[0])
            {
                GetOrCreateItemWithSubItems(MonitorCommand.ModifyCell),

                GetSeparator(),
                GetOrCreateItemWithSubItems(MonitorCommand.AddConditionAlertOnCondition),
                GetOrCreateItemWithSubItems(MonitorCommand.ConvertCellToQuareviaChart),
                GetOrCreateItemWithSubItems(MonitorCommand.OpenOptionPreferencesDialog),
                GetOrCreateItemWithSubItems(MonitorCommand.Preferences),
            };
        }

        /// <summary>
        /// Drop-down of AddPortfolioGroup: two fixed commands, then, when names exist, a separator,
        /// a disabled header and one item per name. Example: names A and B give AddPortfolio,
        /// Portfolio, a separator, the header, "   A" and "   B".
        /// </summary>
        private ToolStripItemCollection createPortfoliosMenuItems()
        {
            var menuItems = new ToolStripItemCollection(this, new ToolStripItem[0])
            {
                GetOrCreateItemWithSubItems(MonitorCommand.AddPortfolio),
                GetOrCreateItemWithSubItems(MonitorCommand.Portfolio)
            };

            // Cleared before rebuilding so that GetCommand no longer matches the items of an
            // earlier build.
            _portfolioItems.Clear();
            // With no names, no separator or header is added, and the AddRange below adds nothing.
            if (_portfolios.Count > 0)
            {
                menuItems.Add(GetSeparator());

                // The header is disabled and left out of _portfolioItems, so it cannot be chosen
                // and GetCommand does not treat it as a portfolio.
                var menuItem = new ToolStripMenuItem(PortfolioMonitor.MenuItemAddPortfolioHeader) { Enabled = false };
                menuItems.Add(menuItem);
                foreach (var portfolioItem in _portfolios)
                {
                    // New items are made on every build. The leading spaces indent each name under
                    // the header, and the Tag holds the bare name that LastClickedItemTag returns
                    // after a click.
                    menuItem = new ToolStripMenuItem("   " + portfolioItem) { Tag = portfolioItem };
                    _portfolioItems.Add(menuItem);
                }
            }

            // The portfolio items go in last, after the header, in the order of _portfolios.
            menuItems.AddRange(_portfolioItems.ToArray());
            return menuItems;
        }

        /// <summary>
        /// Drop-down of AddAlerts. Its entries depend on the clicked area type, and for a chart
        /// header also on the group style and the column kind.
        /// </summary>
        private ToolStripItemCollection createAddAlertsMenuItems()
        {
            var menuItems = new ToolStripItemCollection(this, new ToolStripItem[0]);

            switch (_clickedAreaInfo.ViewAreaType)
            {
                // Indicator headers and cells offer the study alert for this study, captioned with
                // displayStudyFullName, plus the general condition alert.
                case ViewAreaType.IndicatorHeader:
                case ViewAreaType.IndicatorCell:
                    menuItems.Add(GetOrCreateItemWithSubItems(MonitorCommand.AddStudyAlertOnStudyHeader));
                    menuItems.Add(GetOrCreateItemWithSubItems(MonitorCommand.AddConditionAlert));
                    break;
                case ViewAreaType.ChartHeader:
                    // A chart header always starts with the price alert, whatever follows.
                    menuItems.Add(GetOrCreateItemWithSubItems(MonitorCommand.PriceAlert));
                    // In the Studies grouping, the study alert on study and the general condition
                    // alert follow; otherwise the column kind decides.
                    if (_clickedAreaInfo.GroupStyle == ColumnGroupStyle.Studies)
                    {
                        menuItems.Add(GetOrCreateItemWithSubItems(MonitorCommand.AddStudyAlertOnStudy));
                        menuItems.Add(GetOrCreateItemWithSubItems(MonitorCommand.AddConditionAlert));
                    }
                    else
                    {
                        // A condition column gets only its own condition alert. Any other column
                        // gets the study alert for its study plus the general condition alert.
                        if (_clickedAreaInfo.Column.Match(ColumnTypeFilter.ConditionColumnFilter))
                        {
                            menuItems.Add(GetOrCreateItemWithSubItems(MonitorCommand.AddConditionAlertOnCondition));
                        }
                        else
                        {
                            menuItems.Add(GetOrCreateItemWithSubItems(MonitorCommand.AddStudyAlertOnStudyHeader));
                            menuItems.Add(GetOrCreateItemWithSubItems(MonitorCommand.AddConditionAlert));
                        }
                    }
                    break;
                // Symbol and row-header areas get both symbol price alerts, captioned with
                // symbolForPriceAlert, then the study and condition alerts.
                case ViewAreaType.NewRowHeaderOrSymbolCell:
                case ViewAreaType.SymbolCell:
                case ViewAreaType.RowHeaderCell:
                    menuItems.Add(GetOrCreateItemWithSubItems(MonitorCommand.DefaultPriceAlertOnSymbol));
                    menuItems.Add(GetOrCreateItemWithSubItems(MonitorCommand.PriceAlertOnSymbol));
                    menuItems.Add(GetOrCreateItemWithSubItems(MonitorCommand.AddStudyAlertOnStudy));
                    menuItems.Add(GetOrCreateItemWithSubItems(MonitorCommand.AddConditionAlert));
                    break;
                // Any other area type is reported through Verify with a false condition; if Verify
                // returns, the collection stays empty.
                default:
                    QUAREVIAUtils.Verify(false, "Wrong View area type {0} for Alerts menu.", _clickedAreaInfo.ViewAreaType);
                    break;
            }

            return menuItems;
        }

        /// <summary>
        /// Drop-down of OpenRealtimeView. Symbol, label and row-header areas all get the same three
        /// view commands.
        /// </summary>
        private ToolStripItemCollection createOpenRealtimeViewMenuItems()
        {
            var menuItems = new ToolStripItemCollection(this, new ToolStripItem[0]);

            switch (_clickedAreaInfo.ViewAreaType)
            {
                case ViewAreaType.SymbolCell:
                case ViewAreaType.LabelCell:
                case ViewAreaType.NewRowHeaderOrSymbolCell:
                case ViewAreaType.RowHeaderCell:
                    menuItems.Add(GetOrCreateItemWithSubItems(MonitorCommand.OpenTimeAndSalesView));
                    menuItems.Add(GetOrCreateItemWithSubItems(MonitorCommand.OpenSnapQuoteView));
                    menuItems.Add(GetOrCreateItemWithSubItems(MonitorCommand.OpenOptionsView));
                    break;
                // Other area types go to Verify with a false condition; if it returns, the
                // drop-down is empty.
                default:
                    QUAREVIAUtils.Verify(false, "Wrong View area type {0} for Alerts menu.", _clickedAreaInfo.ViewAreaType);
                    break;
            }

            return menuItems;
        }

        /// <summary>
        /// Label cell menu. As in the label header menu, the clicked column must be a label column.
        /// The price-alert item is inserted right after CopyToExcel, and only when that column
        /// supports price alerts.
        /// </summary>
        private ToolStripItemCollection createLabelCellMenuItems()
        {
            var menuItems = new ToolStripItemCollection(this, new ToolStripItem[0]);
            var column = (IPortfolioMonitorLabelColumn)_clickedAreaInfo.Column;
            menuItems.Add(GetOrCreateItemWithSubItems(MonitorCommand.CopyToExcel));
            if (column.IsPriceAlertSupported)
            {
                menuItems.Add(GetOrCreateItemWithSubItems(MonitorCommand.DefaultPriceAlertOnSymbol));
            }

            menuItems.Add(GetOrCreateItemWithSubItems(MonitorCommand.OpenIntradayChartView));
            menuItems.Add(GetOrCreateItemWithSubItems(MonitorCommand.OpenHistoricalChartView));
            menuItems.Add(GetOrCreateItemWithSubItems(MonitorCommand.OpenRealtimeView));
            menuItems.Add(GetOrCreateItemWithSubItems(MonitorCommand.OpenOptionPreferencesDialog));
            menuItems.Add(GetOrCreateItemWithSubItems(MonitorCommand.Preferences));

            return menuItems;
        }

        /// <summary>
        /// User-value cell menu: copy plus the two preferences entries.
        /// </summary>
        private ToolStripItemCollection createUserValueCellMenuItems()
        {
            var menuItems = new ToolStripItemCollection(this, new ToolStripItem[0])
            {
                GetOrCreateItemWithSubItems(MonitorCommand.CopyToExcel),
                GetOrCreateItemWithSubItems(MonitorCommand.OpenOptionPreferencesDialog),
                GetOrCreateItemWithSubItems(MonitorCommand.Preferences)
            };

            return menuItems;
        }

        /// <summary>
        /// Position cell menu: liquidate or reverse the position, then the preferences entries.
        /// </summary>
        private ToolStripItemCollection createPositionCellMenuItems()
        {
            return new ToolStripItemCollection(this, new ToolStripItem[0])
            {
                GetOrCreateItemWithSubItems(MonitorCommand.LiquidatePosition),
                GetOrCreateItemWithSubItems(MonitorCommand.ReversePosition),
                GetOrCreateItemWithSubItems(MonitorCommand.OpenOptionPreferencesDialog),
                GetOrCreateItemWithSubItems(MonitorCommand.Preferences)
            };
        }

        /// <summary>
        /// Speculation-type cell menu with one item per speculation type. Their captions come from
        /// _orderGraphics and are empty without it.
        /// </summary>
        private ToolStripItemCollection createSpeculationTypeCellMenuItems()
        {
            return new ToolStripItemCollection(this, new ToolStripItem[0])
            {
                GetOrCreateItemWithSubItems(MonitorCommand.SetToSpeculationOrder),
                GetOrCreateItemWithSubItems(MonitorCommand.SetToSpecificHedgeOrder),
                GetOrCreateItemWithSubItems(MonitorCommand.SetToPossibleHedgeOrder),
            };
        }

        /// <summary>
        /// Fill-effect cell menu with one item per effect in _orderFillEffects, in that order.
        /// Example: effects Opening and Closing give SetToPartialCoverage and SetToFullCoverage,
        /// captioned with the trading Opening and Closing names.
        /// </summary>
        private ToolStripItemCollection createOrderFillEffectCellMenuItems()
        {
            // The capacity is only a starting size, so more than four effects still fit.
            var menuItems = new List<ToolStripItem>(4);
            foreach (var orderFillEffect in _orderFillEffects)
            {
                // An effect that convert does not recognise is logged there and becomes NoCommand,
                // whose item is added like the others.
                var menuCommand = convert(orderFillEffect);
                var menuItem = GetOrCreateItemWithSubItems(menuCommand);
                menuItems.Add(menuItem);
            }

            return new ToolStripItemCollection(this, menuItems.ToArray());
        }

        /// <summary>
        /// Computes every caption parameter from the clicked column and row. Null titles become
        /// empty strings, so formatting never receives null. Example: with a custom study name
        /// "Fast" and curve "MA", RenameColumn on an indicator header reads "Fast (MA)".
        /// </summary>
        private void updateMenuItemsText()
        {
            // The pointed row may be null; getDisplaySymbolDescription turns that into an empty
            // symbol.
            var row = _clickedAreaInfo.PointedRow;
            // Both kind checks are false when no column was clicked, which takes the method past
            // both custom-name branches below.
            var isIndicatorColumn = _clickedAreaInfo.Column != null
                                && _clickedAreaInfo.Column.Match(ColumnTypeFilter.IndicatorColumnFilter);
            var isLabelColumn = _clickedAreaInfo.Column != null
                                && _clickedAreaInfo.Column.Match(ColumnTypeFilter.LabelColumnFilter);

            // Only an indicator column is cast. For every other column, all the indicator-based
            // titles below fall back to empty strings.
            var indicatorColumn = isIndicatorColumn
                                      ? (IPortfolioMonitorIndicatorColumn)_clickedAreaInfo.Column
                                      : null;

            string studyShortTitle = indicatorColumn != null && indicatorColumn.StudyShortTitle != null
                                         ? indicatorColumn.StudyShortTitle
                                         : string.Empty;

            string chartShortTitle = indicatorColumn != null && indicatorColumn.ChartShortTitle != null
                                         ? indicatorColumn.ChartShortTitle
                                         : string.Empty;

            // Label columns pass false and all other columns pass true to GetSpecificationCaption.
            // The caption is read twice, and a null result becomes an empty string.
            var columnCaption = _clickedAreaInfo.Column != null
                                && _clickedAreaInfo.Column.GetSpecificationCaption(!isLabelColumn) != null
                                    ? _clickedAreaInfo.Column.GetSpecificationCaption(!isLabelColumn)
                                    : string.Empty;

            var curveTitle = indicatorColumn != null && indicatorColumn.CurveTitle != null
                                 ? indicatorColumn.CurveTitle
                                 : string.Empty;

            var indicatorName = indicatorColumn != null && indicatorColumn.IndicatorName != null
                                    ? indicatorColumn.IndicatorName
                                    : string.Empty;

            // Condition columns use their indicator name as both the study title and the curve
            // title; other columns use the study short title and the curve title.
            var titleForStudy = indicatorColumn != null && indicatorColumn.Match(ColumnTypeFilter.ConditionColumnFilter)
                                    ? indicatorName
                                    : studyShortTitle;

            var titleForCurve = indicatorColumn != null && indicatorColumn.Match(ColumnTypeFilter.ConditionColumnFilter)
                                    ? indicatorName
                                    : curveTitle;

            var displaySymbolDescription = getDisplaySymbolDescription(row);
            // symbolForPriceAlert names the row's symbol, or the resource for several instruments
            // when more than one symbol is selected. symbolForRemove is empty in that case, so
            // single-symbol captions drop their symbol under multiple selection.
            var symbolForPriceAlert = _clickedAreaInfo.HasMultipleSymbolSelection
                                          ? Resource.Instruments
                                          : displaySymbolDescription;
            var symbolForRemove = _clickedAreaInfo.HasMultipleSymbolSelection
                                      ? string.Empty
                                      : displaySymbolDescription;

            // For a study, the full name joins the indicator name and the short title with a
            // colon; for example, RSI and RSI(14) give "RSI:RSI(14)". A condition uses only the
            // indicator name, and a missing indicator name gives an empty string.
            var displayStudyFullName = indicatorColumn != null && indicatorColumn.IndicatorName != null
                                           ? (indicatorColumn.Match(ColumnTypeFilter.ConditionColumnFilter)
                                                  ? indicatorColumn.IndicatorName
                                                  : string.Format("{0}:{1}", indicatorColumn.IndicatorName,
                                                                  studyShortTitle))
                                           : string.Empty;

            // The default caption is the column caption; only the indicator branch replaces it
            // with a curve or chart title.
            var displayColumnCaption = columnCaption;
            var displayInputParameterName = string.Empty;
            if (isIndicatorColumn)
            {
                var viewAreaType = _clickedAreaInfo.ViewAreaType;
                // An indicator header or cell takes the curve title as its caption. A custom study
                // name then wraps the study title, the caption, the curve title and the full name
                // as "custom (title)".
                if (viewAreaType == ViewAreaType.IndicatorHeader || viewAreaType == ViewAreaType.IndicatorCell)
                {
                    displayColumnCaption = titleForCurve;

                    var customStudyName = indicatorColumn.CustomIndicatorName;
                    if (!string.IsNullOrEmpty(customStudyName))
                    {
                        titleForStudy = string.Format("{0} ({1})", customStudyName, titleForStudy);
                        displayColumnCaption = string.Format("{0} ({1})", customStudyName, displayColumnCaption);
                        curveTitle = string.Format("{0} ({1})", customStudyName, curveTitle);
                        displayStudyFullName = string.Format("{0} ({1})", customStudyName, displayStudyFullName);
                    }

                    // The remove caption uses the possibly wrapped study title, except for output
                    // columns, which use the plain study short title.
                    displayInputParameterName = titleForStudy;
                    if (indicatorColumn.Match(ColumnTypeFilter.OutputColumnFilter))
                    {
                        displayInputParameterName = studyShortTitle;
                    }
                }

                // IndicatorCell matches both blocks, so on a cell the chart title set here
                // replaces the curve caption set above. Example: custom chart name "Main" and
                // short title "Daily" give "Main (Daily)" for RenameColumn, RemoveChart and the
                // other chart captions.
                if (viewAreaType == ViewAreaType.ChartHeader || viewAreaType == ViewAreaType.IndicatorCell)
                {
                    // The chart wrap uses CustomName, while the study wrap above uses
                    // CustomIndicatorName, so a column can carry both names independently.
                    var customChartName = indicatorColumn.CustomName;
                    if (!string.IsNullOrEmpty(customChartName))
                    {
                        chartShortTitle = string.Format("{0} ({1})", customChartName, chartShortTitle);
                    }

                    displayColumnCaption = chartShortTitle;
                }
            }
            else if (_clickedAreaInfo.Column != null)
            {
                // A non-indicator column with a custom name has its caption wrapped the same way.
                // Example: "Mine" and "Last" give "Mine (Last)" for RenameColumn and for the
                // label, trading and user-value remove and modify captions.
                var customName = _clickedAreaInfo.Column.CustomName;
                if (!string.IsNullOrEmpty(customName))
                {
                    columnCaption = string.Format("{0} ({1})", customName, columnCaption);
                    displayColumnCaption = columnCaption;
                }
            }

            // Every call below runs on each Setup, so each listed command's parameter is replaced
            // by a value for the current area, or by an empty string when it does not apply, and
            // never keeps a value from an earlier click.
            SetTemplateParameters(MonitorCommand.PivotColumns, getGroupText());
            SetTemplateParameters(MonitorCommand.AddStudyOnStudy, curveTitle);
            SetTemplateParameters(MonitorCommand.AddConditionForStudy, curveTitle);
            // RenameColumn gets displayColumnCaption, which is the curve, chart or column caption
            // depending on the area and the column kind.
            SetTemplateParameters(MonitorCommand.RenameColumn, displayColumnCaption);
            SetTemplateParameters(MonitorCommand.RemoveStudy, displayInputParameterName);
            SetTemplateParameters(MonitorCommand.RemoveLabel, columnCaption);
            SetTemplateParameters(MonitorCommand.RemoveTradingColumn, columnCaption);
            SetTemplateParameters(MonitorCommand.RemoveUserValue, columnCaption);
            SetTemplateParameters(MonitorCommand.ModifyNotOnStudy, studyShortTitle);
            SetTemplateParameters(MonitorCommand.RemoveChart, chartShortTitle);
            SetTemplateParameters(MonitorCommand.ModifyBarBuildSpecification, symbolForRemove);
            SetTemplateParameters(MonitorCommand.ModifyNotOnChart, chartShortTitle);
            SetTemplateParameters(MonitorCommand.ModifyCell, titleForStudy);
            SetTemplateParameters(MonitorCommand.ConvertCellToQuareviaChart, chartShortTitle);
            SetTemplateParameters(MonitorCommand.ModifyFormula, indicatorName);
            SetTemplateParameters(MonitorCommand.SetIndicatorColor, titleForCurve);
            SetTemplateParameters(MonitorCommand.SetConditionSymbol, indicatorName);
            // RemoveInstrument always gets an empty parameter, whatever the selection.
            SetTemplateParameters(MonitorCommand.RemoveInstrument, string.Empty);
            SetTemplateParameters(MonitorCommand.ModifySymbol, symbolForPriceAlert);
            SetTemplateParameters(MonitorCommand.ModifyIdentifier, columnCaption);
            SetTemplateParameters(MonitorCommand.ModifyTradingColumn, columnCaption);
            SetTemplateParameters(MonitorCommand.ModifyUserValue, columnCaption);
            SetTemplateParameters(MonitorCommand.ModifyStudy, titleForStudy);
            SetTemplateParameters(MonitorCommand.ModifyCondition, titleForStudy);
            SetTemplateParameters(MonitorCommand.ModifyChart, chartShortTitle);
            // Both symbol price-alert captions use symbolForPriceAlert, so under multiple
            // selection they show the instruments resource instead of one symbol.
            SetTemplateParameters(MonitorCommand.DefaultPriceAlertOnSymbol, symbolForPriceAlert);
            SetTemplateParameters(MonitorCommand.PriceAlertOnSymbol, symbolForPriceAlert);
            // The study alert and the condition alert on a condition both use
            // displayStudyFullName.
            SetTemplateParameters(MonitorCommand.AddStudyAlertOnStudyHeader, displayStudyFullName);
            SetTemplateParameters(MonitorCommand.AddConditionAlertOnCondition, displayStudyFullName);
            SetTemplateParameters(MonitorCommand.ModifyAllStudiesForChart, chartShortTitle);
        }

        /// <summary>
        /// The Studies grouping gives the study-or-condition text; any other group style gives the
        /// chart-type text.
        /// </summary>
        private string getGroupText()
        {
            return _clickedAreaInfo.GroupStyle == ColumnGroupStyle.Studies
                       ? PortfolioMonitor.StudyOrCondition
                       : PortfolioMonitor.ChartType;
        }

        /// <summary>
        /// A null row gives an empty string. A row whose specification is empty and unresolvable is
        /// captioned as a blank comment row; any other row shows its display symbol.
        /// </summary>
        private static string getDisplaySymbolDescription(IPortfolioMonitorRow row)
        {
            if (row == null)
            {
                return string.Empty;
            }

            var specification = row.SymbolSpecification;
            return specification.IsEmptyUnresolvableSpecification()
                       ? Resource.BlankCommentRowCaption
                       : specification.DisplaySymbol;
        }

        /// <summary>
        /// Maps a domain fill effect to the command of its item. GetMenuItemTextFormat maps each of
        /// these commands back to the trading effect of the same name for its caption.
        /// </summary>
        private static MonitorCommand convert(OrderFillEffect orderFillEffect)
        {
            switch (orderFillEffect)
            {
                case OrderFillEffect.NoCoverage:
                    return MonitorCommand.SetToNoCoverage;
                case OrderFillEffect.Opening:
                    return MonitorCommand.SetToPartialCoverage;
                case OrderFillEffect.Closing:
                    return MonitorCommand.SetToFullCoverage;
                case OrderFillEffect.ClosingAndOpening:
                    return MonitorCommand.SetToOverHedged;
                case OrderFillEffect.Unknown:
                    return MonitorCommand.SetToBeforeOfPosition;
                // An effect outside the five known values is logged and yields NoCommand.
                default:
                    Log.Error("[PortfolioMonitorMenu.convert] Invalid order fill effect: {0}.", orderFillEffect);
                    return MonitorCommand.NoCommand;
            }
        }

        #endregion Methods
    }
}
