/*
 * Split DOM Trader layout of the shortcuts editor, built by extending the DOM Trader presenter. It
 * keeps the inherited price grid display group and adds a DOM Compression subgroup inside it. That
 * subgroup holds five rows with fixed shortcut text, each tied to a split DOM Trader command name.
 * The rows are placed by taking the last top-level row after the base group has been added.
 */
using System.Collections.Generic;
using QUAREVIA.Framework.UI.Controls.VerticalLayout;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Rows;

namespace QUAREVIA.Trading.UI.KeyboardShortcuts.Presenters
{
    internal class SplitDomTraderEditorPresenter : DomTraderEditorPresenter
    {
        #region constructors

        public SplitDomTraderEditorPresenter(IEnumerable<ShortcutInfo> shortcutInfos) : base(shortcutInfos)
        {
        }

        #endregion

        #region					--->	  Protected Methods          <---

        /// <summary>
        /// Calls the base first so the price grid display group exists before the compression group
        /// is nested in it.
        /// </summary>
        protected override void FillPriceGridDisplayGroup()
        {
            base.FillPriceGridDisplayGroup();

            // Relies on the base method having appended the price grid group as the last top-level
            // row; if another row were added after it, the compression group would be nested in
            // the wrong place.
            RowBase priceGridGroupRow = View.Control.Rows[View.Control.Rows.Count - 1];

            GroupRowBase compressGroup = AddGroupRow(
                priceGridGroupRow.ChildRows, "DOM Compression");
            AddRow(compressGroup.ChildRows, "Compress DOM", 
                @"Ctrl + Shift + '", "TRI.SplitDomTrader.DOM.Compress");
            AddRow(compressGroup.ChildRows, "Uncompress DOM", 
                @"Ctrl + Shift + ;", "TRI.SplitDomTrader.DOM.UnCompress");
            // Because the string is verbatim, the backslash is shown as a literal key name.
            AddRow(compressGroup.ChildRows, "Remove/Reset DOM Compression",
                @"Ctrl + Shift + \", "TRI.SplitDomTrader.DOM.ResetCompress");
            AddRow(compressGroup.ChildRows, "Show hidden prices (below selected price)", 
                @"Ctrl + Shift + .", "TRI.SplitDomTrader.DOM.ShowHiddenPrices");
            AddRow(compressGroup.ChildRows, "Recompress prices (below selected price)",
                @"Ctrl + Shift + ,", "TRI.SplitDomTrader.DOM.RecompressPrices");
        }

        #endregion
    }
}
