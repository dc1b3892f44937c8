/*
 * A wizard page for choosing what to export. The host fills one checked list with either
 * components (SetAvailableComponents) or folders (SetAvailableFolders), and the user's checks are
 * recorded in _selectedComponents or _selectedFolders. These records outlive any refill of the
 * list and are re-applied by checkSelectedComponents or checkSelectedFolders, so checks made under
 * one component type survive switching to another. Selection and focus changes are raised as
 * events; the host answers them by calling SetDependentComponents and SetComponentInfo.
 * ValidatePage blocks moving on until at least one component or folder is recorded.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.ICSupportTools.Controls.Wizard;
using QUAREVIA.ICSupportTools.ExportImport.Properties;

namespace QUAREVIA.ICSupportTools.ExportImport.Export
{
    internal partial class SelectComponentsToIncludePageControl : WizardPageControl
    {
        /// <summary>
        /// Names given to the two link areas of _selectLink in the constructor;
        /// selectLinkLinkClicked tells them apart by these names.
        /// </summary>
        private const string LINK_NAME_SELECT_ALL = "All";
        private const string LINK_NAME_SELECT_NONE = "None";

        /// <summary>
        /// ID of the component last focused or selected in either list; whichever list acted most
        /// recently wins.
        /// </summary>
        private Guid? _lastSelectedComponentID;
        /// <summary>
        /// Set while code restores check marks, so availableComponentsListBoxItemCheck ignores
        /// those changes and does not treat them as user edits.
        /// </summary>
        private bool _isCheckingSelectedItems;
        /// <summary>
        /// Keyed by component ID, so a component is recorded once. Clearing the list does not clear
        /// this dictionary; only unchecking an item removes an entry.
        /// </summary>
        private readonly Dictionary<Guid, ComponentDataItem> _selectedComponents = new Dictionary<Guid, ComponentDataItem>();
        /// <summary>
        /// Folder names compared without regard to case, so two names differing only in case count
        /// as one folder.
        /// </summary>
        private readonly CaseInsensitiveStringSet _selectedFolders = new CaseInsensitiveStringSet();

        public event EventHandler SelectedComponentTypeChanged;
        public event EventHandler SelectedAvailableComponentChanged;
        public event EventHandler SelectedDependentComponentChanged;
        public event EventHandler ShowSelectedComponentInfo;
        public event EventHandler<UnlockComponentEventArgs> UnlockSelectedComponent;

        public SelectComponentsToIncludePageControl()
        {
            InitializeComponent();
            // Clearing first leaves only the two links added below. Their start offsets and
            // lengths index into the label's resource text, so changing that text means changing
            // these numbers too.
            _selectLink.Links.Clear();
            _selectLink.Links.Add(8, 3).Name = LINK_NAME_SELECT_ALL;
            _selectLink.Links.Add(13, 4).Name = LINK_NAME_SELECT_NONE;
            VisibleControlButtons = WizardControlButtons.Back | WizardControlButtons.Next;
        }

        public void SetComponentTypes(IEnumerable<ExportedComponentType> componentTypes)
        {
            // Only the first call binds; later calls return at once while the combo box holds any
            // items, even if a different sequence is passed.
            if (_componentTypeComboBox.Items.Count != 0)
            {
                return;
            }
            _componentTypeComboBox.DataSource = componentTypes;
        }

        public void SetAvailableComponents(IEnumerable<ComponentDataItem> availableComponents)
        {
            _availableComponentsListBox.BeginUpdate();
            try
            {
                // The current selection is remembered before the list is cleared, and is matched
                // back by ID rather than by reference, since the refilled list may hold new
                // instances.
                ComponentDataItem selectedComponent = _availableComponentsListBox.SelectedValue as ComponentDataItem;
                _availableComponentsListBox.Items.Clear();
                if (availableComponents != null)
                {
                    foreach (ComponentDataItem component in availableComponents)
                    {
                        CheckedListBoxItem item = new CheckedListBoxItem(component, component.Name);
                        // Components that cannot be exported are still listed but disabled.
                        item.Enabled = component.CanBeExported;
                        _availableComponentsListBox.Items.Add(item);
                    }
                }
                if (selectedComponent != null)
                {
                    foreach (CheckedListBoxItem item in _availableComponentsListBox.Items)
                    {
                        ComponentDataItem component = item.Value as ComponentDataItem;
                        if (component != null && component.ID == selectedComponent.ID)
                        {
                            _availableComponentsListBox.SelectedItem = item;
                            break;
                        }
                    }
                }
                // With no earlier selection, the selection is set to null explicitly rather than
                // left to whatever adding items produced.
                if (selectedComponent == null)
                {
                    _availableComponentsListBox.SelectedValue = selectedComponent;
                }
                // Runs after the refill so recorded components reappear checked.
                checkSelectedComponents();
            }
            finally
            {
                _availableComponentsListBox.EndUpdate();
            }
        }

        /// <summary>
        /// Folders share the same list as components; availableComponentsListBoxItemCheck tells the
        /// two apart by the item's Value type.
        /// </summary>
        public void SetAvailableFolders(IEnumerable<FolderDataItem> availableFolders)
        {
            _availableComponentsListBox.BeginUpdate();
            try
            {
                _availableComponentsListBox.Items.Clear();
                if (availableFolders != null)
                {
                    foreach (FolderDataItem folder in availableFolders)
                    {
                        CheckedListBoxItem item = new CheckedListBoxItem(folder, folder.Name);
                        _availableComponentsListBox.Items.Add(item);
                    }
                }
                checkSelectedFolders();
            }
            finally
            {
                _availableComponentsListBox.EndUpdate();
            }
        }

        public void SetDependentComponents(IEnumerable<ComponentDataItem> dependentComponents)
        {
            _dependentComponentsListBox.DataSource = dependentComponents;
        }

        public void SetComponentInfo(ComponentDataItem componentDataItem)
        {
            if (componentDataItem == null)
            {
                _typeLabel.Text = null;
                _creatorLabel.Text = null;
                _passwordedLabel.Text = null;
                _denyExportLabel.Text = null;
            }
            else
            {
                _typeLabel.Text = EnumUtil.GetEnumDescription(componentDataItem.Info.Type);
                _creatorLabel.Text = componentDataItem.Info.Creator;
                _passwordedLabel.Text = getBooleanDisplayValue(componentDataItem.IsPassworded);
                _denyExportLabel.Text = getBooleanDisplayValue(componentDataItem.IsExportingDenied);
            }
            _componentInfoButton.Enabled = componentDataItem != null;
            // Unlock is offered only for a component that is both locked and denied export.
            _unlockButton.Enabled = componentDataItem != null && componentDataItem.IsLocked && componentDataItem.IsExportingDenied;
        }

        /// <summary>
        /// Null or non-exportable entries are skipped and make allSelected false, and IDs already
        /// recorded are not added twice. For example, three entries with one not exportable record
        /// two IDs, check them, then show one warning. Nothing is removed from the selection here.
        /// </summary>
        public void SelectComponents(IEnumerable<ComponentDataItem> components)
        {
            bool allSelected = true;
            foreach (ComponentDataItem component in components)
            {
                if (component != null && component.CanBeExported)
                {
                    if (!_selectedComponents.ContainsKey(component.ID))
                    {
                        _selectedComponents.Add(component.ID, component);
                    }
                }
                else
                {
                    allSelected = false;
                }
            }
            // Checks are applied before the warning, so the list already reflects what was added
            // while the message box is open.
            checkSelectedComponents();
            if (!allSelected)
            {
                MessageBox.Show(Resources.NotAllComponentsChecked, Resources.NotAllComponentsCheckedCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        public ExportedComponentType SelectedComponentType
        {
            [DebuggerStepThrough]
            get { return (ExportedComponentType)_componentTypeComboBox.SelectedItem; }
        }

        public Guid? SelectedAvailableComponentID
        {
            [DebuggerStepThrough]
            get
            {
                // When more than one item is selected, no single ID is reported.
                if (_availableComponentsListBox.SelectedItems.Count > 1)
                {
                    return null;
                }
                // The cast yields null for a folder item or when nothing is selected, and the
                // property then returns null.
                ComponentDataItem component = _availableComponentsListBox.SelectedValue as ComponentDataItem;
                if (component != null)
                {
                    return component.ID;
                }
                return null;
            }
        }

        public Guid? LastSelectedComponentID
        {
            [DebuggerStepThrough]
            get { return _lastSelectedComponentID; }
        }

        public IDictionary<Guid, ComponentDataItem> SelectedComponents
        {
            [DebuggerStepThrough]
            get { return _selectedComponents; }
        }

        public IEnumerable<string> SelectedFolders
        {
            [DebuggerStepThrough]
            get { return _selectedFolders; }
        }

        public override bool ValidatePage()
        {
            if (!base.ValidatePage())
            {
                return false;
            }
            // Passing needs at least one recorded component or one recorded folder; either is
            // enough.
            if (CollectionsUtil.IsEmpty(SelectedComponents) && CollectionsUtil.IsEmpty(SelectedFolders))
            {
                MessageBox.Show(Resources.SelectComponentToExport, ParentForm.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }
            return true;
        }

        private void checkSelectedComponents()
        {
            _isCheckingSelectedItems = true;
            try
            {
                // Only sets Checked and never unchecks, relying on the list having just been
                // refilled with unchecked items.
                foreach (CheckedListBoxItem item in _availableComponentsListBox.Items)
                {
                    ComponentDataItem component = item.Value as ComponentDataItem;
                    if (component != null && _selectedComponents.ContainsKey(component.ID))
                    {
                        item.CheckState = CheckState.Checked;
                    }
                }
            }
            finally
            {
                _isCheckingSelectedItems = false;
            }
        }

        private void checkSelectedFolders()
        {
            _isCheckingSelectedItems = true;
            try
            {
                foreach (CheckedListBoxItem item in _availableComponentsListBox.Items)
                {
                    FolderDataItem folder = item.Value as FolderDataItem;
                    if (folder != null && _selectedFolders.Contains(folder.Name))
                    {
                        item.CheckState = CheckState.Checked;
                    }
                }
            }
            finally
            {
                _isCheckingSelectedItems = false;
            }
        }

        private void trySetAvailableComponentsChecked(bool @checked)
        {
            if (@checked)
            {
                _availableComponentsListBox.CheckAll();
            }
            else
            {
                _availableComponentsListBox.UnCheckAll();
            }
        }

        private void onSelectedAvailableComponentChanged()
        {
            // The ID is stored before the event is raised, so handlers can read it through
            // LastSelectedComponentID.
            _lastSelectedComponentID = SelectedAvailableComponentID;
            EventsHelper.InvokeEventHandler(SelectedAvailableComponentChanged, this, EventArgs.Empty);
        }

        private void onSelectedDependentComponentChanged()
        {
            // The cast relies on the list's ValueMember being "ID"; it gives null when nothing is
            // selected.
            _lastSelectedComponentID = (Guid?)_dependentComponentsListBox.SelectedValue;
            EventsHelper.InvokeEventHandler(SelectedDependentComponentChanged, this, EventArgs.Empty);
        }

        private static string getBooleanDisplayValue(bool value)
        {
            return value ? Resources.DisplayTextForTrueBooleanValue : Resources.DisplayTextForFalseBooleanValue;
        }

        private void componentTypeComboBoxSelectedValueChanged(object sender, EventArgs e)
        {
            EventsHelper.InvokeEventHandler(SelectedComponentTypeChanged, this, EventArgs.Empty);
        }

        private void availableComponentsListBoxSelectedValueChanged(object sender, EventArgs e)
        {
            onSelectedAvailableComponentChanged();
        }

        /// <summary>
        /// Entering the list also raises the event, so focusing it again repoints
        /// LastSelectedComponentID to its selection even if that selection did not change.
        /// </summary>
        private void availableComponentsListBoxEnter(object sender, EventArgs e)
        {
            onSelectedAvailableComponentChanged();
        }

        private void availableComponentsListBoxItemCheck(object sender, DevExpress.XtraEditors.Controls.ItemCheckEventArgs e)
        {
            // Skips changes made by checkSelectedComponents or checkSelectedFolders and any index
            // outside the list.
            if (_isCheckingSelectedItems || e.Index < 0 || e.Index >= _availableComponentsListBox.Items.Count)
            {
                return;
            }
            CheckedListBoxItem item = _availableComponentsListBox.Items[e.Index];
            ComponentDataItem component = item.Value as ComponentDataItem;
            if (component != null)
            {
                // The item's current CheckState is taken as the new state; any other state leaves
                // the records unchanged.
                if (item.CheckState == CheckState.Unchecked)
                {
                    _selectedComponents.Remove(component.ID);
                }
                else if (item.CheckState == CheckState.Checked && !_selectedComponents.ContainsKey(component.ID))
                {
                    _selectedComponents.Add(component.ID, component);
                }
            }
            else
            {
                FolderDataItem folder = item.Value as FolderDataItem;
                if (folder != null)
                {
                    // Folders go into the name set; a name added twice is still held once.
                    if (item.CheckState == CheckState.Unchecked)
                    {
                        _selectedFolders.Remove(folder.Name);
                    }
                    else if (item.CheckState == CheckState.Checked)
                    {
                        _selectedFolders.Add(folder.Name);
                    }
                }
            }
        }

        private void dependentComponentsListBoxSelectedValueChanged(object sender, EventArgs e)
        {
            // Only reacts while the list has focus, so rebinding in SetDependentComponents does
            // not overwrite LastSelectedComponentID or raise the event.
            if (_dependentComponentsListBox.Focused)
            {
                onSelectedDependentComponentChanged();
            }
        }

        private void dependentComponentsListBoxEnter(object sender, EventArgs e)
        {
            // Entering the dependent list points LastSelectedComponentID at its selection,
            // mirroring availableComponentsListBoxEnter.
            onSelectedDependentComponentChanged();
        }

        private void componentInfoButtonClick(object sender, EventArgs e)
        {
            EventsHelper.InvokeEventHandler(ShowSelectedComponentInfo, this, EventArgs.Empty);
        }

        private void unlockButtonClick(object sender, EventArgs e)
        {
            // The entered password is passed to UnlockSelectedComponent handlers in the event
            // args, and they perform the unlock. Cancelling the dialog raises nothing.
            TextEntryDialog dialog = new TextEntryDialog();
            dialog.Mode = TextEntryFormMode.CheckPassword;
            dialog.Text = ParentForm.Text;
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                UnlockComponentEventArgs args = new UnlockComponentEventArgs(dialog.EnteredText);
                EventsHelper.InvokeEventHandler(UnlockSelectedComponent, this, args);
            }
        }

        private void selectLinkLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Only left clicks act; other buttons are ignored.
            if (e.Button != MouseButtons.Left)
            {
                return;
            }
            if (e.Link.Name == LINK_NAME_SELECT_ALL)
            {
                trySetAvailableComponentsChecked(true);
            }
            else if (e.Link.Name == LINK_NAME_SELECT_NONE)
            {
                trySetAvailableComponentsChecked(false);
            }
        }

        /// <summary>
        /// Shows the same warning that SelectComponents shows when some components could not be
        /// selected.
        /// </summary>
        private void availableComponentsListBoxNotAllItemsChecked(object sender, EventArgs e)
        {
            MessageBox.Show(Resources.NotAllComponentsChecked, Resources.NotAllComponentsCheckedCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }
    }
}
