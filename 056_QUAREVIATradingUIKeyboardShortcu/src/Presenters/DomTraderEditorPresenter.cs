/*
 * Builds the keyboard-shortcut grid for a DOM trader editor. InitializeCore suspends the grid
 * layout, appends top-level SuperGroupRow sections to View.Control.Rows in display order, fills
 * each one with group rows and entry rows through base-class helpers, and then resumes the layout.
 * Entries come in two kinds: some are given a literal key text such as "F11", and others are given
 * only a command identifier beginning with "TRI.". SetCommandDisplayName ties several commands to
 * the label of a single literal row. The navigation, order-placing and price-grid content comes
 * from virtual methods that InitializeCore calls at fixed points, so a subclass can change that
 * content without moving it.
 */
using System.Collections.Generic;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Rows;

namespace QUAREVIA.Trading.UI.KeyboardShortcuts.Presenters
{
    /// <summary>
    /// Adds no fields of its own. All shortcut data goes to EditorPresenterBase, and this class
    /// decides which sections, groups and rows appear and in what order.
    /// </summary>
    internal class DomTraderEditorPresenter : EditorPresenterBase
    {
        /// <summary>
        /// Passes shortcutInfos straight to the base constructor and keeps no copy. Every later
        /// lookup in this class, such as FindShortcutInfos, goes through base members.
        /// </summary>
        public DomTraderEditorPresenter(IEnumerable<ShortcutInfo> shortcutInfos)
          : base(shortcutInfos)
        {
        }

