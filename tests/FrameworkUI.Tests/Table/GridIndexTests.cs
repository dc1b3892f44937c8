/*
 * Checks GridIndex as a mutable value type used as a dictionary key, and the banded row colouring
 * of ThreeRowsColorManager on a BaseGrid. The index is changed in place through its Row and Column
 * setters and compared with ==, != and Equals. The colour manager is asked for row colours by row
 * index.
 */
using System.Collections.Generic;
using System.Drawing;
using NUnit.Framework;
using QUAREVIA.Framework.UI.Controls.Grid;
using QUAREVIA.Framework.UI.ThirdPartyExtensions.SyncfusionGrids.Grids;
using QUAREVIA.Framework.UI.ThirdPartyExtensions.SyncfusionGrids.Grids.Managers.ColorManagers;

namespace FrameworkUI.Tests.Table
{
    [TestFixture]
    public class GridIndexTests
    {
        [Test]
        public void AnIndexMovedInPlaceFindsTheCellStoredUnderThatCoordinate()
        {
            // The constructor takes the column first and the row second: an index with Column 2
            // and Row 3 must equal new GridIndex(2, 3).
            var cells = new Dictionary<GridIndex, string> { { new GridIndex(2, 3), "ES" } };
            GridIndex index = GridIndex.Empty;
            // Compound assignment changes the local struct in place: Empty (0, 0) becomes Column
            // 2, then Row 4 − 1 = 3.
            index.Column += 2;
            index.Row = 4;
            index.Row -= 1;

            Assert.That(index == new GridIndex(2, 3));
            // The lookup succeeds only because equal indexes produce the same hash.
            Assert.That(cells[index], Is.EqualTo("ES"));
            Assert.That(GridIndex.Empty, Is.EqualTo(new GridIndex(0, 0)));
        }

        [Test]
        public void ACopyIsIndependentOfItsSource()
        {
            GridIndex source = new GridIndex(1, 1);
            // Assignment copies the struct, so changing the copy leaves the source at Column 1.
            GridIndex copy = source;
            copy.Column = 5;

            Assert.That(source.Column, Is.EqualTo(1));
            Assert.That(copy != source);
        }

        [Test]
        public void ThreeRowsColorManagerDarkensEverySecondBandOfThreeRows()
        {
            using (var grid = new BaseGrid())
            {
                var manager = new ThreeRowsColorManager(grid);
                Color row = Color.FromArgb(232, 234, 235);

                // Bands are three rows wide: rows 0–2 keep the given colour, rows 3–5 share one
                // darker colour, and row 6 starts again with the given colour.
                Assert.That(manager.GetRowBackColor(0, row), Is.EqualTo(row));
                Assert.That(manager.GetRowBackColor(2, row), Is.EqualTo(row));
                Color dark = manager.GetRowBackColor(3, row);
                Assert.That(dark.R, Is.LessThan(row.R));
                Assert.That(manager.GetRowBackColor(5, row), Is.EqualTo(dark));
                Assert.That(manager.GetRowBackColor(6, row), Is.EqualTo(row));
            }
        }
    }
}
