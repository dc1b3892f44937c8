using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Framework.UI.Controls.Menu
{
    /// <summary>
    /// A context menu built from commands. Each menu type (the clicked area) has its list of items,
    /// made by the derived class from the items of its commands; one item exists per command and
    /// is moved into the list that shows it. Before the menu is shown the owner calls
    /// <see cref="SetUpDisabledMenu"/> for the menu type, which shows that list with every command
    /// disabled, and then enables (<see cref="EnableCommands"/>) or hides
    /// (<see cref="HideCommands"/>) the commands that apply. After the menu has closed,
    /// <see cref="LastClickedItemCommand"/> tells which command was chosen.
    /// </summary>
    /// <typeparam name="TMenuType">Type of the menu types.</typeparam>
    /// <typeparam name="TCommand">Type of the commands.</typeparam>
    public abstract class CommandMenuBase<TMenuType, TCommand> : ContextMenuStrip
    {
        #region Fields

        private readonly TMenuType _emptyMenuType;
        private readonly TCommand _emptyCommand;
        private readonly ShortcutKeysCache<TCommand> _shortcutKeysCache;
        private readonly Dictionary<TCommand, ToolStripMenuItem> _items = new Dictionary<TCommand, ToolStripMenuItem>();
        private readonly Dictionary<TMenuType, ToolStripItemCollection> _menuTypeItems = new Dictionary<TMenuType, ToolStripItemCollection>();
        private readonly Dictionary<TCommand, object[]> _templateParameters = new Dictionary<TCommand, object[]>();
        private TMenuType _type;
        private TCommand _lastClickedItemCommand;

        #endregion

        /// <summary>
        /// Creates the menu.
        /// </summary>
        /// <param name="emptyMenuType">The menu type that has no items and opens no drop-down.</param>
        /// <param name="emptyCommand">The command that means "no command".</param>
        /// <param name="shortcutKeysCache">Shortcut keys shown beside the items.</param>
        protected CommandMenuBase(TMenuType emptyMenuType, TCommand emptyCommand, ShortcutKeysCache<TCommand> shortcutKeysCache)
        {
            _emptyMenuType = emptyMenuType;
            _emptyCommand = emptyCommand;
            _shortcutKeysCache = shortcutKeysCache.EnsureArgumentNotNull("shortcutKeysCache");
            _type = emptyMenuType;
            _lastClickedItemCommand = emptyCommand;
        }

        #region Public members

        /// <summary>
        /// Gets the menu type the menu was last set up for.
        /// </summary>
        [Browsable(false)]
        public TMenuType Type
        {
            get { return _type; }
        }

        /// <summary>
        /// Gets the command of the item clicked since the menu was last opened, or the empty
        /// command when none was clicked.
        /// </summary>
        [Browsable(false)]
        public TCommand LastClickedItemCommand
        {
            get { return _lastClickedItemCommand; }
        }

        /// <summary>
        /// Shows the items of <paramref name="menuType"/>, all of them visible and disabled.
        /// </summary>
        public void SetUpDisabledMenu(TMenuType menuType)
        {
            _type = menuType;
            _lastClickedItemCommand = _emptyCommand;

            foreach (ToolStripMenuItem item in _items.Values)
            {
                item.Enabled = false;
                item.Visible = true;
            }

            ToolStripItemCollection menuItems = getMenuTypeItems(menuType);
            SuspendLayout();
            try
            {
                Items.Clear();
                if (menuItems != null)
                {
                    showItems(Items, menuItems);
                }
            }
            finally
            {
                ResumeLayout();
            }
        }

        /// <summary>
        /// Enables the items of <paramref name="commands"/>.
        /// </summary>
        public void EnableCommands(params TCommand[] commands)
        {
            foreach (TCommand command in commands)
            {
                getOrCreateItem(command).Enabled = true;
            }
        }

        /// <summary>
        /// Hides the items of <paramref name="commands"/>.
        /// </summary>
        public void HideCommands(params TCommand[] commands)
        {
            foreach (TCommand command in commands)
            {
                getOrCreateItem(command).Visible = false;
            }
        }

        #endregion

        #region Members for derived classes

        /// <summary>
        /// Returns the caption format of <paramref name="menuCommand"/>; parameters set with
        /// <see cref="SetTemplateParameters"/> fill its placeholders.
        /// </summary>
        protected abstract string GetMenuItemTextFormat(TCommand menuCommand);

        /// <summary>
        /// Creates the list of items of <paramref name="menuType"/> (null when it has none).
        /// </summary>
        protected abstract ToolStripItemCollection CreateMenuTypeItems(TMenuType menuType);

        /// <summary>
        /// Returns the menu type of the drop-down that <paramref name="menuCommand"/> opens, or the
        /// empty menu type for an ordinary item.
        /// </summary>
        protected abstract TMenuType GetDropDownMenuType(TCommand menuCommand);

        /// <summary>
        /// Returns whether the items of <paramref name="menuType"/> are created anew every time the
        /// menu type is set up; otherwise they are created once and reused.
        /// </summary>
        protected virtual bool IsMenuDynamic(TMenuType menuType)
        {
            return false;
        }

        /// <summary>
        /// Returns the command of <paramref name="item"/>, or the empty command when the item
        /// belongs to no command.
        /// </summary>
        protected virtual TCommand GetCommand(ToolStripItem item)
        {
            foreach (KeyValuePair<TCommand, ToolStripMenuItem> pair in _items)
            {
                if (ReferenceEquals(pair.Value, item))
                {
                    return pair.Key;
                }
            }
            return _emptyCommand;
        }

        /// <summary>
        /// Returns the item of <paramref name="menuCommand"/>, creating it on first use. When the
        /// command opens a drop-down, the drop-down gets the items of its menu type.
        /// </summary>
        protected ToolStripMenuItem GetOrCreateItemWithSubItems(TCommand menuCommand)
        {
            ToolStripMenuItem item = getOrCreateItem(menuCommand);
            TMenuType dropDownMenuType = GetDropDownMenuType(menuCommand);
            if (!EqualityComparer<TMenuType>.Default.Equals(dropDownMenuType, _emptyMenuType))
            {
                ToolStripItemCollection subItems = getMenuTypeItems(dropDownMenuType);
                item.DropDownItems.Clear();
                if (subItems != null)
                {
                    showItems(item.DropDownItems, subItems);
                }
            }
            return item;
        }

        private ToolStripMenuItem getOrCreateItem(TCommand menuCommand)
        {
            ToolStripMenuItem item;
            if (!_items.TryGetValue(menuCommand, out item))
            {
                item = new ToolStripMenuItem(GetMenuItemText(menuCommand));
                Keys shortcutKeys = _shortcutKeysCache.GetShortcutKeys(menuCommand);
                if (shortcutKeys != Keys.None)
                {
                    item.ShortcutKeyDisplayString = new KeysConverter().ConvertToString(shortcutKeys);
                }
                item.DropDownItemClicked += onDropDownItemClicked;
                _items.Add(menuCommand, item);
            }
            return item;
        }

        /// <summary>
        /// Returns a new separator.
        /// </summary>
        protected ToolStripItem GetSeparator()
        {
            return new ToolStripSeparator();
        }

        /// <summary>
        /// Returns the caption of <paramref name="menuCommand"/>: its format with the template
        /// parameters filled in.
        /// </summary>
        protected string GetMenuItemText(TCommand menuCommand)
        {
            string format = GetMenuItemTextFormat(menuCommand) ?? string.Empty;
            object[] parameters;
            return _templateParameters.TryGetValue(menuCommand, out parameters)
                ? SafeFormatter.SafeFormat(format, parameters)
                : format;
        }

        /// <summary>
        /// Sets the values that fill the placeholders of the caption of
        /// <paramref name="menuCommand"/> and updates the item's text.
        /// </summary>
        protected void SetTemplateParameters(TCommand menuCommand, params object[] parameters)
        {
            _templateParameters[menuCommand] = parameters ?? new object[0];
            ToolStripMenuItem item;
            if (_items.TryGetValue(menuCommand, out item))
            {
                item.Text = GetMenuItemText(menuCommand);
            }
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Forgets the command clicked last time and tidies the separators.
        /// </summary>
        protected override void OnOpening(CancelEventArgs e)
        {
            _lastClickedItemCommand = _emptyCommand;
            updateSeparators(Items);
            base.OnOpening(e);
        }

        /// <summary>
        /// Records the command of the clicked item.
        /// </summary>
        protected override void OnItemClicked(ToolStripItemClickedEventArgs e)
        {
            if (e.ClickedItem != null && !(e.ClickedItem is System.Windows.Forms.ToolStripMenuItem
                                           && ((System.Windows.Forms.ToolStripMenuItem)e.ClickedItem).HasDropDownItems))
            {
                _lastClickedItemCommand = GetCommand(e.ClickedItem);
            }
            base.OnItemClicked(e);
        }

        #endregion

        #region Private methods

        private ToolStripItemCollection getMenuTypeItems(TMenuType menuType)
        {
            ToolStripItemCollection items;
            if (IsMenuDynamic(menuType) || !_menuTypeItems.TryGetValue(menuType, out items))
            {
                items = CreateMenuTypeItems(menuType);
                _menuTypeItems[menuType] = items;
            }
            return items;
        }

        /// <summary>
        /// Puts <paramref name="items"/> into <paramref name="target"/>. An item is shown by one list
        /// at a time, so it first leaves the menu or drop-down that showed it before.
        /// </summary>
        private void showItems(ToolStripItemCollection target, ToolStripItemCollection items)
        {
            foreach (ToolStripItem item in items)
            {
                foreach (ToolStripItemCollection shown in _items.Values.Where(i => i.HasDropDownItems)
                                                                  .Select(i => i.DropDownItems).Concat(new[] { Items }))
                {
                    if (shown != target && shown.Contains(item))
                    {
                        shown.Remove(item);
                    }
                }
            }
            target.AddRange(items.Cast<ToolStripItem>().ToArray());
        }

        private void onDropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // A click in a drop-down is reported as a click of this menu, so the command and the
            // item's data are recorded the same way.
            OnItemClicked(e);
        }

        /// <summary>
        /// Hides separators that would stand first, last or next to another separator among the
        /// visible items.
        /// </summary>
        private static void updateSeparators(ToolStripItemCollection items)
        {
            ToolStripItem previousVisible = null;
            ToolStripItem lastSeparator = null;
            foreach (ToolStripItem item in items)
            {
                var dropDownItem = item as ToolStripDropDownItem;
                if (dropDownItem != null && dropDownItem.HasDropDownItems)
                {
                    updateSeparators(dropDownItem.DropDownItems);
                }

                if (item is System.Windows.Forms.ToolStripSeparator)
                {
                    bool visible = previousVisible != null && !(previousVisible is System.Windows.Forms.ToolStripSeparator);
                    item.Visible = visible;
                    if (visible)
                    {
                        previousVisible = item;
                        lastSeparator = item;
                    }
                    continue;
                }

                if (item.Available)
                {
                    previousVisible = item;
                    lastSeparator = null;
                }
            }

            if (lastSeparator != null)
            {
                lastSeparator.Visible = false;
            }
        }

        #endregion
    }
}
