using System.Collections.Generic;
using System.Windows.Forms;
using QUAREVIA.Framework.UI.Controls.Menu;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View.WatchList;

namespace QUAREVIA.Monitor.UI.PortfolioMonitor.WatchList.Menu
{
	using PortfolioMonitorResources = QUAREVIA.Monitor.Service.Resources.PortfolioMonitor;

	/// <summary>
	/// <see cref="WatchListMenu"/> represents context menu used in <see cref="WatchListMenuManager"/>.
	/// </summary>
	internal sealed class WatchListMenu : CommandMenuBase<WatchListMenuType, WatchListCommand>
	{
		#region Constructors

		/// <summary>
		/// The menu starts with the Empty menu type and the Empty command as its base defaults.
		/// </summary>
		public WatchListMenu(ShortcutKeysCache<WatchListCommand> shortcutKeysCache)
			: base(WatchListMenuType.Empty, WatchListCommand.Empty, shortcutKeysCache)
		{ }

		#endregion

		#region Public Properties

		/// <summary>
		/// Returns <see cref="FilterWatchListItem"/> for which user clicked. 
		/// </summary>
		public FilterWatchListItem ClickedFilterItem { get; private set; }

		/// <summary>
		/// Returns <see cref="IList{T}"/> of selected items that were clicked. 
		/// </summary>
		public IList<System.Guid> SelectedItems { get; private set; }

		#endregion

		#region Public Methods

		/// <summary>
		/// Sets up the menu to be shown with the state corresponding to the specified parameters.
		/// </summary>
		/// <param name="clickedFilterItem">Filter item that was clicked.</param>
		/// <param name="selectedItems">Selected items (only filter items for this version of Monitor).</param>
		/// <param name="menuType">Type of menu to be set up.</param>
		public void Setup(FilterWatchListItem clickedFilterItem, IList<System.Guid> selectedItems, WatchListMenuType menuType)
		{
			ClickedFilterItem = clickedFilterItem;
			// A null selection becomes an empty list, so the manager can read SelectedItems.Count
			// and the command event args never carry null.
			SelectedItems = selectedItems ?? new List<System.Guid>();

			// Runs after both properties are set. The manager enables commands only after Setup
			// returns.
			SetUpDisabledMenu(menuType);
		}

		#endregion

		#region Auxiliary Methods

		/// <summary>
		/// Returns text format corresponding to the specified menu command.
		/// </summary>
		/// <param name="menuCommand">Menu command.</param>
		/// <returns>Text format corresponding to the specified menu command.</returns>
		protected override string GetMenuItemTextFormat(WatchListCommand menuCommand)
		{
			switch (menuCommand)
			{
				case WatchListCommand.NewWatchList: return PortfolioMonitorResources.MenuWatchListNew;
				case WatchListCommand.RenameWatchList: return PortfolioMonitorResources.MenuWatchListRename;
				case WatchListCommand.EditWatchList: return PortfolioMonitorResources.MenuWatchListEdit;
				case WatchListCommand.DeleteWatchList: return PortfolioMonitorResources.MenuWatchListDelete;
				case WatchListCommand.DuplicateWatchList: return PortfolioMonitorResources.MenuWatchListDuplicate;
				// Commands without a case here get empty item text.
				default: return string.Empty;
			}
		}

		/// <summary>
		/// Creates items corresponding to the specified menu type.
		/// </summary>
		/// <param name="menuType">Type of context menu.</param>
		/// <returns>Created menu items.</returns>
		protected override ToolStripItemCollection CreateMenuTypeItems(WatchListMenuType menuType)
		{
			switch (menuType)
			{
				case WatchListMenuType.Empty:
					// The Empty type yields an empty collection rather than null, so the menu can
					// still be built and shown with no items.
					return new ToolStripItemCollection(this, new ToolStripItem[0]);
				case WatchListMenuType.Filter:
					return createFilterMenuItems();
				default:
					// Any other menu type has no items defined and returns null.
					return null;
			}
		}

		/// <summary>
		/// Returns menu type of drop down for the specified menu command, or <see cref="WatchListMenuType.Empty"/> type if ordinary item is asked.
		/// </summary>
		/// <param name="menuCommand">Menu command.</param>
		/// <returns>Menu type, which is dropped down by the specified menu command.</returns>
		protected override WatchListMenuType GetDropDownMenuType(WatchListCommand menuCommand)
		{
			// No command opens a drop-down, so every item is an ordinary clickable item.
			return WatchListMenuType.Empty;
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Creates fitler menu items.
		/// </summary>
		/// <returns><see cref="ToolStripItemCollection"/> representing filter menu items.</returns>
		private ToolStripItemCollection createFilterMenuItems()
		{
			// The array order is the on-screen order. The separator sets New apart from the
			// commands that act on the clicked list.
			return new ToolStripItemCollection(this, new ToolStripItem[]
			{
				GetOrCreateItemWithSubItems(WatchListCommand.NewWatchList),
				GetSeparator(),
				GetOrCreateItemWithSubItems(WatchListCommand.EditWatchList),
				GetOrCreateItemWithSubItems(WatchListCommand.DuplicateWatchList),
				GetOrCreateItemWithSubItems(WatchListCommand.DeleteWatchList)
			}); 
		}

		#endregion
	}
}
