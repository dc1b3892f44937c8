/*
 * Shows the option window's context menu and reports the chosen command. One ContextMenuStrip is
 * created up front. Each ShowMenu call rebuilds its items from grouped command data, remembers the
 * click position and opens the strip there. Clicking an item raises ContextMenuCommandSelected
 * with the item's command and that remembered position. Dispose detaches the handler and releases
 * the strip, after which ShowMenu must not be called.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls.Menu;
using QUAREVIA.Options.OptionWindow.UI.Contract;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ContextMenuStrip = QUAREVIA.Framework.UI.Controls.Menu.ContextMenuStrip;
using ToolStripMenuItem = QUAREVIA.Framework.UI.Controls.Menu.ToolStripMenuItem;
using ToolStripSeparator = QUAREVIA.Framework.UI.Controls.Menu.ToolStripSeparator;

namespace QUAREVIA.Options.OptionWindow.UI
{
	internal sealed class OptionWindowContextMenuManager : IDisposable
	{
		public event EventHandler<ContextMenuCommandSelectedEventArgs>
			ContextMenuCommandSelected;

		public OptionWindowContextMenuManager()
		{
			_contextMenuStrip = new ContextMenuStrip();
			_contextMenuStrip.ItemClicked += onMenuItemClicked;
		}

		public void ShowMenu(Control control, OptionWindowContextMenuData menuData, Point position)
		{
			// Stored so that the selection event, which arrives later, can report where the menu
			// was opened.
			_position = position;
			ToolStripItem[] menuItems = createMenuItems(menuData);
			// Previous items are cleared so that each menu reflects only the current data.
			_contextMenuStrip.Items.Clear();
			_contextMenuStrip.Items.AddRange(menuItems);
			_contextMenuStrip.Show(control, position);
		}

		/// <summary>
		/// Each item carries its command in Tag, which onMenuItemClicked reads back.
		/// </summary>
		private ToolStripItem[] createMenuItems(OptionWindowContextMenuData menuData)
		{
			var menuItems = new List<ToolStripItem>();
			int groupIndex = 1;
			foreach (var group in menuData.GroupedCommands)
			{
				foreach (var item in group)
				{
					var menuItem = new ToolStripMenuItem(getTextForCommand(item.Command))
					{
						Tag = item.Command,
						Enabled = item.IsEnabled,
					};

					menuItems.Add(menuItem);
				}

				// A separator follows a group only when that group and the very next group both
				// have items. For groups [A,B], [], [C] no separator is added at all, giving A, B,
				// C.
				bool isNonEmptyNextGroup = menuData.GroupedCommands.Count() > groupIndex && menuData.GroupedCommands.ElementAt(groupIndex).Any();
				if (group.Any() && isNonEmptyNextGroup)
					menuItems.Add(new ToolStripSeparator());

				groupIndex++;
			}

			return menuItems.ToArray();
		}

		private string getTextForCommand(OptionWindowCommand command)
		{
			switch (command)
			{
				case OptionWindowCommand.OpenTimeAndSalesView:
					return Resources.MenuItemOpenTimeAndSalesView;
				case OptionWindowCommand.OpenSnapQuoteView:
					return Resources.MenuItemOpenSnapQuoteView;
				case OptionWindowCommand.OpenTradingView:
					return Resources.MenuItemOpenTradingView;
				case OptionWindowCommand.OpenIntradayChartView:
					return Resources.MenuItemOpenIntradayChartView;
				case OptionWindowCommand.OpenHistoricalChartView:
					return Resources.MenuItemOpenHistoricalChartView;
				case OptionWindowCommand.CopyAllToExcel:
					return Resources.MenuItemCopyAllToExcel;
				case OptionWindowCommand.CopyToExcel:
					return Resources.MenuItemCopyToExcel;
				case OptionWindowCommand.CopyAll:
					return Resources.MenuItemCopyAll;
				case OptionWindowCommand.OpenWhatIfDialog:
					return Resources.MenuItemOpenWhatIfDialog;
				case OptionWindowCommand.OpenColumnManagerDialog:
					return Resources.MenuItemOpenColumnManagerDialog;
				case OptionWindowCommand.SaveColumnsAsDefault:
					return Resources.MenuItemSaveColumnsAsDefault;
				case OptionWindowCommand.OpenOptionPreferencesDialog:
					return Resources.MenuItemOpenOptionPreferencesDialog;
				case OptionWindowCommand.OpenPreferencesDialog:
					return Resources.MenuItemOpenPreferencesDialog;
				default:
					// Commands without a mapped resource still get an item, with empty text.
					return string.Empty;
			}
		}

		private void onMenuItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			OptionWindowCommand? command = e.ClickedItem.Tag as OptionWindowCommand?;

			// Separators have no Tag, so the cast yields null and no event is raised.
			if (command.HasValue)
				EventsHelper.InvokeEventHandler(ContextMenuCommandSelected, this, new ContextMenuCommandSelectedEventArgs(command.Value, _position));
		}

		public void Dispose()
		{
			if (_contextMenuStrip != null)
			{
				_contextMenuStrip.ItemClicked -= onMenuItemClicked;
				_contextMenuStrip.Dispose();
				// Setting the field to null makes a second Dispose call do nothing.
				_contextMenuStrip = null;
			}
		}

		private ContextMenuStrip _contextMenuStrip;
		private Point _position;
	}
}
