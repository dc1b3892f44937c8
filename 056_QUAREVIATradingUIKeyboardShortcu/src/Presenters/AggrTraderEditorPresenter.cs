/*
 * Fills a keyboard-shortcut editor grid with a fixed tree of rows that describe trading-window
 * actions. InitializeCore suspends the grid layout and then builds the top-level SuperGroupRow
 * sections in sequence. Each section is added to View.Control.Rows before its child rows are
 * filled, and the layout is resumed at the end. A child is a plain row with a label and a literal
 * key description, a row tied to a command-name string, or a group row that holds further rows.
 * The Navigation and Placing an Order sections are filled by two virtual methods, so a subclass
 * can change them while the other sections stay as they are.
 */
using System.Collections.Generic;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Rows;

namespace QUAREVIA.Trading.UI.KeyboardShortcuts.Presenters
{
    /// <summary>
    /// Presenter whose own logic is only the row layout; the row-building helpers,
    /// FindShortcutInfos and View all come from EditorPresenterBase.
    /// </summary>
    internal class AggrTraderEditorPresenter : EditorPresenterBase
    {
        /// <summary>
        /// Keeps no state of its own: the shortcut descriptions go straight to the base
        /// constructor, and the generic order-type loops in InitializeCore later query them by
        /// command-name prefix.
        /// </summary>
        public AggrTraderEditorPresenter(IEnumerable<ShortcutInfo> shortcutInfos) : base(shortcutInfos)
        {
        }