        /// <summary>
        /// Nothing here clears View.Control.Rows first, so the sections are appended after any rows
        /// the grid already holds.
        /// </summary>
        protected override void InitializeCore()
        {
            // Layout stays suspended through every row addition below, including the three virtual
            // fill methods. Any override of those methods therefore runs while layout is
            // suspended.
            View.Control.SuspendGridLayout();
            // Each top-level section is created and added to the grid's Rows, and only then filled
            // through its ChildRows. The sections are appended in the order of these Add calls.
            var applicationLevelRow = new SuperGroupRow("Application Level");
            View.Control.Rows.Add(applicationLevelRow);
            // TryAddRow receives only a label and a command identifier, with no literal key text.
            // The key shown for such rows is not fixed in this file.
            TryAddRow(applicationLevelRow.ChildRows, "Open Preferences", "TRI.Prefs.Open");
            TryAddRow(applicationLevelRow.ChildRows, "Open Parameters", "TRI.Params.Open");
            TryAddRow(applicationLevelRow.ChildRows, "Reset Parameters", "TRI.Params.Reset");

            var accountSelectionRow = new SuperGroupRow("Account selection");
            View.Control.Rows.Add(accountSelectionRow);
            // With a literal second argument, AddRow shows fixed key text such as "F11" beside the
            // label. No command identifier is passed for the account-picker keys.
            AddRow(accountSelectionRow.ChildRows, "Open Account Picker", "F11");
            // A one-argument AddRow adds a label-only row to the same ChildRows. Here it carries
            // an explanatory sentence rather than a shortcut.
            AddRow(accountSelectionRow.ChildRows, "Focus should be in field to where user can just start typing account number, and arrow keys should also work in this state.");
            AddRow(accountSelectionRow.ChildRows, "Select another account", "Up/Down");
            AddRow(accountSelectionRow.ChildRows, "Use selected account", "Enter");
            AddRow(accountSelectionRow.ChildRows, "Select account 1-9", "Ctrl + Number");
            AddRow(accountSelectionRow.ChildRows, "Close Account Picker", "Esc/F11");

            var navigationRow = new SuperGroupRow("Navigation");
            View.Control.Rows.Add(navigationRow);
            // The Navigation section is added to the grid before FillNavigationSection fills it.
            // An override only supplies the section's children and cannot change where the section
            // sits.
            FillNavigationSection(navigationRow);

            var orderPropertiesRow = new SuperGroupRow("Order Properties");
            View.Control.Rows.Add(orderPropertiesRow);
            // AddGroupRow returns the new group row, and its ChildRows then receive the entries.
            // Groups therefore nest one level below the SuperGroupRow.
            var orderSizeRow = AddGroupRow(orderPropertiesRow.ChildRows, "Order Size");
            AddRow(orderSizeRow.ChildRows, "Set order size", "Numeric Keys");
            TryAddRow(orderSizeRow.ChildRows, "Set order size to match position size", "TRI.OrderSize.Match.Position");
            TryAddRow(orderSizeRow.ChildRows, "Select default order size", "TRI.OrderSize.Default.Select");

            var orderDurationsRow = AddGroupRow(orderPropertiesRow.ChildRows, "Order Durations");
            TryAddRow(orderDurationsRow.ChildRows, "Cycle through available durations", "TRI.Duration.Cycle");
            TryAddRow(orderDurationsRow.ChildRows, "Good-till-cancelled (GTC)", "TRI.Duration.GTC");
            TryAddRow(orderDurationsRow.ChildRows, "Fill and kill (FAK)", "TRI.Duration.FAK");
            TryAddRow(orderDurationsRow.ChildRows, "Fill or kill (FOK)", "TRI.Duration.FOK");
            TryAddRow(orderDurationsRow.ChildRows, "On-open (OO)", "TRI.Duration.OO");
            TryAddRow(orderDurationsRow.ChildRows, "On-close (OC)", "TRI.Duration.OC");
            TryAddRow(orderDurationsRow.ChildRows, "Day Good-till-time (DAY GTT)", "TRI.Duration.DayGTT");
            TryAddRow(orderDurationsRow.ChildRows, "Good-till-time (GTT)", "TRI.Duration.GTT");
            TryAddRow(orderDurationsRow.ChildRows, "Iceberg (ICBG)", "TRI.Duration.Iceberg");

            var orderTypesRow = AddGroupRow(orderPropertiesRow.ChildRows, "Order Types");
            // "Special", "Limits", "Stops" and "Trailings" are label-only rows inside
            // orderTypesRow.ChildRows, not groups. The entries after each one are siblings at the
            // same level, so these sub-headings work only through their position in the call
            // sequence.
            AddRow(orderTypesRow.ChildRows, "Special");
            TryAddRow(orderTypesRow.ChildRows, "Order-Cancels-the-Order (OCO) mode on", "TRI.Type.OCO.On");
            AddRow(orderTypesRow.ChildRows, "Place OCO order and exit OCO mode", "Enter");
            AddRow(orderTypesRow.ChildRows, "Exit OCO mode without placing orders", "Esc");
            TryAddRow(orderTypesRow.ChildRows, "Bracket Order (BRKT) mode on", "TRI.Type.BRKT.On");
            TryAddRow(orderTypesRow.ChildRows, "BRKT mode off", "TRI.Type.BRKT.Off");

            AddRow(orderTypesRow.ChildRows, "Limits");
            TryAddRow(orderTypesRow.ChildRows, "Cycle through available limits", "TRI.Type.Limit.Cycle");
            TryAddRow(orderTypesRow.ChildRows, "Limit (LMT)", "TRI.Type.Limit.LMT");
            // Adds one row per ShortcutInfo yielded for this prefix, in the order they are
            // yielded, right after the fixed LMT row. If nothing is yielded, nothing is added.
            foreach (var shortcut in FindShortcutInfos("TRI.Type.Generic.Limit."))
            {
                // Strips the 23-character prefix to form the label, so a command named
                // "TRI.Type.Generic.Limit.Peg" would show as "Peg". Substring throws
                // ArgumentOutOfRangeException for a name shorter than the prefix, so this relies
                // on every returned name being at least that long.
                var typeName = shortcut.CommandName_.Substring("TRI.Type.Generic.Limit.".Length);
                // This AddRow overload takes the ShortcutInfo itself rather than a command
                // identifier string.
                AddRow(orderTypesRow.ChildRows, typeName, shortcut);
            }

            AddRow(orderTypesRow.ChildRows, "Stops");
            TryAddRow(orderTypesRow.ChildRows, "Cycle through available stops", "TRI.Type.Stop.Cycle");
            TryAddRow(orderTypesRow.ChildRows, "Stop (STP)", "TRI.Type.Stop.STP");
            TryAddRow(orderTypesRow.ChildRows, "Stop Limit (STL)", "TRI.Type.Stop.STL");
            TryAddRow(orderTypesRow.ChildRows, "DOM Triggered Stop (DTS)", "TRI.Type.Stop.DTS");
            TryAddRow(orderTypesRow.ChildRows, "DOM Triggered Stop Limit (DTSL)", "TRI.Type.Stop.DTSL");
            // Same pattern as the generic limits, placed after the DTSL row and before the
            // "Trailings" label row.
            foreach (var shortcut in FindShortcutInfos("TRI.Type.Generic.Stop."))
            {
                // The prefix here is 22 characters, so "TRI.Type.Generic.Stop.MIT" would show as
                // "MIT". The same Substring length rule applies.
                var typeName = shortcut.CommandName_.Substring("TRI.Type.Generic.Stop.".Length);
                AddRow(orderTypesRow.ChildRows, typeName, shortcut);
            }

            AddRow(orderTypesRow.ChildRows, "Trailings");
            TryAddRow(orderTypesRow.ChildRows, "Cycle through available trailings", "TRI.Type.Trailing.Cycle");
            TryAddRow(orderTypesRow.ChildRows, "Trailings Off", "TRI.Type.Trailing.Off");
            TryAddRow(orderTypesRow.ChildRows, "Trailing Limit", "TRI.Type.Trailing.Lmt");
            TryAddRow(orderTypesRow.ChildRows, "Trailing Stop", "TRI.Type.Trailing.Stp");
            TryAddRow(orderTypesRow.ChildRows, "Trailing Limit & Trailing Stop", "TRI.Type.Trailing.All");

            var openCloseInstructionRow = AddGroupRow(orderPropertiesRow.ChildRows, "Order Open/Close instruction");
            TryAddRow(openCloseInstructionRow.ChildRows, "Cycle through available Open/Close instructions", "TRI.OpenClose.Cycle");
            TryAddRow(openCloseInstructionRow.ChildRows, "Automatic", "TRI.OpenClose.Auto");
            TryAddRow(openCloseInstructionRow.ChildRows, "Open", "TRI.OpenClose.Open");
            TryAddRow(openCloseInstructionRow.ChildRows, "Close", "TRI.OpenClose.Close");
            TryAddRow(openCloseInstructionRow.ChildRows, "Close Yesterday", "TRI.OpenClose.CloseYesterday");

            var hedgeTypeRow = AddGroupRow(orderPropertiesRow.ChildRows, "Order Hedge type");
            // The hedge-type entries use TRI.Speculation. identifiers, so the group label and the
            // identifier prefix differ.
            TryAddRow(hedgeTypeRow.ChildRows, "Cycle through available Hedge types", "TRI.Speculation.Cycle");
            TryAddRow(hedgeTypeRow.ChildRows, "Speculation", "TRI.Speculation.Speculation");
            TryAddRow(hedgeTypeRow.ChildRows, "Arbitrage", "TRI.Speculation.Arbitrage");
            TryAddRow(hedgeTypeRow.ChildRows, "Hedge", "TRI.Speculation.Hedge");

            var orderPlacingRow = new SuperGroupRow("Placing an Order");
            View.Control.Rows.Add(orderPlacingRow);
            // Like Navigation, this section's position is fixed here: after Order Properties and
            // before Modifying an Order, whatever an override puts inside it.
            FillOrderPlacingSection(orderPlacingRow);

            var modifyingAnOrderRow = new SuperGroupRow("Modifying an Order");
            View.Control.Rows.Add(modifyingAnOrderRow);

            var selectingOrderRow = AddGroupRow(modifyingAnOrderRow.ChildRows, "Selecting an Order");
            // The four-argument AddRow shows fixed key text and also carries a command identifier,
            // unlike the two-argument form used for the account-picker keys.
            AddRow(selectingOrderRow.ChildRows, "Select the nearest Working Order (repeat to cycle)", "Ctrl", "TRI.Order.SelectNext");
            AddRow(selectingOrderRow.ChildRows, "Select the newest Working Order (repeat to cycle)", "Ctrl + N", "TRI.Order.SelectNewestWorking");
            TryAddRow(selectingOrderRow.ChildRows, "Select order closest to offer", "TRI.Order.SelectClosestToOffer");
            TryAddRow(selectingOrderRow.ChildRows, "Select order closest to bid", "TRI.Order.SelectClosestToBid");
            TryAddRow(selectingOrderRow.ChildRows, "Select order closest to market", "TRI.Order.SelectClosestToMarket");
            TryAddRow(selectingOrderRow.ChildRows, "Open Stacked Order Popup in line", "TRI.StackedOrder.InLine.Open");
            TryAddRow(selectingOrderRow.ChildRows, "Close Stacked Order Popup in line", "TRI.StackedOrder.InLine.Close");
            TryAddRow(selectingOrderRow.ChildRows, "Open Buy Stack in Position Line", "TRI.StackedOrder.Buy.Open");
            TryAddRow(selectingOrderRow.ChildRows, "Open Sell Stack in Position Line", "TRI.StackedOrder.Sell.Open");

            var selectedOrderRow = AddGroupRow(modifyingAnOrderRow.ChildRows, "With a Working Order Selected:");
            TryAddRow(selectedOrderRow.ChildRows, "Select another Working Order up", "TRI.Order.SelectUp");
            TryAddRow(selectedOrderRow.ChildRows, "Select another Working Order down", "TRI.Order.SelectDown");
            TryAddRow(selectedOrderRow.ChildRows, "Modify Order Price up", "TRI.Order.ModifyUp");
            TryAddRow(selectedOrderRow.ChildRows, "Modify Order Price down", "TRI.Order.ModifyDown");
            AddRow(selectedOrderRow.ChildRows, "Cancel the selected Order", "Delete", "TRI.Order.Selected.Cancel");
            // The Buy and Sell activation rows list the same two arrow keys in opposite order.
            AddRow(selectedOrderRow.ChildRows, "Activate the selected Buy Order", "Right/Left", "TRI.Order.ActivateBuy");
            AddRow(selectedOrderRow.ChildRows, "Activate the selected Sell Order", "Left/Right", "TRI.Order.ActivateSell");
            AddRow(selectedOrderRow.ChildRows, "View selected order details (in \"Cancel by right click\" mode) / Modify selected order (in \"Cancel by left click\" mode)", "Space", "TRI.Order.Modify.Or.Details.Open");
            // Dismissal has two keys, so this row carries only text. The two identifiers below
            // receive this same label through SetCommandDisplayName.
            AddRow(selectedOrderRow.ChildRows, "Dismiss selected order details (in \"Cancel by right click\" mode)", "Space or Esc");
            // The display name passed here matches the row label above character for character.
            // Editing one without the other breaks that match.
            SetCommandDisplayName("TRI.Order.Details.CloseBySpacebar", "Dismiss selected order details (in \"Cancel by right click\" mode)");
            SetCommandDisplayName("TRI.Order.Details.CloseByEsc", "Dismiss selected order details (in \"Cancel by right click\" mode)");
            AddRow(selectedOrderRow.ChildRows, "Return to 'Market Order Mode'", "Home", "TRI.MarketMode");
            TryAddRow(selectedOrderRow.ChildRows, "Return all trading windows to 'Market Order Mode'", "TRI.All.GoToMKTMode");

            var workingOrderActiveRow = AddGroupRow(modifyingAnOrderRow.ChildRows, "With a Working Order Active:");
            AddRow(workingOrderActiveRow.ChildRows, "Modify the order size", "Numeric Keys");
            TryAddRow(workingOrderActiveRow.ChildRows, "Modify 1 tick up", "TRI.OrderPrice.TickUp");
            TryAddRow(workingOrderActiveRow.ChildRows, "Modify 1 tick down", "TRI.OrderPrice.TickDown");
            AddRow(workingOrderActiveRow.ChildRows, "Modify x number of ticks up", "Ctrl + Number");
            AddRow(workingOrderActiveRow.ChildRows, "Modify x number of ticks down", "Ctrl + Alt + Number");
            AddRow(workingOrderActiveRow.ChildRows, "Submit the modified order (order side arrow key)", "Enter, Right/Left");
            // The three submit commands (Left, Right, Enter) share one label that equals the row
            // text above. The three discard commands below follow the same pattern.
            SetCommandDisplayName("TRI.Order.Modification.SubmitByLeft", "Submit the modified order (order side arrow key)");
            SetCommandDisplayName("TRI.Order.Modification.SubmitByRight", "Submit the modified order (order side arrow key)");
            SetCommandDisplayName("TRI.Order.Modification.SubmitByEnter", "Submit the modified order (order side arrow key)");
            AddRow(workingOrderActiveRow.ChildRows, "Discard the order modifications (opposite side arrow key)", "Esc, Right/Left");
            SetCommandDisplayName("TRI.Order.Modification.DiscardByLeft", "Discard the order modifications (opposite side arrow key)");
            SetCommandDisplayName("TRI.Order.Modification.DiscardByRight", "Discard the order modifications (opposite side arrow key)");
            SetCommandDisplayName("TRI.Order.Modification.DiscardByEsc", "Discard the order modifications (opposite side arrow key)");
            AddRow(workingOrderActiveRow.ChildRows, "Cancel the active order", "Delete", "TRI.Order.Cancel");
            AddRow(workingOrderActiveRow.ChildRows, "View active order details", "Space", "TRI.Order.Details.View");
            AddRow(workingOrderActiveRow.ChildRows, "Dismiss active order details", "Space or Esc");
            SetCommandDisplayName("TRI.Order.Details.DismissBySpace", "Dismiss active order details");
            SetCommandDisplayName("TRI.Order.Details.DismissByEsc", "Dismiss active order details");
            AddRow(workingOrderActiveRow.ChildRows, "Deselect order and return to 'Market Order Mode' (current trading window)", "Home", "TRI.ToMarketMode");
            // The two all-windows commands are labelled before the row carrying that label is
            // added. The text must still equal that row's label exactly.
            SetCommandDisplayName("TRI.All.ToMarketModeByHome", "Deselect order and return to 'Market Order Mode' (all open trading windows)");
            SetCommandDisplayName("TRI.All.ToMarketModeByEsc", "Deselect order and return to 'Market Order Mode' (all open trading windows)");
            AddRow(workingOrderActiveRow.ChildRows, "Deselect order and return to 'Market Order Mode' (all open trading windows)", "Ctrl + Home or Ctrl + Esc");
            TryAddRow(workingOrderActiveRow.ChildRows, "Convert to Market Order", "TRI.Order.GoToMKT");
            TryAddRow(workingOrderActiveRow.ChildRows, "Move to join Best Bid", "TRI.Order.GoToBid");
            TryAddRow(workingOrderActiveRow.ChildRows, "Move to join Best Offer", "TRI.Order.GoToOffer");

            var workingOrdersRow = AddGroupRow(modifyingAnOrderRow.ChildRows, "With Stacked Working Orders Selected:");
            // Space also appears as key text in the Selected and Active groups. Each row shows the
            // key for its own mode group.
            AddRow(workingOrdersRow.ChildRows, "Expand to view all orders or collapse expanded orders (toggle)", "Space", "TRI.Order.Stacked.ExpColl");

            // Cancel/Liquidate sits inside the Modifying an Order section, as does the
            // enable/disable group that follows.
            var cancelStuffRow = AddGroupRow(modifyingAnOrderRow.ChildRows, "Cancel/Liquidate");
            TryAddRow(cancelStuffRow.ChildRows, "Cancel All in this account", "TRI.Order.CancelAllAccount");
            TryAddRow(cancelStuffRow.ChildRows, "Cancel All orders in all accounts", "TRI.Order.CancelAllForAllAccounts");
            TryAddRow(cancelStuffRow.ChildRows, "Cancel All Buys", "TRI.Order.CancelBuys");
            TryAddRow(cancelStuffRow.ChildRows, "Cancel All Sells", "TRI.Order.CancelSells");
            TryAddRow(cancelStuffRow.ChildRows, "Go Flat", "TRI.Order.GoFlat");
            TryAddRow(cancelStuffRow.ChildRows, "Liquidate position for this symbol in this account", "TRI.Position.Liquidate");
            TryAddRow(cancelStuffRow.ChildRows, "Reverse position for this symbol in this account", "TRI.Position.Reverse");
            TryAddRow(cancelStuffRow.ChildRows, "Cancel All", "TRI.Order.CancelAllForSymbolAccount");
            TryAddRow(cancelStuffRow.ChildRows, "Cancel All Liquidate All", "TRI.Order.CancelLiquidateAllByAccount");
            TryAddRow(cancelStuffRow.ChildRows, "Cancel Global", "TRI.Order.CancelGlobal");

            var enableDisableTradingSpecificShortcutsRow = AddGroupRow(modifyingAnOrderRow.ChildRows, "Enable/Disable Trading Specific Shortcuts");
            TryAddRow(enableDisableTradingSpecificShortcutsRow.ChildRows, "Enable trading specific shortcuts", "TRI.TradingShortcuts.Enable");
            TryAddRow(enableDisableTradingSpecificShortcutsRow.ChildRows, "Disable trading specific shortcuts", "TRI.TradingShortcuts.Disable");

            // This is the last section created directly in InitializeCore;
            // FillPriceGridDisplayGroup appends one more after it.
            var logOnOffRow = new SuperGroupRow("Log On and Log Off");
            View.Control.Rows.Add(logOnOffRow);
            TryAddRow(logOnOffRow.ChildRows, "Log on", "TRI.Login");
            TryAddRow(logOnOffRow.ChildRows, "Log off", "TRI.Logout");

            // Unlike the other two virtual fill methods, which receive a section created here,
            // this method creates and adds its own section. An override can therefore replace or
            // omit the whole section.
            FillPriceGridDisplayGroup();
            // Paired with SuspendGridLayout at the start. It is reached only if every step above
            // completes without throwing.
            View.Control.ResumeGridLayout();
        }

