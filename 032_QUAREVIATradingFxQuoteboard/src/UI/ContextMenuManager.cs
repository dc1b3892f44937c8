/*
 * Builds and shows the quoteboard's right-click menu and turns item clicks into events for whoever
 * owns this manager. OpenMenu picks an item set from the area type in the
 * FxQuoteboardActionContext. Both sets start with a Portfolio submenu filled from
 * IPortfolioManager and end with the trading preferences item. Row items carry the data source row
 * index in their Tag, and raiseEvent reads it back on click; portfolio items carry the portfolio
 * name. A new menu is built on every call, and items wired straight to an event get that event's
 * delegate as it stands at build time.
 */
namespace QUAREVIA.Trading.FxQuoteboard.UI {

using System;
using System.Collections.Generic;
using System.Windows.Forms;

using QUAREVIA.Framework.Core.PortfolioContract;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.UI.Controls.Menu;
using QUAREVIA.Framework.UI.Controls.Utility;

using QUAREVIA.Trading.FxQuoteboard.UIContract;

using ContextMenuStrip = QUAREVIA.Framework.UI.Controls.Menu.ContextMenuStrip;
using ToolStripMenuItem = QUAREVIA.Framework.UI.Controls.Menu.ToolStripMenuItem;
using ToolStripSeparator = QUAREVIA.Framework.UI.Controls.Menu.ToolStripSeparator;

/// <summary>
/// A manager that responsible for operating with context menu displayed under quoteboard by right click.
/// </summary>
///
public sealed class ContextMenuManager {

    /// <summary>
    /// The IPortfolioManager interface that allows get and work with recent portfolio profiles.
    /// </summary>
    private readonly IPortfolioManager _portfolioManager;

    /// <summary>
    /// The CreateNewPortfolioRequested event.
    /// </summary>
    ///
    public event EventHandler CreateNewPortfolioRequested;

    /// <summary>
    /// The OpenPortfolioDialogRequested event.
    /// </summary>
    ///
    public event EventHandler OpenPortfolioDialogRequested;

    /// <summary>
    /// The OpenTradingPreferencesDialogRequested event.
    /// </summary>
    ///
    public event EventHandler OpenTradingPreferencesDialogRequested;

    /// <summary>
    /// The OpenPortfolioRequested event.
    /// </summary>
    ///
    public event EventHandler<DataEventArgs<string>> OpenPortfolioRequested;

    /// <summary>
    /// The AddNewRowRequested event.
    /// </summary>
    ///
    public event EventHandler AddNewRowRequested;

    /// <summary>
    /// The InsertNewRowRequested event.
    /// </summary>
    ///
    public event EventHandler<DataEventArgs<int>> InsertNewRowRequested;

    /// <summary>
    /// The DeleteRowRequested event.
    /// </summary>
    ///
    public event EventHandler<DataEventArgs<int>> DeleteRowRequested;

    /// <summary>
    /// The ModifySymbolRequested event.
    /// </summary>
    ///
    public event EventHandler<DataEventArgs<int>> ModifySymbolRequested;

    /// <summary>
    /// Constructor.
    /// </summary>
    ///
    /// <param name="portfolioManager">The portfolio manager.</param>
    public ContextMenuManager(IPortfolioManager portfolioManager) {
        _portfolioManager = portfolioManager;
    }

    /// <summary>
    /// Open context menu.
    /// </summary>
    /// 
    /// <param name="menuOwner">Menu Owner.</param>
    /// <param name="context">Action context.</param>
    public void OpenMenu(Control menuOwner, FxQuoteboardActionContext context) {
        // A null context or a click on the card body shows no menu; only the blank grid area and a
        // card's symbol area get one.
        if (context == null || context.AreaType == FxQuoteboardAreaType.Card) {
            return;
        }

        ToolStripItem[] items;

        var menu = new ContextMenuStrip();

        // The blank grid area gets the portfolio, add-row and preferences items, and the card
        // symbol area replaces add-row with insert, modify and remove items bound to the clicked
        // row.
        switch (context.AreaType) {
            case FxQuoteboardAreaType.GridBlankArea:
                items = createItemsForDefaultMenu(menu);

                break;
            case FxQuoteboardAreaType.CardSymbolArea:
                items = createItemsForCardSymbolMenu(menu, context.DataSourceRowIndex);

                break;
            // Any other area type is logged and returns before anything is shown, so items is only
            // used after one of the two cases has assigned it.
            default:
                Log.Error("[ContextMenuManager.OpenMenu] Invalid area type: {0}", context.AreaType);

                return;
        }

        menu.Items.Clear();
        menu.Items.AddRange(items);
        menu.Show(menuOwner, context.HitLocation.X, context.HitLocation.Y);
    }

    /// <summary>
    /// Add New Row needs no row index, so it uses the overload that sets no Tag, takes
    /// AddNewRowRequested itself as its handler and shows Ctrl+A as its shortcut.
    /// </summary>
    private ToolStripItem[] createItemsForDefaultMenu(ToolStrip menu) {
        return new ToolStripItem[] {
             createPorfolioItems(menu),
             new ToolStripSeparator(),
             createItem(Resources.MenuItemAddNewRow, Keys.A | Keys.Control, AddNewRowRequested),
             new ToolStripSeparator(),
             new ToolStripMenuItem(Resources.MenuItemOpenTradingPreferencesDialog, null, OpenTradingPreferencesDialogRequested)
        };
    }

