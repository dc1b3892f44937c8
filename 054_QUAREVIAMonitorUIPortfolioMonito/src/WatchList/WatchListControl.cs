/*
 * Shows watch-list filters in a banded grid, under a header with a label and a plus button, and
 * turns user input into events for its owner. After construction, Initialize must run before
 * UpdateData, Deserialize or any styling, because those read the data source and style objects it
 * stores. UpdateData keeps the bound _items list in step with the data source's filters and their
 * instrument counts, and makes the grid's row selection follow each filter's IsActive flag. Mouse,
 * keyboard, plus-button and context-menu input all end in MenuCommandSelected or
 * WatchListDialogRequested. Style objects push colour and font changes through their Changed
 * events.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.UI.Controls.Controller;
using QUAREVIA.Framework.UI.Controls.MessageBox;
using QUAREVIA.Framework.UI.Controls.Menu;
using QUAREVIA.Framework.UI.Controls.Styles;
using QUAREVIA.Framework.UI.Controls.Table.CellEditors;
using QUAREVIA.Framework.UI.Controls.Table.Grid;
using QUAREVIA.Framework.UI.Controls.Table.Grid.ThemedView;
using QUAREVIA.Framework.UI.Controls.Theming;
using QUAREVIA.Framework.UI.Controls.Utility;
using QUAREVIA.Monitor.Domain;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.Filters;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View.WatchList;
using QUAREVIA.Monitor.UI.Domain;
using QUAREVIA.Monitor.UI.PortfolioMonitor.ToolTip;
using QUAREVIA.Monitor.UI.PortfolioMonitor.WatchList.Menu;
using DevExpress.Data;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.Utils.Paint;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Container;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.BandedGrid;
using DevExpress.XtraGrid.Views.BandedGrid.ViewInfo;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraTab;
using EventsHelper=QUAREVIA.Framework.Core.Utility.EventsHelper;
using FormUtil = QUAREVIA.Framework.UI.Controls.Utility.FormUtil;
using ResourceUtils = QUAREVIA.Framework.UI.Controls.Utility.ResourceUtils;
using DisposeUtility = QUAREVIA.Framework.UI.Controls.Utility.DisposeUtility;
using MessageBox = QUAREVIA.Framework.UI.Controls.MessageBox.MessageBox;
using MessageBoxButtons = QUAREVIA.Framework.UI.Controls.MessageBox.MessageBoxButtons;
using MessageBoxIcon = QUAREVIA.Framework.UI.Controls.MessageBox.MessageBoxIcon;
using DialogResult = QUAREVIA.Framework.UI.Controls.MessageBox.DialogResult;
using CustomDrawButtonEventArgs = QUAREVIA.Framework.UI.Controls.Table.CellEditors.CustomDrawButtonEventArgs;

#endregion // Using Directives

namespace QUAREVIA.Monitor.UI.PortfolioMonitor.WatchList
{
	/// <summary>
	/// Grid rows are FilterWatchListItem objects from _items, so every GetRow result in this class
	/// is cast to that type.
	/// </summary>
	[System.ComponentModel.DesignerCategory("code")]
	internal sealed class WatchListControl : UserControl, IWatchListControl, IArchiveSerializable
	{
		#region Members

		/// <summary>
		/// Current serialization version
		/// </summary>
		private const byte SERIALIZATION_VERSION = 2;

		/// <summary>
		/// Assigned in Initialize; its Changed events are subscribed there and unsubscribed in
		/// Dispose.
		/// </summary>
		private WatchListStyle _watchListStyle;

		/// <summary>
		/// Null until Initialize runs, so UpdateData and the filter helpers must not be called
		/// before then.
		/// </summary>
		private IPortfolioMonitorDataSource _dataSource;

		/// <summary>
		/// Bound as the grid's DataSource in the constructor; readonly so the binding always points
		/// at this same list, which is changed in place.
		/// </summary>
		private readonly List<FilterWatchListItem> _items = new List<FilterWatchListItem>();

		private WatchListMenuManager _menuManager;
		/// <summary>
		/// Row item under the cursor at the last left or right mouse down; mouse up and double
		/// click act only when they hit this same item.
		/// </summary>
		private FilterWatchListItem _mouseDownFilterItem;

		private WatchListTooltipManager _tooltipManager;

		/// <summary>
		/// Supplies the plus button's hover and pressed colours; disposed through
		/// releasePlusButton.
		/// </summary>
		private AlgorythmicButtonStyle _buttonStyle;

		/// <summary>
		/// Built once per instance: Delete maps to RemoveWatchList and Ctrl+D to Duplicate.
		/// </summary>
		private readonly ShortcutKeysCache<WatchListCommand> _shortcutKeys = createShortcutKeys();
		/// <summary>
		/// Designer margin of the plus button, kept so font changes restart from it before the
		/// button is recentred.
		/// </summary>
		private readonly Padding _defaultPlusButtonMargin;

		/// <summary>
		/// Icon drawn in the button column of editable rows; created in Initialize and disposed in
		/// Dispose.
		/// </summary>
		private Image _gearImage;

		#endregion // Members

		#region Designer Members

		private System.ComponentModel.IContainer components;
		private QUAREVIA.Framework.UI.Controls.Table.Grid.GridControl _filtersListBox;
		private QUAREVIA.Framework.UI.Controls.Table.Grid.ThemedView.ThemedBandedGridViewBase _gridView;
		private DevExpress.XtraGrid.Views.BandedGrid.GridBand _gridBand;
		private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn _idColumn;
		private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn _descriptionColumn;
		private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn _countColumn;
		private DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn _buttonColumn;
		private QUAREVIA.Framework.UI.Controls.Table.CellEditors.RepositoryItemInTableButtonEdit _repositoryItemButtonEdit;
		private System.Windows.Forms.Panel _separatorPanel;
		private System.Windows.Forms.TableLayoutPanel _headerPanel;
		private System.Windows.Forms.Button _plusButton;
		private System.Windows.Forms.Label _watchListLabel;

		#endregion // Designer Members

		#region Construction

		public WatchListControl()
		{
			InitializeComponent();
			// Read before any layout pass rewrites the margin in updateHeaderButtonsLocation.
			_defaultPlusButtonMargin = _plusButton.Margin;
			_tooltipManager = new WatchListTooltipManager(_gridView, _filtersListBox);
			_filtersListBox.DataSource = _items;
			applyDefaultAppearance();
		}

		/// <summary>
		/// _buttonStyle is created before applyStyle because updatePlusButton reads it, and the
		/// menu manager gets the same shortcut cache so its menus and ProcessDialogKey agree.
		/// </summary>
		internal void Initialize(IPortfolioMonitorDataSource dataSource, WatchListStyle watchListStyle, MonitorToolTipStyle toolTipStyle)
		{
			_dataSource = dataSource;

			_watchListStyle = watchListStyle;
			_watchListStyle.Changed += watchListStyleChanged;
			_watchListStyle.FontSizingStyle.Changed += watchListFontSizingStyleChanged;
			_buttonStyle = new AlgorythmicButtonStyle(_watchListStyle);

			_gearImage = ResourceUtils.CreateGearButtonImage();
			_menuManager = new WatchListMenuManager(_filtersListBox, components, _shortcutKeys);
			_menuManager.MenuCommandSelected += onMenuManagerMenuCommandSelected;

			applyStyle();
			applyFontSizingStyle();
			_tooltipManager.Initialize(toolTipStyle);
		}

		/// <summary>
		/// Unhooks the style events so the style objects no longer call back into a disposed
		/// control, then frees the images, the managers and the button style.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();

			if (disposing)
			{
				if (_menuManager != null)
					_menuManager.MenuCommandSelected -= onMenuManagerMenuCommandSelected;

				if (_watchListStyle != null)
				{
					_watchListStyle.FontSizingStyle.Changed -= watchListFontSizingStyleChanged;
					_watchListStyle.Changed -= watchListStyleChanged;
				}

				DisposeUtility.Dispose(ref _gearImage);
				DisposeUtility.Dispose(ref _tooltipManager);
				DisposeUtility.Dispose(ref _menuManager);
				releasePlusButton();
			}

			base.Dispose(disposing);
		}

		#endregion // Construction

		#region IWatchListControl Members

		public event EventHandler<EventArgs> WatchListDialogRequested;

		public event EventHandler<WatchListMenuCommandEventArgs> MenuCommandSelected;

		public event EventHandler<EventArgs> SelectedFilterChanged;

		/// <summary>
		/// Returns null when the grid yields no row for the focused handle, for example when the
		/// list is empty.
		/// </summary>
		public Guid? GetSelectedFilterId()
		{
			FilterWatchListItem focusedItem = (FilterWatchListItem) _gridView.GetRow(_gridView.FocusedRowHandle);
			return focusedItem == null ? null : new Guid?(focusedItem.FilterData.FilterId);
		}

		/// <summary>
		/// Refreshes first so a filter just added to the data source can be found; the search runs
		/// on the hidden id column from row 0 and returns false when no data row matches.
		/// </summary>
		public bool SelectFilterWithFilterId(Guid filterId)
		{
			UpdateData();
			int selectedRowHandle = _gridView.LocateByValue(0, _idColumn, filterId);
			if (_gridView.IsDataRow(selectedRowHandle))
			{
				_gridView.FocusedRowHandle = selectedRowHandle;
				_gridView.MakeRowVisible(selectedRowHandle);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Owner is the parent form or, failing that, the form found for this control; No is the
		/// default button.
		/// </summary>
		public bool Confirm(string message, string caption)
		{
			return MessageBox.Show(
					ParentForm ?? FormUtil.FindForm(this), message, caption, MessageBoxButtons.YesNo,
					MessageBoxIcon.Question, DialogResult.No) == DialogResult.Yes;
		}

		/// <summary>
		/// Rebuilds rows only when the data source differs, then refreshes instrument lists.
		/// Example: same three filters but one has a new instrument set, so areFilterItemsUpdated
		/// gives true, updateFilterInstruments gives true, count cells are redrawn and the column
		/// refit.
		/// </summary>
		internal void UpdateData()
		{
			bool isItemsUpdated = areFilterItemsUpdated();
			if (!isItemsUpdated)
				updateFilterItems();

			bool isUpdatedInstrumentList = updateFilterInstruments();
			if (isUpdatedInstrumentList)
			{
				// Data row handles run from 0 to DataRowCount - 1, so every visible count cell is
				// repainted.
				for (int i = 0; i < _gridView.DataRowCount; i++)
					_gridView.RefreshRowCell(i, _countColumn);
			}

			if (!isItemsUpdated || isUpdatedInstrumentList)
			{
				fitCountColumn();
				_tooltipManager.IsDirty = true;
			}
		}

		#endregion // IWatchListControl Members

		#region IArchiveSerializable Members

		/// <summary>
		/// Writes only the version byte, since the current body is empty.
		/// </summary>
		public void Serialize(IBitWriter archive)
		{
			QUAREVIAUtils.DebugAssert(archive != null);
			QUAREVIAUtils.DebugAssert(archive.IsWriting);

			archive.WriteByte(SERIALIZATION_VERSION);
			serializeRecentVersion(archive);
		}

		/// <summary>
		/// Versions 0 and 1 are read only to skip their legacy data; after any version the grid is
		/// refreshed from the data source.
		/// </summary>
		public void Deserialize(IBitReader archive)
		{
			QUAREVIAUtils.DebugAssert(archive != null);
			QUAREVIAUtils.DebugAssert(archive.IsReading);

			byte version = archive.ReadByte();
			switch (version)
			{
				case 0:
					deserializeVersion0(archive);
					break;
				case 1:
					deserializeVersion1(archive);
					break;
				case SERIALIZATION_VERSION:
					deserializeVersion2(archive);
					break;
				default:
					QUAREVIAUtils.Verify(false, "Not supported serialization version {0} of type {1}.", version, typeof(WatchListControl));
					break;
			}

			UpdateData();
		}

		#endregion // IArchiveSerializable Members

		#region Event Handling

		/// <summary>
		/// Shortcuts are tried only when the base processing did not already handle the key.
		/// </summary>
		protected override bool ProcessDialogKey(Keys keyData)
		{
			bool handled = base.ProcessDialogKey(keyData);

			if (!handled && _shortcutKeys.AreAssigned(keyData))
				handled = handleShortcutKeys(keyData);

			return handled;
		}

		/// <summary>
		/// Passes focus straight to the grid so keys and the focus rectangle apply to the rows.
		/// </summary>
		protected override void OnEnter(EventArgs e)
		{
			base.OnEnter(e);
			_filtersListBox.Select();
		}

		/// <summary>
		/// Matches by FilterId: existing items keep their object and get the new FilterData, while
		/// unknown ids are appended with their current instruments, in data-source order.
		/// </summary>
		private void addNewOrUpdateFilters(IEnumerable<IFilterData> filtersData)
		{
			foreach(IFilterData filterData in filtersData)
			{
				Guid filterId = filterData.FilterId;
				FilterWatchListItem item = _items.Find(i => i.FilterData.FilterId == filterId);

				if (item == null)
				{
					item = new FilterWatchListItem(filterData, _dataSource.GetFilteredInstruments(filterId));
					_items.Add(item);
				}
				else
				{
					item.FilterData = filterData;
				}
			}
		}

		/// <summary>
		/// Walks a copy because removing from _items while enumerating it would throw.
		/// </summary>
		private void removeDeletedFilters(List<IFilterData> filtersData)
		{
			var itemsToRemove = new List<FilterWatchListItem>(_items);

			foreach(FilterWatchListItem item in itemsToRemove)
			{
				Guid filterId = item.FilterData.FilterId;
				IFilterData actualFilterData = filtersData.Find(filterData => filterData.FilterId == filterId);

				if (actualFilterData == null)
					_items.Remove(item);
			}
		}

		/// <summary>
		/// Makes the grid selection equal to each filter's IsActive flag, touching only rows that
		/// differ; the Begin/EndSelection pair batches the changes.
		/// </summary>
		private void selectActiveFilters()
		{
			_gridView.BeginSelection();

			for (int i = 0; i < _gridView.RowCount; i++)
			{
				if (!_gridView.IsDataRow(i))
					continue;

				bool isSelected = _gridView.IsRowSelected(i);
				FilterWatchListItem item = (FilterWatchListItem) _gridView.GetRow(i);

				if (item.FilterData.IsActive && !isSelected)
					_gridView.SelectRow(i);
				else if (!item.FilterData.IsActive && isSelected)
					_gridView.UnselectRow(i);
			}

			_gridView.EndSelection();
		}

		/// <summary>
		/// Saves the top row and focused filter id before rebuilding, and in the finally block
		/// restores them, reselects active filters and refits even if the rebuild throws.
		/// </summary>
		private void updateFilterItems()
		{
			var filtersData = new List<IFilterData>(_dataSource.FiltersData);
			int lastTopRowIndex = _gridView.TopRowIndex;
			Guid? lastSelectedFilterId = GetSelectedFilterId();
			try
			{
				_gridView.BeginDataUpdate();

				removeDeletedFilters(filtersData);
				addNewOrUpdateFilters(filtersData);

			}
			finally
			{
				_gridView.EndDataUpdate();
				// Handle 0, the first row, is focused when nothing was focused before; if the
				// saved id is no longer present, the focus is left as the grid set it.
				int lastSelectedRowHandle = 0;
				if (lastSelectedFilterId.HasValue)
				{
					lastSelectedRowHandle = _gridView.LocateByValue(0, _idColumn,
					                                                lastSelectedFilterId.Value);
				}

				if (_gridView.IsDataRow(lastSelectedRowHandle))
					_gridView.FocusedRowHandle = lastSelectedRowHandle;

				_gridView.TopRowIndex = lastTopRowIndex;

				selectActiveFilters();

				fitCountColumn();
				_tooltipManager.IsDirty = true;
			}
		}

		/// <summary>
		/// Returns true only if counts match and, at each position, the row selection equals
		/// IsActive and the filter fields are equal. A reordered list therefore reports false and
		/// forces a rebuild.
		/// </summary>
		private bool areFilterItemsUpdated()
		{
			var filtersData = _dataSource.FiltersData;
			if (_items.Count != filtersData.Count)
				return false;

			for (int i = 0; i < _items.Count; i++)
			{
				// It is important to query for actual row handle.
				// Items (and its index) in the collection may be not equal to actual view items in the grid.
				int rowHandle = _gridView.GetRowHandle(i);

				bool isRowSelected = _gridView.IsRowSelected(rowHandle);
				IFilterData filterData = filtersData[i], otherFilterData = _items[i].FilterData;

				if (isRowSelected == filterData.IsActive && areFiltersEqual(filterData, otherFilterData))
					continue;

				return false;
			}

			return true;
		}

		/// <summary>
		/// Instrument lists are not compared here; updateFilterInstruments handles them.
		/// </summary>
		private static bool areFiltersEqual(IFilterData filterData, IFilterData otherFilterData)
		{
			return filterData.FilterId == otherFilterData.FilterId && filterData.IsActive ==
				otherFilterData.IsActive
				&& filterData.Caption == otherFilterData.Caption
				&& ArrayUtil.ListEquals(filterData.Conditions, otherFilterData.Conditions);
		}

		/// <summary>
		/// FixedWidth is dropped so BestFit can resize the column to its widest count, then
		/// restored so the auto-width layout keeps that width.
		/// </summary>
		private void fitCountColumn()
		{
			_countColumn.OptionsColumn.FixedWidth = false;
			_countColumn.BestFit();
			_countColumn.OptionsColumn.FixedWidth = true;
		}

		/// <summary>
		/// The header back colour is used as ForeColor, and the plus image is drawn in the header
		/// text colour.
		/// </summary>
		private void updatePlusButton()
		{
			updatePlusButtonImage();
			_plusButton.FlatAppearance.MouseOverBackColor = _buttonStyle.MouseOverBackColor;
			_plusButton.FlatAppearance.MouseDownBackColor = _buttonStyle.PressedBackColor;
			_plusButton.ForeColor = _watchListStyle.HeaderBackColor;
		}

		/// <summary>
		/// Clears and disposes the plus image, then disposes the button style.
		/// </summary>
		private void releasePlusButton()
		{
			setPlusButtonImage(null);
			DisposeUtility.Dispose(ref _buttonStyle);
		}

		private static ShortcutKeysCache<WatchListCommand> createShortcutKeys()
		{
			ShortcutKeysCache<WatchListCommand> shortcutKeys =
				new ShortcutKeysCache<WatchListCommand>();

			shortcutKeys.AssignShortcutKeys(
				WatchListCommand.RemoveWatchList, Keys.Delete);

			shortcutKeys.AssignShortcutKeys(
				WatchListCommand.Duplicate, Keys.Control | Keys.D);

			return shortcutKeys;
		}

		/// <summary>
		/// Row text colour is corrected for the high-contrast option against the list background
		/// before use.
		/// </summary>
		private void applyStyle()
		{
			_gridView.Appearance.BeginUpdate();
			_gridView.Appearance.Empty.BackColor = _watchListStyle.FilterListBackColor;
			_gridView.Appearance.Row.BackColor = _watchListStyle.FilterListBackColor;
			_gridView.Appearance.Row.ForeColor =
				_watchListStyle.CorrectTextColorToHighContrastOption(_watchListStyle.TextColor, _watchListStyle.FilterListBackColor);
			_gridView.Appearance.EndUpdate();

			_headerPanel.BackColor = _watchListStyle.HeaderBackColor;
			_watchListLabel.ForeColor = _watchListStyle.ActualHeaderTextColor;
			_separatorPanel.BackColor = _watchListStyle.HeaderDividerColor;
			updatePlusButton();

			Invalidate(true);
		}

		private void updatePlusButtonImage()
		{
			Image plusButtonImage = ResourceUtils.CreatePlusButtonImage(_watchListStyle.ActualHeaderTextColor);
			setPlusButtonImage(plusButtonImage);
		}

		/// <summary>
		/// The previous image is disposed unless it is the same object, so passing null clears and
		/// frees the current image.
		/// </summary>
		private void setPlusButtonImage(Image backgroundImage)
		{
			Image previousImage = _plusButton.BackgroundImage;
			_plusButton.BackgroundImage = backgroundImage;

			if (! ReferenceEquals(previousImage, backgroundImage))
				DisposeUtility.Dispose(ref previousImage);
		}

		/// <summary>
		/// Focused and selected rows share one colour, and HideSelectionRow gives the colours used
		/// while the grid lacks focus.
		/// </summary>
		private void applyDefaultAppearance()
		{
			_filtersListBox.LookAndFeel.UseDefaultLookAndFeel = false;
			_filtersListBox.LookAndFeel.UseWindowsXPTheme = false;
			_filtersListBox.LookAndFeel.Style = LookAndFeelStyle.Flat;


			#region  _gridView

			_gridView.Appearance.BeginUpdate();
			_gridView.OptionsView.EnableAppearanceEvenRow = false;
			_gridView.OptionsView.EnableAppearanceOddRow = false;
			_gridView.OptionsView.ColumnAutoWidth = true;
			_gridView.Appearance.SelectedRow.BackColor = DefaultColors.SELECTION_GLOBAL_COLOR_TEXTBACKGROUND;
			_gridView.Appearance.SelectedRow.ForeColor = DefaultColors.TEXT_GLOBAL_COLOR_SELECTED;
			_gridView.Appearance.FocusedRow.BackColor = DefaultColors.SELECTION_GLOBAL_COLOR_TEXTBACKGROUND;
			_gridView.Appearance.FocusedRow.ForeColor = DefaultColors.TEXT_GLOBAL_COLOR_SELECTED;
			_gridView.Appearance.HideSelectionRow.BackColor = DefaultColors.BACKGROUND_FLAT_COLOR;
			_gridView.Appearance.HideSelectionRow.ForeColor = DefaultColors.TEXT_GLOBAL_COLOR;
			_gridView.FocusRectStyle = DrawFocusRectStyle.RowFocus;
			_gridView.OptionsSelection.EnableAppearanceFocusedCell = false;
			_gridView.OptionsNavigation.UseTabKey = false;
			_gridView.OptionsFind.AllowFindPanel = false;
			_gridView.Appearance.EndUpdate();

			#endregion //  _gridView
		}

		/// <summary>
		/// Resets the plus margin first so the header can resize to the new font, and recentres the
		/// button only after layout resumes, because centring reads the header height.
		/// </summary>
		private void applyFontSizingStyle()
		{
			SuspendLayout();
			_headerPanel.SuspendLayout();

			_plusButton.Margin = _defaultPlusButtonMargin;
			_watchListLabel.Font = _watchListStyle.FontSizingStyle.Font;

			_gridView.Appearance.BeginUpdate();
			Font font = _watchListStyle.FontSizingStyle.Font;
			foreach (AppearanceObject appearance in _gridView.Appearance)
				appearance.Font = font;
			// Turning UseFont off lets these row states use the row font instead of their own.
			_gridView.Appearance.FocusedRow.Options.UseFont = false;
			_gridView.Appearance.HideSelectionRow.Options.UseFont = false;
			_gridView.Appearance.SelectedRow.Options.UseFont = false;
			_gridView.Appearance.EndUpdate();
			// Counts are shown in bold type of the same size.
			_countColumn.AppearanceCell.Font = new Font(font, FontStyle.Bold);

			_headerPanel.ResumeLayout(true);
			ResumeLayout(true);

			updateHeaderButtonsLocation();
			Invalidate(true);
			fitCountColumn();
		}

		/// <summary>
		/// Uses |= rather than || so every item gets its instrument list updated even after one
		/// reports a change.
		/// </summary>
		private bool updateFilterInstruments()
		{
			bool isUpdatedInstrumentList = false;
			foreach(FilterWatchListItem item in _items)
				isUpdatedInstrumentList |= item.UpdateInstrumentList(_dataSource.GetFilteredInstruments(item.FilterData.FilterId));
			return isUpdatedInstrumentList;
		}

		#region Serialization

		/// <summary>
		/// Version 2 has no body, so nothing is written here.
		/// </summary>
		private void serializeRecentVersion(IBitWriter archive)
		{
			//do not forget to change SERIALIZATION_VERSION
			//and create new deserializeVersionX function
		}

		/// <summary>
		/// Reads a count followed by that many string and bool pairs, all discarded.
		/// </summary>
		private void deserializeVersion0(IBitReader archive)
		{
			int count = ArchiveUtils.ReadInt32(archive);
			for (int i = 0; i < count; ++i)
			{
				archive.ReadString();
				archive.ReadBool();
			}
		}

		/// <summary>
		/// Version 1 is the version 0 data plus one Int32, also discarded.
		/// </summary>
		private void deserializeVersion1(IBitReader archive)
		{
			deserializeVersion0(archive);

			ArchiveUtils.ReadInt32(archive);
		}

		private void deserializeVersion2(IBitReader archive)
		{
		}

		#endregion

		/// <summary>
		/// Routes the first matching command through the menu handler so keys raise the same events
		/// as the menu. It returns true even when no editable id was collected.
		/// </summary>
		private bool handleShortcutKeys(Keys shortcutKeys)
		{
			foreach (var command in _shortcutKeys.GetCommandList(shortcutKeys))
			{
				if (command == WatchListCommand.RemoveWatchList || command == WatchListCommand.Duplicate)
				{
					onMenuManagerMenuCommandSelected(this,
					                                 new WatchListMenuCommandEventArgs(command, getSelectedItems(true)));
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Acts only when the up and down items are equal, and two nulls count as equal. The
		/// left-button path returns without clearing _mouseDownFilterItem, which
		/// onGridViewDoubleClick still needs.
		/// </summary>
		private void onGridViewMouseUp(object sender, MouseEventArgs e)
		{
			BandedGridHitInfo info = _gridView.CalcHitInfo(e.Location);
			FilterWatchListItem focusedItem = getFilterItem(info);

			if (!object.Equals(focusedItem, _mouseDownFilterItem))
			{
				_mouseDownFilterItem = null;
				return;
			}

			switch (e.Button)
			{
				case MouseButtons.Left:
					if (focusedItem != null && ReferenceEquals(info.Column, _buttonColumn)
						&& _mouseDownFilterItem.FilterData.IsEditable)
					{
						raiseWatchListDialogRequested();
					}
					return;

				case MouseButtons.Right:
					// The menu is still shown, but with no item, when the clicked row is not both
					// focused and selected.
					if (info.RowHandle != _gridView.FocusedRowHandle || !_gridView.IsRowSelected(info.RowHandle))
					{
						// Do not show context menu for not selected or not focused items.
						focusedItem = null;
					}

					_menuManager.ShowContextMenu(WatchListMenuType.Filter, focusedItem, getSelectedItems(true), e.Location);
					break;
			}

			_mouseDownFilterItem = null;
		}

		/// <summary>
		/// Other buttons clear the item so a later mouse up does nothing.
		/// </summary>
		private void onGridViewMouseDown(object sender, MouseEventArgs e)
		{
			switch (e.Button)
			{
				case MouseButtons.Left:
				case MouseButtons.Right:
					BandedGridHitInfo info = _gridView.CalcHitInfo(e.Location);
					_mouseDownFilterItem = getFilterItem(info);
					break;

				default:
					_mouseDownFilterItem = null;
					break;
			}
		}

		/// <summary>
		/// A double click on a cell outside the button column of an editable row opens the dialog;
		/// a click on the gear is handled by mouse up instead.
		/// </summary>
		private void onGridViewDoubleClick(object sender, EventArgs e)
		{
			if (_mouseDownFilterItem == null)
				return;

			MouseEventArgs mouseEventArgs = e as MouseEventArgs;
			if (mouseEventArgs != null)
			{
				BandedGridHitInfo info = _gridView.CalcHitInfo(mouseEventArgs.Location);

				if (info.InRowCell && !ReferenceEquals(info.Column, _buttonColumn) && _mouseDownFilterItem.FilterData.IsEditable)
					raiseWatchListDialogRequested();
			}

			_mouseDownFilterItem = null;
		}

		/// <summary>
		/// When the grid lacks focus it draws its own focus rectangle so the focused row stays
		/// marked.
		/// </summary>
		private void onGridControlPaint(object sender, PaintEventArgs e)
		{
			if (_filtersListBox.IsFocused)
				return;

			GridViewInfo viewInfo = (GridViewInfo)_gridView.GetViewInfo();
			GridRowInfo rowInfo = viewInfo.RowsInfo.FindRow(_gridView.FocusedRowHandle);
			if (rowInfo == null)
				return;

			XPaint.Graphics.DrawFocusRectangle(e.Graphics, rowInfo.DataBounds, rowInfo.Appearance.GetForeColor(), rowInfo.Appearance.GetBackColor());
		}

		/// <summary>
		/// Checks this control's Visible, not the grid's.
		/// </summary>
		private void filtersListBoxVisibleChanged(object sender, EventArgs e)
		{
			if (Visible)
				fitCountColumn();
		}

		private void onGridViewFocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
		{
			EventsHelper.SafeInvoke(SelectedFilterChanged, this, EventArgs.Empty);
		}

		/// <summary>
		/// Reports the selected editable ids as the new active set, with no fallback to the focused
		/// row, so an empty selection sends an empty list.
		/// </summary>
		private void onGridViewSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			EventsHelper.InvokeEventHandler(MenuCommandSelected, this, new WatchListMenuCommandEventArgs(WatchListCommand.ChangeActiveWatchListItems, getSelectedItems(false)));
		}

		/// <summary>
		/// With no selection and toGetFocusedItem set, the focused row's id is returned if it is
		/// editable. Example: rows A (editable) and B (read-only) both selected gives only A's id.
		/// </summary>
		private IList<Guid> getSelectedItems(bool toGetFocusedItem)
		{
			List<Guid> items = new List<Guid>();

			if (_gridView.SelectedRowsCount == 0)
			{
				if (!toGetFocusedItem)
					return items;

				FilterWatchListItem filterWatchListItem = (FilterWatchListItem)_gridView.GetRow(_gridView.FocusedRowHandle);
				if (isItemEditable(filterWatchListItem))
					items.Add(filterWatchListItem.FilterData.FilterId);
			}
			else
			{
				var selectedRows = _gridView.GetSelectedRows();
				foreach (int row in selectedRows)
				{
					FilterWatchListItem filterWatchListItem = (FilterWatchListItem)_gridView.GetRow(row);
					if (isItemEditable(filterWatchListItem))
						items.Add(filterWatchListItem.FilterData.FilterId);
				}
			}

			return items;
		}

		private static bool isItemEditable(FilterWatchListItem item)
		{
			return item != null && item.FilterData.IsEditable;
		}

		/// <summary>
		/// Only editable data rows get the gear editor in the button column; other rows keep the
		/// default cell.
		/// </summary>
		private void onGridViewCustomRowCellEdit(object sender, CustomRowCellEditEventArgs e)
		{
			if (ReferenceEquals(e.Column, _buttonColumn) && _gridView.IsDataRow(e.RowHandle)
				&& ((FilterWatchListItem) _gridView.GetRow(e.RowHandle)).FilterData.IsEditable)
			{
				e.RepositoryItem = _repositoryItemButtonEdit;
			}
		}

		/// <summary>
		/// Every command is forwarded first; add, assign and configure also request the dialog.
		/// </summary>
		private void onMenuManagerMenuCommandSelected(object sender, WatchListMenuCommandEventArgs e)
		{
			EventsHelper.InvokeEventHandler(MenuCommandSelected, this, e);

			switch (e.MenuCommand)
			{
				case WatchListCommand.AddWatchList:
				case WatchListCommand.AssignSelection:
				case WatchListCommand.Configure:
					raiseWatchListDialogRequested();
					break;
			}
		}

		private void watchListStyleChanged(object sender, EventArgs e)
		{
			applyStyle();
		}

		private void watchListFontSizingStyleChanged(object sender, EventArgs e)
		{
			applyFontSizingStyle();
		}

		/// <summary>
		/// Fills the background and draws the gear icon in place of the standard button.
		/// </summary>
		private void onRepositoryItemButtonEditCustomDrawButton(object sender, CustomDrawButtonEventArgs e)
		{
			e.ToFillBackground = true;
			e.ToDrawButton = false;
			e.Icon = _gearImage;
		}

		/// <summary>
		/// Sends AddWatchList with no ids, then requests the dialog.
		/// </summary>
		private void onPlusButtonButtonClicked(object sender, EventArgs e)
		{
			EventsHelper.InvokeEventHandler(MenuCommandSelected, this, new WatchListMenuCommandEventArgs(WatchListCommand.AddWatchList, null));
			raiseWatchListDialogRequested();
		}

		private void raiseWatchListDialogRequested()
		{
			EventsHelper.InvokeEventHandler(WatchListDialogRequested, this, EventArgs.Empty);
		}

		#endregion // Event Handling

		#region Helpers

		/// <summary>
		/// Centres the plus button vertically with integer division. Example: header height 23 and
		/// button height 16 give (23 - 16) / 2 = 3 pixels top and bottom.
		/// </summary>
		private void updateHeaderButtonsLocation()
		{
			SuspendLayout();
			_headerPanel.SuspendLayout();
			int left = _defaultPlusButtonMargin.Left;
			int right = _defaultPlusButtonMargin.Right;
			int top = (_headerPanel.Height - _plusButton.Height) / 2;
			_plusButton.Margin = new Padding(left, top, right, top);
			_headerPanel.ResumeLayout(true);
			ResumeLayout(true);
		}

		/// <summary>
		/// Returns null for hits outside row cells or on non-data rows.
		/// </summary>
		private FilterWatchListItem getFilterItem(BandedGridHitInfo hitinfo)
		{
			if (hitinfo.InRowCell && _gridView.IsDataRow(hitinfo.RowHandle))
				return (FilterWatchListItem) _gridView.GetRow(hitinfo.RowHandle);

			return null;
		}

		#endregion // Helpers

		#region Component Designer generated code

		/// <summary>
		/// The id column is hidden and left out of the band, yet stays in Columns so LocateByValue
		/// can search it. The count column formats a value such as 12 as "[12]".
		/// </summary>
		private void InitializeComponent()
		{
			this._filtersListBox = new QUAREVIA.Framework.UI.Controls.Table.Grid.GridControl();
			this._gridView = new QUAREVIA.Framework.UI.Controls.Table.Grid.ThemedView.ThemedBandedGridViewBase();
			this._gridBand = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
			this._idColumn = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
			this._descriptionColumn = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
			this._countColumn = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
			this._buttonColumn = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
			this._repositoryItemButtonEdit = new QUAREVIA.Framework.UI.Controls.Table.CellEditors.RepositoryItemInTableButtonEdit();
			this._separatorPanel = new System.Windows.Forms.Panel();
			this._headerPanel = new System.Windows.Forms.TableLayoutPanel();
			this._plusButton = new System.Windows.Forms.Button();
			this._watchListLabel = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this._filtersListBox)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._gridView)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._repositoryItemButtonEdit)).BeginInit();
			this._headerPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// _filtersListBox
			// 
			this._filtersListBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this._filtersListBox.Location = new System.Drawing.Point(0, 24);
			this._filtersListBox.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
			this._filtersListBox.LookAndFeel.UseDefaultLookAndFeel = false;
			this._filtersListBox.MainView = this._gridView;
			this._filtersListBox.Margin = new System.Windows.Forms.Padding(0);
			this._filtersListBox.Name = "_filtersListBox";
			this._filtersListBox.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
			this._repositoryItemButtonEdit});
			this._filtersListBox.Size = new System.Drawing.Size(206, 381);
			this._filtersListBox.TabIndex = 2;
			this._filtersListBox.ToolTipController = new DevExpress.Utils.ToolTipController { Active = false };
			this._filtersListBox.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
			this._gridView});
			this._filtersListBox.Paint += new System.Windows.Forms.PaintEventHandler(this.onGridControlPaint);
			this._filtersListBox.VisibleChanged += new System.EventHandler(this.filtersListBoxVisibleChanged);
			// 
			// _gridView
			// 
			this._gridView.Bands.AddRange(new DevExpress.XtraGrid.Views.BandedGrid.GridBand[] {
			this._gridBand});
			this._gridView.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.UltraFlat;
			this._gridView.Columns.AddRange(new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn[] {
			this._idColumn,
			this._descriptionColumn,
			this._countColumn,
			this._buttonColumn});
			this._gridView.GridControl = this._filtersListBox;
			this._gridView.Name = "_gridView";
			this._gridView.OptionsCustomization.AllowColumnMoving = false;
			this._gridView.OptionsCustomization.AllowFilter = false;
			this._gridView.OptionsCustomization.AllowGroup = false;
			this._gridView.OptionsCustomization.AllowSort = false;
			this._gridView.OptionsDetail.EnableMasterViewMode = false;
			this._gridView.OptionsDetail.ShowDetailTabs = false;
			this._gridView.OptionsDetail.SmartDetailExpand = false;
			this._gridView.OptionsNavigation.UseTabKey = false;
			this._gridView.OptionsSelection.EnableAppearanceFocusedCell = false;
			this._gridView.OptionsSelection.MultiSelect = true;
			this._gridView.OptionsView.RowAutoHeight = true;
			this._gridView.OptionsView.ShowBands = false;
			this._gridView.OptionsView.ShowColumnHeaders = false;
			this._gridView.OptionsView.ShowDetailButtons = false;
			this._gridView.OptionsView.ShowGroupPanel = false;
			this._gridView.OptionsView.ShowHorizontalLines = DevExpress.Utils.DefaultBoolean.False;
			this._gridView.OptionsView.ShowIndicator = false;
			this._gridView.OptionsView.ShowVerticalLines = DevExpress.Utils.DefaultBoolean.False;
			this._gridView.ShowButtonMode = DevExpress.XtraGrid.Views.Base.ShowButtonModeEnum.ShowAlways;
			this._gridView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.onGridViewMouseDown);
			this._gridView.MouseUp += new System.Windows.Forms.MouseEventHandler(this.onGridViewMouseUp);
			this._gridView.DoubleClick += new System.EventHandler(this.onGridViewDoubleClick);
			this._gridView.SelectionChanged += new DevExpress.Data.SelectionChangedEventHandler(this.onGridViewSelectionChanged);
			this._gridView.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(this.onGridViewFocusedRowChanged);
			this._gridView.CustomRowCellEdit += new DevExpress.XtraGrid.Views.Grid.CustomRowCellEditEventHandler(this.onGridViewCustomRowCellEdit);
			// 
			// _gridBand
			// 
			this._gridBand.Caption = "_gridBand";
			this._gridBand.Columns.Add(this._descriptionColumn);
			this._gridBand.Columns.Add(this._countColumn);
			this._gridBand.Columns.Add(this._buttonColumn);
			this._gridBand.Name = "_gridBand";
			this._gridBand.Width = 170;
			// 
			// _idColumn
			// 
			this._idColumn.Caption = "Id";
			this._idColumn.FieldName = "FilterData.FilterId";
			this._idColumn.Name = "_idColumn";
			this._idColumn.Visible = false;
			// 
			// _descriptionColumn
			// 
			this._descriptionColumn.Caption = "Caption";
			this._descriptionColumn.FieldName = "FilterData.Caption";
			this._descriptionColumn.Name = "_columnDescription";
			this._descriptionColumn.OptionsColumn.AllowEdit = false;
			this._descriptionColumn.OptionsColumn.ReadOnly = true;
			this._descriptionColumn.Visible = true;
			// 
			// _countColumn
			// 
			this._countColumn.Caption = "Count";
			this._countColumn.DisplayFormat.FormatString = "[{0}]";
			this._countColumn.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Custom;
			this._countColumn.FieldName = "Instruments.Count";
			this._countColumn.Name = "_countColumn";
			this._countColumn.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
			this._countColumn.AppearanceCell.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
			this._countColumn.OptionsColumn.AllowEdit = false;
			this._countColumn.OptionsColumn.AllowFocus = true;
			this._countColumn.OptionsColumn.AllowSize = false;
			this._countColumn.OptionsColumn.ReadOnly = true;
			this._countColumn.OptionsColumn.FixedWidth = true;
			this._countColumn.MinWidth = 0;
			this._countColumn.Visible = true;
			// 
			// _buttonColumn
			// 
			this._buttonColumn.Caption = "Button";
			this._buttonColumn.Name = "_buttonColumn";
			this._buttonColumn.OptionsColumn.AllowEdit = false;
			this._buttonColumn.OptionsColumn.AllowFocus = false;
			this._buttonColumn.OptionsColumn.AllowSize = false;
			this._buttonColumn.OptionsColumn.FixedWidth = true;
			this._buttonColumn.OptionsColumn.ReadOnly = true;
			this._buttonColumn.Visible = true;
			this._buttonColumn.Width = 16;
			// 
			// _repositoryItemButtonEdit
			// 
			this._repositoryItemButtonEdit.AutoHeight = false;
			this._repositoryItemButtonEdit.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Ellipsis)});
			this._repositoryItemButtonEdit.Name = "_repositoryItemButtonEdit";
			this._repositoryItemButtonEdit.ButtonsStyle = DevExpress.XtraEditors.Controls.BorderStyles.UltraFlat;
			this._repositoryItemButtonEdit.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this._repositoryItemButtonEdit.UseParentBackground = true;
			this._repositoryItemButtonEdit.Appearance.BackColor = System.Drawing.Color.Transparent;
			this._repositoryItemButtonEdit.AppearanceFocused.BackColor = System.Drawing.Color.Transparent;
			this._repositoryItemButtonEdit.Appearance.Options.UseTextOptions = true;
			this._repositoryItemButtonEdit.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
			this._repositoryItemButtonEdit.Appearance.TextOptions.Trimming = DevExpress.Utils.Trimming.EllipsisCharacter;
			this._repositoryItemButtonEdit.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
			this._repositoryItemButtonEdit.InTableButtonProperties.UseBackAppearance = true;
			this._repositoryItemButtonEdit.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
			this._repositoryItemButtonEdit.CustomDrawButton += new System.EventHandler<CustomDrawButtonEventArgs>(this.onRepositoryItemButtonEditCustomDrawButton);
			// 
			// _separatorPanel
			// 
			this._separatorPanel.BackColor = System.Drawing.Color.Black;
			this._separatorPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this._separatorPanel.Location = new System.Drawing.Point(0, 23);
			this._separatorPanel.Name = "_separatorPanel";
			this._separatorPanel.Size = new System.Drawing.Size(206, 1);
			this._separatorPanel.TabIndex = 7;
			// 
			// _headerPanel
			// 
			this._headerPanel.AutoSize = true;
			this._headerPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this._headerPanel.ColumnCount = 3;
			this._headerPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this._headerPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this._headerPanel.Controls.Add(this._plusButton, 1, 0);
			this._headerPanel.Controls.Add(this._watchListLabel, 0, 0);
			this._headerPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this._headerPanel.Location = new System.Drawing.Point(0, 0);
			this._headerPanel.MinimumSize = new System.Drawing.Size(0, 23);
			this._headerPanel.Name = "_headerPanel";
			this._headerPanel.RowCount = 1;
			this._headerPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._headerPanel.Size = new System.Drawing.Size(206, 23);
			this._headerPanel.TabIndex = 3;
			// 
			// _plusButton
			// 
			this._plusButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this._plusButton.Dock = System.Windows.Forms.DockStyle.Top;
			this._plusButton.FlatAppearance.BorderSize = 0;
			this._plusButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this._plusButton.Location = new System.Drawing.Point(188, 2);
			this._plusButton.Margin = new System.Windows.Forms.Padding(2);
			this._plusButton.Name = "_plusButton";
			this._plusButton.Size = new System.Drawing.Size(16, 16);
			this._plusButton.TabIndex = 2;
			this._plusButton.UseVisualStyleBackColor = true;
			this._plusButton.Click += new System.EventHandler(this.onPlusButtonButtonClicked);
			// 
			// _watchListLabel
			// 
			this._watchListLabel.AutoSize = true;
			this._watchListLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._watchListLabel.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this._watchListLabel.Location = new System.Drawing.Point(20, 0);
			this._watchListLabel.Margin = new System.Windows.Forms.Padding(0);
			this._watchListLabel.Name = "_watchListLabel";
			this._watchListLabel.Size = new System.Drawing.Size(166, 23);
			this._watchListLabel.TabIndex = 6;
			this._watchListLabel.Text = "Watch Lists";
			this._watchListLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// WatchListControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
			this.Controls.Add(this._filtersListBox);
			this.Controls.Add(this._separatorPanel);
			this.Controls.Add(this._headerPanel);
			this.MinimumSize = new System.Drawing.Size(206, 127);
			this.Name = "WatchListControl";
			this.Size = new System.Drawing.Size(206, 405);
			((System.ComponentModel.ISupportInitialize)(this._filtersListBox)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._gridView)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._repositoryItemButtonEdit)).EndInit();
			this._headerPanel.ResumeLayout(false);
			this._headerPanel.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion // Component Designer generated code
	}
}