        /// <summary>
        /// Receives a SuperGroupRow that is already in the grid. It adds a note row, the two global
        /// side keys and three groups, all into sectionRow.ChildRows rather than View.Control.Rows,
        /// so the entries stay inside the section.
        /// </summary>
        protected virtual void FillOrderPlacingSection(SuperGroupRow sectionRow)
        {
            // This label-only row is the note for the two global side-key entries that follow it.
            AddRow(sectionRow.ChildRows,
                "These keys exchange their key assignments with each other when the Buy and Sell columns are reversed.");
            // The bracketed [b] and [s] are plain label text here; this method does nothing else
            // with them.
            TryAddRow(sectionRow.ChildRows, "Global Buy Key (type [b] in a shortcut to use)",
                "TRI.Global.Buy.Key");
            TryAddRow(sectionRow.ChildRows, "Global Sell Key (type [s] in a shortcut to use)",
                "TRI.Global.Sell.Key");

            // The market-mode and at-price groups pair each Buy entry with a Sell entry. The
            // pairing exists only through the adjacent order of the calls.
            var marketOrderModeRow = AddGroupRow(sectionRow.ChildRows, "In 'Market Order Mode'");
            TryAddRow(marketOrderModeRow.ChildRows, "Buy @ the market", "TRI.MKT.Buy");
            TryAddRow(marketOrderModeRow.ChildRows, "Sell @ the market", "TRI.MKT.Sell");
            TryAddRow(marketOrderModeRow.ChildRows, "Buy Limit @ last price", "TRI.LastPrice.Lmt.Buy");
            TryAddRow(marketOrderModeRow.ChildRows, "Sell Limit @ last price", "TRI.LastPrice.Lmt.Sell");
            TryAddRow(marketOrderModeRow.ChildRows, "Buy Limit @ Best Bid", "TRI.Bid.Lmt.Buy");
            TryAddRow(marketOrderModeRow.ChildRows, "Sell Limit @ Best Offer", "TRI.Offer.Lmt.Sell");
            TryAddRow(marketOrderModeRow.ChildRows, "Buy Limit @ Best Offer", "TRI.Offer.Lmt.Buy");
            TryAddRow(marketOrderModeRow.ChildRows, "Sell Limit @ Best Bid", "TRI.Bid.Lmt.Sell");

            // This group repeats the best bid/offer labels of the market-mode group but uses
            // TRI.AtPrice. identifiers. The same labels therefore map to different commands in the
            // two groups.
            var atPriceRow = AddGroupRow(sectionRow.ChildRows,
                "With the Selected Price Above or Below the Market");
            TryAddRow(atPriceRow.ChildRows, "Buy using a Limit or Stop[/Limit] Order", "TRI.AtPrice.LmtStp.Buy");
            TryAddRow(atPriceRow.ChildRows, "Sell using a Limit or Stop[/Limit] Order", "TRI.AtPrice.LmtStp.Sell");
            TryAddRow(atPriceRow.ChildRows, "Buy using the Alternate Stop[/Limit] Order", "TRI.AtPrice.AlternateLmtStp.Buy");
            TryAddRow(atPriceRow.ChildRows, "Sell using the Alternate Stop[/Limit] Order", "TRI.AtPrice.AlternateLmtStp.Sell");
            TryAddRow(atPriceRow.ChildRows, "Buy Limit @ Best Bid", "TRI.AtPrice.Bid.Buy");
            TryAddRow(atPriceRow.ChildRows, "Sell Limit @ Best Offer", "TRI.AtPrice.Offer.Sell");
            TryAddRow(atPriceRow.ChildRows, "Buy Limit @ Best Offer", "TRI.AtPrice.Offer.Buy");
            TryAddRow(atPriceRow.ChildRows, "Sell Limit @ Best Bid", "TRI.AtPrice.Bid.Sell");

            var studyFollowingOrdersRow = AddGroupRow(sectionRow.ChildRows, "Study Following Orders");
            // Study price selection uses fixed Ctrl + Shift arrow key text together with an
            // identifier, while placing the study-following order has no fixed key text.
            AddRow(studyFollowingOrdersRow.ChildRows, "Select price with study - up", "Ctrl + Shift + Up", "TRI.Price.Study.SelectUp");
            AddRow(studyFollowingOrdersRow.ChildRows, "Select price with study - down", "Ctrl + Shift + Down", "TRI.Price.Study.SelectDown");
            TryAddRow(studyFollowingOrdersRow.ChildRows, "Place Study Following Order on selected Buy Price", "TRI.SFO.Buy");
            TryAddRow(studyFollowingOrdersRow.ChildRows, "Place Study Following Order on selected Sell Price", "TRI.SFO.Sell");
        }

