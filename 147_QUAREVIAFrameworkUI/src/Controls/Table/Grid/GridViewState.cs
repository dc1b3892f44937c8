using System.Collections.Generic;
using System.Reflection;
using DevExpress.XtraGrid.Views.Base;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Framework.UI.Controls.Table.Grid
{
    /// <summary>
    /// Keeps a grid view's focused and selected rows across a rebuild of its data. Rows are known
    /// by a key read from each row object along a property path (e.g. <c>"ColumnItem.TypeId"</c>),
    /// so the state comes back even when the rows are new objects at other positions.
    /// </summary>
    public class GridViewState
    {
        private readonly ColumnView _view;
        private readonly string[] _keyPath;
        private readonly List<object> _selectedKeys = new List<object>();
        private object _focusedKey;
        private bool _isSaved;

        /// <summary>Creates the state of <paramref name="view"/>, whose rows are keyed by <paramref name="keyFieldPath"/>.</summary>
        public GridViewState(ColumnView view, string keyFieldPath)
        {
            _view = view.EnsureArgumentNotNull("view");
            _keyPath = keyFieldPath.EnsureArgumentNotNullOrEmpty("keyFieldPath").Split('.');
        }

        /// <summary>Remembers the keys of the focused row and of the selected rows.</summary>
        public void SaveState()
        {
            _selectedKeys.Clear();
            _focusedKey = _view.IsDataRow(_view.FocusedRowHandle) ? getKey(_view.FocusedRowHandle) : null;
            foreach (int handle in _view.GetSelectedRows())
            {
                var key = getKey(handle);
                if (key != null)
                {
                    _selectedKeys.Add(key);
                }
            }
            _isSaved = true;
        }

        /// <summary>
        /// Focuses and selects again the rows whose keys were saved; rows that are gone are left out.
        /// Does nothing before <see cref="SaveState"/>.
        /// </summary>
        public void RestoreState()
        {
            if (!_isSaved)
            {
                return;
            }
            var handles = new Dictionary<object, int>();
            for (int handle = 0; handle < _view.RowCount; handle++)
            {
                var key = getKey(handle);
                if (key != null && !handles.ContainsKey(key))
                {
                    handles.Add(key, handle);
                }
            }
            _view.BeginSelection();
            try
            {
                int focusedHandle;
                if (_focusedKey != null && handles.TryGetValue(_focusedKey, out focusedHandle))
                {
                    _view.FocusedRowHandle = focusedHandle;
                }
                _view.ClearSelection();
                foreach (var key in _selectedKeys)
                {
                    int handle;
                    if (handles.TryGetValue(key, out handle))
                    {
                        _view.SelectRow(handle);
                    }
                }
            }
            finally
            {
                _view.EndSelection();
            }
        }

        private object getKey(int rowHandle)
        {
            object value = _view.GetRow(rowHandle);
            foreach (var name in _keyPath)
            {
                if (value == null)
                {
                    return null;
                }
                var property = value.GetType().GetProperty(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (property == null)
                {
                    return null;
                }
                value = property.GetValue(value, null);
            }
            return value;
        }
    }
}
