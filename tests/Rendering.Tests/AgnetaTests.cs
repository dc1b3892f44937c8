/*
 * Builds a shown form that holds a vertical grid with two groups and an AgnetaButton, linked
 * through an AgnetaController and a VerticalGridAgnetaModel. It then checks the three-state cycle
 * that clicks on the button drive. SetUp runs before each test and leaves the first group expanded
 * and the second collapsed, so every test starts from the same mixed state. The fixture runs on an
 * STA thread, as WinForms controls require.
 */
using System.Drawing;
using System.Windows.Forms;
using NUnit.Framework;
using QUAREVIA.Framework.UI.Controls.Agneta;
using QUAREVIA.Framework.UI.Controls.Helpers.Agneta;
using QUAREVIA.Framework.UI.Controls.VerticalLayout;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Rows;

namespace Rendering.Tests
{
    /// <summary>
    /// Part 109: the expand/collapse-all button over a vertical grid. Clicks go mixed, all
    /// expanded, all collapsed and back to the mix the user had; a group the user toggles makes
    /// the state mixed again.
    /// </summary>
    [TestFixture]
    [Apartment(System.Threading.ApartmentState.STA)]
    public class AgnetaTests
    {
        private Form _form;
        private VerticalGridControl _grid;
        private AgnetaButton _button;
        private AgnetaController _controller;
        private GroupRowBase _first;
        private GroupRowBase _second;

        [SetUp]
        public void SetUp()
        {
            _grid = new VerticalGridControl { Size = new Size(300, 200), Top = 30 };
            _grid.Columns.Add(new Column("Caption", new ColumnWidth(10)));
            _first = new GroupRowBase("First");
            _first.ChildRows.Add(RowBuilder.CreateRow("One"));
            _second = new GroupRowBase("Second");
            _second.ChildRows.Add(RowBuilder.CreateRow("Two"));
            _grid.Rows.Add(_first);
            _grid.Rows.Add(_second);
            // Collapsing only the second group gives the mixed start that the first test expects
            // as SemiSelected and that the third click restores.
            _second.Collapsed = true;

            _button = new AgnetaButton { Size = new Size(20, 20) };
            _form = new Form { ClientSize = new Size(300, 240), ShowInTaskbar = false };
            _form.Controls.Add(_button);
            _form.Controls.Add(_grid);
            _form.Show();
            _controller = new AgnetaController(_button, new VerticalGridAgnetaModel(_grid));
        }

        [TearDown]
        public void TearDown()
        {
            // The controller is disposed first, while the form that owns the button and grid it
            // was built on still exists.
            _controller.Dispose();
            _form.Dispose();
        }

        [Test]
        public void ClicksExpandAllCollapseAllAndRestoreTheMix()
        {
            Assert.AreEqual(AgnetaState.SemiSelected, _button.AgnetaState);

            _button.PerformClick();
            Assert.AreEqual(AgnetaState.Selected, _button.AgnetaState);
            Assert.IsFalse(_first.Collapsed);
            Assert.IsFalse(_second.Collapsed);

            _button.PerformClick();
            Assert.AreEqual(AgnetaState.Deselected, _button.AgnetaState);
            Assert.IsTrue(_first.Collapsed);
            Assert.IsTrue(_second.Collapsed);

            // The third click restores the mix from SetUp, first expanded and second collapsed,
            // not a fixed state.
            _button.PerformClick();
            Assert.AreEqual(AgnetaState.SemiSelected, _button.AgnetaState);
            Assert.IsFalse(_first.Collapsed);
            Assert.IsTrue(_second.Collapsed);
        }

        [Test]
        public void AGroupTheUserTogglesMakesTheStateMixed()
        {
            _button.PerformClick();
            Assert.AreEqual(AgnetaState.Selected, _button.AgnetaState);

            // The group is changed directly, not through the button, yet the button state must
            // follow, so the controller tracks changes made on the grid itself.
            _first.Collapsed = true;

            Assert.AreEqual(AgnetaState.SemiSelected, _button.AgnetaState);
        }
    }
}
