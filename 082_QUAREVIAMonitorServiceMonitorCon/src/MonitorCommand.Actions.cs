using System.ComponentModel;

namespace QUAREVIA.Monitor.Service.MonitorControllerContract
{
    /// <summary>
    /// The command have to executed in Monitor.
    /// </summary>
    public enum MonitorCommand
    {
        /// <summary>
        /// Request Data.
        /// </summary>
        [Description("Load Data")]
        ActionRequestData,
        /// <summary>
        /// Request Quote.
        /// </summary>
        [Description("Load Quotes")]
        ActionRequestQuote,
        /// <summary>
        /// Reset quotes.
        /// </summary>
        [Description("Clear Quotes")]
        ActionResetQuote,
        /// <summary>
        /// Toggle Fast Market.
        /// </summary>
        [Description("Toggle Fast Market")]
        ActionToggleFastMarket,
        /// <summary>
        /// Enable/disable expand contract.
        /// </summary>
        [Description("Expand")]
        ActionExpandContract,
        /// <summary>
        /// Delete Symbol.
        /// </summary>
        [Description("Delete")]
        ActionDelete,
        /// <summary>
        /// Delete synthetic contract.
        /// </summary>
        [Description("Delete")]
        ActionDeleteSyntheticContract,
        /// <summary>
        /// Insert synthetic contract.
        /// </summary>
        [Description("Insert")]
        ActionInsertSyntheticContract,

        #region Indicators

        /// <summary>
        /// Add indicator for all contracts, which doesn't have it.
        /// </summary>
        [Description("Add Indicator")]
        ActionAddIndicatorToAll,
        /// <summary>
        /// Add indicator for context of cell.
        /// </summary>
        [Description("Add Indicator")]
        ActionAddIndicatorToContract,
        /// <summary>
        /// Add related indicator for context.
        /// </summary>
        [Description("Add Related Indicator")]
        ActionAddRelatedIndicator,
        /// <summary>
        /// Add related indicator for row.
        /// </summary>
        [Description("Add designated indicator to all rows")]
        ActionAddRelatedIndicatorByAllRows,
        /// <summary>
        /// Set user default settings for the context indicator.
        /// </summary>
        [Description("Set As User Default")]
        ActionSetIndicatorAsDefault,
        /// <summary>
        /// Remove the indicator from all contracts, which has it.
        /// </summary>
        [Description("Remove Indicator")]
        ActionRemoveIndicatorFromAll,

        #endregion

        #region Links

        /// <summary>
        /// Move on the other, selected, View in links chain.
        /// </summary>
        [Description("Move to Link In Chain")]
        ActionMoveInLink,
        /// <summary>
        /// Show the Sort Order dialog.
        /// </summary>
        [Description("Sort Order...")]
        ActionShowSortOrderDialog,
        /// <summary>
        /// Sort by column.
        /// </summary>
        [Description("Sort By")]
        ActionSortByRow,
        /// <summary>
        /// Remove sorting switch off.
        /// </summary>
        [Description("Remove Sorting")]
        ActionRemoveSorting,
        /// <summary>
        /// Show dlg with adding indicators.
        /// </summary>
        [Description("Add Indicators…")]
        ActionShowAddIndicatorsToLinkDialog,
        /// <summary>
        /// Remove all indicators from all views in the link chain.
        /// </summary>
        [Description("Remove All Indicators")]
        ActionRemoveAllIndicatorsFromLink,
        /// <summary>
        /// Add an indicator to all monitors beyond the link chain.
        /// </summary>
        [Description("Add Indicator To All Non-Linked")]
        ActionAddIndicatorToAllNonLinked,
        /// <summary>
        /// Remove indicator from all monitors beyond the link chain.
        /// </summary>
        [Description("Remove Indicator From All Non-Linked")]
        ActionRemoveIndicatorFromAllNonLinked,

        #endregion

        #region Column

        /// <summary>
        /// Insert symbol.
        /// </summary>
        [Description("Add Symbol")]
        ActionAddSymbol,
        /// <summary>
        /// Add symbol above selected row.
        /// </summary>
        [Description("Above")]
        ActionAddSymbolAbove,
        /// <summary>
        /// Add symbol below selected row.
        /// </summary>
        [Description("Below")]
        ActionAddSymbolBelow,
        /// <summary>
        /// Add symbol to group above selected row.
        /// </summary>
        [Description("Add Symbol To Group Above")]
        ActionAddSymbolToGroupAbove,
        /// <summary>
        /// Add symbol to group below selected row.
        /// </summary>
        [Description("Add Symbol To Group Below")]
        ActionAddSymbolToGroupBelow,
        /// <summary>
        /// Enable/disable highlight in cell (indicator).
        /// </summary>
        [Description("Highlight Contract")]
        ActionHighlightContract,
        /// <summary>
        /// Enable/disable border in cell (indicator).
        /// </summary>
        [Description("Add Border")]
        ActionAddBorder,
        /// <summary>
        /// Update all indicators for selected row.
        /// </summary>
        [Description("Redraw All Indicators For Row")]
        ActionUpdateAllIndicatorsForRow,
        /// <summary>
        /// Edit data. It can be connected with indicator or quotes (color, width, scale, etc.).
        /// </summary>
        [Description("Properties...")]
        ActionShowPropertiesForm,
        /// <summary>
        /// Sort by column.
        /// </summary>
        [Description("Sort Monitor By This Column")]
        ActionColumnSortBy,
        /// <summary>
        /// Expand group.
        /// </summary>
        [Description("Expand Group")]
        ActionExpandGroup,
        /// <summary>
        /// Sort by column.
        /// </summary>
        [Description("Sort Monitor By This Column")]
        ActionColumnSortByRow,
        /// <summary>
        /// Remove column sorting switch off.
        /// </summary>
        [Description("Remove Column Sorting")]
        ActionRemoveColumnSorting,
        /// <summary>
        /// Set width to column.
        /// </summary>
        [Description("Fit To Header")]
        ActionSetColumnWidthByHeader,
        /// <summary>
        /// Set width to column to incorporate widest text.
        /// </summary>
        [Description("Fit To Data")]
        ActionSetColumnWidthByData,
        /// <summary>
        /// Set width to column to match the widest cell.
        /// </summary>
        [Description("Set Width")]
        ActionSetColumnWidthByMaxCell,

        #endregion

        #region Group

        /// <summary>
        /// Update selected group.
        /// </summary>
        [Description("Refresh Group")]
        ActionUpdateGroup,
        /// <summary>
        /// Clear symbols from group.
        /// </summary>
        [Description("Clear Cells")]
        ActionGroupClearSymbols,
        /// <summary>
        /// Clear studies from group.
        /// </summary>
        [Description("Clear Cells")]
        ActionGroupClearStudies,
        /// <summary>
        /// Clear all from group.
        /// </summary>
        [Description("Clear All")]
        ActionGroupClearAll,
        /// <summary>
        /// Group all.
        /// </summary>
        [Description("Group All")]
        ActionGroupAll,
        /// <summary>
        /// Ungroup all.
        /// </summary>
        [Description("Ungroup All")]
        ActionUngroupAll,
        /// <summary>
        /// Add indicators.
        /// </summary>
        [Description("Add Indicators...")]
        ActionShowGroupAddIndicatorsDialog,

        #endregion
    }
}
