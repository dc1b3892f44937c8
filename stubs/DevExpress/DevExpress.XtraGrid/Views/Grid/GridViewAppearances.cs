// Stands in for the DevExpress grid: the appearances of the parts of a grid view.
using System;
using System.Collections;
using DevExpress.Utils;

namespace DevExpress.XtraGrid.Views.Grid
{
    /// <summary>
    /// The appearances of the parts of a grid view. A value an appearance sets wins over the
    /// view's default for that part; selection and focus appearances are applied over the row's.
    /// </summary>
    public class GridViewAppearances
    {
        private int _lockCount;

        /// <summary>Creates the appearances.</summary>
        public GridViewAppearances()
        {
            foreach (AppearanceObject appearance in All)
                appearance.Changed += onChanged;
        }

        /// <summary>Raised when an appearance changes, unless held back by <see cref="BeginUpdate"/>.</summary>
        internal event EventHandler Changed;

        /// <summary>Every row.</summary>
        public AppearanceObject Row { get; } = new AppearanceObject();

        /// <summary>Even rows, when the view enables it.</summary>
        public AppearanceObject EvenRow { get; } = new AppearanceObject();

        /// <summary>Odd rows, when the view enables it.</summary>
        public AppearanceObject OddRow { get; } = new AppearanceObject();

        /// <summary>The focused row.</summary>
        public AppearanceObject FocusedRow { get; } = new AppearanceObject();

        /// <summary>The focused cell.</summary>
        public AppearanceObject FocusedCell { get; } = new AppearanceObject();

        /// <summary>Selected rows.</summary>
        public AppearanceObject SelectedRow { get; } = new AppearanceObject();

        /// <summary>Selected rows while the grid has not the focus.</summary>
        public AppearanceObject HideSelectionRow { get; } = new AppearanceObject();

        /// <summary>Column headers.</summary>
        public AppearanceObject HeaderPanel { get; } = new AppearanceObject();

        /// <summary>Headers of selected columns.</summary>
        public AppearanceObject HeaderPanelSelected { get; } = new AppearanceObject();

        /// <summary>The row indicator.</summary>
        public AppearanceObject RowHeader { get; } = new AppearanceObject();

        /// <summary>The row indicator of selected rows.</summary>
        public AppearanceObject RowHeaderSelected { get; } = new AppearanceObject();

        /// <summary>The space below the rows.</summary>
        public AppearanceObject Empty { get; } = new AppearanceObject();

        /// <summary>Every appearance of the view, for change notification.</summary>
        internal virtual AppearanceObject[] All => new[] { Row, EvenRow, OddRow, FocusedRow, FocusedCell, SelectedRow, HideSelectionRow, HeaderPanel, HeaderPanelSelected, RowHeader, RowHeaderSelected, Empty };

        /// <summary>Every appearance of the view.</summary>
        public IEnumerator GetEnumerator()
        {
            return All.GetEnumerator();
        }

        /// <summary>Holds back change notification until <see cref="EndUpdate"/>.</summary>
        public void BeginUpdate()
        {
            _lockCount++;
        }

        /// <summary>Ends a <see cref="BeginUpdate"/> and notifies the change.</summary>
        public void EndUpdate()
        {
            if (_lockCount > 0 && --_lockCount == 0)
                Changed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Subscribes to the appearances a derived class adds.</summary>
        internal void Watch(AppearanceObject appearance)
        {
            appearance.Changed += onChanged;
        }

        private void onChanged(object sender, EventArgs e)
        {
            if (_lockCount == 0)
                Changed?.Invoke(this, EventArgs.Empty);
        }
    }
}
