/*
 * Covers a vertical grid control. Rows are built with RowBuilder and cell factories and added to a
 * grid that SetUp gives two columns: caption at index 0 and value at index 1. Each test then sets
 * cell values, collapses groups, drives radio controllers or changes columns, and checks the
 * events and cell layout that follow. NUnit runs SetUp before each test and TearDown disposes the
 * grid after it, so no row or handler carries over between tests. The walk test uses a private
 * visitor that records one tag per row kind, so a wrong visit method or order shows up in the
 * recorded list.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using NUnit.Framework;
using QUAREVIA.Framework.UI.Controls.VerticalLayout;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.CellFactories;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Cells;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Rows;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Visitors;

namespace FrameworkUI.Tests.VerticalLayout
{
    /// <summary>
    /// The rules the parameter dialogs and the keyboard shortcut editor rest on: edits reach the
    /// row's events, group rows hide their children, radio columns keep one choice, rows follow
    /// the grid's columns, and a walk over the rows sees them all in display order.
    /// </summary>
    [TestFixture]
    public class VerticalGridControlTests
    {
        private VerticalGridControl _grid;

        [SetUp]
        public void SetUp()
        {
            // A fixed size gives the grid room to lay rows out; the collapse test reads a child's
            // Bounds and expects them non-empty while the group is expanded.
            _grid = new VerticalGridControl { Size = new Size(400, 600) };
            // Column order sets the indexes used below: 0 is the caption and 1 the value; tests
            // that add "Leg 2" make it index 2.
            _grid.Columns.Add(new Column("Caption", new ColumnWidth(10)));
            _grid.Columns.Add(new Column("Value", new ColumnWidth(5)));
        }

        [TearDown]
        public void TearDown()
        {
            _grid.Dispose();
        }

        [Test]
        public void EditingACellRaisesCellValueChangedWithColumnAndNewValue()
        {
            // Passing false, unlike the true of the spanned rows below, keeps Cells[1] as the
            // value column's own cell.
            var row = RowBuilder.CreatePropertyGridRow("Size", new TextEditCellFactory(), false);
            _grid.Rows.Add(row);
            var changes = new List<CellValueChangedEventArgs>();
            // The sender is checked to be the row itself, not the grid, so handlers can tell which
            // row changed.
            row.CellValueChanged += (sender, args) =>
            {
                Assert.AreSame(row, sender);
                changes.Add(args);
            };

            // Three sets with one repeat give two events, "5" and "7", both in column 1; a set to
            // the current value raises nothing.
            row.Cells[1].Value = "5";
            row.Cells[1].Value = "5";
            row.Cells[1].Value = "7";

            Assert.AreEqual(2, changes.Count, "setting the same value again is no change");
            Assert.AreEqual(1, changes[0].ColumnIndex);
            Assert.AreEqual("5", changes[0].CellValue);
            Assert.AreEqual("7", changes[1].CellValue);
        }

        [Test]
        public void CheckBoxCellReportsItsStateAsBoolean()
        {
            // With true the value cell spans the value columns, so it is reached through
            // GetSpannedCell(1) rather than Cells[1].
            var row = RowBuilder.CreatePropertyGridRow("Work", new CheckBoxCellFactory(), true);
            _grid.Rows.Add(row);
            object reported = null;
            // Only the last reported value is kept; one set is expected to give one event.
            row.CellValueChanged += (sender, args) => reported = args.CellValue;

            row.GetSpannedCell(1).Value = true;

            // The event carries a boxed bool, so comparing with true fails if the cell reports its
            // state as text.
            Assert.AreEqual(true, reported);
            Assert.AreEqual(true, row.GetSpannedCell(1).Value);
        }

        [Test]
        public void CollapsingAGroupHidesItsChildrenAndRaisesRowStateChanged()
        {
            // A group built directly starts expanded, as the assertion below checks before
            // collapsing it.
            var group = new GroupRowBase("Group");
            _grid.Rows.Add(group);
            var child = RowBuilder.CreateRow("Child");
            // The child is added after the group is in the grid, so it is laid out through the
            // group and gets bounds.
            group.ChildRows.Add(child);
            var events = new List<RowStateChangedEventArgs>();
            // The handler is on the grid, not the group: a row's collapse reaches the grid's
            // RowStateChanged.
            _grid.RowStateChanged += (sender, args) => events.Add(args);
            Assert.IsFalse(child.Bounds.IsEmpty, "an expanded group shows its children");

            group.Collapsed = true;

            Assert.IsTrue(child.Bounds.IsEmpty, "a collapsed group hides its children");
            // One collapse gives exactly one event, flagged as a collapse change and naming the
            // group, not the child.
            Assert.AreEqual(1, events.Count);
            Assert.AreSame(group, events[0].Row);
            Assert.IsTrue(events[0].IsCollapsedChanged);

            // ExpandAll is checked both through the child's bounds and the group's Collapsed flag;
            // events it raises are not counted.
            _grid.ExpandAll();
            Assert.IsFalse(child.Bounds.IsEmpty);
            Assert.IsFalse(group.Collapsed);
        }

        [Test]
        public void RadioColumnsKeepOneChoiceEach()
        {
            // A third column gives the radio row two value columns, 1 and 2, each holding its own
            // choice.
            _grid.Columns.Add(new Column("Leg 2", new ColumnWidth(5)));
            // The second array holds the option values the controller reads and writes; child row
            // 0 is the "Limit" option, as the assertion on its cell shows.
            var row = RowBuilder.CreatePropertyGridRadioRow("Order Type", NullCellFactory.Instance, true,
                new[] { "LMT", "MKT" }, new object[] { "Limit", "Market" });
            _grid.Rows.Add(row);
            // The controller is indexed by column: controller[1] is the choice held in column 1.
            var controller = new RadioButtonRowController(row);
            var changes = new List<CellValueChangedEventArgs>();
            controller.RadioOptionChanged += (sender, args) => changes.Add(args);

            // Trace: the sets give three events: column 1 "Limit", column 2 "Market", then column
            // 1 "Market". Moving column 1 to "Market" clears the "Limit" option's cell in that
            // column to false.
            controller[1].Value = "Limit";
            controller[2].Value = "Market";
            controller[1].Value = "Market";

            Assert.AreEqual("Market", controller[1].Value);
            Assert.AreEqual("Market", controller[2].Value);
            Assert.AreEqual(false, ((Row)row.ChildRows[0]).Cells[1].Value, "the other option of the column is cleared");
            Assert.AreEqual(3, changes.Count);
            Assert.AreEqual(2, changes[1].ColumnIndex);
            Assert.AreEqual("Market", changes[2].CellValue);
        }

        [Test]
        public void SpannedRadioOptionsHoldOneChoiceForAllColumns()
        {
            _grid.Columns.Add(new Column("Leg 2", new ColumnWidth(5)));
            // With true the options span the value columns, so one choice covers both; the option
            // values are the ints 1 and 2.
            var group = RowBuilder.CreatePropertyGridRadioGroup("Rounding", new[] { "Up", "Down" }, new[] { 1, 2 }, true);
            _grid.Rows.Add(group);
            var controller = new RadioButtonRowController(group);

            // Setting the choice through column 1 is read back through column 2 as the same value.
            controller[1].Value = 2;

            Assert.AreEqual(2, controller[2].Value);
            // The option's button sits in column 1 and covers column 2, so Cells[2] is null.
            Assert.IsNull(((Row)group.ChildRows[0]).Cells[2], "the option's button spans the value columns");
        }

        [Test]
        public void RowsGetCellsForColumnsAddedLater()
        {
            // Three kinds of row are added before the column exists: per-column cells, a spanned
            // cell and a caption-only row.
            var perColumn = RowBuilder.CreatePropertyGridRow("Size", new TextEditCellFactory());
            var spanned = RowBuilder.CreatePropertyGridRow("Color", new TextCellFactory(), true);
            var caption = RowBuilder.CreateRow("Note");
            _grid.Rows.AddRange(new RowBase[] { perColumn, spanned, caption });

            // Adding a column extends every row. The per-column row gets a new TextEditCell from
            // its factory. The spanned row gets null, covered by its cell in column 1. The caption
            // row gets null.
            _grid.Columns.Add(new Column("Leg 2", new ColumnWidth(5)));

            Assert.AreEqual(3, perColumn.Cells.Count);
            Assert.IsInstanceOf<TextEditCell>(perColumn.Cells[2]);
            Assert.IsNull(spanned.Cells[2]);
            Assert.AreSame(spanned.Cells[1], spanned.GetSpannedCell(2));
            Assert.AreEqual("Note", caption.Cells[0].Value);
            Assert.IsNull(caption.Cells[1]);

            // Removing the column shrinks the rows' cell lists back to two.
            _grid.Columns.RemoveAt(2);
            Assert.AreEqual(2, perColumn.Cells.Count);
        }

        [Test]
        public void IterateForwardVisitsAllRowsInDisplayOrder()
        {
            // Tree: Section holds Group and then Second; Group holds First.
            var section = new SuperGroupRow("Section");
            _grid.Rows.Add(section);
            var group = new GroupRowBase("Group");
            section.ChildRows.Add(group);
            group.ChildRows.Add(RowBuilder.CreateRow("First"));
            section.ChildRows.Add(RowBuilder.CreateRow("Second"));
            // Group is collapsed before the walk, yet First is still expected, so IterateForward
            // visits collapsed children too.
            group.Collapsed = true;

            var visited = new List<string>();
            _grid.Rows.IterateForward(new RecordingVisitor(visited));

            // Each parent is visited before its children, and a group's children come before its
            // next sibling.
            CollectionAssert.AreEqual(new[] { "super:Section", "group:Group", "row:First", "row:Second" }, visited);
        }

        /// <summary>
        /// Appends one tag per visit, prefixed by the row kind, so both the order and the visit
        /// method chosen for each row are checked.
        /// </summary>
        private sealed class RecordingVisitor : RowIterationVisitor
        {
            private readonly List<string> _visited;

            public RecordingVisitor(List<string> visited)
            {
                _visited = visited;
            }

            public override void VisitSuperGroupRow(SuperGroupRow row)
            {
                _visited.Add("super:" + row.Caption);
            }

            public override void VisitGroupRowBase(GroupRowBase row)
            {
                _visited.Add("group:" + row.Caption);
            }

            public override void VisitRow(Row row)
            {
                // Rows from CreateRow hold their caption in Cells[0], as
                // RowsGetCellsForColumnsAddedLater shows.
                _visited.Add("row:" + row.Cells[0].Value);
            }
        }
    }
}
