/*
 * A base dialog view that lets the user choose which contracts to show, using a checked list of
 * contracts, three radio-button shortcuts that rewrite the list's checks, and two activity-filter
 * checkboxes. Every change path sets _settingsModified. OK and Apply go through
 * applyIndicesSelection, which raises SelectedIndicesChanged with derived-class arguments only
 * when something changed and then clears the flag. OK and Cancel then raise CloseDialog. Derived
 * classes fill the list, track checked indices through UpdateSelectedContractIndicesList and
 * decide through IsFilterConsistent whether OK and Apply may be enabled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls.Button;
using QUAREVIA.Framework.UI.Controls.CheckBox;
using QUAREVIA.Framework.UI.Controls.ListBox;
using QUAREVIA.Framework.UI.Controls.RadioButton;
using QUAREVIA.Framework.UI.Controls.TextBox;
using QUAREVIA.Market.Model.SpreadMatrixContract;
using QUAREVIA.Market.UI.Utility;
using ButtonBase=QUAREVIA.Framework.UI.Controls.Button.Button;
using CheckBox=QUAREVIA.Framework.UI.Controls.CheckBox.CheckBox;
using CheckedListBox=QUAREVIA.Framework.UI.Controls.ListBox.CheckedListBox;
using RadioButton=QUAREVIA.Framework.UI.Controls.RadioButton.RadioButton;
using TextBox=QUAREVIA.Framework.UI.Controls.TextBox.TextBox;

namespace QUAREVIA.Market.UI.Widget.SpreadMatrix.ColumnPicker
{
    // ReSharper disable InconsistentNaming
    internal abstract class ColumnPickerViewBase<TArgs> : UserControl, IDialogView
        where TArgs : EventArgs
    {
        private const string TITLE = "Select contracts to display";
        private RadioButton _selectAllMonthsRadioButton;
        private RadioButton _selectNoneRadioButton;
        private RadioButton _selectEveryRadioButton;
        private TextBox _selectEveryTextBox;
        private TextBox _numberOfMonthsTextBox;
        private Label _selectEveryForLabel;
        private Label _selectEveryMonthLabel;
        private Label _filterAllLegsToDisplayLabel;
        private Panel _buttonsPanel;
        private Panel _controlsPanel;
        private CheckBox _activePriceCheckBox;
        private CheckBox _activeTradeVolumeCheckBox;

        /// <summary>
        /// Dirty flag shared by all change paths. It is cleared only after SelectedIndicesChanged
        /// is raised, so Cancel leaves it set.
        /// </summary>
        protected bool _settingsModified = false;
        protected CheckedListBox SeriesListBox;
        protected ButtonBase OkButton;
        protected ButtonBase ApplyButton;
        protected ButtonBase CancelButton;
        protected Label ListBoxLabel;

        /// <summary>
        /// Bit set of activity filters. The checkbox handlers OR bits in or mask them out, so each
        /// checkbox owns exactly one flag.
        /// </summary>
        protected DataActivityFilters _dataActivityFilter;
        private IContainer components;

        public string Title
        {
            [DebuggerStepThrough] get { return TITLE; }
        }

        ButtonBase IDialogView.AcceptButton
        {
            [DebuggerStepThrough] get { return OkButton; }
        }

        ButtonBase IDialogView.CancelButton
        {
            [DebuggerStepThrough] get { return CancelButton; }
        }

        public event EventHandler CloseDialog;

        /// <summary>
        /// Called only from applyIndicesSelection, and only when settings were modified, to build
        /// the payload for SelectedIndicesChanged.
        /// </summary>
        protected abstract TArgs GetSelectedIndicesChangedArgs();
        /// <summary>
        /// Its result drives the enabled state of both OK and Apply together.
        /// </summary>
        protected abstract bool IsFilterConsistent();

        public ColumnPickerViewBase()
        {
            InitializeComponent();
        }

        /// <summary>
        /// True only when every bit of flag is present, so a multi-bit flag with a partial match
        /// gives false, and a zero flag always matches.
        /// </summary>
        private static bool isDataActivityFilterSelected(DataActivityFilters setOfFlags, DataActivityFilters flag)
        {
            return (setOfFlags & flag) == flag;
        }

        /// <summary>
        /// Marks the settings modified on every call, even when the bit was already in the
        /// requested state.
        /// </summary>
        private void onDataActivityFilterChanged(CheckBox checkBox, DataActivityFilters changedFilter) 
        {
            // update filter bits for checked or unchecked checkbox
            if (checkBox.Checked)
            {
                _dataActivityFilter |= changedFilter;
            }
            else
            {
                _dataActivityFilter &= ~changedFilter;
            }
            _settingsModified = true;
        }

        
        private void activeTradeVolumeCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            onDataActivityFilterChanged(_activeTradeVolumeCheckBox, DataActivityFilters.TradedVolumeFilter);
            UpdateOkAndApplyButtonsEnablement();
        }

        private void activePriceCheckBox_CheckedChanged(object sender, System.EventArgs e)
        {
            onDataActivityFilterChanged(_activePriceCheckBox, DataActivityFilters.PriceFilter);
            UpdateOkAndApplyButtonsEnablement();
        }

        /// <summary>
        /// Apply disables itself after sending the selection. It stays disabled until a later call
        /// to UpdateOkAndApplyButtonsEnablement.
        /// </summary>
        private void applyButton_Click(object sender, EventArgs e)
        {
            applyIndicesSelection();
            ApplyButton.Enabled = false;
        }

        /// <summary>
        /// Closes without applying, so pending changes are dropped from the listeners' view.
        /// </summary>
        private void cancelButton_Click(object sender, EventArgs e)
        {
            EventsHelper.InvokeEventHandler(CloseDialog, this, EventArgs.Empty);
        }

        /// <summary>
        /// Applying comes before closing so that listeners receive the selection while the view is
        /// still open.
        /// </summary>
        private void okButton_Click(object sender, EventArgs e)
        {
            applyIndicesSelection();
            EventsHelper.InvokeEventHandler(CloseDialog, this, EventArgs.Empty);
        }

        /// <summary>
        /// Radio buttons in a group raise CheckedChanged both when checked and when unchecked,
        /// hence the Checked test. The step text boxes are editable only in this mode.
        /// </summary>
        private void selectEveryRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            _numberOfMonthsTextBox.Enabled = _selectEveryRadioButton.Checked;
            _selectEveryTextBox.Enabled = _selectEveryRadioButton.Checked;

            if (_selectEveryRadioButton.Checked)
            {
                updateCheckedItemsInListBoxWithCurrentStep();

                UpdateOkAndApplyButtonsEnablement();
            }
        }

        private void selectAllMonthsRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (_selectAllMonthsRadioButton.Checked)
            {
                setListBoxItemsState(true);
                UpdateOkAndApplyButtonsEnablement();
            }
        }

        private void selectNoneRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (_selectNoneRadioButton.Checked)
            {
                setListBoxItemsState(false);
                UpdateOkAndApplyButtonsEnablement();
            }
        }

        /// <summary>
        /// Shared by both step text boxes. It recomputes the checks without testing the radio mode,
        /// relying on the boxes being disabled outside "Select every".
        /// </summary>
        private void selectEvery_Changed(object sender, EventArgs e)
        {
            updateCheckedItemsInListBoxWithCurrentStep();
        }

        /// <summary>
        /// Focusing the list drops any shortcut mode, so manual check edits are not tied to a radio
        /// button.
        /// </summary>
        private void seriesListBox_Enter(object sender, EventArgs e)
        {
            DeselectRadioButtons();
        }

        /// <summary>
        /// Both values are clamped to the item count. Example: with 10 items, step 3 and a limit of
        /// 7, indices 0, 3 and 6 are checked and index 9 is unchecked because it is not below 7. A
        /// step of 0 unchecks everything and avoids a modulo by zero.
        /// </summary>
        private void updateCheckedItemsInListBoxWithCurrentStep()
        {
            var  numberOfMonths = getTextBoxValue(_numberOfMonthsTextBox, SeriesListBox.Items.Count);
            var selectEveryAmount = getTextBoxValue(_selectEveryTextBox, SeriesListBox.Items.Count);

            SeriesListBox.BeginUpdate();

            for (var index = 0; index < SeriesListBox.Items.Count; index++)
            {
                if (index < numberOfMonths && selectEveryAmount != 0)
                {
                    SeriesListBox.SetItemChecked(index, index % selectEveryAmount == 0);
                }
                else
                {
                    SeriesListBox.SetItemChecked(index, false);
                }
            }

            _settingsModified = true;

            SeriesListBox.EndUpdate();
        }

        /// <summary>
        /// Touches only items whose state differs and sets the dirty flag only if at least one item
        /// changed.
        /// </summary>
        private void setListBoxItemsState(bool itemCheckedState)
        {
            SeriesListBox.BeginUpdate();

            for (var index = 0; index < SeriesListBox.Items.Count; index++)
            {
                if (SeriesListBox.GetItemChecked(index) != itemCheckedState)
                {
                    SeriesListBox.SetItemChecked(index, itemCheckedState);
                    _settingsModified = true;
                }
            }

            SeriesListBox.EndUpdate();
        }

        /// <summary>
        /// The guard means repeated Apply or OK with no changes raises nothing.
        /// </summary>
        private void applyIndicesSelection()
        {
            if (!_settingsModified) return;

            EventsHelper.InvokeEventHandler(SelectedIndicesChanged, this, GetSelectedIndicesChangedArgs());
            _settingsModified = false;
        }

        /// <summary>
        /// Empty text is written back as "0" and selected so the next keystroke replaces it. A
        /// value above maxValue is clamped, written back and the caret is put at the end. Writing
        /// Text raises TextChanged again, so one nested recalculation runs and finds the value
        /// already valid.
        /// </summary>
        private static int getTextBoxValue(TextBoxBase textBox, int maxValue)
        {
            if (string.IsNullOrEmpty(textBox.Text))
            {
                textBox.Text = "0";
                textBox.SelectAll();
                return 0;
            }

            var value = int.Parse(textBox.Text);
            if (value > maxValue)
            {
                value = maxValue;
                textBox.Text = maxValue.ToString();
                textBox.Select(textBox.Text.Length, textBox.Text.Length);
            }

            return value;
        }

        /// <summary>
        /// Only the checkbox states are set here. _dataActivityFilter changes only through the
        /// checkbox handlers.
        /// </summary>
        protected void InitializeDataActivityFilter(DataActivityFilters filter)
        {
            _activePriceCheckBox.Checked      = isDataActivityFilterSelected(filter, DataActivityFilters.PriceFilter);
            _activeTradeVolumeCheckBox.Checked = isDataActivityFilterSelected(filter, DataActivityFilters.TradedVolumeFilter);
        }

        public event EventHandler<TArgs> SelectedIndicesChanged;

        /// <summary>
        /// Keeps selectedIndices in ascending order. Example: with [1, 4, 7], checking item 5
        /// starts at i = min(3, 5) = 3. Entry 7 is not below 5, so i drops to 2, where entry 4 is
        /// below 5, and 5 is inserted at position 2, giving [1, 4, 5, 7]. Indeterminate states and
        /// already-matching states change nothing.
        /// </summary>
        protected void UpdateSelectedContractIndicesList(IList<int> selectedIndices, ItemCheckEventArgs e)
        {
            var index = selectedIndices.IndexOf(e.Index);
            if (index != -1 && (int)e.NewValue == (int)CheckState.Unchecked)
            {
                selectedIndices.RemoveAt(index);//uncheck item
                _settingsModified = true;
                return;
            }
            if (index == -1 && e.NewValue == CheckState.Checked)
            {
                // Looking for an item after which we have to place current one
                // we don't have to place it after the item with greater index,
                // instead we search for the last item having index lesser than current one.
                int i;
                // Starting at min(Count, e.Index) is enough because a sorted list of distinct
                // non-negative indices has at most e.Index entries below e.Index.
                for (i = Math.Min(selectedIndices.Count, e.Index); i >= 0; i--)
                {
                    if (i == 0 || (selectedIndices[i - 1] < e.Index))
                    {
                        break;
                    }
                }

                selectedIndices.Insert(i, e.Index);
                _settingsModified = true;
            }
            return;
        }

        /// <summary>
        /// Rebuilds the list in contract order, so item positions match contract positions and
        /// selectedIndices are read as positions. A null selectedIndices leaves every item
        /// unchecked.
        /// </summary>
        protected void FillListBox(IList<IContractInfo> contracts, IList<int> selectedIndices)
        {
            SeriesListBox.BeginUpdate();
            SeriesListBox.Items.Clear();

            for (var i = 0; i < contracts.Count; i++)
            {
                string expirationString;
                var contract = contracts[i];
                if (contract == null)
                {
                    // A null contract still gets a row so that positions stay aligned.
                    expirationString = "<Not resolved>";
                }
                else if (contract.IsAlias || contract.ContractType == ContractTypes.Butterfly)
                {
                    expirationString = contract.RowContract;
                }
                else
                {
                    expirationString = ExpirationConversion.ToShortExpirationMonth(contract.ContractSuffix);
                }
                var isChecked = (selectedIndices != null) && selectedIndices.Contains(i);
                SeriesListBox.Items.Add(expirationString, isChecked);
            }

            SeriesListBox.EndUpdate();
        }

        /// <summary>
        /// Unchecking here raises CheckedChanged, but each handler acts only on Checked being true,
        /// so the list is left as is. TabStop moves to the button that was last active so that
        /// tabbing lands on it.
        /// </summary>
        protected void DeselectRadioButtons()
        {
            if (_selectEveryRadioButton.Checked)
            {
                _selectEveryRadioButton.Checked = false;
                _selectEveryRadioButton.TabStop = true;
                _selectNoneRadioButton.TabStop = false;
                _selectAllMonthsRadioButton.TabStop = false;
            }

            if (_selectNoneRadioButton.Checked)
            {
                _selectNoneRadioButton.Checked = false;
                _selectEveryRadioButton.TabStop = false;
                _selectNoneRadioButton.TabStop = true;
                _selectAllMonthsRadioButton.TabStop = false;
            }

            if (_selectAllMonthsRadioButton.Checked)
            {
                _selectAllMonthsRadioButton.Checked = false;
                _selectEveryRadioButton.TabStop = false;
                _selectNoneRadioButton.TabStop = false;
                _selectAllMonthsRadioButton.TabStop = true;
            }
        }

        /// <summary>
        /// Called after radio and checkbox changes. Manual list checks reach the derived class
        /// through UpdateSelectedContractIndicesList, which does not call this method.
        /// </summary>
        protected void UpdateOkAndApplyButtonsEnablement()
        {
            var consistent = IsFilterConsistent();
            OkButton.Enabled = consistent;
            ApplyButton.Enabled = consistent;

        }

        #region CODE FOR UI
        /// <summary>
        /// The step box starts at "1" and the limit box starts empty. On first entering "Select
        /// every", the limit therefore becomes "0" and every item is unchecked until a limit is
        /// typed.
        /// </summary>
        private void InitializeComponent()
        {
            OkButton = new ButtonBase();
            CancelButton = new ButtonBase();
            ApplyButton = new ButtonBase();
            ListBoxLabel = new Label();
            SeriesListBox = new CheckedListBox();
            _selectAllMonthsRadioButton = new RadioButton();
            _selectNoneRadioButton = new RadioButton();
            _selectEveryRadioButton = new RadioButton();
            _selectEveryTextBox = new TextBox();
            _selectEveryForLabel = new Label();
            _numberOfMonthsTextBox = new TextBox();
            _selectEveryMonthLabel = new Label();
            _buttonsPanel = new Panel();
            _controlsPanel = new Panel();
            _activePriceCheckBox = new CheckBox();
            _activeTradeVolumeCheckBox = new CheckBox();
            _filterAllLegsToDisplayLabel = new Label();
            _buttonsPanel.SuspendLayout();
            _controlsPanel.SuspendLayout();
            SuspendLayout();
            //
            // OkButton
            //
            OkButton.Image = null;
            OkButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

            OkButton.Location = new Point(82, 5);
            OkButton.Name = "OkButton";
            OkButton.Padding = new Padding(2, 2, 2, 2);
            OkButton.Size = new Size(50, 21);
            OkButton.TabIndex = 1;
            OkButton.TabStop = true;
            OkButton.Text = "OK";
            OkButton.UseVisualStyleBackColor = true;

            OkButton.Font = new Font("Tahoma", 8F, FontStyle.Regular, GraphicsUnit.Point, ((Byte)(204)));
            OkButton.Click += new EventHandler(okButton_Click);
            //
            // CancelButton
            //
            CancelButton.Image = null;
            CancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

            CancelButton.Location = new Point(136, 5);
            CancelButton.Name = "CancelButton";
            CancelButton.Padding = new Padding(2, 2, 2, 2);
            CancelButton.Size = new Size(50, 21);
            CancelButton.TabIndex = 2;
            CancelButton.TabStop = true;
            CancelButton.Text = "Cancel";
            CancelButton.UseVisualStyleBackColor = true;
            CancelButton.Font = new Font("Tahoma", 8F, FontStyle.Regular, GraphicsUnit.Point, ((Byte)(204)));

            CancelButton.Click += new EventHandler(cancelButton_Click);
            //
            // ApplyButton
            //
            ApplyButton.Image = null;
            ApplyButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

            ApplyButton.Location = new Point(190, 5);
            ApplyButton.Name = "ApplyButton";
            ApplyButton.Padding = new Padding(2, 2, 2, 2);
            ApplyButton.Size = new Size(50, 21);
            ApplyButton.TabIndex = 3;
            ApplyButton.TabStop = true;
            ApplyButton.Text = "Apply";
            ApplyButton.UseVisualStyleBackColor = true;

            ApplyButton.Font = new Font("Tahoma", 8F, FontStyle.Regular, GraphicsUnit.Point, ((Byte)(204)));
            ApplyButton.Click += new EventHandler(applyButton_Click);
            //
            // ListBoxLabel
            //
            ListBoxLabel.AutoSize = true;
            ListBoxLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left;
            ListBoxLabel.Location = new Point(5, 51);
            ListBoxLabel.Name = "_availableFieldsLabel";
            ListBoxLabel.Size = new Size(80, 13);
            ListBoxLabel.Text = "Available contracts:";
            //
            // SeriesListBox
            //
            SeriesListBox.Location = new Point(5, 68);
            SeriesListBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            SeriesListBox.Name = "SeriesListBox";
            SeriesListBox.Size = new Size(237, 183);
            SeriesListBox.TabIndex = 1;
            SeriesListBox.TabStop = true;
            SeriesListBox.CheckOnClick = true;
            SeriesListBox.Enter += new EventHandler(seriesListBox_Enter);
            //
            // _selectAllMonthsRadioButton
            //
            _selectAllMonthsRadioButton.AutoSize = true;
            _selectAllMonthsRadioButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;

            _selectAllMonthsRadioButton.Location = new Point(5, 255);
            _selectAllMonthsRadioButton.Name = "_selectAllMonthsRadioButton";
            _selectAllMonthsRadioButton.Size = new Size(68, 17);
            _selectAllMonthsRadioButton.TabIndex = 2;
            _selectAllMonthsRadioButton.TabStop = true;
            _selectAllMonthsRadioButton.Text = "Select all";
            _selectAllMonthsRadioButton.UseVisualStyleBackColor = true;
            _selectAllMonthsRadioButton.CheckedChanged += new EventHandler(selectAllMonthsRadioButton_CheckedChanged);
            //
            // _selectNoneRadioButton
            //
            _selectNoneRadioButton.AutoSize = true;
            _selectNoneRadioButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;

            _selectNoneRadioButton.Location = new Point(5, 272);
            _selectNoneRadioButton.Name = "_selectNoneRadioButton";
            _selectNoneRadioButton.Size = new Size(82, 17);
            _selectNoneRadioButton.TabIndex = 3;
            _selectNoneRadioButton.TabStop = true;
            _selectNoneRadioButton.Text = "Select none";
            _selectNoneRadioButton.UseVisualStyleBackColor = true;
            _selectNoneRadioButton.CheckedChanged += new EventHandler(selectNoneRadioButton_CheckedChanged);
            //
            // _selectEveryRadioButton
            //
            _selectEveryRadioButton.AutoSize = true;
            _selectEveryRadioButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;

            _selectEveryRadioButton.Location = new Point(5, 289);
            _selectEveryRadioButton.Name = "_selectEveryRadioButton";
            _selectEveryRadioButton.Size = new Size(84, 17);
            _selectEveryRadioButton.TabIndex = 4;
            _selectEveryRadioButton.TabStop = true;
            _selectEveryRadioButton.Text = "Select every";
            _selectEveryRadioButton.UseVisualStyleBackColor = true;
            _selectEveryRadioButton.CheckedChanged += new EventHandler(selectEveryRadioButton_CheckedChanged);

            //
            // _selectEveryTextBox
            //
            _selectEveryTextBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;

            _selectEveryTextBox.BorderColor = Color.FromArgb(51, 51, 51);
            _selectEveryTextBox.BorderShadowColor = Color.FromArgb(186, 187, 184);
            _selectEveryTextBox.Enabled = false;
            _selectEveryTextBox.FocusFrameColor = Color.FromArgb(186, 187, 184);
            _selectEveryTextBox.Location = new Point(87, 288);
            _selectEveryTextBox.Name = "_selectEveryTextBox";
            _selectEveryTextBox.Size = new Size(30, 20);
            _selectEveryTextBox.TabIndex = 5;
            _selectEveryTextBox.TabStop = true;
            _selectEveryTextBox.Numeric = true;
            _selectEveryTextBox.Text = "1";
            _selectEveryTextBox.TextAlign = HorizontalAlignment.Center;
            _selectEveryTextBox.TextChanged += new EventHandler(selectEvery_Changed);
            //
            // _selectEveryForLabel
            //
            _selectEveryForLabel.AutoSize = true;
            _selectEveryForLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            _selectEveryForLabel.Location = new Point(120, 292);
            _selectEveryForLabel.Name = "_selectEveryForLabel";
            _selectEveryForLabel.Size = new Size(20, 13);
            _selectEveryForLabel.Text = "for";
            //
            // _numberOfMonthsTextBox
            //
            _numberOfMonthsTextBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;

            _numberOfMonthsTextBox.BorderColor = Color.FromArgb(51, 51, 51);
            _numberOfMonthsTextBox.BorderShadowColor = Color.FromArgb(186, 187, 184);
            _numberOfMonthsTextBox.Enabled = false;
            _numberOfMonthsTextBox.FocusFrameColor = Color.FromArgb(186, 187, 184);
            _numberOfMonthsTextBox.Location = new Point(139, 288);
            _numberOfMonthsTextBox.Name = "_numberOfMonthsTextBox";
            _numberOfMonthsTextBox.Size = new Size(30, 20);
            _numberOfMonthsTextBox.TabIndex = 6;
            _numberOfMonthsTextBox.TabStop = true;
            _numberOfMonthsTextBox.Numeric = true;
            _numberOfMonthsTextBox.TextAlign = HorizontalAlignment.Center;
            _numberOfMonthsTextBox.TextChanged += new EventHandler(selectEvery_Changed);
            //
            // _selectEveryMonthLabel
            //
            _selectEveryMonthLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            _selectEveryMonthLabel.AutoSize = true;
            _selectEveryMonthLabel.Location = new Point(170, 292);
            _selectEveryMonthLabel.Name = "_selectEveryMonthLabel";
            _selectEveryMonthLabel.Size = new Size(41, 13);
            _selectEveryMonthLabel.Text = "contracts";
            //
            //  _filterAllLegsToDisplayLabel
            //
            _filterAllLegsToDisplayLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            _filterAllLegsToDisplayLabel.AutoSize = true;

            _filterAllLegsToDisplayLabel.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point,
                                                        ((Byte)(204)));
            _filterAllLegsToDisplayLabel.Location = new Point(2, 317);
            _filterAllLegsToDisplayLabel.Name = "_filterAllLegsToDisplayLabel";
            _filterAllLegsToDisplayLabel.Size = new Size(105, 29);
            _filterAllLegsToDisplayLabel.Text = @"Filter all legs to display:";

            //
            //  _buttonsPanel
            //
            _buttonsPanel.Dock = DockStyle.Bottom;
            _buttonsPanel.Location = new Point(0, 373);
            _buttonsPanel.Name = "_buttonsPanel";
            _buttonsPanel.Size = new Size(247, 35);
            _buttonsPanel.TabIndex = 6;
            _buttonsPanel.TabStop = true;
            _buttonsPanel.Controls.Add(ApplyButton);
            _buttonsPanel.Controls.Add(CancelButton);
            _buttonsPanel.Controls.Add(OkButton);
            //
            // _activePriceCheckBox
            //
            _activePriceCheckBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;

            _activePriceCheckBox.Location = new Point(5, 336);
            _activePriceCheckBox.Name = "_activePriceCheckBox";
            _activePriceCheckBox.Size = new Size(240, 17);
            _activePriceCheckBox.TabIndex = 10;
            _activePriceCheckBox.Text = "Select contracts with best bid/ask activity";
            _activePriceCheckBox.UseVisualStyleBackColor = true;
            _activePriceCheckBox.CheckedChanged += new EventHandler(activePriceCheckBox_CheckedChanged);

            //
            // _activeTradeVolumeCheckBox
            //
            _activeTradeVolumeCheckBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;

            _activeTradeVolumeCheckBox.Location = new Point(5, 353);
            _activeTradeVolumeCheckBox.Name = "_activeTradeVolumeCheckBox";
            _activeTradeVolumeCheckBox.Size = new Size(240, 17);
            _activeTradeVolumeCheckBox.TabIndex = 11;
            _activeTradeVolumeCheckBox.Text = "Select contracts with traded volume activity";
            _activeTradeVolumeCheckBox.UseVisualStyleBackColor = true;
            _activeTradeVolumeCheckBox.CheckedChanged += new EventHandler(activeTradeVolumeCheckBox_CheckedChanged);
            //
            // _controlsPanel
            //
            _controlsPanel.Dock = DockStyle.Fill;
            _controlsPanel.Location = new Point(0, 0);
            _controlsPanel.Name = "_controlsPanel";
            _controlsPanel.Size = new Size(247, 373);
            _controlsPanel.TabIndex = 1;
            _controlsPanel.TabStop = true;
            _controlsPanel.Controls.Add(_activeTradeVolumeCheckBox);
            _controlsPanel.Controls.Add(_activePriceCheckBox);
            _controlsPanel.Controls.Add(_numberOfMonthsTextBox);
            _controlsPanel.Controls.Add(_selectEveryTextBox);
            _controlsPanel.Controls.Add(_selectEveryRadioButton);
            _controlsPanel.Controls.Add(_selectNoneRadioButton);
            _controlsPanel.Controls.Add(_selectAllMonthsRadioButton);
            _controlsPanel.Controls.Add(_selectEveryMonthLabel);
            _controlsPanel.Controls.Add(_selectEveryForLabel);
            _controlsPanel.Controls.Add(SeriesListBox);
            _controlsPanel.Controls.Add(ListBoxLabel);
            _controlsPanel.Controls.Add(_filterAllLegsToDisplayLabel);
            //
            // ColumnPickerViewBase
            //
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.FromArgb(233, 233, 233);
            Controls.Add(_controlsPanel);
            Controls.Add(_buttonsPanel);
            Name = "ColumnPickerViewBase";
            Size = new Size(247, 379);
            _buttonsPanel.ResumeLayout();
            _controlsPanel.ResumeLayout();
            ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// Releases the components container when disposing explicitly, then lets the base control
        /// dispose its children.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
    // ReSharper restore InconsistentNaming
}
