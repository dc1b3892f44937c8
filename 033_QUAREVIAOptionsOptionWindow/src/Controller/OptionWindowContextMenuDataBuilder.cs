/*
 * Turns the area the user right-clicked in the option window into the groups of context-menu
 * commands to show. Build stores the action context in a field and then picks a recipe by area
 * type. The private helpers read that stored context, so they only make sense after Build has set
 * it. A cell in a non-strike column gets views, copy and dialog groups. A strike cell, a column, a
 * band or any other area gets only copy and dialog groups, and a cell with no column gets the
 * empty menu data.
 */
using System.Collections.Generic;
using QUAREVIA.Options.OptionWindow.UI.Contract;

namespace QUAREVIA.Options.OptionWindow.Controller
{
    /// <summary>
    /// Prepares an option window context menu data.
    /// </summary>
    internal sealed class OptionWindowContextMenuDataBuilder
    {
        /// <summary>
        /// Used only to tell a strike column's cell from an option data cell.
        /// </summary>
        private readonly OptionWindowDataSource _dataSource;
        /// <summary>
        /// Starts as Empty and is replaced on every Build call; createCopyRelatedMenuData reads it
        /// instead of taking a parameter.
        /// </summary>
        private OptionWindowActionContext _currentContext;

        /// <summary>
        /// Initializes a new instance of the <see cref="OptionWindowContextMenuDataBuilder"/> class
        /// with specified data source.
        /// </summary>
        /// <param name="dataSource">The data source.</param>
        public OptionWindowContextMenuDataBuilder(OptionWindowDataSource dataSource)
        {
            _dataSource = dataSource;
            _currentContext = OptionWindowActionContext.Empty;
        }

        /// <summary>
        /// Performs an option window context menu data building for the specified Option Window action context.
        /// </summary>
        /// <param name="context">The action context.</param>
        /// <returns>An option window context menu data object.</returns>
        public OptionWindowContextMenuData Build(OptionWindowActionContext context)
        {
            // Stored before dispatch because the copy group checks the area type through this
            // field.
            _currentContext = context;

            switch (context.AreaType)
            {
                case OptionWindowAreaType.Cell:
                    {
                        return createMenuDataForCell();
                    }
                case OptionWindowAreaType.Column:
                case OptionWindowAreaType.Band:
                    {
                        return createDefaultMenuData();
                    }
            }

            // Reached for area types not listed above; the groups match the column and band case,
            // but the copy group then lacks CopyToExcel.
            return createDefaultMenuData();
        }

        private OptionWindowContextMenuData createMenuDataForCell()
        {
            // With no column there is nothing to decide on, so the whole menu is empty rather than
            // the default.
            if (_currentContext.Column == null)
            {
                return OptionWindowContextMenuData.Empty;
            }

            // The cast assumes the context's column is the concrete OptionWindowColumn; any other
            // implementation throws InvalidCastException here.
            var column = (OptionWindowColumn)_currentContext.Column;
            // A cell in the strike column gets the default groups; a cell in any other column also
            // gets the views group.
            return _dataSource.IsStrikeOptionEntity(column.OptionEntityId) ? createDefaultMenuData() :
                                                                             createMenuDataForDataCell();
        }

        private OptionWindowContextMenuData createDefaultMenuData()
        {
            var copyRelatedMenuData = createCopyRelatedMenuData();
            var dialogRelatedMenuData = createDialogRelatedMenuData();

            return new OptionWindowContextMenuData(copyRelatedMenuData, dialogRelatedMenuData);
        }

        /// <summary>
        /// The groups are passed in the order views, copy, dialogs.
        /// </summary>
        private OptionWindowContextMenuData createMenuDataForDataCell()
        {
            var viewsRelatedMenuData = createViewsRelatedMenuData();
            var copyRelatedMenuData = createCopyRelatedMenuData();
            var dialogRelatedMenuData = createDialogRelatedMenuData();

            return new OptionWindowContextMenuData(viewsRelatedMenuData, copyRelatedMenuData,
                                                   dialogRelatedMenuData);
        }

        private IEnumerable<OptionWindowContextMenuItemData> createViewsRelatedMenuData()
        {
            return new List<OptionWindowContextMenuItemData>(5)
            {
                new OptionWindowContextMenuItemData(OptionWindowCommand.OpenTimeAndSalesView),
                new OptionWindowContextMenuItemData(OptionWindowCommand.OpenSnapQuoteView),
                new OptionWindowContextMenuItemData(OptionWindowCommand.OpenTradingView),
                new OptionWindowContextMenuItemData(OptionWindowCommand.OpenIntradayChartView),
                new OptionWindowContextMenuItemData(OptionWindowCommand.OpenHistoricalChartView)
            };
        }

        /// <summary>
        /// Example: for a Cell, Column or Band context the group holds CopyToExcel, CopyAllToExcel
        /// and CopyAll; for any other area type it holds only the last two.
        /// </summary>
        private IEnumerable<OptionWindowContextMenuItemData> createCopyRelatedMenuData()
        {
            var copyRelatedMenuData = new List<OptionWindowContextMenuItemData>();
            if (_currentContext.AreaType == OptionWindowAreaType.Cell ||
                _currentContext.AreaType == OptionWindowAreaType.Column ||
                _currentContext.AreaType == OptionWindowAreaType.Band)
            {
                //copy the whole band\column\cell only
                copyRelatedMenuData.Add(new OptionWindowContextMenuItemData(OptionWindowCommand.CopyToExcel));
            }

            //copy all
            copyRelatedMenuData.Add(new OptionWindowContextMenuItemData(OptionWindowCommand.CopyAllToExcel));
            copyRelatedMenuData.Add(new OptionWindowContextMenuItemData(OptionWindowCommand.CopyAll));

            return copyRelatedMenuData;
        }

        /// <summary>
        /// The same five dialog commands appear in every menu, whatever the context.
        /// </summary>
        private IEnumerable<OptionWindowContextMenuItemData> createDialogRelatedMenuData()
        {
            return new List<OptionWindowContextMenuItemData>(5)
            {
                new OptionWindowContextMenuItemData(OptionWindowCommand.OpenWhatIfDialog),
                new OptionWindowContextMenuItemData(OptionWindowCommand.OpenColumnManagerDialog),
                new OptionWindowContextMenuItemData(OptionWindowCommand.SaveColumnsAsDefault),
                new OptionWindowContextMenuItemData(OptionWindowCommand.OpenOptionPreferencesDialog),
                new OptionWindowContextMenuItemData(OptionWindowCommand.OpenPreferencesDialog)
            };
        }
    }
}