        /// <summary>
        /// Receives the Navigation section already added to the grid and fills five groups: window
        /// focus, tabs, price selection, legs and QFormula.
        /// </summary>
        protected virtual void FillNavigationSection(SuperGroupRow sectionRow)
        {
            var bringingTradingWindowsIntoFocus = AddGroupRow(sectionRow.ChildRows, "Bringing Trading Windows Into Focus");
            TryAddRow(bringingTradingWindowsIntoFocus.ChildRows, "Select next trading window", "TRI.Next.Select");
            TryAddRow(bringingTradingWindowsIntoFocus.ChildRows, "Select previous trading window", "TRI.Prev.Select");

            var selectingTabsRow = AddGroupRow(sectionRow.ChildRows, "Selecting Tabs");
            TryAddRow(selectingTabsRow.ChildRows, "New Tab", "TRI.Tab.New");
            TryAddRow(selectingTabsRow.ChildRows, "Select Tab to right", "TRI.Tab.Right.Select");
            TryAddRow(selectingTabsRow.ChildRows, "Select Tab to left", "TRI.Tab.Left.Select");

            var selectingPriceRow = AddGroupRow(sectionRow.ChildRows, "Selecting a Price");
            // One row stands for both Esc and Home. The two identifiers below are labelled to
            // match it.
            AddRow(selectingPriceRow.ChildRows, "Select the Market Order Mode / Center the Best Bid/Ask",
                "Esc/Home");
            SetCommandDisplayName("TRI.Price.GoToMktModeByHome", "Select the Market Order Mode / Center the Best Bid/Ask");
            SetCommandDisplayName("TRI.Price.GoToMktModeByEsc", "Select the Market Order Mode / Center the Best Bid/Ask");
            // Four commands (arrow and page keys) share this label. Mouse Wheel appears only in
            // the key text, with no identifier tied to it here.
            AddRow(selectingPriceRow.ChildRows, "Select a Limit Order price",
                "Up/Down or Page Up/Page Down or Mouse Wheel");
            SetCommandDisplayName("TRI.Price.SelectArrowUp", "Select a Limit Order price");
            SetCommandDisplayName("TRI.Price.SelectArrowDown", "Select a Limit Order price");
            SetCommandDisplayName("TRI.Price.SelectPageUp", "Select a Limit Order price");
            SetCommandDisplayName("TRI.Price.SelectPageDown", "Select a Limit Order price");
            TryAddRow(selectingPriceRow.ChildRows, "Best Ask", "TRI.Price.Ask.Select");
            TryAddRow(selectingPriceRow.ChildRows, "Best Bid", "TRI.Price.Bid.Select");
            // Ctrl + Number and Ctrl + Alt + Number also appear as key text for tick modification
            // in the Modifying an Order section.
            AddRow(selectingPriceRow.ChildRows, "Level above Best Ask (Ask +1)",
                "Ctrl + Number", "TRI.Price.Level.Above.BA");
            AddRow(selectingPriceRow.ChildRows, "Level below Best Bid (Bid -1)",
                "Ctrl + Alt + Number", "TRI.Price.Level.Below.BB");

            var legsRow = AddGroupRow(sectionRow.ChildRows, "Legs");
            TryAddRow(legsRow.ChildRows, "Open/Close strategy order legs", "TRI.Legs.Open");

            var qFormulaRow = AddGroupRow(sectionRow.ChildRows, "QFormula");
            TryAddRow(qFormulaRow.ChildRows, "Create QFormula", "TRI.CreateQFormula");
            TryAddRow(qFormulaRow.ChildRows, "Edit QFormula", "TRI.EditQFormula");
        }

        /// <summary>
        /// Called last by InitializeCore, so this section follows Log On and Log Off. It adds to
        /// View.Control.Rows directly because it builds its own top-level row.
        /// </summary>
        protected virtual void FillPriceGridDisplayGroup()
        {
            var priceGridDisplayRow = new SuperGroupRow("Price Grid Display");
            View.Control.Rows.Add(priceGridDisplayRow);

            var domRow = AddGroupRow(priceGridDisplayRow.ChildRows, "DOM");
            // Each DOM view has fixed Ctrl + Shift key text and its own identifier under
            // TRI.DomTrader.DOM.
            AddRow(domRow.ChildRows, "Combination DOM", "Ctrl + Shift + U", "TRI.DomTrader.DOM.Combined");
            AddRow(domRow.ChildRows, "Implied DOM", "Ctrl + Shift + I", "TRI.DomTrader.DOM.Implied");
            AddRow(domRow.ChildRows, "Outright DOM", "Ctrl + Shift + O", "TRI.DomTrader.DOM.Outright");
        }
    }
}
