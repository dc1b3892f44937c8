/*
 * Drives the portfolio monitor control and its DevExpress banded grid inside a real form and
 * checks what the grid shows and how it answers input. Most tests fill a DataSourceMock with
 * columns and rows and pass it to createControl, which initializes the control with preview stubs.
 * Where layout matters, show then puts the control in a form and pumps messages before the grid is
 * read. Input goes through Control's protected OnMouseWheel, OnDoubleClick and OnKeyUp, called by
 * reflection, and results come back through the grid's CommandExecutionRequested event, which the
 * test handles itself. The band group test builds group managers over a bare view's bands and
 * needs no control.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.BandedGrid;
using DevExpress.XtraGrid.Views.BandedGrid.ViewInfo;
using NUnit.Framework;
using QUAREVIA.Framework.Core.Components.Diagnostics.DataflowTracker;
using QUAREVIA.Framework.UI.Controls.Menu;
using QUAREVIA.Framework.UI.DirectX;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Service.ComponentsContract.PriceDisplayHintProvider;
using QUAREVIA.Monitor.Service.MonitorControllerContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View;
using QUAREVIA.Monitor.UI.PortfolioMonitor;
using QUAREVIA.Monitor.UI.PortfolioMonitor.Grid;
using QUAREVIA.Monitor.UI.PortfolioMonitor.Layout;
using QUAREVIA.Monitor.UI.PortfolioMonitor.Menu;
using QUAREVIA.Monitor.UI.PortfolioMonitor.Preview;
using QUAREVIA.Monitor.UI.PortfolioMonitor.Preview.Cells;
using QUAREVIA.Monitor.UI.PortfolioMonitor.Utility;

namespace Monitor.UI.Tests
{
    /// <summary>
    /// The portfolio monitor grid over the trading preview's sample data source, in a form on screen.
    /// </summary>
    [TestFixture, Apartment(System.Threading.ApartmentState.STA)]
    public class PortfolioMonitorGridTests
    {
        [Test]
        public void Grid_ShowsEachSampleRowWithItsSymbolCell()
        {
            var dataSource = new DataSourceMock();
            var hint = new PriceDisplayHint();
            // Every row is built in the resolved state, so the grid can show it at once, and all
            // three rows share one price display hint.
            foreach (var symbol in new[] { "CLEG2", "CLEH2", "CLEJ2" })
                dataSource.AddRow(dataSource.CreateRow(SymbolSpecification.CreateInState(symbol, ResolveState.Resolved, null, new Guid[0], 0, false), hint, null, true));
            dataSource.AddColumn("Symbol", ColumnType.SymbolFullNameOrSpecification);
            // Cells are addressed by row index and column index, with column 0 the symbol column
            // added above; each cell's text is its row's proposed symbol, which the check below
            // compares against.
            for (int i = 0; i < 3; i++)
                dataSource.GetOrCreateCell<CellMock>(i, 0).Text = dataSource.Rows[i].SymbolSpecification.ProposedSymbol;

            PortfolioMonitorControl control = createControl(dataSource);
            // The view has no rows until the form is shown and its messages are pumped; disposing
            // the form at the end of the block removes the window.
            using (show(control))
            {
                var grid = (GridControl)control.GridControl;
                BandedGridColumn symbolColumn = grid.GetSymbolColumn();
                Assert.AreEqual(3, grid.View.RowCount);
                for (int handle = 0; handle < 3; handle++)
                {
                    IPortfolioMonitorRow row = grid.GetDataSourceRow(handle);
                    // The grid's cell value is the data source's cell object itself, not its text,
                    // so AreSame checks that the grid hands out the same instance the data source
                    // keeps for that column and row.
                    var cell = (IPortfolioMonitorCell)grid.View.GetRowCellValue(handle, symbolColumn);
                    Assert.AreEqual(row.SymbolSpecification.ProposedSymbol, cell.Text);
                    Assert.AreSame(cell, dataSource.GetCell(grid.GetDataSourceColumn(symbolColumn), row));
                }
            }
        }

        [Test]
        public void OrderSizeSpin_TakesTheSizeTheCommandReturns()
        {
            var dataSource = new DataSourceMock();
            dataSource.AddColumn("Symbol", ColumnType.SymbolFullNameOrSpecification);
            // This control is never shown; the spin editor is created straight from the grid's
            // repository item and driven on its own.
            PortfolioMonitorControl control = createControl(dataSource);
            var grid = (GridControl)control.GridControl;
            // The order size handler answers a step of one from 5 with 6.
            grid.CommandExecutionRequested += (sender, e) =>
            {
                // The order size change arrives as the context's Tag, and the new size is written
                // back into that same Tag: with 5 shown and a distance of 1, the handler returns
                // 6, which the editor then displays.
                MonitorContextInfo context = e.AffectedContexts.First();
                context.Tag = 5 + ((OrderSizeChangeInfo)context.Tag).Distance;
            };
            var editor = (BaseSpinEdit)grid.RepositoryItems[GridControl.SPIN_CELL_EDITOR_NAME].CreateEditor();
            editor.Text = "5";

            // One wheel step up.
            typeof(Control).GetMethod("OnMouseWheel", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(editor, new object[] { new MouseEventArgs(MouseButtons.None, 0, 0, 0, 120) });

            Assert.AreEqual("6", editor.Text);
        }

        [Test]
        public void SymbolHeaderMenu_RowsOrderShowsTheSortCommandsAfterAColumnsSortMenu()
        {
            var menu = new PortfolioMonitorMenu(new ShortcutKeysCache<MonitorCommand>());
            var header = new ViewAreaInfo(null, null, null, null, ColumnGroupStyle.OneBand, ViewAreaType.SymbolHeader);
            // The same header is set up twice, first as the trading header menu and then as the
            // default menu, so the second setup follows one that has already built its own sort
            // items.
            menu.Setup(header, PortfolioMonitorMenuType.TradingHeader);
            menu.Setup(header, PortfolioMonitorMenuType.Default);

            var rowsOrder = menu.Items.OfType<System.Windows.Forms.ToolStripMenuItem>().Single(i => i.Text == "Rows Order");
            var sortItems = rowsOrder.DropDownItems.Cast<ToolStripItem>().Where(i => i.Text == "Ascending" || i.Text == "Descending").ToArray();
            Assert.AreEqual(2, sortItems.Length);
            // Each item's current parent must be the Rows Order drop-down itself, not any other
            // menu.
            foreach (ToolStripItem item in sortItems)
                Assert.AreSame(rowsOrder.DropDown, item.GetCurrentParent(), item.Text);
        }

        [Test]
        public void DoubleClickOnABandHeader_RenamesItsColumnWithTheNameCommittedByEnter()
        {
            var dataSource = new DataSourceMock();
            dataSource.AddColumn("Symbol", ColumnType.SymbolFullNameOrSpecification);
            dataSource.AddColumn("Last", ColumnType.Label);
            PortfolioMonitorControl control = createControl(dataSource);
            var grid = (GridControl)control.GridControl;
            // Stays null unless a RenameColumn command reaches the handler.
            MonitorContextInfo renamed = null;
            grid.CommandExecutionRequested += (sender, e) =>
            {
                if (e.Command == MonitorCommand.RenameColumn)
                    renamed = e.AffectedContexts.Single();
            };
            using (show(control))
            {
                GridBand band = grid.View.Bands.Cast<GridBand>().Single(b => b.Caption == "Last");
                var bounds = ((BandedGridViewInfo)grid.View.GetViewInfo()).BandsInfo.FindBand(band).Bounds;
                // The double click carries no point, so the cursor is first moved to the centre of
                // the band, using bounds from the view's layout info, which exists only once the
                // form is shown.
                Cursor.Position = grid.PointToScreen(new System.Drawing.Point(bounds.X + bounds.Width / 2, bounds.Y + bounds.Height / 2));
                typeof(Control).GetMethod("OnDoubleClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(grid, new object[] { EventArgs.Empty });
                // Single requires exactly one TextEdit in place over the grid after the double
                // click.
                var editor = grid.Controls.OfType<TextEdit>().Single();
                editor.Text = "Last trade";
                // Enter is delivered as a key-up on the in-place editor, which commits the typed
                // name.
                typeof(Control).GetMethod("OnKeyUp", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(editor, new object[] { new KeyEventArgs(Keys.Return) });
            }

            Assert.IsNotNull(renamed);
            Assert.AreEqual("Last trade", renamed.Tag);
            // Column id 1 is "Last", the second column added, after "Symbol" at 0.
            Assert.AreEqual(1, renamed.ColumnId);
        }

        [Test]
        public void FixedBandGroup_KeepsItsOrderWhileADraggableGroupMovesItsBand()
        {
            // Both group managers share the bands of one fresh view.
            var bands = new BandedGridView().Bands;
            // The third argument is true only for the group whose order the test expects to hold.
            var fixedGroup = new FirstLevelBandGroupManager(bands, ColumnTypeFilter.MandatoryColumnFilter, true);
            var draggableGroup = new FirstLevelBandGroupManager(bands, ColumnTypeFilter.LabelColumnFilter, false);
            fixedGroup.SetBandOrder(new[] { "A", "B" });
            draggableGroup.SetBandOrder(new[] { "C", "D" });

            // Moving B to index 0 in the fixed group is refused and returns false; in the
            // draggable group, moving D to 0 turns C, D into D, C and returns true.
            Assert.IsFalse(fixedGroup.UpdateBandPosition("B", 0));
            Assert.IsTrue(draggableGroup.UpdateBandPosition("D", 0));

            CollectionAssert.AreEqual(new[] { "A", "B" }, fixedGroup.BandsOrder.ToArray());
            CollectionAssert.AreEqual(new[] { "D", "C" }, draggableGroup.BandsOrder.ToArray());
        }

        private static PortfolioMonitorControl createControl(DataSourceMock dataSource)
        {
            var control = new PortfolioMonitorControl();
            // Only the data source and the preview stubs are supplied; the remaining arguments are
            // null.
            control.Initialize(dataSource, null, null, new TradingNotificationsManagerPreviewStub(), new ColumnNotificationsManagerPreviewStub(),
                new DataflowTrackerStub(), new DirectXEngineManagerStub(), null, null);
            return control;
        }

        /// <summary>The control in a form on screen, with its data shown.</summary>
        private static Form show(PortfolioMonitorControl control)
        {
            var form = new Form { Width = 640, Height = 240, Text = "Portfolio monitor" };
            control.Dock = DockStyle.Fill;
            form.Controls.Add(control);
            form.Show();
            control.UpdateData();
            // A fixed twenty passes let pending layout and paint messages run; the loop does not
            // wait on any condition.
            for (int i = 0; i < 20; i++)
                Application.DoEvents();
            return form;
        }
    }
}
