// Stands in for the DevExpress library: the in-place editing of the tree list's cells.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.ViewInfo;

namespace DevExpress.XtraTreeList
{
    public partial class TreeList
    {
        private BaseEdit _activeEditor;
        private TreeListNode _editNode;
        private TreeListColumn _editColumn;
        private object _editValue;
        private bool _closingEditor;

        /// <summary>The in-place editor open in the focused cell, or null.</summary>
        public BaseEdit ActiveEditor => _activeEditor;

        /// <summary>The value in the in-place editor, or null when none is open.</summary>
        public object EditingValue => _activeEditor?.EditValue;

        /// <summary>Opens an in-place editor in the focused cell, unless the tree list or column is not editable or a <see cref="ShowingEditor"/> handler cancels.</summary>
        public void ShowEditor()
        {
            TreeListNode node = _focusedNode;
            TreeListColumn column = _focusedColumn;
            if (_activeEditor != null || node == null || column == null || !OptionsBehavior.Editable || !column.OptionsColumn.AllowEdit)
                return;
            var cancel = new CancelEventArgs();
            ShowingEditor?.Invoke(this, cancel);
            if (cancel.Cancel || node != _focusedNode || column != _focusedColumn)
                return;
            MakeNodeVisible(node);
            MakeColumnVisible(column);
            CheckViewInfo();
            RowInfo row = _viewInfo.RowsInfo[node];
            CellInfo cell = row?.Cells.Find(c => c.Column == column);
            if (cell == null)
                return;
            RepositoryItem item = GetCellRepositoryItem(node, column, true);
            BaseEdit editor = item.CreateEditor();
            if (item.BorderStyle == BorderStyles.Default)
                editor.BorderStyle = BorderStyles.NoBorder;
            editor.EditValue = node.GetCellValue(column);
            editor.Bounds = Rectangle.Intersect(cell.Bounds, _viewInfo.ViewRects.Rows);
            editor.KeyDown += onEditorKeyDown;
            editor.Leave += onEditorLeave;
            _activeEditor = editor;
            _editNode = node;
            _editColumn = column;
            _editValue = editor.EditValue;
            Controls.Add(editor);
            editor.BringToFront();
            editor.Focus();
            (editor as TextEdit)?.SelectAll();
            Invalidate(cell.Bounds);
            ShownEditor?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Writes a changed value of the in-place editor to its cell: <see cref="ValidatingEditor"/>
        /// handlers may refuse or change it (then <see cref="InvalidValueException"/> tells the
        /// error); an accepted value raises <see cref="CellValueChanged"/>.
        /// </summary>
        /// <returns>False when the value was refused.</returns>
        public bool PostEditor()
        {
            if (_activeEditor == null)
                return true;
            object value = _activeEditor.EditValue;
            if (Equals(value, _editValue))
                return true;
            var validate = new BaseContainerValidateEditorEventArgs(value);
            ValidatingEditor?.Invoke(this, validate);
            if (!validate.Valid)
            {
                var invalid = new InvalidValueExceptionEventArgs(validate.ErrorText ?? "Invalid value.", validate.Value);
                InvalidValueException?.Invoke(this, invalid);
                if (invalid.ExceptionMode == ExceptionMode.DisplayError)
                    MessageBox.Show(this, invalid.ErrorText, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            value = validate.Value;
            TreeListNode node = _editNode;
            TreeListColumn column = _editColumn;
            _editValue = value;
            if (!Equals(_activeEditor.EditValue, value))
                _activeEditor.EditValue = value;
            node.SetCellValue(column, value);
            CellValueChanged?.Invoke(this, new CellValueChangedEventArgs(column, node, value));
            return true;
        }

        /// <summary>Posts the in-place editor's value and closes it; a refused value keeps it open.</summary>
        public void CloseEditor()
        {
            if (_activeEditor == null || _closingEditor)
                return;
            if (!PostEditor())
                return;
            hideEditor();
        }

        /// <summary>Closes the in-place editor without posting its value.</summary>
        private void hideEditor()
        {
            BaseEdit editor = _activeEditor;
            if (editor == null)
                return;
            _closingEditor = true;
            try
            {
                bool hadFocus = editor.ContainsFocus;
                editor.KeyDown -= onEditorKeyDown;
                editor.Leave -= onEditorLeave;
                _activeEditor = null;
                _editNode = null;
                _editColumn = null;
                _editValue = null;
                Controls.Remove(editor);
                editor.Dispose();
                if (hadFocus && !IsDisposed && CanFocus)
                    Focus();
                Invalidate();
            }
            finally
            {
                _closingEditor = false;
            }
        }

        private void onEditorKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Handled)
                return;
            switch (e.KeyCode)
            {
                case Keys.Enter:
                    e.Handled = true;
                    CloseEditor();
                    break;
                case Keys.Escape:
                    e.Handled = true;
                    hideEditor();
                    break;
            }
        }

        private void onEditorLeave(object sender, EventArgs e)
        {
            if (OptionsBehavior.CloseEditorOnLostFocus && !_closingEditor)
                BeginInvoke(new MethodInvoker(CloseEditor));
        }
    }
}