        /// <summary>
        /// Builds the whole grid in one pass. Sections, groups and rows are added in the order of
        /// these calls, so moving a block moves its rows within the editor's row collections.
        /// </summary>
        protected override void InitializeCore()
        {
            // Layout stays suspended for the whole build and is resumed only at the last line.
            // Every row added in between, including those from the two virtual fill methods, falls
            // inside the suspended span, and a new early return would skip ResumeGridLayout.
            View.Control.SuspendGridLayout();

            // One variable is reused for every section. Reassigning it loses nothing, because each
            // section has already been added to View.Control.Rows before the next one is created.
            SuperGroupRow sectionRow;

            // Application Level Section
            sectionRow = new SuperGroupRow("Application Level");
            View.Control.Rows.Add(sectionRow);
            // TryAddRow takes a command name as its last argument. AddRow with two strings, used
            // in the next section, passes a literal key description such as F11 instead.
            TryAddRow(sectionRow.ChildRows, "Open Preferences", "TRI.Prefs.Open");
            TryAddRow(sectionRow.ChildRows, "Open Parameters", "TRI.Params.Open");
            TryAddRow(sectionRow.ChildRows, "Reset Parameters", "TRI.Params.Reset");

            // Picking account
            sectionRow = new SuperGroupRow("Account selection");
            View.Control.Rows.Add(sectionRow);
            AddRow(sectionRow.ChildRows, "Open Account Picker", "F11");
            // A row with only a label, and no key or command, serves as an explanatory note inside
            // the section.
            AddRow(sectionRow.ChildRows, "Focus should be in field to where user can just start typing account number, and arrow keys should also work in this state.");
            AddRow(sectionRow.ChildRows, "Select another account", "Up/Down");
            AddRow(sectionRow.ChildRows, "Use selected account", "Enter");
            AddRow(sectionRow.ChildRows, "Select account 1-9", "Ctrl + Number");
            AddRow(sectionRow.ChildRows, "Close Account Picker", "Esc/F11");

            // Navigation section
            sectionRow = new SuperGroupRow("Navigation");
            View.Control.Rows.Add(sectionRow);
            // The section row is added to the grid before it is filled, so an override of
            // FillNavigationSection receives a row that is already in View.Control.Rows.
            FillNavigationSection(sectionRow);

			// Order Properties
            sectionRow = new SuperGroupRow("Order Properties");
            View.Control.Rows.Add(sectionRow);

            // Order Size
            var groupRowBase = AddGroupRow(sectionRow.ChildRows, "Order Size");
            AddRow(groupRowBase.ChildRows, "Set order size", "Numeric Keys");
            TryAddRow(groupRowBase.ChildRows, "Set order size to match position size", "TRI.OrderSize.Match.Position");
            TryAddRow(groupRowBase.ChildRows, "Select default order size", "TRI.OrderSize.Default.Select");

            // Order Durations
            groupRowBase = AddGroupRow(sectionRow.ChildRows, "Order Durations");
            TryAddRow(groupRowBase.ChildRows, "Cycle through available durations", "TRI.Duration.Cycle");
            TryAddRow(groupRowBase.ChildRows, "Good-till-cancelled (GTC)", "TRI.Duration.GTC");
            TryAddRow(groupRowBase.ChildRows, "Fill and kill (FAK)", "TRI.Duration.FAK");
            TryAddRow(groupRowBase.ChildRows, "Fill or kill (FOK)", "TRI.Duration.FOK");
            TryAddRow(groupRowBase.ChildRows, "On-open (OO)", "TRI.Duration.OO");
            TryAddRow(groupRowBase.ChildRows, "On-close (OC)", "TRI.Duration.OC");
            TryAddRow(groupRowBase.ChildRows, "Day Good-till-time (DAY GTT)", "TRI.Duration.DayGTT");
            TryAddRow(groupRowBase.ChildRows, "Good-till-time (GTT)", "TRI.Duration.GTT");
            TryAddRow(groupRowBase.ChildRows, "Iceberg (ICBG)", "TRI.Duration.Iceberg");

            // Order Types
            groupRowBase = AddGroupRow(sectionRow.ChildRows, "Order Types");
            // Label-only rows such as Special, Limits, Stops and Trailings split the Order Types
            // group into sub-lists without adding another nesting level.
            AddRow(groupRowBase.ChildRows, "Special");
            TryAddRow(groupRowBase.ChildRows, "Order-Cancels-the-Order (OCO) mode on", "TRI.Type.OCO.On");
            AddRow(groupRowBase.ChildRows, "Place OCO order and exit OCO mode", "Enter");
            AddRow(groupRowBase.ChildRows, "Exit OCO mode without placing orders", "Esc");
            TryAddRow(groupRowBase.ChildRows, "Bracket Order (BRKT) mode on", "TRI.Type.BRKT.On");
            TryAddRow(groupRowBase.ChildRows, "BRKT mode off", "TRI.Type.BRKT.Off");

            AddRow(groupRowBase.ChildRows, "Limits");
            TryAddRow(groupRowBase.ChildRows, "Cycle through available limits", "TRI.Type.Limit.Cycle");
            TryAddRow(groupRowBase.ChildRows, "Limit (LMT)", "TRI.Type.Limit.LMT");
            // After the fixed limit rows, adds one row for each ShortcutInfo that
            // FindShortcutInfos returns for this prefix.
            foreach (var shortcutInfo in FindShortcutInfos("TRI.Type.Generic.Limit."))
            {
                // The label is the command name with the prefix removed; a name
                // TRI.Type.Generic.Limit.X gives the label X. Substring throws
                // ArgumentOutOfRangeException if a returned name is shorter than the prefix.
                var actionName = shortcutInfo.CommandName_.Substring("TRI.Type.Generic.Limit.".Length);
                // This overload passes the ShortcutInfo object itself instead of a command-name
                // string.
                AddRow(groupRowBase.ChildRows, actionName, shortcutInfo);
            }

            AddRow(groupRowBase.ChildRows, "Stops");
            TryAddRow(groupRowBase.ChildRows, "Cycle through available stops", "TRI.Type.Stop.Cycle");
            TryAddRow(groupRowBase.ChildRows, "Stop (STP)", "TRI.Type.Stop.STP");
            TryAddRow(groupRowBase.ChildRows, "Stop Limit (STL)", "TRI.Type.Stop.STL");
            TryAddRow(groupRowBase.ChildRows, "DOM Triggered Stop (DTS)", "TRI.Type.Stop.DTS");
            TryAddRow(groupRowBase.ChildRows, "DOM Triggered Stop Limit (DTSL)", "TRI.Type.Stop.DTSL");
            // Follows the same pattern as the limits loop but with the Stop prefix. The row label
            // is again whatever follows the prefix in the command name.
            foreach (var shortcutInfo in FindShortcutInfos("TRI.Type.Generic.Stop."))
            {
                var unsupportedCommandName = shortcutInfo.CommandName_.Substring("TRI.Type.Generic.Stop.".Length);
                AddRow(groupRowBase.ChildRows, unsupportedCommandName, shortcutInfo);
            }

            AddRow(groupRowBase.ChildRows, "Trailings");
            TryAddRow(groupRowBase.ChildRows, "Cycle through available trailings", "TRI.Type.Trailing.Cycle");
            TryAddRow(groupRowBase.ChildRows, "Trailings Off", "TRI.Type.Trailing.Off");
            TryAddRow(groupRowBase.ChildRows, "Trailing Limit", "TRI.Type.Trailing.Lmt");
            TryAddRow(groupRowBase.ChildRows, "Trailing Stop", "TRI.Type.Trailing.Stp");
            TryAddRow(groupRowBase.ChildRows, "Trailing Limit & Trailing Stop", "TRI.Type.Trailing.All");
            
            // Open-Close
            groupRowBase = AddGroupRow(sectionRow.ChildRows, "Order Open/Close instruction");
            TryAddRow(groupRowBase.ChildRows, "Cycle through available Open/Close instructions", "TRI.OpenClose.Cycle");
            TryAddRow(groupRowBase.ChildRows, "Automatic", "TRI.OpenClose.Auto");
            TryAddRow(groupRowBase.ChildRows, "Open", "TRI.OpenClose.Open");
            TryAddRow(groupRowBase.ChildRows, "Close", "TRI.OpenClose.Close");
            TryAddRow(groupRowBase.ChildRows, "Close Yesterday", "TRI.OpenClose.CloseYesterday");

            // Speculation
            groupRowBase = AddGroupRow(sectionRow.ChildRows, "Order Hedge type");
            TryAddRow(groupRowBase.ChildRows, "Cycle through available Hedge types", "TRI.Speculation.Cycle");
            TryAddRow(groupRowBase.ChildRows, "Speculation", "TRI.Speculation.Speculation");
            TryAddRow(groupRowBase.ChildRows, "Arbitrage", "TRI.Speculation.Arbitrage");
            TryAddRow(groupRowBase.ChildRows, "Hedge", "TRI.Speculation.Hedge");

            // Placing an Order
            sectionRow = new SuperGroupRow("Placing an Order");
            View.Control.Rows.Add(sectionRow);
            FillOrderPlacingSection(sectionRow);

			// Modifying an Order
            sectionRow = new SuperGroupRow("Modifying an Order");
            View.Control.Rows.Add(sectionRow);

            // Selecting an Order
            groupRowBase = AddGroupRow(sectionRow.ChildRows, "Selecting an Order");
            TryAddRow(groupRowBase.ChildRows, "Open Buy Stack in Position Line", "TRI.StackedOrder.Buy.Open");
            TryAddRow(groupRowBase.ChildRows, "Open Sell Stack in Position Line", "TRI.StackedOrder.Sell.Open");

            // With a Working Order Selected
            groupRowBase = AddGroupRow(sectionRow.ChildRows, "With a Working Order Selected:");
            TryAddRow(groupRowBase.ChildRows, "Select another Working Order up", "TRI.Order.SelectUp");
            TryAddRow(groupRowBase.ChildRows, "Select another Working Order down", "TRI.Order.SelectDown");
            TryAddRow(groupRowBase.ChildRows, "Modify Order Price up", "TRI.Order.ModifyUp");
            TryAddRow(groupRowBase.ChildRows, "Modify Order Price down", "TRI.Order.ModifyDown");
            // The four-argument form pairs a displayed key description with a command name.
            AddRow(groupRowBase.ChildRows, "Cancel the selected Order", "Delete", "TRI.Order.Selected.Cancel");
            AddRow(groupRowBase.ChildRows, "Activate the selected Buy Order", "Right/Left", "TRI.Order.ActivateBuy");
            AddRow(groupRowBase.ChildRows, "Activate the selected Sell Order", "Left/Right", "TRI.Order.ActivateSell");
            AddRow(groupRowBase.ChildRows, "Return to 'Market Order Mode'", "Home", "TRI.MarketMode");
            TryAddRow(groupRowBase.ChildRows, "Return all trading windows to 'Market Order Mode'", "TRI.All.GoToMKTMode");

            // With a Working Order Active
            groupRowBase = AddGroupRow(sectionRow.ChildRows, "With a Working Order Active:");
            AddRow(groupRowBase.ChildRows, "Modify the order size", "Numeric Keys");
            // One combined row stands for three commands. The SetCommandDisplayName calls that
            // follow give each of those command names exactly this row's label, so the label and
            // the three strings must be edited together.
            AddRow(groupRowBase.ChildRows, "Submit the modified order (order side arrow key)", "Enter, Right/Left");
            SetCommandDisplayName("TRI.Order.Modification.SubmitByLeft", "Submit the modified order (order side arrow key)");
            SetCommandDisplayName("TRI.Order.Modification.SubmitByRight", "Submit the modified order (order side arrow key)");
            SetCommandDisplayName("TRI.Order.Modification.SubmitByEnter", "Submit the modified order (order side arrow key)");
            // Same pattern as the submit row: the Left, Right and Esc discard commands each get
            // this row's label text in the next three calls.
            AddRow(groupRowBase.ChildRows, "Discard the order modifications (opposite side arrow key)", "Esc, Right/Left");
            SetCommandDisplayName("TRI.Order.Modification.DiscardByLeft", "Discard the order modifications (opposite side arrow key)");
            SetCommandDisplayName("TRI.Order.Modification.DiscardByRight", "Discard the order modifications (opposite side arrow key)");
            SetCommandDisplayName("TRI.Order.Modification.DiscardByEsc", "Discard the order modifications (opposite side arrow key)");
            AddRow(groupRowBase.ChildRows, "Cancel the active order", "Delete", "TRI.Order.Cancel");
            AddRow(groupRowBase.ChildRows, "Deselect order and return to 'Market Order Mode' (current trading window)", "Home", "TRI.ToMarketMode");
            // Unlike the submit and discard rows, the two display names here are set before the
            // combined row whose label they repeat, which is added two calls later.
            SetCommandDisplayName("TRI.All.ToMarketModeByHome", "Deselect order and return to 'Market Order Mode' (all open trading windows)");
            SetCommandDisplayName("TRI.All.ToMarketModeByEsc", "Deselect order and return to 'Market Order Mode' (all open trading windows)");
            AddRow(groupRowBase.ChildRows, "Deselect order and return to 'Market Order Mode' (all open trading windows)", "Ctrl + Home or Ctrl + Esc");

            // With Stacked Working Orders Selected
            groupRowBase = AddGroupRow(sectionRow.ChildRows, "With Stacked Working Orders Selected:");
            // A single row carrying both a key description and a command, for the toggle between
            // expanding and collapsing stacked orders.
            AddRow(groupRowBase.ChildRows, "Expand to view all orders or collapse expanded orders (toggle)", "Space", "TRI.Order.Stacked.ExpColl");

            // Cancel/Liquidate
            groupRowBase = AddGroupRow(sectionRow.ChildRows, "Cancel/Liquidate");
            // The account-wide and global cancel commands are grouped with a command name only,
            // with no literal key text.
            TryAddRow(groupRowBase.ChildRows, "Cancel All in this account", "TRI.Order.CancelAllAccount");
            TryAddRow(groupRowBase.ChildRows, "Cancel Global", "TRI.Order.CancelGlobal");

            // Enable/Disable Trading Specific Shortcuts
            groupRowBase = AddGroupRow(sectionRow.ChildRows, "Enable/Disable Trading Specific Shortcuts");
            TryAddRow(groupRowBase.ChildRows, "Enable trading specific shortcuts", "TRI.TradingShortcuts.Enable");
            TryAddRow(groupRowBase.ChildRows, "Disable trading specific shortcuts", "TRI.TradingShortcuts.Disable");

            // Log On and Off
            sectionRow = new SuperGroupRow("Log On and Log Off");
            View.Control.Rows.Add(sectionRow);
            TryAddRow(sectionRow.ChildRows, "Log on", "TRI.Login");
            TryAddRow(sectionRow.ChildRows, "Log off", "TRI.Logout");

            // Pairs with the SuspendGridLayout call at the top. It runs only after every section,
            // including the rows from both virtual fill methods, has been populated.
            View.Control.ResumeGridLayout();
        }

