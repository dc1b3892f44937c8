// Stands in for the DevExpress library: the appearances of the parts of a tree list.
using System;
using System.Collections;
using System.Collections.Generic;
using DevExpress.Utils;

namespace DevExpress.XtraTreeList
{
    /// <summary>The appearances of the parts of a tree list; enumerating yields each of them.</summary>
    public class TreeListAppearanceCollection : IEnumerable
    {
        private int _lockCount;
        private bool _changedWhileLocked;

        internal TreeListAppearanceCollection()
        {
            foreach (AppearanceObject appearance in all())
                appearance.Changed += onAppearanceChanged;
        }

        /// <summary>Raised when an appearance changes outside a <see cref="BeginUpdate"/>.</summary>
        internal event EventHandler Changed;

        public AppearanceObject Row { get; } = new AppearanceObject();
        public AppearanceObject EvenRow { get; } = new AppearanceObject();
        public AppearanceObject OddRow { get; } = new AppearanceObject();
        public AppearanceObject FocusedRow { get; } = new AppearanceObject();
        public AppearanceObject FocusedCell { get; } = new AppearanceObject();
        public AppearanceObject SelectedRow { get; } = new AppearanceObject();
        public AppearanceObject HideSelectionRow { get; } = new AppearanceObject();
        public AppearanceObject TreeLine { get; } = new AppearanceObject();
        public AppearanceObject HeaderPanel { get; } = new AppearanceObject();
        public AppearanceObject Empty { get; } = new AppearanceObject();
        public AppearanceObject Preview { get; } = new AppearanceObject();

        /// <summary>Stops change notification until <see cref="EndUpdate"/>.</summary>
        public void BeginUpdate()
        {
            _lockCount++;
        }

        /// <summary>Ends a <see cref="BeginUpdate"/> and notifies once if anything changed.</summary>
        public void EndUpdate()
        {
            if (_lockCount > 0 && --_lockCount == 0 && _changedWhileLocked)
            {
                _changedWhileLocked = false;
                Changed?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>Yields every appearance.</summary>
        public IEnumerator GetEnumerator()
        {
            return all().GetEnumerator();
        }

        private IEnumerable<AppearanceObject> all()
        {
            return new[] { Row, EvenRow, OddRow, FocusedRow, FocusedCell, SelectedRow, HideSelectionRow, TreeLine, HeaderPanel, Empty, Preview };
        }

        private void onAppearanceChanged(object sender, EventArgs e)
        {
            if (_lockCount > 0)
                _changedWhileLocked = true;
            else
                Changed?.Invoke(this, EventArgs.Empty);
        }
    }
}