    /// <summary>
    /// Each row item is tagged with dataSourceRowIndex: a right-click on the symbol area of row 4
    /// tags all three with 4, and choosing Remove raises DeleteRowRequested with 4.
    /// </summary>
    private ToolStripItem[] createItemsForCardSymbolMenu(ToolStrip menu, int dataSourceRowIndex) {
        return new ToolStripItem[] {
             createPorfolioItems(menu),
             new ToolStripSeparator(),
             createItem(dataSourceRowIndex, Resources.MenuItemInsertNewRow, Keys.None, onInsertNewRowItemClicked),
             createItem(dataSourceRowIndex, Resources.MenuItemModifySymbolRow, Keys.None, onModifySymbolItemClicked),
             createItem(dataSourceRowIndex, Resources.MenuItemRemoveRow, Keys.Delete, onRemoveRowClicked),
             new ToolStripSeparator(),
             new ToolStripMenuItem(Resources.MenuItemOpenTradingPreferencesDialog, null, OpenTradingPreferencesDialogRequested)
        };
    }

    /// <summary>
    /// Keys.None leaves the item without a shortcut.
    /// </summary>
    private ToolStripMenuItem createItem(string text, Keys shortcut, EventHandler clickHandler) {
        ToolStripMenuItem item = new ToolStripMenuItem(text, clickHandler);
        item.ShortcutKeys = shortcut;

        return item;
    }

    /// <summary>
    /// Stores the row index in Tag as a boxed int; raiseEvent unboxes it with a direct cast, so the
    /// row handlers rely on items built by this overload.
    /// </summary>
    private ToolStripMenuItem createItem(int dataSourceRowIndex, string text, Keys shortcut, EventHandler clickHandler) {
        ToolStripMenuItem item = createItem(text, shortcut, clickHandler);
        item.Tag = dataSourceRowIndex;

        return item;
    }

    /// <summary>
    /// The submenu always holds the create and open-dialog items; the recent list is appended only
    /// when GetPortfolios returns entries.
    /// </summary>
    private ToolStripMenuItem createPorfolioItems(ToolStrip conextMenuStrip) {
        var portfolioItem = new ToolStripMenuItem(Resources.MenuItemPortfolio);
        portfolioItem.Enabled = true;

        var createNewPortfolio = new ToolStripMenuItem(Resources.MenuItemCreateNewPortfolio, CreateNewPortfolioRequested);
        var openPortfolioDialog = new ToolStripMenuItem(Resources.MenuItemOpenPortfolioDialog, OpenPortfolioDialogRequested);
        // The collection is created with the context menu strip as owner, filled here, then added
        // to the submenu in one AddRange.
        var portfolioItems = new ToolStripItemCollection(conextMenuStrip, new ToolStripItem[] { createNewPortfolio, openPortfolioDialog });
        IList<string> portfolios = _portfolioManager.GetPortfolios();

        if (portfolios.Count > 0) {
            portfolioItems.Add(new ToolStripSeparator());

            var serverHeader = new ToolStripMenuItem(Resources.MenuItemAddPortfolioHeader);
            // The header is disabled so it acts as a label and can't be clicked.
            serverHeader.Enabled = false;
            portfolioItems.Add(serverHeader);

            foreach (string portfolio in portfolios) {
                // The three leading spaces indent names under the header in the menu text, while
                // Tag keeps the bare name that onPortfolioClicked sends with
                // OpenPortfolioRequested.
                var portfolioMenuItem = new ToolStripMenuItem("   " + portfolio, null, onPortfolioClicked);
                portfolioMenuItem.Tag = portfolio;
                portfolioItems.Add(portfolioMenuItem);
            }
        }

        portfolioItem.DropDownItems.AddRange(portfolioItems);
        return portfolioItem;
    }

    /// <summary>
    /// Shared by the three row handlers: it takes the row index from the clicked item's Tag and
    /// raises the given event with it; a sender that isn't a ToolStripItem raises nothing.
    /// </summary>
    private void raiseEvent(object sender, EventHandler<DataEventArgs<int>> handler) {
        ToolStripItem item = sender as ToolStripItem;
        if (item == null) {
            return;
        }

        int args = (int)item.Tag;
        EventsHelper.InvokeEventHandler(handler, this, new DataEventArgs<int>(args));
    }

    private void onInsertNewRowItemClicked(object sender, EventArgs e) {
        raiseEvent(sender, InsertNewRowRequested);
    }

    private void onModifySymbolItemClicked(object sender, EventArgs e) {
        raiseEvent(sender, ModifySymbolRequested);
    }

    private void onRemoveRowClicked(object sender, EventArgs e) {
        raiseEvent(sender, DeleteRowRequested);
    }

    private void onPortfolioClicked(object sender, EventArgs e) {
        ToolStripItem item = sender as ToolStripItem;
        if (item == null) {
            return;
        }

        // A missing or non-string Tag raises nothing.
        string args = item.Tag as string;

        if (args != null) {
            EventsHelper.InvokeEventHandler(OpenPortfolioRequested, this, new DataEventArgs<string>(args));
        }
    }
}
}
