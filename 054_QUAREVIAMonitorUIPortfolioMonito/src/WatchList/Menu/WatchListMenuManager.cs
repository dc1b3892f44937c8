using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls.Menu;
using QUAREVIA.Framework.UI.Controls.Utility;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View.WatchList;

namespace QUAREVIA.Monitor.UI.PortfolioMonitor.WatchList.Menu
{
	/// <summary>
	/// <see cref="WatchListMenuManager"/> manages context menu in <see cref="Panel"/>.
	/// </summary>
	[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
	internal sealed class WatchListMenuManager : Component
	{
		#region Private Fields

		private readonly Control _control;
		private WatchListMenu _menu;

		#endregion

		#region Constructors

		/// <summary>
		/// Creates menu manager which manages context menu in specified control instance.
		/// </summary>
		/// <param name="control">Control in which context menu is managed.</param>
		/// <param name="container">The IContainer that contained this component. If null, disposing behaviour is not altered.</param>
		/// <param name="shortcutKeysCache">Cache with shortcut keys for monitor application.</param>
		/// <exception cref="ArgumentNullException"><paramref name="control"/> is null, or <paramref name="shortcutKeysCache"/> is null.</exception>
		public WatchListMenuManager(Control control, IContainer container, ShortcutKeysCache<WatchListCommand> shortcutKeysCache)
		{
			// Checked before the menu is created, so a null cache throws ArgumentNullException and
			// nothing is built.
			shortcutKeysCache.VerifyArgumentNotNull("shortcutKeysCache");

			_control = control.EnsureArgumentNotNull("control");
			_menu = new WatchListMenu(shortcutKeysCache);
            // Selected commands are reported only from this handler. Dispose detaches it.
            _menu.Closed += onMenuClosed;
			// With no container, disposal is left to whoever owns this manager.
			if (container != null)
				container.Add(this);
		}

		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				Log.Info("[WatchListMenuManager.Dispose] Disposing watch list menu manager.");
				if (_menu != null)
				{
                    // Detached before disposal so the menu can no longer call back into this
                    // manager.
                    _menu.Closed -= onMenuClosed;
					DisposeUtility.Dispose(ref _menu);
				}

				// Dropping the subscribers releases the listeners once the manager is disposed.
				MenuCommandSelected = null;
			}

			base.Dispose(disposing);
		}

		#region Public Events

		/// <summary>
		/// Event occuring when menu command has been selected.
		/// </summary>
		public event EventHandler<WatchListMenuCommandEventArgs> MenuCommandSelected;

		#endregion

		#region Public Methods

		/// <summary>
		/// Shows context menu with its commands visibility corresponding to the specified parameters.
		/// </summary>
		/// <param name="type">Type of context menu to be shown.</param>
		/// <param name="clickedFilterItem">Filter item that was clicked.</param>
		/// <param name="selectedItems">Selected items (only filter items for this version of Monitor).</param>
		/// <param name="location">Location in <see cref="Panel"/> control at which context menu is shown.</param>
		public void ShowContextMenu(WatchListMenuType type, FilterWatchListItem clickedFilterItem, IList<System.Guid> selectedItems, Point location)
		{
			// Setup must come before enableContextMenuItems, because enabling reads the
			// ClickedFilterItem and SelectedItems that Setup stores.
			_menu.Setup(clickedFilterItem, selectedItems, type);
			enableContextMenuItems();

			_menu.Show(_control, location);
		}

		#endregion

		#region Auxiliary Methods

		/// <summary>
		/// Enables menu items, using menu <see cref="WatchListMenuManager"/> properties.
		/// </summary>
		private void enableContextMenuItems()
		{
			// New is always enabled, even when no list was clicked.
			_menu.EnableCommands(WatchListCommand.NewWatchList);

			// Rename, Edit and Duplicate need an editable clicked list and exactly one selected
			// item. For example, with two lists selected they stay off.
			if (_menu.ClickedFilterItem != null && _menu.ClickedFilterItem.FilterData.IsEditable && _menu.SelectedItems.Count == 1)
			{
				_menu.EnableCommands(WatchListCommand.RenameWatchList);
				_menu.EnableCommands(WatchListCommand.EditWatchList);
                _menu.EnableCommands(WatchListCommand.DuplicateWatchList);
			}

			// Delete needs only an editable clicked list, so it stays enabled when several items
			// are selected.
			if (_menu.ClickedFilterItem != null && _menu.ClickedFilterItem.FilterData.IsEditable)
				_menu.EnableCommands(WatchListCommand.DeleteWatchList);
		}

		/// <summary>
		/// Handles <see cref="WatchListMenu.Closed"/> event from menu.
		/// </summary>
		private void onMenuClosed(object sender, EventArgs e)
		{
			// An Empty command means no item was picked, so closing the menu that way raises no
			// event.
			if (_menu.LastClickedItemCommand != WatchListCommand.Empty)
				EventsHelper.InvokeEventHandler(MenuCommandSelected, this, new WatchListMenuCommandEventArgs(_menu.LastClickedItemCommand, _menu.SelectedItems));
		}

		#endregion
	}
}