        /// <summary>
        /// Fills the Placing an Order section. InitializeCore calls it right after adding the
        /// section row to the grid. Because the method is virtual, a subclass can replace or extend
        /// these rows while the surrounding sections stay as InitializeCore builds them.
        /// </summary>
        protected virtual void FillOrderPlacingSection(SuperGroupRow sectionRow)
        {
            // Global Keys
            AddRow(sectionRow.ChildRows, "These keys exchange their key assignments with each other when the Buy and Sell columns are reversed.");
            TryAddRow(sectionRow.ChildRows, "Global Buy Key (type [b] in a shortcut to use)", "TRI.Global.Buy.Key");
            TryAddRow(sectionRow.ChildRows, "Global Sell Key (type [s] in a shortcut to use)", "TRI.Global.Sell.Key");

            // Study Following Orders
            var groupRowBase = AddGroupRow(sectionRow.ChildRows, "Study Following Orders");
            // These two rows pair the key text shown in the grid with the matching price-selection
            // commands.
            AddRow(groupRowBase.ChildRows, "Select price with study - up", "Ctrl + Shift + Up", "TRI.Price.Study.SelectUp");
            AddRow(groupRowBase.ChildRows, "Select price with study - down", "Ctrl + Shift + Down", "TRI.Price.Study.SelectDown");
            TryAddRow(groupRowBase.ChildRows, "Place Study Following Order on selected Buy Price", "TRI.SFO.Buy");
            TryAddRow(groupRowBase.ChildRows, "Place Study Following Order on selected Sell Price", "TRI.SFO.Sell");
        }

