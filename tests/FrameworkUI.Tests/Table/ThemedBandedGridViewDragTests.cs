/*
 * Drives a ThemedBandedGridView inside a GridTable with synthetic left-button mouse events. It
 * tests cell drag-and-drop, dragging rows by their header, cancellable mouse selection and
 * best-fit column width. Each test gets a fresh 300 by 200 table with one band holding a Symbol
 * and a Quantity column over three rows, created as a control before the test runs. The helpers
 * find a cell's centre from the view info and feed presses, moves and releases through MouseTable.
 * Handlers attached to the view's events decide whether a drag may start, where it may drop and
 * whether a selection goes ahead; the tests then check the events raised and the view's state.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.BandedGrid;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using NUnit.Framework;
using QUAREVIA.Framework.UI.Controls.Table.CellEditors;
using QUAREVIA.Framework.UI.Controls.Table.Grid;
using QUAREVIA.Framework.UI.Controls.Table.Grid.ThemedView;
using QUAREVIA.Framework.UI.DataSource;

namespace FrameworkUI.Tests.Table
{
    [TestFixture]
    public class ThemedBandedGridViewDragTests
    {
        /// <summary>
        /// Read-only properties named exactly as the columns' field names, so the view binds Symbol
        /// and Quantity to them.
        /// </summary>
        public class Row
        {
            public Row(string symbol, int quantity)
            {
                Symbol = symbol;
                Quantity = quantity;
            }

            public string Symbol { get; }
            public int Quantity { get; }
        }

        /// <summary>A table whose mouse input the test drives.</summary>
        private sealed class MouseTable : GridTable
        {
            /// <summary>
            /// Calls the protected handlers directly, so no real mouse or window messages are
            /// needed; presses and releases carry a click count of 1, moves carry 0.
            /// </summary>
            public void Press(Point p) { OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0)); }
            public void Move(Point p) { OnMouseMove(new MouseEventArgs(MouseButtons.Left, 0, p.X, p.Y, 0)); }
            public void Release(Point p) { OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0)); }
        }

        private MouseTable _table;
        private ThemedBandedGridView _view;
        private BandedGridColumn _symbol;
        private BandedGridColumn _quantity;

        [SetUp]
        public void SetUp()
        {
            _table = new MouseTable { Size = new Size(300, 200) };
            _view = new ThemedBandedGridView(_table);
            _table.MainView = _view;
            var band = _view.Bands.Add();
            _symbol = addColumn(band, "Symbol");
            _quantity = addColumn(band, "Quantity");
            _table.DataSource = new List<Row> { new Row("ES", 1), new Row("NQ", 2), new Row("CL", 3) };
            // Creating the control before the tests lets the view lay out its cells, whose bounds
            // centre reads.
            _table.CreateControl();
        }

        [TearDown]
        public void TearDown()
        {
            _table.Dispose();
        }

        /// <summary>
        /// Adds the column to the view's columns, then places it in the band.
        /// </summary>
        private BandedGridColumn addColumn(GridBand band, string fieldName)
        {
            var column = _view.Columns.Add();
            column.FieldName = fieldName;
            column.Visible = true;
            band.Columns.Add(column);
            return column;
        }

        private Point centre(int rowHandle, GridColumn column)
        {
            // Gives null for a cell not currently shown; the assert turns that into a clear
            // failure instead of a NullReferenceException.
            var cell = ((GridViewInfo)_view.GetViewInfo()).GetGridCellInfo(rowHandle, column);
            Assert.That(cell, Is.Not.Null, "cell shown");
            // Integer centre of the cell, e.g. X 10 and width 75 give 10 + 37 = 47.
            return new Point(cell.Bounds.X + cell.Bounds.Width / 2, cell.Bounds.Y + cell.Bounds.Height / 2);
        }

        [Test]
        public void ACellDraggedOntoATargetTheHandlerAcceptsIsDroppedThere()
        {
            _view.AllowDragCell = true;
            var started = new List<DragCellEventArgs>();
            var completed = new List<DragDropCellEventArgs>();
            int canceled = 0;
            // Every start is recorded, but only drags from the Quantity column are allowed to
            // proceed.
            _view.DragDropCellStarting += (sender, e) =>
            {
                started.Add(e);
                e.CanDrag = e.SourceCell.Column == _quantity;
            };
            // A drop is accepted only over row 2, so a release over row 1 is refused.
            _view.DragDropCellValidating += (sender, e) => e.CanDrop = e.TargetHitInfo.RowHandle == 2;
            _view.DragDropCellCompleted += (sender, e) => completed.Add(e);
            _view.DragDropCellCanceled += (sender, e) => canceled++;

            _table.Press(centre(0, _quantity));
            // Moving onto the next row starts the drag, and both flags must already be set while
            // it is in progress.
            _table.Move(centre(1, _quantity));
            Assert.That(_view.IsDraggingCell && _view.IsDraggingGridObject);
            _table.Move(centre(2, _quantity));
            // A release over row 2 is accepted: one completed event with row 2 and the Quantity
            // column, no cancel, and the drag flag cleared afterwards.
            _table.Release(centre(2, _quantity));

            Assert.That(started.Single().SourceCell.RowHandle, Is.EqualTo(0));
            Assert.That(completed.Single().TargetCell.RowHandle, Is.EqualTo(2));
            Assert.That(completed.Single().TargetCell.Column, Is.SameAs(_quantity));
            Assert.That(canceled, Is.EqualTo(0));
            Assert.That(_view.IsDraggingCell, Is.False);

            // Released over a cell the handler refuses: the drag is cancelled, nothing is dropped.
            _table.Press(centre(0, _quantity));
            _table.Move(centre(1, _quantity));
            _table.Release(centre(1, _quantity));
            Assert.That(completed.Count, Is.EqualTo(1));
            Assert.That(canceled, Is.EqualTo(1));
        }

        [Test]
        public void RowsDraggedByTheirHeaderAreReportedWithTheRowTheyAreDroppedBefore()
        {
            // With FirstColumnAsRowHeaders set, pressing in the Symbol column and moving drags the
            // whole row rather than a cell.
            _view.FirstColumnAsRowHeaders = true;
            _view.OptionsSelection.MultiSelect = true;
            _view.OptionsSelection.MultiSelectMode = GridMultiSelectMode.CellSelect;
            var dropped = new List<DragDropRowsEventArgs>();
            _view.DragDropRowsCompleted += (sender, e) => dropped.Add(e);

            _table.Press(centre(0, _symbol));
            _table.Move(centre(1, _symbol));
            Assert.That(_view.IsDraggingRows());
            _table.Move(centre(2, _symbol));
            // While the drag is over row 2, the view info holds a non-empty insert rectangle where
            // the rows would land; after the drop it is empty again.
            Assert.That(((ThemedBandedGridViewInfo)_view.GetViewInfo()).RowInsertRect.IsEmpty, Is.False);
            _table.Release(centre(2, _symbol));

            // The event reports the row the dragged rows land before (2) and the rows being
            // dragged, here only row 0.
            Assert.That(dropped.Single().RowHandle, Is.EqualTo(2));
            Assert.That(dropped.Single().SelectedRowHandles, Is.EqualTo(new[] { 0 }));
            Assert.That(((ThemedBandedGridViewInfo)_view.GetViewInfo()).RowInsertRect.IsEmpty);
        }

        [Test]
        public void AMouseSelectionTheHandlerCancelsLeavesOnlyTheClickedCellSelected()
        {
            _view.OptionsSelection.MultiSelect = true;
            _view.OptionsSelection.MultiSelectMode = GridMultiSelectMode.CellSelect;
            bool allow = false;
            // Cancelling StartingMouseSelection stops the drag from extending the selection; allow
            // flips this between the two passes below.
            _view.StartingMouseSelection += (sender, e) => e.Cancel = !allow;

            _table.Press(centre(0, _quantity));
            _table.Move(centre(2, _quantity));
            _table.Release(centre(2, _quantity));
            Assert.That(_view.IsCellSelected(2, _quantity), Is.False);

            allow = true;
            _table.Press(centre(0, _quantity));
            _table.Move(centre(2, _quantity));
            _table.Release(centre(2, _quantity));
            // In CellSelect mode the drag selects rows 0 to 2 in the Quantity column only, so the
            // Symbol cell of row 1 stays unselected.
            Assert.That(_view.IsCellSelected(0, _quantity) && _view.IsCellSelected(1, _quantity) && _view.IsCellSelected(2, _quantity));
            Assert.That(_view.IsCellSelected(1, _symbol), Is.False);
        }

        [Test]
        public void FittingAColumnUsesTheWidthTheBestFitHandlerGivesItsCells()
        {
            var editor = new RepositoryItemInTableTextEdit();
            _quantity.ColumnEdit = editor;
            // Best fit asks the editor for each cell's size; only the cell holding 3 is widened by
            // 500 and marked handled, so the column must end up wider than 500.
            editor.CustomCalcBestFitSize += (sender, e) =>
            {
                // EditValue is the boxed int from the Quantity column; this cast depends on that
                // column's type.
                if ((int)e.EditValue == 3)
                {
                    e.Size = new Size(e.Size.Width + 500, e.Size.Height);
                    e.IsHandled = true;
                }
            };

            _quantity.BestFit();

            Assert.That(_quantity.Width, Is.GreaterThan(500));
        }
    }
}
