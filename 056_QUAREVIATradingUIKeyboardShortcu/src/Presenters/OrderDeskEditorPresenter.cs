/*
 * Builds the Order Desk layout of the shortcuts editor by filling the view's grid with top-level
 * sections: Global, Application Level, Account selection, Navigation, Order Properties, and Log On
 * and Log Off. Each section holds rows and nested groups made with the base presenter's helpers.
 * Rows either show fixed shortcut text or refer to a command name whose shortcut comes from the
 * supplied shortcut infos. Order limit and stop types also pick up every generic command found by
 * name prefix. Everything is added between one suspend and one resume of grid layout, so the whole
 * tree is built before the grid lays it out.
 */
using System.Collections.Generic;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Rows;

namespace QUAREVIA.Trading.UI.KeyboardShortcuts.Presenters
{
    /// <summary>
    /// Editor presenter for the Order Desk layout; all rows are created in InitializeCore.
    /// </summary>
    internal class OrderDeskEditorPresenter : EditorPresenterBase
    {
        #region              --->         Constructors          <---

        /// <summary>
        /// The shortcut infos go to the base presenter, which the row helpers below look up.
        /// </summary>
        public OrderDeskEditorPresenter(IEnumerable<ShortcutInfo> shortcutInfos)
            : base(shortcutInfos)
        {
        }

        #endregion

        #region				--->		Protected	     Methods         <---

