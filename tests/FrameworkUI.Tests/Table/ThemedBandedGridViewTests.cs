/*
 * Tests ThemedBandedGridView on a plain GridControl. It covers how ThemedBandedGridViewBase finds
 * a band's first visible column through its child bands in order. It checks which focus changes
 * raise FocusedCellChanged, and with which old and new cells. It also checks how nested
 * BeginInvalidate and EndInvalidate calls hold repaint requests until the outermost end.
 */
using System.Collections.Generic;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.BandedGrid;
using NUnit.Framework;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.UI.Controls.Table.Grid;
using QUAREVIA.Framework.UI.Controls.Table.Grid.ThemedView;

namespace FrameworkUI.Tests.Table
{
    [TestFixture]
    public class ThemedBandedGridViewTests
    {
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

        /// <summary>
        /// Adds the column to the view's columns, then places it in the given band.
        /// </summary>
        private static BandedGridColumn addColumn(ThemedBandedGridView view, GridBand band, string fieldName)
        {
            var column = view.Columns.Add();
            column.FieldName = fieldName;
            column.Visible = true;
            band.Columns.Add(column);
            return column;
        }

        [Test]
        public void TheFirstVisibleColumnOfABandIsLookedForInItsVisibleChildBandsInOrder()
        {
            using (var grid = new GridControl())
            {
                var view = new ThemedBandedGridView(grid);
                grid.MainView = view;
                var parent = view.Bands.Add();
                // Children in order: a hidden band, a band with no columns, and a band with a
                // hidden column before a visible one; the search must pass each of these to reach
                // quantity.
                var hiddenChild = parent.Children.Add();
                var emptyChild = parent.Children.Add();
                var child = parent.Children.Add();
                var hiddenColumn = addColumn(view, hiddenChild, "Symbol");
                // The band is hidden after its column was added, so it is skipped for being
                // hidden, not for being empty.
                hiddenChild.Visible = false;
                var invisible = addColumn(view, child, "Symbol");
                invisible.Visible = false;
                var quantity = addColumn(view, child, "Quantity");

                Assert.That(ThemedBandedGridViewBase.GetFirstChildVisibleColumn(parent), Is.SameAs(quantity));
                // A band with no columns and no child bands gives null.
                Assert.That(ThemedBandedGridViewBase.GetFirstChildVisibleColumn(emptyChild), Is.Null);
                Assert.That(hiddenColumn, Is.Not.Null);
            }
        }

        [Test]
        public void MovingTheFocusRaisesTheFocusedCellChangeWithTheCellItLeft()
        {
            using (var grid = new GridControl())
            {
                var view = new ThemedBandedGridView(grid);
                grid.MainView = view;
                var band = view.Bands.Add();
                var symbol = addColumn(view, band, "Symbol");
                var quantity = addColumn(view, band, "Quantity");
                grid.DataSource = new List<Row> { new Row("ES", 1), new Row("NQ", 2) };
                // The initial focus is set before the handler is attached, so it raises no
                // recorded change.
                view.FocusedRowHandle = 0;
                view.FocusedColumn = symbol;
                var changes = new List<DataChangedEventArgs<GridCell>>();
                view.FocusedCellChanged += (sender, e) => changes.Add(e);

                // The column change raises the first event (Symbol to Quantity), moving to row 1
                // raises the second, and setting row 1 again raises nothing, so exactly two events
                // are recorded.
                view.FocusedColumn = quantity;
                view.FocusedRowHandle = 1;
                view.FocusedRowHandle = 1;

                Assert.That(changes.Count, Is.EqualTo(2));
                Assert.That(changes[0].OldValue.Column, Is.SameAs(symbol));
                Assert.That(changes[0].NewValue.Column, Is.SameAs(quantity));
                Assert.That(changes[1].OldValue.RowHandle, Is.EqualTo(0));
                Assert.That(changes[1].NewValue.RowHandle, Is.EqualTo(1));
                Assert.That(changes[1].NewValue.Column, Is.SameAs(quantity));
            }
        }

        [Test]
        public void RepaintsAskedForWhileInvalidationIsHeldAreCollapsedIntoOneAtTheEnd()
        {
            using (var grid = new GridControl())
            {
                var view = new ThemedBandedGridView(grid);
                grid.MainView = view;
                // Reading Handle creates the window, which is needed for Invalidated to fire.
                Assert.That(grid.Handle, Is.Not.EqualTo(System.IntPtr.Zero));
                int repaints = 0;
                grid.Invalidated += (sender, e) => repaints++;

                // Two nested begins need two ends: invalidations made while held do not repaint,
                // and a single repaint follows only the outermost EndInvalidate.
                view.BeginInvalidate();
                view.BeginInvalidate();
                view.Invalidate();
                view.Invalidate();
                view.EndInvalidate();
                Assert.That(repaints, Is.EqualTo(0));
                view.EndInvalidate();
                Assert.That(repaints, Is.EqualTo(1));
            }
        }
    }
}
