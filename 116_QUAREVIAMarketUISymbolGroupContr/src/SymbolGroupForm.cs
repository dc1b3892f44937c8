/*
 * Runs a dialog for building, renaming, saving and deleting named symbol groups, with a grid bound
 * to SymbolInfo rows and every storage and lookup call routed through ISymbolGroupProvider. A
 * typed symbol first enters the grid as a placeholder, and the provider's ResolveSymbolCompleted
 * event later replaces it, removes it as a duplicate, or merges contracts into a commodity.
 * _groupInfo holds the group being edited (null for a new one), and _groupWasChanged records
 * unsaved edits. Any switch of group, deletion or close first goes through validateGroupChanges,
 * which can save, discard or cancel the move.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QUAREVIA.Framework.UI.Controls.ComboBox;
using QUAREVIA.Framework.UI.Controls.MessageBox;
using QUAREVIA.Framework.UI.Controls.Types;
using Syncfusion.Windows.Forms.Grid;
using DialogResult = QUAREVIA.Framework.UI.Controls.MessageBox.DialogResult;
using MessageBox = QUAREVIA.Framework.UI.Controls.MessageBox.MessageBox;
using MessageBoxButtons = QUAREVIA.Framework.UI.Controls.MessageBox.MessageBoxButtons;
using MessageBoxIcon = QUAREVIA.Framework.UI.Controls.MessageBox.MessageBoxIcon;

namespace QUAREVIA.Market.UI.SymbolGroup.Controls
{
	/// <summary>
	/// Dialog window that allows the user to create/modify/delete a group.
	/// It should be disposed before shut down of application!
	/// </summary>
	public partial class SymbolGroupForm : Framework.UI.Controls.WindowFrame.WindowFrame
	{
		#region Constants

		private const int DEFAULT_SYMBOLS_COUNT_LIMIT = 0;

		private static readonly Size MINIMUM_SIZE = new Size(296, 151);

		private const string NEW_GROUP_TEXT = "New";
		private const string DELETE_GROUP_TEXT = "Delete current group";
		private const string SYMBOLS_LIMIT_DIALOG_CAPTION = "Symbols Limit Exceeded";
		private const string SYMBOLS_LIMIT_DIALOG_TEXT = "The symbols limit of {0} symbols exceeded.";
		private const string DUPLICATE_SYMBOL_DIALOG_CAPTION = "Duplicate Symbol";
		private const string DUPLICATE_SYMBOL_DIALOG_TEXT = "The symbol '{0}' already exists in this list.";
		private const string DUPLICATE_GROUP_DIALOG_CAPTION = "Group Already Exists";
		private const string DUPLICATE_GROUP_DIALOG_TEXT = "The group '{0}' already exists. Every group name must be unique.";
		private const string EMPTY_GROUP_NAME_DIALOG_CAPTION = "Group Name Is Empty";
		private const string EMPTY_GROUP_NAME_DIALOG_TEXT = "The group must have a name. Please provide a group name.";
		private const string CONFIRM_CHANGES_DIALOG_CAPTION = "Save Group";
		private const string CONFIRM_CHANGES_DIALOG_TEXT = "The group '{0}' is not saved. Would you like to save it?";
		private const string CONFIRM_DELETE_DIALOG_CAPTION = "Delete Group";
		private const string CONFIRM_DELETE_DIALOG_TEXT = "The group '{0}' will be deleted. Are you sure?";

		private const string SAVE_BUTTON_TEXT = "Save";
		private const string DISCARD_BUTTON_TEXT = "Discard";
		private const string CANCEL_BUTTON_TEXT = "Cancel";
		/// <summary>
		/// Placeholder description shown until the provider answers the asynchronous resolve
		/// request for a newly added symbol.
		/// </summary>
		private const string UNRESOLVED_SYMBOL_DESCRIPTION = "?";
		/// <summary>
		/// Shown in the save prompt in place of a group name when the combo box text is empty.
		/// </summary>
		private const string UNKNOWN_GROUP_NAME = "?";

		#endregion

		#region Private Members

		private readonly ISymbolGroupProvider _symbolGroupProvider;
		private readonly ComboBoxItem _comboBoxExItemNew;
		private readonly ComboBoxItem _comboBoxExItemDelete;
		/// <summary>
		/// Combo box text saved during SelectionChangeCommitted and written back later by
		/// setCurrentText.
		/// </summary>
		private string _currentText = string.Empty;
		/// <summary>
		/// Group being edited; null means a new group that the provider does not hold yet, and
		/// acceptGroupChanges then calls AddGroup instead of ChangeGroup.
		/// </summary>
		private GroupInfo _groupInfo;
		/// <summary>
		/// True while the grid or name differs from the saved group; set only through
		/// setGroupWasChanged so the Apply button stays in step.
		/// </summary>
		private bool _groupWasChanged;
		/// <summary>
		/// Set by every TextChanged of the combo box, so SelectionChangeCommitted can tell whether
		/// its handlers rewrote the text.
		/// </summary>
		private bool _currentTextWasChanged;
		/// <summary>
		/// Zero means unlimited; the property setter raises negative values to zero.
		/// </summary>
		private int _symbolCountLimit;
		private AppearanceStyle _appearanceStyle = AppearanceStyle.Squared;
		#endregion

		#region Construction

		/// <summary>
		/// Prepares instance of group form but does not show it.
		/// </summary>
		/// <param name="symbolGroupProvider">The group provider used by form to support user interactions.</param>
		public SymbolGroupForm(ISymbolGroupProvider symbolGroupProvider)
		{
			if (symbolGroupProvider == null)
			{
				throw new ArgumentNullException("symbolGroupProvider");
			}

			_symbolGroupProvider = symbolGroupProvider;
			// Subscribed before any symbol is added, so resolve results for symbols queued during
			// construction still reach the handler.
			_symbolGroupProvider.ResolveSymbolCompleted += symbolGroupProvider_ResolveSymbolCompleted;

			InitializeComponent();

			// Binding to the SymbolInfo type gives the grid its schema, so the DisplayName and
			// Description column mappings work while the list is empty.
			_bindingSourceSymbols.DataSource = typeof(SymbolInfo);

			// Lets the last grid column take up all remaining width; see
			// baseGridSymbols_QueryColWidth.
			_baseGridSymbols.Model.QueryColWidth += baseGridSymbols_QueryColWidth;
			// It is necessary because we do not use number column now.
			// The column becomes width 0 and we are unable to detect what this column content is. 
			_baseGridSymbols.ColorManager =
				new Framework.UI.ThirdPartyExtensions.SyncfusionGrids.Grids.Managers.ColorManagers.ThreeRowsColorManager(
					_baseGridSymbols);

			_comboBoxExItemNew = new ComboBoxItem
			{
				Text = NEW_GROUP_TEXT,
				Separator = SeparatorPosition.Above
			};
			_comboBoxExItemDelete = new ComboBoxItem
			{
				Text = DELETE_GROUP_TEXT,
				Separator = SeparatorPosition.Above
			};

			// _groupWasChanged is still false here, so validateGroupChanges returns No without a
			// prompt and the form starts on an empty new group.
			SetNewGroup();
			updateAppearanceStyle();
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Prepares interface for creation new group.
		/// </summary>
		public void SetNewGroup()
		{
			// Cancel means the user stopped the switch, or chose Save and the name was rejected;
			// the current edits stay on screen.
			if (validateGroupChanges() == Framework.UI.Controls.MessageBox.DialogResult.Cancel)
			{
				return;
			}

			setNewGroup();
		}

		/// <summary>
		/// Prepares interface for editing or viewing of particular group.
		/// </summary>
		/// <param name="groupInfo">Group to view or edit.</param>
		public void SetExistingGroup(GroupInfo groupInfo)
		{
			if (groupInfo == null)
			{
				throw new ArgumentNullException("groupInfo");
			}

			if (validateGroupChanges() == Framework.UI.Controls.MessageBox.DialogResult.Cancel)
			{
				return;
			}

			setExistingGroup(groupInfo);
		}

		/// <summary>
		/// Updates current group using actual data from data source.
		/// If group was deleted then new empty group is set. Changes are not preservad.
		/// If group was changed and try to save it will be save.
		/// If changes are not acceptable then group will be updated but changes will not be save.
		/// </summary>
		public void UpdateCurrentGroup()
		{
			// The group was removed from the provider, so it cannot be reloaded; resetCurrentGroup
			// forgets it and may offer to save the edits as a new group.
			if ((_groupInfo != null) && !groupAlreadyExists(_groupInfo.Name))
			{
				resetCurrentGroup();
				return;
			}

			if (validateGroupChanges() == Framework.UI.Controls.MessageBox.DialogResult.Cancel)
			{
				return;
			}

			if (_groupInfo != null)
			{
				// Reloading clears the entry box, so the partly typed symbol is kept and put back
				// afterwards.
				var symbolText = _symbolTextBox.Text;
				setExistingGroup(_groupInfo);
				_symbolTextBox.Text = symbolText;
			}
		}

		/// <summary>
		/// Gets name of group which is currently showed in UI.
		/// </summary>
		/// <returns>Name of pointer-specific group in UI.</returns>
		public string GetCurrentSymbolGroupName()
		{
			return (_groupInfo != null) ? _groupInfo.Name : string.Empty;
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Maximum allowed symbols count. Zero means unlimited.
		/// </summary>
		[Browsable(false)]
		public int SymbolCountLimit
		{
			get
			{
				return _symbolCountLimit;
			}

			set
			{
				_symbolCountLimit = value;
				// Negative limits are clamped, so -5 behaves like 0, which means no limit.
				if (_symbolCountLimit < 0)
				{
					_symbolCountLimit = 0;
				}
			}
		}

		/// <summary>
		/// Provide the appearance style of the window.
		/// By default the style is squared.
		/// </summary>
		[Browsable(false)]
		public AppearanceStyle AppearanceStyle
		{
			get
			{
				return _appearanceStyle;
			}
			set
			{
				if (_appearanceStyle != value)
				{
					_appearanceStyle = value;
					updateAppearanceStyle();
				}
			}
		}

		/// <summary>
		/// Gets or sets the maximum allowed number of characters in group name.
		/// </summary>
		[Browsable(false)]
		public int SymbolGroupNameMaxLength
		{
			get
			{
				return _comboBoxExGroup.MaxLength;
			}
			set
			{
				_comboBoxExGroup.MaxLength = value;
			}
		}

		#endregion

		#region protected Methods

		protected override Size CalculateFrameMinimumSize()
		{
			return MINIMUM_SIZE;
		}

		protected override void WndProc(ref Message msg)
		{
			base.WndProc(ref msg);

			// The value is compared as it stands; on a match the provider is told that the form
			// has closed.
			const int wmClosed = 0x0082;
			if (msg.Msg == wmClosed)
			{
				_symbolGroupProvider.SymbolGroupFormClosed();
			}
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			base.OnFormClosing(e);

			// A user close is cancelled and the form is hidden instead, so it can be shown again;
			// it stays open if the save prompt returns Cancel.
			if (e.CloseReason == CloseReason.UserClosing)
			{
				e.Cancel = true;
				if (validateGroupChanges() != Framework.UI.Controls.MessageBox.DialogResult.Cancel)
				{
					discardGroupChanges();
					Hide();
				}
			}

			// Runs for every close reason, including the user closes that were turned into a hide
			// above.
			_symbolGroupProvider.SymbolGroupFormClosed();
		}

		/// <summary>
		/// Returns the row of the first entry matching symbolInfo, or -1; two non-commodity symbols
		/// match on Name, ignoring case.
		/// </summary>
		protected int getSymbolIndex(SymbolInfo symbolInfo)
		{
			var index = 0;
			var comparison = StringComparison.InvariantCultureIgnoreCase;
			foreach (SymbolInfo mySymbol in _bindingSourceSymbols)
			{
				if (!mySymbol.IsCommodity && !symbolInfo.IsCommodity && string.Equals(mySymbol.Name, symbolInfo.Name, comparison))
				{
					return index;
				}

				// A commodity row also matches any candidate with the same DisplayName whose Name
				// contains the commodity's Name; for example a commodity row named "AB" matches a
				// candidate named "ABX" with DisplayName "AB", whether or not that candidate is a
				// commodity.
				if (mySymbol.IsCommodity && string.Equals(mySymbol.DisplayName, symbolInfo.DisplayName, comparison) && symbolInfo.Name.Contains(mySymbol.Name))
				{
					return index;
				}

				++index;
			}

			return -1;
		}

		/// <summary>
		/// Puts the resolved commodity at proposedIndex, then removes every other row with the same
		/// DisplayName (ordinal, ignoring case) whose Name contains the commodity's Name.
		/// </summary>
		protected void addCommodityInsteadOfItsContracts(SymbolInfo commoditySymbol, int proposedIndex)
		{
			_bindingSourceSymbols.SuspendBinding();
			try
			{
				_bindingSourceSymbols[proposedIndex] = commoditySymbol;
				// Walks backward so RemoveAt does not shift rows that are still to be checked;
				// rows that come before proposedIndex are visited after it, so removing them
				// cannot hit the commodity.
				for (var i = _bindingSourceSymbols.Count - 1; i >= 0; --i)
				{
					var symbol = (SymbolInfo)_bindingSourceSymbols[i];
					if (i == proposedIndex ||
					    !string.Equals(symbol.DisplayName, commoditySymbol.DisplayName, StringComparison.OrdinalIgnoreCase) ||
					    !symbol.Name.Contains(commoditySymbol.Name))
					{
						continue;
					}

					_bindingSourceSymbols.RemoveAt(i);
				}
			}
			finally
			{
				_bindingSourceSymbols.ResumeBinding();
			}
		}

		#endregion

		#region Private Methods

		private void comboBoxExGroup_DroppingDown(DropDownList sender, DroppingDownEventArgs args)
		{
			// The list is rebuilt each time it opens, so groups added or deleted elsewhere show
			// up.
			_comboBoxExGroup.Items.Clear();

			// get present groups and set them in drop menu
			var currenGroupsList = _symbolGroupProvider.GetGroups();
			_comboBoxExGroup.Items.AddRange(currenGroupsList);

			// The separator above "New" is drawn only when group items come before it.
			_comboBoxExItemNew.Separator = (_comboBoxExGroup.Items.Count > 0) ? SeparatorPosition.Above : SeparatorPosition.None;
			_comboBoxExGroup.Items.Add(_comboBoxExItemNew);

			// group can not be deleted if it is read only
			if ((_groupInfo != null) && !_groupInfo.IsReadOnly)
			{
				_comboBoxExGroup.Items.Add(_comboBoxExItemDelete);
			}
		}

		private void comboBoxExGroup_SelectionChangeCommitted(object sender, EventArgs e)
		{
			// The text is saved and the flag cleared first, so a later TextChanged raised by the
			// handlers below shows that they rewrote the name.
			_currentText = _comboBoxExGroup.Text;
			_currentTextWasChanged = false;
			var groupInfo = _comboBoxExGroup.SelectedItem as GroupInfo;
			if (groupInfo != null)  // it's a group
			{
				SetExistingGroup(groupInfo);
			}
			else if (_comboBoxExGroup.SelectedItem == _comboBoxExItemNew) // it's new group item
			{
				SetNewGroup();
			}
			else if (_comboBoxExGroup.SelectedItem == _comboBoxExItemDelete) // delete group
			{
				deleteGroup();
			}

			// Combo box has a bug: Text property is set to "" while SelectionChangeCommitted event.
			// To fix it we need to use asynchronous call.
			if (!_currentTextWasChanged)
			{
				_comboBoxExGroup.SelectedIndex = -1;
				_comboBoxExGroup.BeginInvoke(new MethodInvoker(setCurrentText));
			}
			else
			{
				_currentText = _comboBoxExGroup.Text;
				_comboBoxExGroup.SelectedIndex = -1;
				_comboBoxExGroup.BeginInvoke(new MethodInvoker(setCurrentText));
			}
		}
		
		private void setCurrentText()
		{
			_comboBoxExGroup.Text = _currentText;
		}

		private void comboBoxExGroup_TextChanged(object sender, EventArgs e)
		{
			_currentTextWasChanged = true;
			var groupName = _comboBoxExGroup.Text;
			if (!string.IsNullOrEmpty(groupName))
			{
				// Plain Equals is case-sensitive, so changing only the case of a group's name
				// counts as a change; clearing the text never sets the flag.
				if ((_groupInfo == null) || !_groupInfo.Name.Equals(groupName))
				{
					setGroupWasChanged(true);
				}
			}
		}

		private void baseGridSymbols_QueryColWidth(object sender, GridRowColSizeEventArgs e)
		{
			// stretch symbol name to all grid width, can not use AutoStretchColumnsToFitWidth here
			var gridModel = _baseGridSymbols.Model;
			// Handled only for the last column, ColCount; the others keep their widths.
			if (e.Index != gridModel.ColCount)
			{
				return;
			}

			// For example, with a 284-pixel client area and 100 pixels in the earlier columns, the
			// last column gets 184.
			var widths = gridModel.ColWidths.GetTotal(1, gridModel.ColCount - 1);
			e.Size = _baseGridSymbols.ClientRectangle.Width - widths;
			e.Handled = true;
		}

		private void baseGridSymbols_SizeChanged(object sender, EventArgs e)
		{
			// stretch symbol name to all grid width
			_baseGridSymbols.Refresh();
		}

		private void symbolTextBox_TextChanged(object sender, EventArgs e)
		{
			// button "Add" should be enabled only if text is specified
			_buttonAdd.Enabled = !string.IsNullOrEmpty(_symbolTextBox.Text);
		}

		private void symbolTextBox_KeyDown(object sender, KeyEventArgs e)
		{
			// Ctrl+Enter adds the text as a commodity, plain Enter as an ordinary symbol.
			if (e.KeyCode != Keys.Return)
			{
				return;
			}

			var symbolName = _symbolTextBox.Text;
			addSymbolOrCommodity(e.Control, symbolName);
			e.Handled = true;
		}

		private void buttonAdd_Click(object sender, EventArgs e)
		{
			var symbolName = _symbolTextBox.Text;
			// The Add button always adds a non-commodity symbol.
			addSymbolOrCommodity(false, symbolName);
		}

		private void addSymbolOrCommodity(bool isCommodity, string symbolName)
		{
			try
			{
				if (string.IsNullOrEmpty(symbolName))
				{
					return;
				}

				// Name and display name both start as the typed text; the provider's reply fills
				// in the real values later.
				var symbolInfo = new SymbolInfo(
					symbolName,
					symbolName,
					UNRESOLVED_SYMBOL_DESCRIPTION,
					isCommodity
					);

				// The duplicate check runs before the limit check, so a duplicate is reported even
				// when the list is full.
				if (getSymbolIndex(symbolInfo) != -1)
				{
					MessageBox.Show(
						this,
						string.Format(DUPLICATE_SYMBOL_DIALOG_TEXT, symbolInfo.Name),
						DUPLICATE_SYMBOL_DIALOG_CAPTION,
						MessageBoxButtons.OK,
						MessageBoxIcon.Exclamation,
						Framework.UI.Controls.MessageBox.DialogResult.None
						);
					return;
				}

				// For example, with a limit of 3 and 3 rows the add is refused; with a limit of 0
				// this check never refuses.
				if ((_symbolCountLimit > 0) && (_bindingSourceSymbols.Count >= _symbolCountLimit))
				{
					MessageBox.Show(
						this,
						string.Format(SYMBOLS_LIMIT_DIALOG_TEXT, _symbolCountLimit),
						SYMBOLS_LIMIT_DIALOG_CAPTION,
						MessageBoxButtons.OK,
						MessageBoxIcon.Exclamation,
						Framework.UI.Controls.MessageBox.DialogResult.None
						);
					return;
				}

				_symbolTextBox.Clear();
				// The placeholder is added before the resolve request, so the completion handler
				// can find it by its proposed name.
				_bindingSourceSymbols.Add(symbolInfo);
				_symbolGroupProvider.ResolveSymbolAsync(isCommodity, symbolName);
				setGroupWasChanged(true);
			}
			finally
			{
				// Runs on every path, early returns included, so the user can keep typing.
				_symbolTextBox.Focus();
			}
		}

		private void buttonOk_Click(object sender, EventArgs e)
		{
			// With no changes the dialog closes without checks; otherwise it stays open when the
			// name is empty or duplicated.
			if (!_groupWasChanged)
			{
				Close();
				return;
			}

			if (groupChangesAcceptable())
			{
				acceptGroupChanges();
				Close();
			}
		}

		private void buttonCancel_Click(object sender, EventArgs e)
		{
			discardGroupChanges();
			Close();
		}

		private void buttonApply_Click(object sender, EventArgs e)
		{
			if (groupChangesAcceptable())
			{
				acceptGroupChanges();
			}
		}

		private void symbolGroupProvider_ResolveSymbolCompleted(object sender, ResolveSymbolCompletedEventArgs e)
		{
			// A failed request leaves the placeholder row and its "?" description as they are.
			if (e.Error != null)
			{
				return;
			}

			// Finds the placeholder through the equality that SymbolInfo defines; if the row was
			// already removed, the result is dropped.
			var proposedIndex = _bindingSourceSymbols.IndexOf(new SymbolInfo(e.ProposedName));
			if (proposedIndex < 0)
			{
				return;
			}

			// e.Result supplies the name fields even when the symbol did not resolve; only the
			// description switches to the error message.
			var description = e.IsResolved ? e.Result.Description : e.ErrorMessage;
			var resolvedInfo = new SymbolInfo(e.Result.Name, e.Result.DisplayName, description, e.Result.IsCommodity);
			var index = getSymbolIndex(resolvedInfo);

			// The resolved symbol matches a different row, so the placeholder is removed after the
			// warning.
			if ((index != -1) && (index != proposedIndex))
			{
				MessageBox.Show(
					this,
					string.Format(DUPLICATE_SYMBOL_DIALOG_TEXT, resolvedInfo),
					DUPLICATE_SYMBOL_DIALOG_CAPTION,
					MessageBoxButtons.OK,
					MessageBoxIcon.Exclamation,
					Framework.UI.Controls.MessageBox.DialogResult.None
					);
				_bindingSourceSymbols.RemoveAt(proposedIndex);
				return;
			}

			if (resolvedInfo.IsCommodity)
			{
				addCommodityInsteadOfItsContracts(resolvedInfo, proposedIndex);
				return;
			}
			_bindingSourceSymbols[proposedIndex] = resolvedInfo;
		}

		private void baseGridSymbols_KeyDown(object sender, KeyEventArgs e)
		{
			// EnableRemove is false for read-only groups, so Delete does nothing there.
			if ((e.KeyCode == Keys.Delete) && _baseGridSymbols.EnableRemove)
			{
				_baseGridSymbols.BeginUpdate();
				try
				{
					var selections = _baseGridSymbols.Selections.GetSelectedRows(true, false);

					// Ranges are deleted from last to first so the row indexes of earlier ranges
					// stay valid.
					for (var i = selections.Count - 1; i >= 0; --i)
					{
						var rowRange = selections[i];
						_baseGridSymbols.DeleteRecordsAtRowIndex(rowRange.Top, rowRange.Bottom);
					}
				}
				finally
				{
					_baseGridSymbols.EndUpdate();
				}

				setGroupWasChanged(true);

				e.Handled = true;
			}
		}

		private void gridCellDoubleClick(object sender, GridCellClickEventArgs e)
		{
			var style = new GridStyleInfo();
			// The grid column index is the name column's position among the bound columns plus
			// one.
			if (_baseGridSymbols.Model.GetCellInfo(e.RowIndex, _baseGridSymbols.GridBoundColumns.IndexOf(_nameColumn) + 1, style))
			{
				var currentSymbolName = style.CellValue.ToString();
				if (!String.IsNullOrEmpty(currentSymbolName))
				{
					_symbolGroupProvider.LaunchTradeInterface(currentSymbolName);
				}
			}
		}

		private void resetCurrentGroup()
		{
			// Cleared first so that a Save in the prompt goes through AddGroup and recreates the
			// group; a Discard starts a new group, and Cancel leaves the edits in place with no
			// group attached.
			_groupInfo = null;
			if (validateGroupChanges() == Framework.UI.Controls.MessageBox.DialogResult.No)
			{
				setNewGroup();
			}
		}

		private void acceptGroupChanges()
		{
			var groupName = _comboBoxExGroup.Text;
			var symbols = new SymbolInfo[_bindingSourceSymbols.Count];
			// A snapshot array is sent, so later edits in the grid do not alter what the provider
			// received.
			_bindingSourceSymbols.CopyTo(symbols, 0); // not use this._bindingSourceSymbols.List.CopyTo -method since it does not work with list base in _bindingSourceSymbols yet
			var oldGroupInfo = _groupInfo;
			// Replaced before the provider call, and the old name is passed to ChangeGroup, so
			// renaming works.
			_groupInfo = new GroupInfo(groupName);
			setGroupWasChanged(false);

			if (oldGroupInfo != null)
			{
				_symbolGroupProvider.ChangeGroup(oldGroupInfo.Name, groupName, symbols);
			}
			else
			{
				_symbolGroupProvider.AddGroup(groupName, symbols);
			}
		}

		private void discardGroupChanges()
		{
			// The next open therefore shows an unattached group and not the discarded edits.
			_groupInfo = null;
			setGroupWasChanged(false);
		}

		private DialogResult validateGroupChanges()
		{
			// Callers read No as "nothing to save, go ahead".
			if (!_groupWasChanged)
			{
				return Framework.UI.Controls.MessageBox.DialogResult.No;
			}

			var groupName = UNKNOWN_GROUP_NAME;
			if (!string.IsNullOrEmpty(_comboBoxExGroup.Text))
			{
				groupName = _comboBoxExGroup.Text;
			}

			var dialogResult = MessageBox.Show(
				this,
				string.Format(CONFIRM_CHANGES_DIALOG_TEXT, groupName),
				CONFIRM_CHANGES_DIALOG_CAPTION,
				new[]
				{
					new MessageBoxCustomButton(Framework.UI.Controls.MessageBox.DialogResult.Yes, SAVE_BUTTON_TEXT),
					new MessageBoxCustomButton(Framework.UI.Controls.MessageBox.DialogResult.No, DISCARD_BUTTON_TEXT),
					new MessageBoxCustomButton(Framework.UI.Controls.MessageBox.DialogResult.Cancel, CANCEL_BUTTON_TEXT)
				},
				MessageBoxIcon.Question,
				Framework.UI.Controls.MessageBox.DialogResult.Yes,
				Framework.UI.Controls.MessageBox.DialogResult.Cancel,
				false
				);

			if (dialogResult == Framework.UI.Controls.MessageBox.DialogResult.Yes)
			{
				// A Save with an empty or duplicate name is turned into Cancel, so callers keep
				// the form as it is.
				if (!groupChangesAcceptable())
				{
					return Framework.UI.Controls.MessageBox.DialogResult.Cancel;
				}

				acceptGroupChanges();
			}

			return dialogResult;
		}

		private bool validateGroupDelete()
		{
			// Called only from deleteGroup, reached through the delete item, which is listed only
			// when _groupInfo is non-null.
			return (MessageBox.Show(
				this,
				string.Format(CONFIRM_DELETE_DIALOG_TEXT, _groupInfo.Name),
				CONFIRM_DELETE_DIALOG_CAPTION,
				MessageBoxButtons.YesNo,
				MessageBoxIcon.Question,
				Framework.UI.Controls.MessageBox.DialogResult.Yes
				) == Framework.UI.Controls.MessageBox.DialogResult.Yes);
		}

		private void deleteGroup()
		{
			if (!validateGroupDelete())
			{
				return;
			}

			// The name is captured first because setNewGroup clears _groupInfo.
			var groupName = _groupInfo.Name;
			setNewGroup();
			_symbolGroupProvider.DeleteGroup(groupName);
		}

		private void setNewGroup()
		{
			// Cleared before the grid refresh so updateSymbolsDataSource loads no symbols and
			// leaves the grid empty.
			_groupInfo = null;
			updateSymbolsGrid();

			_baseGridSymbols.Selections.Clear();
			_baseGridSymbols.EnableRemove = true;

			// Info about new name and new symbols must be lost after closing and reopening the dialog.
			_comboBoxExGroup.Text = string.Empty;
			_comboBoxExGroup.SelectedIndex = -1;
			_comboBoxExGroup.ReadOnly = false;

			_symbolTextBox.Text = string.Empty;
			_symbolTextBox.ReadOnly = false;

			// Resetting the combo box text above may have set the flag through TextChanged, so it
			// is cleared last.
			setGroupWasChanged(false);
		}

		private void setExistingGroup(GroupInfo groupInfo)
		{
			_groupInfo = groupInfo;
			updateSymbolsGrid();

			_baseGridSymbols.Selections.Clear();
			// Read-only groups lock row removal, renaming and adding symbols.
			_baseGridSymbols.EnableRemove = !_groupInfo.IsReadOnly;

			_comboBoxExGroup.Text = _groupInfo.Name;
			_comboBoxExGroup.ReadOnly = _groupInfo.IsReadOnly;

			_symbolTextBox.Text = string.Empty;
			_symbolTextBox.ReadOnly = _groupInfo.IsReadOnly;

			setGroupWasChanged(false);
		}

		private void updateSymbolsGrid()
		{
			// BeginUpdate and SuspendBinding together keep the grid from repainting row by row
			// while the list is rebuilt.
			_baseGridSymbols.BeginUpdate();
			try
			{
				updateSymbolsDataSource();
			}
			finally
			{
				_baseGridSymbols.EndUpdate();
			}
		}

		private void updateSymbolsDataSource()
		{
			_bindingSourceSymbols.SuspendBinding();
			try
			{
				_bindingSourceSymbols.Clear();

				if (_groupInfo != null)
				{
					Array.ForEach(_symbolGroupProvider.GetGroupSymbols(_groupInfo.Name), symbolInfo =>
					{
						_bindingSourceSymbols.Add(symbolInfo);
						// Stored symbols without a description are sent for resolution again;
						// their rows are replaced when the answers arrive.
						if (String.IsNullOrEmpty(symbolInfo.Description))
						{
							_symbolGroupProvider.ResolveSymbolAsync(symbolInfo.IsCommodity, symbolInfo.Name);
						}
					});
				}
			}
			finally
			{
				_bindingSourceSymbols.ResumeBinding();
			}
		}

		private void setGroupWasChanged(bool groupWasChanged)
		{
			_groupWasChanged = groupWasChanged;
			// Apply also needs a non-empty name, so an unnamed new group cannot be applied.
			_buttonApply.Enabled = groupWasChanged && !string.IsNullOrEmpty(_comboBoxExGroup.Text);
		}

		private bool groupChangesAcceptable()
		{
			var groupName = _comboBoxExGroup.Text;
			if (string.IsNullOrEmpty(groupName))
			{
				MessageBox.Show(
					this,
					EMPTY_GROUP_NAME_DIALOG_TEXT,
					EMPTY_GROUP_NAME_DIALOG_CAPTION,
					MessageBoxButtons.OK,
					MessageBoxIcon.Exclamation,
					Framework.UI.Controls.MessageBox.DialogResult.None
					);
				return false;
			}

			// The duplicate check is skipped when the name still equals the current group's name,
			// so saving an unchanged name is allowed.
			if (((_groupInfo == null) && groupAlreadyExists(groupName)) ||
				((_groupInfo != null) && !_groupInfo.Name.Equals(groupName) && groupAlreadyExists(groupName)))
			{
				MessageBox.Show(
					this,
					string.Format(DUPLICATE_GROUP_DIALOG_TEXT, groupName),
					DUPLICATE_GROUP_DIALOG_CAPTION,
					MessageBoxButtons.OK,
					MessageBoxIcon.Exclamation,
					Framework.UI.Controls.MessageBox.DialogResult.None
					);
				return false;
			}

			return true;
		}

		private bool groupAlreadyExists(string groupName)
		{
			// Name equality here is ordinal and case-sensitive.
			return Array.Exists(_symbolGroupProvider.GetGroups(), groupInfo => groupInfo.Name.Equals(groupName));
		}
		
		private void updateAppearanceStyle()
		{
			// Only the buttons and the combo box follow the style; the entry box and grid keep
			// theirs.
			_buttonAdd.Appearance = _appearanceStyle;
			_buttonCancel.Appearance = _appearanceStyle;
			_buttonOk.Appearance = _appearanceStyle;
			_buttonApply.Appearance = _appearanceStyle;
			_comboBoxExGroup.Appearance = _appearanceStyle;
		}

		#endregion
	}
}
