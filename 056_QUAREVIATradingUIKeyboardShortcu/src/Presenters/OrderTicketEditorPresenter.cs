/*
 * Order Ticket layout of the shortcuts editor, built by adjusting the DOM Trader presenter. It
 * puts ticket-specific rows ahead of the inherited rows in the order placing and navigation
 * sections. It also overrides the price grid display group with an empty method, so no rows are
 * added for it.
 */
using System.Collections.Generic;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Rows;

namespace QUAREVIA.Trading.UI.KeyboardShortcuts.Presenters
{
    internal class OrderTicketEditorPresenter : DomTraderEditorPresenter
    {
        #region constructors

        public OrderTicketEditorPresenter(IEnumerable<ShortcutInfo> shortcutInfos) : base(shortcutInfos)
        {
        }

        #endregion

        #region					--->	  Protected Methods          <---

        /// <summary>
        /// The three ticket rows are added before the base call, so they appear above the inherited
        /// order placing rows.
        /// </summary>
        protected override void FillOrderPlacingSection(SuperGroupRow sectionRow)
        {
            TryAddRow(sectionRow.ChildRows, "Park Mode (toggle)", "OT.Park.ShowHide");
            AddRow(sectionRow.ChildRows, "Price Entry Control Focus", @"Ctrl + Shift + N");
            TryAddRow(sectionRow.ChildRows, "Keyboard Order Entry Focus", "OT.KOE.Focus");
            base.FillOrderPlacingSection(sectionRow);
        }

        protected override void FillNavigationSection(SuperGroupRow sectionRow)
        {
            // Added before the base navigation rows, so the pane toggle comes first in this
            // section.
            TryAddRow(sectionRow.ChildRows, "Show/Hide Orders & Positions Pane (toggle)", "OT.OPPane.ShowHide");
            base.FillNavigationSection(sectionRow);
        }

        /// <summary>
        /// Left empty so that no rows are added for the price grid display group.
        /// </summary>
        protected override void FillPriceGridDisplayGroup()
        {
        }

        #endregion
    }
}
