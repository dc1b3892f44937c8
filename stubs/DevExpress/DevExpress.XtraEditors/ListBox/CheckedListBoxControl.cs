// Stands in for the DevExpress library: a list box whose items have check boxes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using ItemCheckEventArgs = DevExpress.XtraEditors.Controls.ItemCheckEventArgs;
using ItemCheckEventHandler = DevExpress.XtraEditors.Controls.ItemCheckEventHandler;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.ViewInfo;

namespace DevExpress.XtraEditors
{
    /// <summary>
    /// A list box of <see cref="CheckedListBoxItem"/>s, each with a check box. Check changes go
    /// through <see cref="SetItemCheckStateCore"/> and raise <see cref="ItemCheck"/>.
    /// </summary>
    public class BaseCheckedListBoxControl : BaseListBoxControl
    {
        /// <summary>Creates an empty checked list box.</summary>
        public BaseCheckedListBoxControl()
        {
            Items.Changed += (sender, e) => OnItemsChanged();
        }

        /// <summary>Raised after an item's check state changed.</summary>
        public event ItemCheckEventHandler ItemCheck;

        /// <summary>The items.</summary>
        public CheckedListBoxItemCollection Items { get; } = new CheckedListBoxItemCollection();

        /// <summary>The checked items.</summary>
        public IList CheckedItems => CheckedIndices.Select(i => (object)Items[i]).ToList();

        /// <summary>The indices of the checked items.</summary>
        public IList<int> CheckedIndices => Enumerable.Range(0, Items.Count).Where(i => Items[i].CheckState == CheckState.Checked).ToList();

        /// <inheritdoc />
        internal override IList ItemsCore => Items;

        /// <summary>The check state of an item.</summary>
        public CheckState GetItemCheckState(int index)
        {
            return index >= 0 && index < Items.Count ? Items[index].CheckState : CheckState.Unchecked;
        }

        /// <summary>Whether an item is checked.</summary>
        public bool GetItemChecked(int index)
        {
            return GetItemCheckState(index) == CheckState.Checked;
        }

        /// <summary>Checks every item.</summary>
        public void CheckAll()
        {
            setAll(Enumerable.Range(0, Items.Count), CheckState.Checked);
        }

        /// <summary>Unchecks every item.</summary>
        public void UnCheckAll()
        {
            setAll(Enumerable.Range(0, Items.Count), CheckState.Unchecked);
        }

        /// <summary>Checks the selected items.</summary>
        public void CheckSelectedItems()
        {
            setAll(SelectedIndices.ToList(), CheckState.Checked);
        }

        /// <summary>Unchecks the selected items.</summary>
        public void UnCheckSelectedItems()
        {
            setAll(SelectedIndices.ToList(), CheckState.Unchecked);
        }

        /// <summary>Whether every selected item is checked.</summary>
        public bool IsAllSelectedItemsChecked()
        {
            return SelectedIndices.Count > 0 && SelectedIndices.All(GetItemChecked);
        }

        /// <summary>Toggles an item between checked and unchecked.</summary>
        protected internal void OnChangeCheck(int index)
        {
            if (index < 0 || index >= Items.Count)
                return;
            SetItemCheckStateCore(index, GetItemChecked(index) ? CheckState.Unchecked : CheckState.Checked);
        }

        /// <summary>Whether an item can be checked.</summary>
        protected internal bool GetItemEnabledCore(int index)
        {
            return index >= 0 && index < Items.Count && Items[index].Enabled;
        }

        /// <summary>Sets an item's check state and raises <see cref="ItemCheck"/> when it changed.</summary>
        protected virtual void SetItemCheckStateCore(int index, CheckState value)
        {
            if (index < 0 || index >= Items.Count || Items[index].CheckState == value)
                return;
            Items[index].CheckState = value;
            ItemCheck?.Invoke(this, new ItemCheckEventArgs(index, value));
        }

        /// <inheritdoc />
        internal override string GetItemText(int index)
        {
            return index >= 0 && index < Items.Count ? Items[index].ToString() : string.Empty;
        }

        /// <inheritdoc />
        internal override object GetItemValue(int index)
        {
            return index >= 0 && index < Items.Count ? Items[index].Value : null;
        }

        /// <inheritdoc />
        protected override ListBoxControlHandler CreateHandler()
        {
            return new CheckedListBoxControlHandler(this);
        }

        private void setAll(IEnumerable<int> indices, CheckState state)
        {
            BeginUpdate();
            try
            {
                foreach (int index in indices)
                    SetItemCheckStateCore(index, state);
            }
            finally
            {
                EndUpdate();
            }
        }
    }

    /// <summary>A checked list box laid out and painted with its check column.</summary>
    public class CheckedListBoxControl : BaseCheckedListBoxControl
    {
        /// <summary>The layout of the list.</summary>
        protected internal new CheckedListBoxViewInfo ViewInfo => base.ViewInfo as CheckedListBoxViewInfo;

        /// <inheritdoc />
        protected override BaseStyleControlViewInfo CreateViewInfo()
        {
            return new CheckedListBoxViewInfo(this);
        }

        /// <inheritdoc />
        protected override BaseControlPainter CreatePainter()
        {
            return new BaseListBoxPainter();
        }
    }
}