        /// <summary>
        /// The order of calls here is the order in which sections and rows appear in the grid.
        /// </summary>
        protected override void InitializeCore()
        {
            // Every row below is added while grid layout is suspended; keep the ResumeGridLayout
            // call at the end paired with this one.
            View.Control.SuspendGridLayout();

            #region Global section

            // Each section row is added to the grid's top-level rows first, and its ChildRows are
            // then filled.
            SuperGroupRow globalSection = new SuperGroupRow("Global");
            View.Control.Rows.Add(globalSection);

            // These rows pass literal shortcut text rather than a command name, so the text shown
            // here is fixed by this code.
            AddRow(globalSection.ChildRows, "Open OrderDesk", @"Ctrl + Shift + Q");
            AddRow(globalSection.ChildRows, "Open OrderDesk with Buy tab open", @"Ctrl + Shift + B");
            AddRow(globalSection.ChildRows, "Open OrderDesk with Sell tab open", @"Ctrl + Shift + E");

            #endregion

            #region Shortcuts for Application Level

            SuperGroupRow applicationLevelsSection = new SuperGroupRow("Application Level");
            View.Control.Rows.Add(applicationLevelsSection);

            // TryAddRow is given a command name instead of shortcut text, so the row's shortcut
            // comes from the shortcut infos for that command.
            TryAddRow(applicationLevelsSection.ChildRows, "Submit an Order", "TRI.OrderDesk.SubmitOrder");
            AddRow(applicationLevelsSection.ChildRows, "Reset Form", @"Ctrl + Shift + R");
            TryAddRow(applicationLevelsSection.ChildRows, "Open Preferences", "TRI.Prefs.Open");
            TryAddRow(applicationLevelsSection.ChildRows, "Open Parameters", "TRI.Params.Open");
            TryAddRow(applicationLevelsSection.ChildRows, "Reset Parameters", "TRI.Params.Reset");

            #endregion

            #region Account selection

            SuperGroupRow accountSelectionSection = new SuperGroupRow("Account selection");
            View.Control.Rows.Add(accountSelectionSection);

            AddRow(accountSelectionSection.ChildRows, "Open Account Picker", @"F11");
            // A row with only text and no shortcut works as an explanatory note within the account
            // picker steps.
            AddRow(accountSelectionSection.ChildRows, "Focus should be in field to where user can just start typing account number, and arrow keys should also work in this state.");
            AddRow(accountSelectionSection.ChildRows, "Select another account", @"Up/Down");
            AddRow(accountSelectionSection.ChildRows, "Use selected account", @"Enter");
            AddRow(accountSelectionSection.ChildRows, "Select account 1-9", @"Ctrl + Number");
            AddRow(accountSelectionSection.ChildRows, "Close Account Picker", @"Esc/F11");

            #endregion

            #region Navigation
            SuperGroupRow navigationSection = new SuperGroupRow("Navigation");
            View.Control.Rows.Add(navigationSection);

            // AddGroupRow returns the new group so that its ChildRows can be filled right after.
            GroupRowBase bringingGroup = AddGroupRow(navigationSection.ChildRows, "Bringing Trading Windows Into Focus");
            TryAddRow(bringingGroup.ChildRows, "Select next trading window", "TRI.Next.Select");
            TryAddRow(bringingGroup.ChildRows, "Select previous trading window", "TRI.Prev.Select");

            GroupRowBase selectingPriceGroup = AddGroupRow(
                navigationSection.ChildRows, "Selecting a Price");
            // One row stands for two commands; its shortcut text lists both keys, and the two
            // calls that follow give both commands this row's label.
            AddRow(
                selectingPriceGroup.ChildRows, 
                "Select the Market Order Mode / Center the Best Bid/Ask", 
                @"Esc/Home");
            
            // The display name repeats the row text above word for word, so the Home and Esc
            // commands are both named after that single row.
            SetCommandDisplayName(
                "TRI.OrderDesk.PriceMktHome", 
                "Select the Market Order Mode / Center the Best Bid/Ask");
            SetCommandDisplayName(
                "TRI.OrderDesk.PriceMktEsc", 
                "Select the Market Order Mode / Center the Best Bid/Ask");
            
            // This row likewise covers four commands (arrow up/down, page up/down), shown together
            // as one shortcut text.
            AddRow(
                selectingPriceGroup.ChildRows, 
                "Select a Limit Order price", 
                @"Up/Down or Page Up/Page Down or Mouse Wheel");
            // Each of the four price selection commands is given the same display name as the row
            // above.
            SetCommandDisplayName(
                "TRI.Price.SelectArrowUp", 
                "Select a Limit Order price");
            SetCommandDisplayName(
                "TRI.Price.SelectArrowDown", 
                "Select a Limit Order price");
            SetCommandDisplayName(
                "TRI.Price.SelectPageUp", 
                "Select a Limit Order price");
            SetCommandDisplayName(
                "TRI.Price.SelectPageDown", 
                "Select a Limit Order price");
            
            TryAddRow(selectingPriceGroup.ChildRows, "Best Ask", "TRI.OrderDesk.PriceAsk");
            TryAddRow(selectingPriceGroup.ChildRows, "Best Bid", "TRI.OrderDesk.PriceBid");
            // This overload takes both fixed shortcut text and a command name, linking the "Ctrl +
            // Number" row to its command.
            AddRow(selectingPriceGroup.ChildRows, "Level above Best Ask (Ask +1)", @"Ctrl + Number", "TRI.Price.Level.Above.BA");
            AddRow(selectingPriceGroup.ChildRows, "Level below Best Bid (Bid -1)", @"Ctrl + Alt + Number", "TRI.Price.Level.Below.BB");

            GroupRowBase legsGroup = AddGroupRow(navigationSection.ChildRows, "Legs");
            TryAddRow(legsGroup.ChildRows, "Open/Close strategy order legs", "TRI.Legs.Open");

            GroupRowBase qformulaGroup = AddGroupRow(navigationSection.ChildRows, "QFormula");
            TryAddRow(qformulaGroup.ChildRows, "Create QFormula", "TRI.CreateQFormula");
            TryAddRow(qformulaGroup.ChildRows, "Edit QFormula", "TRI.EditQFormula");

            #endregion

            #region Order properties

            SuperGroupRow orderProperties = new SuperGroupRow("Order Properties");
            View.Control.Rows.Add(orderProperties);

            // The same variable is reused for each group in this section, so each block of calls
            // fills only the group created just before it.
            GroupRowBase groupRowBase = AddGroupRow(orderProperties.ChildRows, "Order Size");
            AddRow(groupRowBase.ChildRows, "Set order size", @"Numeric Keys");
            TryAddRow(groupRowBase.ChildRows, "Select default order size", "TRI.OrderSize.Default.Select");

            groupRowBase = AddGroupRow(orderProperties.ChildRows, "Order Durations");
            TryAddRow(groupRowBase.ChildRows, "Cycle through available durations", "TRI.Duration.Cycle");
            TryAddRow(groupRowBase.ChildRows, "Good-till-cancelled (GTC)", "TRI.Duration.GTC");
            TryAddRow(groupRowBase.ChildRows, "Fill and kill (FAK)", "TRI.Duration.FAK");
            TryAddRow(groupRowBase.ChildRows, "Fill or kill (FOK)", "TRI.Duration.FOK");
            TryAddRow(groupRowBase.ChildRows, "On-open (OO)", "TRI.Duration.OO");
            TryAddRow(groupRowBase.ChildRows, "On-close (OC)", "TRI.Duration.OC");
            TryAddRow(groupRowBase.ChildRows, "Day Good-till-time (DAY GTT)", "TRI.Duration.DayGTT");
            TryAddRow(groupRowBase.ChildRows, "Good-till-time (GTT)", "TRI.Duration.GTT");
            TryAddRow(groupRowBase.ChildRows, "Iceberg (ICBG)", "TRI.Duration.Iceberg");

            #region Order types

            groupRowBase = AddGroupRow(orderProperties.ChildRows, "Order Types");

            // A text-only row acts as a subheading ("Special") inside the Order Types group; the
            // same is done for Limits, Stops and Trailings.
            AddRow(groupRowBase.ChildRows, "Special");
            TryAddRow(groupRowBase.ChildRows, "Order-Cancels-the-Order (OCO) mode on", "TRI.Type.OCO.On");
            AddRow(groupRowBase.ChildRows, "Place OCO order and exit OCO mode", @"Enter");
            AddRow(groupRowBase.ChildRows, "Exit OCO mode without placing orders", @"Esc");
            TryAddRow(groupRowBase.ChildRows, "Bracket Order (BRKT) mode on", "TRI.Type.BRKT.On");
            TryAddRow(groupRowBase.ChildRows, "BRKT mode off", "TRI.Type.BRKT.Off");

            AddRow(groupRowBase.ChildRows, "Limits");
            TryAddRow(groupRowBase.ChildRows, "Cycle through available limits", "TRI.Type.Limit.Cycle");
            TryAddRow(groupRowBase.ChildRows, "Limit (LMT)", "TRI.Type.Limit.LMT");
            // Adds one row for each shortcut info found for the generic limit prefix, after the
            // fixed limit rows.
            foreach (ShortcutInfo info in FindShortcutInfos("TRI.Type.Generic.Limit."))
            {
                // Cuts off the 23-character prefix, so a command "TRI.Type.Generic.Limit.X" is
                // shown with the label "X".
                string commandName = info.CommandName_.Substring("TRI.Type.Generic.Limit.".Length);
                // This overload takes the ShortcutInfo itself rather than a command name to look
                // up.
                AddRow(groupRowBase.ChildRows, commandName, info);
            }

            AddRow(groupRowBase.ChildRows, "Stops");
            TryAddRow(groupRowBase.ChildRows, "Cycle through available stops", "TRI.Type.Stop.Cycle");
            TryAddRow(groupRowBase.ChildRows, "Stop (STP)", "TRI.Type.Stop.STP");
            TryAddRow(groupRowBase.ChildRows, "Stop Limit (STL)", "TRI.Type.Stop.STL");
            TryAddRow(groupRowBase.ChildRows, "DOM Triggered Stop (DTS)", "TRI.Type.Stop.DTS");
            TryAddRow(groupRowBase.ChildRows, "DOM Triggered Stop Limit (DTSL)", "TRI.Type.Stop.DTSL");
            // Generic stops work like the generic limits above and are listed after the fixed stop
            // types.
            foreach (ShortcutInfo info in FindShortcutInfos("TRI.Type.Generic.Stop."))
            {
                // Removes the 22-character "TRI.Type.Generic.Stop." prefix, so the rest of the
                // command name becomes the row label.
                string commandName = info.CommandName_.Substring("TRI.Type.Generic.Stop.".Length);
                AddRow(groupRowBase.ChildRows, commandName, info);
            }

            AddRow(groupRowBase.ChildRows, "Trailings");
            TryAddRow(groupRowBase.ChildRows, "Cycle through available trailings", "TRI.Type.Trailing.Cycle");
            TryAddRow(groupRowBase.ChildRows, "Trailings Off", "TRI.Type.Trailing.Off");
            TryAddRow(groupRowBase.ChildRows, "Trailing Limit", "TRI.Type.Trailing.Lmt");
            TryAddRow(groupRowBase.ChildRows, "Trailing Stop", "TRI.Type.Trailing.Stp");
            TryAddRow(groupRowBase.ChildRows, "Trailing Limit & Trailing Stop", "TRI.Type.Trailing.All");

            #endregion

            #region Order open/close instruction

            // Each of the remaining groups begins with a "Cycle" command row, followed by one row
            // per specific value.
            groupRowBase = AddGroupRow(orderProperties.ChildRows, "Order Open/Close instruction");
            TryAddRow(groupRowBase.ChildRows, "Cycle through available Open/Close instructions", "TRI.OpenClose.Cycle");
            TryAddRow(groupRowBase.ChildRows, "Automatic", "TRI.OpenClose.Auto");
            TryAddRow(groupRowBase.ChildRows, "Open", "TRI.OpenClose.Open");
            TryAddRow(groupRowBase.ChildRows, "Close", "TRI.OpenClose.Close");
            TryAddRow(groupRowBase.ChildRows, "Close Yesterday", "TRI.OpenClose.CloseYesterday");
            
            #endregion

            #region Order Hedge type

            groupRowBase = AddGroupRow(orderProperties.ChildRows, "Order Hedge type");
            TryAddRow(groupRowBase.ChildRows, "Cycle through available Hedge types", "TRI.Speculation.Cycle");
            TryAddRow(groupRowBase.ChildRows, "Speculation", "TRI.Speculation.Speculation");
            TryAddRow(groupRowBase.ChildRows, "Arbitrage", "TRI.Speculation.Arbitrage");
            TryAddRow(groupRowBase.ChildRows, "Hedge", "TRI.Speculation.Hedge");

            #endregion

            #endregion
            
            #region Log On and Log Off

            SuperGroupRow logOnOffSection = new SuperGroupRow("Log On and Log Off");
            View.Control.Rows.Add(logOnOffSection);

            TryAddRow(logOnOffSection.ChildRows, "Log on", "TRI.Login");
            TryAddRow(logOnOffSection.ChildRows, "Log off", "TRI.Logout");
            #endregion

            // Lets the grid lay out all the rows built above in one pass.
            View.Control.ResumeGridLayout();
        }

        #endregion
    }
}