        /// <summary>
        /// Fills the Navigation section. InitializeCore calls it right after the section row is
        /// added and before the Order Properties section is built, so an override changes only this
        /// part of the grid.
        /// </summary>
        protected virtual void FillNavigationSection(SuperGroupRow sectionRow)
        {
            // Bringing Trading Windows Into Focus
            var groupRowBase = AddGroupRow(sectionRow.ChildRows, "Bringing Trading Windows Into Focus");
            TryAddRow(groupRowBase.ChildRows, "Select next trading window", "TRI.Next.Select");
            TryAddRow(groupRowBase.ChildRows, "Select previous trading window", "TRI.Prev.Select");

            // Selecting Tabs
            groupRowBase = AddGroupRow(sectionRow.ChildRows, "Selecting Tabs");
            TryAddRow(groupRowBase.ChildRows, "New Tab", "TRI.Tab.New");
            TryAddRow(groupRowBase.ChildRows, "Select Tab to right", "TRI.Tab.Right.Select");
            TryAddRow(groupRowBase.ChildRows, "Select Tab to left", "TRI.Tab.Left.Select");

            // Selecting a Price
            groupRowBase = AddGroupRow(sectionRow.ChildRows, "Selecting a Price");
            // A combined row for two commands. The next two calls set the display name of both the
            // Home and the Esc commands to this exact label.
            AddRow(groupRowBase.ChildRows, "Select the Market Order Mode / Center the Best Bid/Ask", "Esc/Home");
            SetCommandDisplayName("TRI.Price.GoToMktModeByHome", "Select the Market Order Mode / Center the Best Bid/Ask");
            SetCommandDisplayName("TRI.Price.GoToMktModeByEsc", "Select the Market Order Mode / Center the Best Bid/Ask");
            // Another combined row: the four arrow and page commands receive this label through
            // the calls that follow. The mouse wheel named in the key text has no
            // SetCommandDisplayName call of its own.
            AddRow(groupRowBase.ChildRows, "Select a Limit Order price", "Up/Down or Page Up/Page Down or Mouse Wheel");
            SetCommandDisplayName("TRI.Price.SelectArrowUp", "Select a Limit Order price");
            SetCommandDisplayName("TRI.Price.SelectArrowDown", "Select a Limit Order price");
            SetCommandDisplayName("TRI.Price.SelectPageUp", "Select a Limit Order price");
            SetCommandDisplayName("TRI.Price.SelectPageDown", "Select a Limit Order price");
            TryAddRow(groupRowBase.ChildRows, "Best Ask", "TRI.Price.Ask.Select");
            TryAddRow(groupRowBase.ChildRows, "Best Bid", "TRI.Price.Bid.Select");
            // Both Ctrl-based level rows carry a literal key description together with a command
            // name, unlike the Best Ask and Best Bid rows above.
            AddRow(groupRowBase.ChildRows, "Level above Best Ask (Ask +1)", "Ctrl + Number", "TRI.Price.Level.Above.BA");
            AddRow(groupRowBase.ChildRows, "Level below Best Bid (Bid -1)", "Ctrl + Alt + Number", "TRI.Price.Level.Below.BB");

            // Legs
            groupRowBase = AddGroupRow(sectionRow.ChildRows, "Legs");
            TryAddRow(groupRowBase.ChildRows, "Open/Close strategy order legs", "TRI.Legs.Open");

            // QFormula
            groupRowBase = AddGroupRow(sectionRow.ChildRows, "QFormula");
            TryAddRow(groupRowBase.ChildRows, "Create QFormula", "TRI.CreateQFormula");
            TryAddRow(groupRowBase.ChildRows, "Edit QFormula", "TRI.EditQFormula");
        }
    }
}
