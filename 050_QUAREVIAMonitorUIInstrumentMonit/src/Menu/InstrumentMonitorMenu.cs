/*
 * Builds the right-click menus of the instrument monitor grid on top of CommandMenuBase. For each
 * MonitorContext, CreateMenuTypeItems returns an ordered set of command items and separators.
 * GetMenuItemTextFormat supplies each command's caption. Many captions are format strings filled
 * from _itemTextArguments, a fixed set of placeholder texts seeded in the constructor. Callers
 * push the current selection's titles through SetItemTextArgument or SetItemTextArguments, and any
 * real change rewrites the captions of every command in MENU_COMMANDS_WITH_PATTERNS on its
 * existing item. Edit, AddStudyLineDragControlAlerts and ResizeColumns map through
 * GetDropDownMenuType to their own contexts, whose item sets make up their submenus.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls.Menu;
using QUAREVIA.Monitor.Service.MonitorControllerContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract.InstrumentMonitor.VirtualTable;
using QUAREVIA.Monitor.Service.Resources;
using InstrumentMonitorResource = QUAREVIA.Monitor.Service.Resources.InstrumentMonitor;

namespace QUAREVIA.Monitor.UI.InstrumentMonitor.Menu
{
    /// <summary>
    /// Menu keyed by MonitorContext (which part of the grid was clicked) and MonitorCommand (what
    /// each item does); the base class is generic over both and calls the overrides below.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "This is a complicated UI component.")]
    internal sealed class InstrumentMonitorMenu : CommandMenuBase<MonitorContext, MonitorCommand>
    {
        #region Data members and properties

        /// <summary>
        /// Holds exactly the commands whose caption GetMenuItemTextFormat builds with
        /// string.Format, fifteen in all; updateMenuItemText refreshes only these after an argument
        /// changes, so a new parameterized caption must be added here or it keeps its old text.
        /// </summary>
        private readonly MonitorCommand[] MENU_COMMANDS_WITH_PATTERNS =
            new[]
                {
                    MonitorCommand.AddStudyOnAvailableStudy, MonitorCommand.SelectConditionsForAvailableStudy,
                    MonitorCommand.RemoveStudy, MonitorCommand.ModifyStudy, MonitorCommand.ModifyIndicatorCell,
                    MonitorCommand.RemoveColumn, MonitorCommand.ModifyColumn,
                    MonitorCommand.AddStudyLineAlertsOnStudy, MonitorCommand.AddConditionLineAlertsOnCondition, 
                    MonitorCommand.AddPriceLineDragControlAlertsToDefaultValue, MonitorCommand.SetColorForIndicator,
                    MonitorCommand.SetArrowSymbolCodeForCondition, MonitorCommand.AddPriceLineDragControlAlertsOnValue, 
                    MonitorCommand.ModifyFormulaCell, MonitorCommand.ConvertCellToQuareviaChart
                };

        /// <summary>
        /// Maps a metadata key to the text substituted into captions; its key set is fixed by
        /// initializeItemTextArguments, because neither setter ever adds a key, which keeps every
        /// indexer lookup in GetMenuItemTextFormat from throwing KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<MetadataProperties, string> _itemTextArguments =
            new Dictionary<MetadataProperties, string>();

        #endregion

        /// <summary>
        /// Starts in the InChartArea context with no command; the argument defaults must be seeded
        /// here, before any caption is formatted, since the formatting cases index the dictionary
        /// directly.
        /// </summary>
        public InstrumentMonitorMenu(ShortcutKeysCache<MonitorCommand> shortcutKeysCache)
            : base(MonitorContext.InChartArea, MonitorCommand.None, shortcutKeysCache)
        {
            initializeItemTextArguments();
        }
        
        /// <summary>
        /// Batch update: keys outside the seeded set are skipped without error, unlike
        /// SetItemTextArgument, and at most one caption refresh runs for the whole batch.
        /// </summary>
        public void SetItemTextArguments([NotNull] IDictionary<MetadataProperties, string> itemTextArguments)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(itemTextArguments, "itemTextArguments");

            // Becomes true only if some value differs ignoring case. A case-only change is still
            // stored but triggers no refresh: with "Column" stored and "COLUMN" passed, the
            // dictionary holds "COLUMN" while the visible caption keeps "Column" until a later
            // real change refreshes it.
            bool isAnyItemsUpdated = false;
            foreach (MetadataProperties key in itemTextArguments.Keys)
            {
                if (_itemTextArguments.ContainsKey(key))
                {
                    string newValue = itemTextArguments[key];
                    // Once a difference is found the || short-circuits further comparisons, but
                    // each later value is still written by the next line.
                    isAnyItemsUpdated = isAnyItemsUpdated ||
                        !string.Equals(_itemTextArguments[key], newValue, StringComparison.OrdinalIgnoreCase);
                    _itemTextArguments[key] = newValue;
                }
            }
            
            // Refresh is skipped entirely when nothing changed, so repeated calls with the same
            // titles do not touch the menu items.
            if (isAnyItemsUpdated)
            {
                updateMenuItemText(MENU_COMMANDS_WITH_PATTERNS);
            }
        }

        /// <summary>
        /// Single-key update: an unknown key is rejected by VerifyArgument instead of being
        /// ignored, and each call that changes a value triggers its own full refresh of the
        /// parameterized captions.
        /// </summary>
        public void SetItemTextArgument(MetadataProperties metadataPropertyName, string newValue)
        {
            QUAREVIAUtils.VerifyArgument(_itemTextArguments.ContainsKey(metadataPropertyName), "propertyName");
            
            // Unlike the batch method, a case-only difference is not stored here at all, because
            // the assignment sits inside the inequality test.
            if (!string.Equals(_itemTextArguments[metadataPropertyName], newValue, StringComparison.OrdinalIgnoreCase))
            {
                _itemTextArguments[metadataPropertyName] = newValue;
                updateMenuItemText(MENU_COMMANDS_WITH_PATTERNS);
            }
        }

        #region Base Overrides

        /// <summary>
        /// Fixed captions come straight from resources. Parameterized ones take one argument from
        /// _itemTextArguments: with the default seed, RemoveColumn formats Resource.MenuItemRemove
        /// with "Column", and RemoveStudy formats the same pattern with "Object". Commands not
        /// listed, and None, yield an empty string.
        /// </summary>
        protected override string GetMenuItemTextFormat(MonitorCommand menuCommand)
        {
            switch (menuCommand)
            {
                case MonitorCommand.AddChart: return Resource.MenuItemAddChart;
                case MonitorCommand.RemoveColumn:
                    // Column commands share the generic Remove and Modify patterns with the study
                    // commands below and differ only in which key fills them.
                    return string.Format(Resource.MenuItemRemove, _itemTextArguments[MetadataProperties.ColumnTitle]);
                case MonitorCommand.ModifyColumn:
                    return string.Format(Resource.MenuItemModify, _itemTextArguments[MetadataProperties.ColumnTitle]);
                // Edit, Delete and Duplicate take their text from the InstrumentMonitor resource
                // set, the rest from the shared Resource set.
                case MonitorCommand.Edit: return InstrumentMonitorResource.MenuItemEdit;
                case MonitorCommand.Cut: return Resource.MenuItemCut;
                case MonitorCommand.Copy: return Resource.MenuItemCopy;
                case MonitorCommand.Paste: return Resource.MenuItemPaste;
                case MonitorCommand.Delete: return InstrumentMonitorResource.MenuItemDelete;
                case MonitorCommand.Insert: return Resource.MenuItemInsert;
                case MonitorCommand.Duplicate: return InstrumentMonitorResource.MenuItemDuplicate;
                case MonitorCommand.CopyAll: return Resource.MenuItemCopyAll;
                case MonitorCommand.SizeColumnToFit: return Resource.MenuItemSizeColumnToFit;
                case MonitorCommand.SizeAllColumnsToFit: return Resource.MenuItemSizeAllColumnsToFit;
                case MonitorCommand.ConvertAllToQuareviaChart: return Resource.MenuItemConvertToQuareviaChart;
                case MonitorCommand.ConvertCellToQuareviaChart:
                    return string.Format(Resource.MenuItemConvertCellToQuareviaChart, _itemTextArguments[MetadataProperties.ColumnTitle]);
                case MonitorCommand.ShowFormattingOptions: return Resource.MenuItemPreferences;

                case MonitorCommand.AddStudy: return Resource.MenuItemAddStudy;
                case MonitorCommand.SelectConditions: return Resource.MenuItemSelectConditions;
                // Both "available study" captions use StudyTitle, while RemoveStudy and
                // ModifyStudy use StudyLineHeader and StudyNameAndParameters, so one row can show
                // up to three different names.
                case MonitorCommand.AddStudyOnAvailableStudy:
                    return string.Format(Resource.MenuItemAddStudyOnStudy, _itemTextArguments[MetadataProperties.StudyTitle]);
                case MonitorCommand.SelectConditionsForAvailableStudy:
                    return string.Format(Resource.MenuItemSelectConditionsForStudy, _itemTextArguments[MetadataProperties.StudyTitle]);

                case MonitorCommand.RemoveStudy:
                    return string.Format(Resource.MenuItemRemove, _itemTextArguments[MetadataProperties.StudyLineHeader]);
                case MonitorCommand.ModifyStudy:
                    return string.Format(Resource.MenuItemModify, _itemTextArguments[MetadataProperties.StudyNameAndParameters]);
                case MonitorCommand.ModifyAllStudies: return Resource.MenuItemModifyAllStudies;
                case MonitorCommand.ModifyIndicatorCell:
                    return string.Format(Resource.MenuItemModifyCell, _itemTextArguments[MetadataProperties.Indicator]);

                case MonitorCommand.RemoveStudyGlobal: return Resource.MenuItemRemoveStudyGlobal;
                // Both row-alert captions use IndicatorTitle, whereas the cell-level captions
                // (ModifyIndicatorCell, ModifyFormulaCell, color and symbol) use Indicator.
                case MonitorCommand.AddStudyLineAlertsOnStudy: 
                    return string.Format(Resource.MenuItemAddStudyAlertsOnStudy, _itemTextArguments[MetadataProperties.IndicatorTitle]);
                case MonitorCommand.AddConditionLineAlertsOnCondition:
                    return string.Format(Resource.MenuItemAddConditionAlertsOnCondition, _itemTextArguments[MetadataProperties.IndicatorTitle]);
                case MonitorCommand.ModifyFormulaCell:
                    return string.Format(Resource.MenuItemModifyFormula, _itemTextArguments[MetadataProperties.Indicator]);
                case MonitorCommand.SetColorForIndicator: 
                    return string.Format(Resource.MenuItemSetIndicatorColor, _itemTextArguments[MetadataProperties.Indicator]);
                case MonitorCommand.SetArrowSymbolCodeForCondition:
                    return string.Format(Resource.MenuItemSetConditionSymbol, _itemTextArguments[MetadataProperties.Indicator]);

                // The parameterless AddPriceLineDragControlAlerts has a fixed caption; its two
                // Symbol-based variants below are the ones refreshed when Symbol changes.
                case MonitorCommand.AddPriceLineDragControlAlerts: return Resource.MenuItemAddPriceAlerts;
                case MonitorCommand.AddPriceLineDragControlAlertsToDefaultValue: 
                    return string.Format(Resource.MenuItemAddDefaultPriceAlertsOnSymbol, _itemTextArguments[MetadataProperties.Symbol]);
                case MonitorCommand.AddPriceLineDragControlAlertsOnValue: 
                    return string.Format(Resource.MenuItemAddPriceAlertsOnSymbol, _itemTextArguments[MetadataProperties.Symbol]);

                case MonitorCommand.AddStudyLineDragControlAlerts: return Resource.MenuItemAddAlerts;
                case MonitorCommand.AddStudyLineAlerts: return Resource.MenuItemAddStudyAlerts;
                case MonitorCommand.AddConditionLineAlerts: return Resource.MenuItemAddConditionAlerts;
                case MonitorCommand.ResizeColumns: return Resource.MenuItemResizeColumns;
                case MonitorCommand.OpenPortfolioManager: return Resource.MenuItemPortfolio;
                case MonitorCommand.None: return string.Empty;
            }

            // Any command without a case also gets an empty caption, so a new command added to a
            // menu needs a case above or its item shows blank.
            return string.Empty;
        }

        /// <summary>
        /// Returns true for four contexts and false for every other one. AddAlertsHeaderArea's item
        /// set depends on the base's current Type (see createAddAlertsMenuItems), so its contents
        /// are not fixed per context.
        /// </summary>
        protected override bool IsMenuDynamic(MonitorContext menuType)
        {
            return
                MonitorContext.ConditionLineSelected == menuType || 
                MonitorContext.AddAlertsHeaderArea == menuType ||
                MonitorContext.HeaderArea == menuType ||
                MonitorContext.MultipleSelectionIndicatorHeaderArea == menuType;
        }

        /// <summary>
        /// Each collection is created with this menu as owner and filled in display order;
        /// InChartArea yields an empty collection, while a context with no case yields null rather
        /// than an empty collection.
        /// </summary>
        protected override ToolStripItemCollection CreateMenuTypeItems(MonitorContext menuType)
        {
            switch (menuType)
            {
                case MonitorContext.InChartArea: return new ToolStripItemCollection(this, new ToolStripItem[0]);
                case MonitorContext.HeaderArea: return createColumnMenuItems();
                case MonitorContext.OutputLineSelected: return createOutputRowMenuItems();
                case MonitorContext.ConditionLineSelected: return createConditionRowMenuItems();
                case MonitorContext.OutputCellSelected: return createOutputCellMenuItems();
                case MonitorContext.ConditionCellSelected: return createConditionCellMenuItems();
                case MonitorContext.HeadersIntersectionArea: return createHeadersIntersectionMenuItems();
                case MonitorContext.EditArea: return createEditMenuItems();
                case MonitorContext.AddAlertsHeaderArea: return createAddAlertsMenuItems();
                case MonitorContext.MultipleSelectionStudyColumnHeaderArea: return createMultipleOutputHeaderMenuItems();
                case MonitorContext.MultipleSelectionConditionsHeaderArea: return createMultipleConditionHeaderMenuItems();
                case MonitorContext.MultipleSelectionIndicatorHeaderArea: return createMultipleIndicatorHeaderMenuItems();
                case MonitorContext.ColumnSizingSelected: return createColumnSizingGroupMenuItems();
            }
            return null;
        }

        /// <summary>
        /// Picks the context whose items form a command's submenu. For example, ResizeColumns maps
        /// to ColumnSizingSelected, whose items are the two sizing commands. Every other command
        /// maps to InChartArea, whose item set is empty.
        /// </summary>
        protected override MonitorContext GetDropDownMenuType(MonitorCommand menuCommand)
        {
            switch (menuCommand)
            {
                case MonitorCommand.Edit: return MonitorContext.EditArea;
                case MonitorCommand.AddStudyLineDragControlAlerts: return MonitorContext.AddAlertsHeaderArea;
                case MonitorCommand.ResizeColumns: return MonitorContext.ColumnSizingSelected;
            }
            return MonitorContext.InChartArea;
        }        
        #endregion

        /// <summary>
        /// Placeholder texts shown until a caller supplies real titles; these eight keys are the
        /// only ones either setter accepts or updates.
        /// </summary>
        private void initializeItemTextArguments()
        {
            _itemTextArguments[MetadataProperties.StudyTitle] = "Curve";
            _itemTextArguments[MetadataProperties.StudyNameAndParameters] = "Study";
            _itemTextArguments[MetadataProperties.StudyLineHeader] = "Object";
            _itemTextArguments[MetadataProperties.RowType] = "RowType";
            _itemTextArguments[MetadataProperties.ColumnTitle] = "Column";
            _itemTextArguments[MetadataProperties.Indicator] = "Indicator";
            _itemTextArguments[MetadataProperties.IndicatorTitle] = "IndicatorTitle";
            _itemTextArguments[MetadataProperties.Symbol] = "Symbol";
        }

        #region Menu Creation

        /// <summary>
        /// Submenu of ResizeColumns, reached via GetDropDownMenuType.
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
        /// Grid corner menu: whole-grid actions (global study removal, modify all, copy all) in
        /// place of column-specific ones.
        /// </summary>
        private ToolStripItemCollection createHeadersIntersectionMenuItems()
        {
            // GetSeparator entries divide the list into groups; the order written here is the
            // order shown.
            return new ToolStripItemCollection(this, new ToolStripItem[0])
                {
                    GetOrCreateItemWithSubItems(MonitorCommand.AddChart),
                    GetOrCreateItemWithSubItems(MonitorCommand.AddStudy),
                    GetOrCreateItemWithSubItems(MonitorCommand.SelectConditions),
                    GetOrCreateItemWithSubItems(MonitorCommand.OpenPortfolioManager),
                    GetSeparator(),
                    GetOrCreateItemWithSubItems(MonitorCommand.RemoveStudyGlobal),
                    GetOrCreateItemWithSubItems(MonitorCommand.ModifyAllStudies),
                    GetOrCreateItemWithSubItems(MonitorCommand.CopyAll),
                    GetSeparator(),
                    GetOrCreateItemWithSubItems(MonitorCommand.AddPriceLineDragControlAlertsToDefaultValue),
                    GetOrCreateItemWithSubItems(MonitorCommand.ShowFormattingOptions),
                };
        }
        
        /// <summary>
        /// Column header menu; ResizeColumns and AddStudyLineDragControlAlerts here open submenus
        /// (ColumnSizingSelected and AddAlertsHeaderArea), and the alerts submenu gets its extra
        /// price item only in this context.
        /// </summary>
        private ToolStripItemCollection createColumnMenuItems()
        {
            return new ToolStripItemCollection(this, new ToolStripItem[0])
                {
                    GetOrCreateItemWithSubItems(MonitorCommand.AddChart),
                    GetOrCreateItemWithSubItems(MonitorCommand.AddStudy),
                    GetOrCreateItemWithSubItems(MonitorCommand.SelectConditions),
                    GetOrCreateItemWithSubItems(MonitorCommand.OpenPortfolioManager),
                    GetSeparator(),
                    GetOrCreateItemWithSubItems(MonitorCommand.RemoveColumn),
                    GetOrCreateItemWithSubItems(MonitorCommand.ModifyColumn),
                    GetSeparator(),
                    GetOrCreateItemWithSubItems(MonitorCommand.ResizeColumns),
                    GetSeparator(),
                    GetOrCreateItemWithSubItems(MonitorCommand.AddPriceLineDragControlAlertsToDefaultValue),
                    GetOrCreateItemWithSubItems(MonitorCommand.AddStudyLineDragControlAlerts),
                    GetOrCreateItemWithSubItems(MonitorCommand.ConvertAllToQuareviaChart),
                    GetOrCreateItemWithSubItems(MonitorCommand.ShowFormattingOptions)
                };
        }

        /// <summary>
        /// Single study output row: every command except ShowFormattingOptions is parameterized, so
        /// its captions name the clicked study.
        /// </summary>
        private ToolStripItemCollection createOutputRowMenuItems()
        {
            return new ToolStripItemCollection(this, new ToolStripItem[0])
                {
                    GetOrCreateItemWithSubItems(MonitorCommand.AddStudyOnAvailableStudy),
                    GetOrCreateItemWithSubItems(MonitorCommand.SelectConditionsForAvailableStudy),
                    GetSeparator(),
                    GetOrCreateItemWithSubItems(MonitorCommand.RemoveStudy),
                    GetOrCreateItemWithSubItems(MonitorCommand.ModifyStudy),
                    GetSeparator(),
                    GetOrCreateItemWithSubItems(MonitorCommand.AddStudyLineAlertsOnStudy),
                    GetOrCreateItemWithSubItems(MonitorCommand.ShowFormattingOptions)
                };
        }
        
        /// <summary>
        /// Several study columns selected: uses the unparameterized AddStudyLineAlerts and
        /// ModifyAllStudies, since no single title applies.
        /// </summary>
        private ToolStripItemCollection createMultipleOutputHeaderMenuItems()
        {
            return new ToolStripItemCollection(this, new ToolStripItem[0])
                {
                    GetOrCreateItemWithSubItems(MonitorCommand.AddStudy),
                    GetOrCreateItemWithSubItems(MonitorCommand.SelectConditions),
                    GetSeparator(),
                    GetOrCreateItemWithSubItems(MonitorCommand.RemoveStudy),
                    GetOrCreateItemWithSubItems(MonitorCommand.ModifyAllStudies),
                    GetSeparator(),
                    GetOrCreateItemWithSubItems(MonitorCommand.AddStudyLineAlerts),
                    GetOrCreateItemWithSubItems(MonitorCommand.ShowFormattingOptions)
                };
        }
        
        /// <summary>
        /// Condition row: offers both the general SelectConditions and the study-specific variant,
        /// plus condition-line alerts.
        /// </summary>
        private ToolStripItemCollection createConditionRowMenuItems()
        {
            return new ToolStripItemCollection(this, new ToolStripItem[0])
                {
                    GetOrCreateItemWithSubItems(MonitorCommand.SelectConditions),
                    GetOrCreateItemWithSubItems(MonitorCommand.SelectConditionsForAvailableStudy),
                    GetSeparator(),
                    GetOrCreateItemWithSubItems(MonitorCommand.RemoveStudy),
                    GetSeparator(),
                    GetOrCreateItemWithSubItems(MonitorCommand.AddConditionLineAlertsOnCondition),
                    GetOrCreateItemWithSubItems(MonitorCommand.ShowFormattingOptions)
                };
        }
        
        /// <summary>
        /// Several condition headers selected: only generic commands plus RemoveStudy, whose
        /// caption still carries the last StudyLineHeader set.
        /// </summary>
        private ToolStripItemCollection createMultipleConditionHeaderMenuItems()
        {
            return new ToolStripItemCollection(this, new ToolStripItem[0])
                {
                    GetOrCreateItemWithSubItems(MonitorCommand.SelectConditions),
                    GetSeparator(),
                    GetOrCreateItemWithSubItems(MonitorCommand.RemoveStudy),
                    GetSeparator(),
                    GetOrCreateItemWithSubItems(MonitorCommand.AddConditionLineAlerts),
                    GetOrCreateItemWithSubItems(MonitorCommand.ShowFormattingOptions)
                };
        }
        
        /// <summary>
        /// Mixed indicator selection: alerts come through the AddStudyLineDragControlAlerts
        /// submenu, where the price-on-value item is left out because the current Type is not
        /// HeaderArea.
        /// </summary>
        private ToolStripItemCollection createMultipleIndicatorHeaderMenuItems()
        {
            return new ToolStripItemCollection(this, new ToolStripItem[0])
                {
                    GetOrCreateItemWithSubItems(MonitorCommand.AddStudy),
                    GetOrCreateItemWithSubItems(MonitorCommand.SelectConditions),
                    GetSeparator(),
                    GetOrCreateItemWithSubItems(MonitorCommand.RemoveStudy),
                    GetOrCreateItemWithSubItems(MonitorCommand.ModifyAllStudies),
                    GetSeparator(),
                    GetOrCreateItemWithSubItems(MonitorCommand.AddStudyLineDragControlAlerts),
                    GetOrCreateItemWithSubItems(MonitorCommand.ShowFormattingOptions)
                };
        }

        /// <summary>
        /// Output cell menu; it differs from the condition cell menu below only in using study-line
        /// rather than condition-line alerts.
        /// </summary>
        private ToolStripItemCollection createOutputCellMenuItems()
        {
            return new ToolStripItemCollection(this, new ToolStripItem[0])
                {
                    GetOrCreateItemWithSubItems(MonitorCommand.ModifyIndicatorCell),
                    GetSeparator(),
                    GetOrCreateItemWithSubItems(MonitorCommand.AddStudyLineAlertsOnStudy),
                    GetOrCreateItemWithSubItems(MonitorCommand.ConvertCellToQuareviaChart),
                    GetOrCreateItemWithSubItems(MonitorCommand.ShowFormattingOptions)
                };
        }
        
        private ToolStripItemCollection createConditionCellMenuItems()
        {
            return new ToolStripItemCollection(this, new ToolStripItem[0])
                {
                    GetOrCreateItemWithSubItems(MonitorCommand.ModifyIndicatorCell),
                    GetSeparator(),
                    GetOrCreateItemWithSubItems(MonitorCommand.AddConditionLineAlertsOnCondition),
                    GetOrCreateItemWithSubItems(MonitorCommand.ConvertCellToQuareviaChart),
                    GetOrCreateItemWithSubItems(MonitorCommand.ShowFormattingOptions)
                };
        }

        /// <summary>
        /// Submenu of the Edit command, reached through GetDropDownMenuType mapping Edit to
        /// EditArea.
        /// </summary>
        private ToolStripItemCollection createEditMenuItems()
        {
            return new ToolStripItemCollection(this, new ToolStripItem[0])
                {
                    GetOrCreateItemWithSubItems(MonitorCommand.Cut),
                    GetOrCreateItemWithSubItems(MonitorCommand.Copy),
                    GetOrCreateItemWithSubItems(MonitorCommand.Paste),
                    GetOrCreateItemWithSubItems(MonitorCommand.Delete),
                    GetOrCreateItemWithSubItems(MonitorCommand.Insert),
                    GetOrCreateItemWithSubItems(MonitorCommand.Duplicate)
                };
        }

        /// <summary>
        /// Built as a submenu, so the base's Type is still the context of the menu that was opened.
        /// Under HeaderArea this gives three items with the Symbol price item first; under any
        /// other context it gives only the two study and condition alert items.
        /// </summary>
        private ToolStripItemCollection createAddAlertsMenuItems()
        {
            var crosshairMenuItems = new ToolStripItemCollection(this, new ToolStripItem[0]);
            if (MonitorContext.HeaderArea == Type)
            {
                crosshairMenuItems.Add(GetOrCreateItemWithSubItems(MonitorCommand.AddPriceLineDragControlAlertsOnValue));
            }
            crosshairMenuItems.Add(GetOrCreateItemWithSubItems(MonitorCommand.AddStudyLineAlerts));
            crosshairMenuItems.Add(GetOrCreateItemWithSubItems(MonitorCommand.AddConditionLineAlerts));
            return crosshairMenuItems;
        }

        /// <summary>
        /// Reassigns captions on the existing items through the base's GetOrCreateItemWithSubItems
        /// and GetMenuItemText, so text changes without rebuilding any item collection; every
        /// command passed is handled, whether or not it is in the menu now open.
        /// </summary>
        private void updateMenuItemText(params MonitorCommand[] menuCommands)
        {
            foreach (var command in menuCommands)
            {
                GetOrCreateItemWithSubItems(command).Text = GetMenuItemText(command);
            }
        }
        
        #endregion
    }
}
