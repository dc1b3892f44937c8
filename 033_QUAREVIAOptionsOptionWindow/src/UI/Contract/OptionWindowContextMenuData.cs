/*
 * Holds context menu commands as ordered groups. The constructor copies the outer array and each
 * group into new lists, so later changes to the caller's sequences do not alter the menu.
 */
using System;
using System.Collections.Generic;

namespace QUAREVIA.Options.OptionWindow.UI.Contract
{
	public sealed class OptionWindowContextMenuData
	{
		/// <summary>
		/// Has zero groups, so a menu built from it has no items.
		/// </summary>
		public static readonly OptionWindowContextMenuData Empty =
			new OptionWindowContextMenuData(Array.Empty<IEnumerable<OptionWindowContextMenuItemData>>());

		public OptionWindowContextMenuData(params IEnumerable<OptionWindowContextMenuItemData>[] groupedCommands)
		{
			var dataGroups = new List<IEnumerable<OptionWindowContextMenuItemData>>(groupedCommands.Length);
			foreach (var group in groupedCommands)
			{
				dataGroups.Add(new List<OptionWindowContextMenuItemData>(group));
			}
			_groupedCommands = dataGroups;
		}

		public IEnumerable<IEnumerable<OptionWindowContextMenuItemData>> GroupedCommands { get { return _groupedCommands; } }

		private readonly IEnumerable<IEnumerable<OptionWindowContextMenuItemData>> _groupedCommands;
	}
}
