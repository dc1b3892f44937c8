/*
 * Exercises TreeListTable and its helpers over a three-item list: a Group node with First and
 * Second as children, bound by Id and ParentId with Guid.Empty as the root value. The tests cover
 * per-node empty preview heights supplied by a handler, and the header colour switch in
 * TreeListTableStyle with its Changed event. They also cover TreeListViewState restoring focus and
 * expansion by key after a reload, row-header painting through TreeListTablePaintHelper, and the
 * DragDropExtended event raised on a drop. Nodes are always found by key through FindNodeByKeyID,
 * and row bounds are read from ViewInfo.RowsInfo after the nodes are expanded.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using NUnit.Framework;
using QUAREVIA.Framework.UI.Controls.Table.TreeList;

namespace FrameworkUI.Tests.Table
{
    [TestFixture]
    public class TreeListTableTests
    {
        public class Item
        {
            public Item(Guid id, Guid parentId, string name)
            {
                Id = id;
                ParentId = parentId;
                Name = name;
            }

            public Guid Id { get; }
            public Guid ParentId { get; }
            public string Name { get; }
        }

        /// <summary>
        /// Static fields keep the keys fixed for the whole run, so every call to items() and every
        /// reload uses the same ids.
        /// </summary>
        private static readonly Guid _groupId = Guid.NewGuid();
        private static readonly Guid _firstId = Guid.NewGuid();
        private static readonly Guid _secondId = Guid.NewGuid();

        /// <summary>A table the test drops on.</summary>
        private sealed class DropTable : TreeListTable
        {
            public void Drop(DragEventArgs e) { OnDragDrop(e); }
        }

        /// <summary>
        /// Configures the table it is given, if any, so a test subclass such as DropTable gets the
        /// same columns and binding; with Guid.Empty as the root value, Group becomes the top-level
        /// node.
        /// </summary>
        private static TreeListTable createTable(List<Item> items, TreeListTable table = null)
        {
            table = table ?? new TreeListTable();
            table.Size = new Size(200, 300);
            table.Columns.AddField("Name").Visible = true;
            table.KeyFieldName = "Id";
            table.ParentFieldName = "ParentId";
            table.RootValue = Guid.Empty;
            table.DataSource = items;
            return table;
        }

        /// <summary>
        /// Returns a fresh list on each call, so a test that reorders its list does not affect the
        /// others.
        /// </summary>
        private static List<Item> items()
        {
            return new List<Item>
            {
                new Item(_groupId, Guid.Empty, "Group"),
                new Item(_firstId, _groupId, "First"),
                new Item(_secondId, _groupId, "Second"),
            };
        }

        [Test]
        public void EachNodesEmptyPreviewTakesTheHeightItsHandlerAsksFor()
        {
            using (var table = createTable(items()))
            {
                table.OptionsView.ShowPreview = true;
                // Only First asks for 7 extra pixels; every other node asks for 0 and keeps the
                // plain row height.
                table.EmptyPreviewHeightRequested += (sender, e) =>
                    e.Height = e.Node == table.FindNodeByKeyID(_firstId) ? 7 : 0;
                table.ExpandAll();

                // Second's row gives the baseline: First must be exactly 7 taller, while Group
                // must be equal to it.
                int rowHeight = table.ViewInfo.RowsInfo[table.FindNodeByKeyID(_secondId)].Bounds.Height;
                Assert.That(table.ViewInfo.RowsInfo[table.FindNodeByKeyID(_firstId)].Bounds.Height, Is.EqualTo(rowHeight + 7));
                Assert.That(table.ViewInfo.RowsInfo[table.FindNodeByKeyID(_groupId)].Bounds.Height, Is.EqualTo(rowHeight));
            }
        }

        [Test]
        public void HighlightedHeadersTakeTheHighlightColoursAndGoBackWhenSwitchedOff()
        {
            var style = new TreeListTableStyle { NormalHeaderBackColor = Color.Gray, HighlightHeaderBackColor = Color.Gold };
            int changes = 0;
            style.Changed += (sender, e) => changes++;

            // The colours are set before the handler is attached; setting true twice raises
            // Changed once, and switching to false raises it again, giving 2.
            style.ToHighlightHeaders = true;
            Assert.That(style.HeaderBackColor, Is.EqualTo(Color.Gold));
            style.ToHighlightHeaders = true;
            style.ToHighlightHeaders = false;
            Assert.That(style.HeaderBackColor, Is.EqualTo(Color.Gray));
            Assert.That(changes, Is.EqualTo(2));
        }

        [Test]
        public void ViewStateFindsTheFocusedAndCollapsedNodesAgainAfterTheNodesAreReloaded()
        {
            var list = items();
            using (var table = createTable(list))
            {
                table.SetFocusedNode(table.FindNodeByKeyID(_groupId));
                table.FindNodeByKeyID(_groupId).Expanded = false;
                var state = new TreeListViewState(table, true);
                state.SaveState();

                // Reversing and reloading changes the order of the nodes; expanding all and
                // focusing Second then moves both saved states away, so the restore has to find
                // Group again.
                list.Reverse();
                table.RefreshDataSource();
                table.ExpandAll();
                table.SetFocusedNode(table.FindNodeByKeyID(_secondId));
                state.RestoreState();

                TreeListNode group = table.FindNodeByKeyID(_groupId);
                Assert.That(table.FocusedNode, Is.SameAs(group));
                Assert.That(group.Expanded, Is.False);
            }
        }

        [Test]
        public void WithAPaintHelperTheFirstColumnIsPaintedAsRowHeadersInTheHeaderColour()
        {
            using (var table = createTable(items()))
            {
                table.Columns.AddField("Id").Visible = true;
                // The first visible column (Name) is painted as a row header in
                // NormalHeaderBackColor; the focus frame is turned off so it cannot cover the
                // sampled pixel.
                table.TableStyle.FirstColumnAsRowHeaders = true;
                table.TableStyle.NormalHeaderBackColor = Color.FromArgb(10, 200, 30);
                table.TableStyle.ToDrawSelectionAroundFocusedCell = false;
                table.SetTablePaintHelper(new TreeListTablePaintHelper(table.TableStyle));
                table.ExpandAll();

                var row = table.ViewInfo.RowsInfo[table.FindNodeByKeyID(_firstId)];
                var headerCell = row.Cells.Find(cell => cell.Column.VisibleIndex == 0).Bounds;
                var dataCell = row.Cells.Find(cell => cell.Column.VisibleIndex == 1).Bounds;
                using (var bitmap = new Bitmap(table.Width, table.Height))
                {
                    table.DrawToBitmap(bitmap, new Rectangle(Point.Empty, table.Size));
                    // Sampling 3 pixels in from the bottom-right corner stays clear of the cell
                    // border lines.
                    Assert.That(bitmap.GetPixel(headerCell.Right - 3, headerCell.Bottom - 3).ToArgb(), Is.EqualTo(Color.FromArgb(10, 200, 30).ToArgb()));
                    Assert.That(bitmap.GetPixel(dataCell.Right - 3, dataCell.Bottom - 3).ToArgb(), Is.Not.EqualTo(Color.FromArgb(10, 200, 30).ToArgb()));
                }
            }
        }

        [Test]
        public void ADropTellsTheNodeAndSideItLandsOnAndAHandlerThatRefusesItKeepsTheNodes()
        {
            // createTable configures the DropTable it is given and returns it typed as
            // TreeListTable; the cast gives access to Drop again.
            using (var table = (DropTable)createTable(items(), new DropTable()))
            {
                // A handle is needed for PointToScreen and for the row layout read below.
                table.CreateControl();
                table.ExpandAll();
                TreeListNode first = table.FindNodeByKeyID(_firstId);
                TreeListNode second = table.FindNodeByKeyID(_secondId);
                Rectangle firstRow = table.ViewInfo.RowsInfo[first].Bounds;
                var drops = new List<DragDropExtendedEventArgs>();
                table.DragDropExtended += (sender, e) =>
                {
                    drops.Add(e);
                    // Setting the effect to None refuses the drop, so the nodes must stay where
                    // they were.
                    e.DragEventArgs.Effect = DragDropEffects.None;
                };

                // DragEventArgs carry screen coordinates; a point 1 pixel below the top of First's
                // row is expected to report a drop before First.
                Point screen = table.PointToScreen(new Point(firstRow.X + 20, firstRow.Top + 1));
                // The dragged node is stored with the node type's full name as its data format.
                var data = new DataObject(typeof(TreeListNode).FullName, second);
                table.Drop(new DragEventArgs(data, 0, screen.X, screen.Y, DragDropEffects.Move, DragDropEffects.Move));

                Assert.That(drops.Count, Is.EqualTo(1));
                Assert.That(drops[0].OverNode, Is.SameAs(first));
                Assert.That(drops[0].DragInsertDirection, Is.EqualTo(DragInsertDirection.DragBefore));
                // Second is still at index 1 under Group, after First.
                Assert.That(first.ParentNode.Nodes.IndexOf(second), Is.EqualTo(1));
            }
        }
    }
}
