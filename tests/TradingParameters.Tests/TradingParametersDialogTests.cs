/*
 * Drives the dialog as a host would, through DialogManagerCOM. FindOrCreate returns an IDialog.
 * ApplyModel takes the model type, two parameter objects and a property bag, and returns the
 * IModel the host reads back. Show with a zero handle opens the form. After showing or closing a
 * dialog, each test pumps messages with Application.DoEvents, then finds the single dialog form
 * and its vertical grid and edits cells as a user would. SetUp makes a fresh manager, and TearDown
 * closes every dialog the manager opened.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using NUnit.Framework;
using QUAREVIA.Framework.UI.Controls.VerticalLayout;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Rows;
using QUAREVIA.Trading.Parameters.COMInterop;
using QUAREVIA.Trading.Parameters.COMInterop.Aggregation;
using QUAREVIA.Trading.Parameters.COMInterop.Spread;
using QUAREVIA.Trading.Parameters.COMWrappers;
using QUAREVIA.Trading.UI.Parameters;

namespace TradingParameters.Tests
{
    /// <summary>
    /// The trading-parameters dialog as the host drives it through the dialog manager COM object
    /// (part 144): find or create the dialog, apply the spread, show it, read the spread back.
    /// </summary>
    [TestFixture]
    public class TradingParametersDialogTests
    {
        private DialogManagerCOM _manager;

        [SetUp]
        public void SetUp()
        {
            _manager = new DialogManagerCOM();
        }

        [TearDown]
        public void TearDown()
        {
            _manager.CloseAll();
            Application.DoEvents();
        }

        private static HostSpreadParameters createSpread()
        {
            // Only the first leg, of size 1, is working, and the second leg has size 2.
            return new HostSpreadParameters("SP ES Z6-ES H7",
                new SpreadLeg("ES Z6") { Size = 1, Working = true },
                new SpreadLeg("ES H7") { Size = 2 });
        }

        private static GenericTradingParametersDialog openDialog()
        {
            // Single throws unless exactly one dialog form is open.
            return Application.OpenForms.OfType<GenericTradingParametersDialog>().Single();
        }

        private static VerticalGridControl gridOf(GenericTradingParametersDialog form)
        {
            // The grid sits one level below the form, so it is searched among the children of the
            // form's direct child controls.
            return form.Controls.OfType<Control>().SelectMany(c => c.Controls.OfType<VerticalGridControl>()).Single();
        }

        private static Row findRow(VerticalGridControl grid, string caption)
        {
            // The top-level rows are groups, and the search runs over their child rows, matching
            // the caption text in the first cell.
            return grid.Rows.SelectMany(row => row.ChildRows).OfType<Row>().Single(row => caption.Equals(row.Cells[0].Value));
        }

        private static SpreadLeg[] legsOf(IModel model)
        {
            // The legs come back through the ref argument.
            var legs = new SpreadLeg[0];
            ((ISpreadModelParameters)model.GetParameters()).FillLegs(ref legs);
            return legs;
        }

        [Test]
        public void HostShowsTheSpreadInTheDialogAndReadsItBack()
        {
            // Passing false asks for an already open dialog of this type rather than a new one, as
            // the next test shows.
            IDialog dialog = _manager.FindOrCreate(ModelType.Spread, false);
            dialog.Title = "Trading Parameters";
            // The same spread is given as both parameter objects, and the bag starts empty.
            IModel model = dialog.ApplyModel(ModelType.Spread, createSpread(), createSpread(), new HostPropertyBag());
            dialog.Show(IntPtr.Zero);
            Application.DoEvents();

            GenericTradingParametersDialog form = openDialog();
            Assert.IsTrue(form.Visible);
            Assert.AreEqual("Trading Parameters", form.Text);
            Assert.AreEqual("SP ES Z6-ES H7", form.Controls.Find("_symbolText", true).Single().Text);
            VerticalGridControl grid = gridOf(form);
            // The header column and one column per leg, wide enough to show them all.
            Assert.AreEqual(3, grid.Columns.Count);
            // The grid is at least as wide as its preferred size, so no leg column is cut off.
            Assert.GreaterOrEqual(grid.Width, grid.GetPreferredSize(System.Drawing.Size.Empty).Width);

            // The user changes the second leg's size: the model the host reads back has it.
            findRow(grid, "Size").Cells[2].Value = "3";
            Assert.AreEqual("SP ES Z6-ES H7", model.GetParameters().SymbolName);
            SpreadLeg[] legs = legsOf(model);
            CollectionAssert.AreEqual(new[] { "ES Z6", "ES H7" }, legs.Select(leg => leg.DisplayName));
            Assert.IsTrue(legs[0].Working);
            Assert.AreEqual(3.0, legs[1].Size);
        }

        [Test]
        public void ManagerHandsBackTheOpenDialogOfTheTypeUnlessToldToCreateOne()
        {
            IDialog first = _manager.FindOrCreate(ModelType.Spread, false);
            first.Title = "First";

            // The same type without create returns the titled dialog, while another type, or
            // create set to true, gives a different dialog.
            Assert.AreEqual("First", _manager.FindOrCreate(ModelType.Spread, false).Title);
            Assert.AreNotEqual("First", _manager.FindOrCreate(ModelType.Aggregation, false).Title);
            Assert.AreNotEqual("First", _manager.FindOrCreate(ModelType.Spread, true).Title);

            // A closed dialog is not handed out again.
            first.ApplyModel(ModelType.Spread, createSpread(), createSpread(), new HostPropertyBag());
            first.Show(IntPtr.Zero);
            Application.DoEvents();
            // The form is picked out by the title set above.
            Application.OpenForms.OfType<GenericTradingParametersDialog>().Single(form => form.Text == "First").Close();
            Application.DoEvents();
            // After the form is closed, the manager creates a new dialog rather than returning the
            // closed one.
            Assert.AreNotEqual("First", _manager.FindOrCreate(ModelType.Spread, false).Title);
        }

        [Test]
        public void PartialFillTriggerIsOnWhileTheLegsAreNotAlignedToStrategyLots()
        {
            HostSpreadParameters spread = createSpread();
            spread.AlignToStrategyLots = SpreadAlignToStrategyLots.All;
            IDialog dialog = _manager.FindOrCreate(ModelType.Spread, false);
            IModel model = dialog.ApplyModel(ModelType.Spread, spread, spread, new HostPropertyBag());
            dialog.Show(IntPtr.Zero);
            Application.DoEvents();

            Row trigger = gridOf(openDialog()).Rows.SelectMany(row => row.ChildRows).OfType<Row>()
                .Single(row => "Trigger leaning leg when first leg is partially filled".Equals(row.Cells[0].Value));
            // With alignment set to All, the trigger starts off.
            Assert.AreEqual(false, trigger.Cells[1].Value);

            trigger.Cells[1].Value = true;
            // Turning the trigger on sets the model's alignment to None.
            Assert.AreEqual(SpreadAlignToStrategyLots.None, ((ISpreadModelParameters)model.GetParameters()).AlignToStrategyLots);
        }

        [Test]
        public void CollapsedGroupIsKeptInTheHostsBagForTheNextDialog()
        {
            var bag = new HostPropertyBag();
            IDialog dialog = _manager.FindOrCreate(ModelType.Spread, false);
            dialog.ApplyModel(ModelType.Spread, createSpread(), createSpread(), bag);
            dialog.Show(IntPtr.Zero);
            Application.DoEvents();
            // This group row is found among the top-level rows by its Name.
            var howToWork = (GroupRowBase)gridOf(openDialog()).Rows.Single(row => row.Name == "howToWorkSuperGroup");
            howToWork.Collapsed = true;
            // Collapsing the group writes to the bag at once, under the row name followed by
            // .Collapsed.
            Assert.AreEqual(true, bag.Values["howToWorkSuperGroup.Collapsed"]);
            _manager.CloseAll();
            Application.DoEvents();

            // A new dialog given the same bag opens with the group still collapsed.
            dialog = _manager.FindOrCreate(ModelType.Spread, false);
            dialog.ApplyModel(ModelType.Spread, createSpread(), createSpread(), bag);
            dialog.Show(IntPtr.Zero);
            Application.DoEvents();
            Assert.IsTrue(((GroupRowBase)gridOf(openDialog()).Rows.Single(row => row.Name == "howToWorkSuperGroup")).Collapsed);

        }
    
        [Test]
        public void AggregationKeepsItsMarketTakingSharesAtAHundredPercent()
        {
            // The two shares, 60 and 40, add up to 100.
            var aggregation = new HostAggregationParameters("AG ES Z6+NQ Z6",
                new AggregationLeg("ES Z6") { MarketTakingTradingDistribution = 60 },
                new AggregationLeg("NQ Z6") { MarketTakingTradingDistribution = 40 });
            IDialog dialog = _manager.FindOrCreate(ModelType.Aggregation, false);
            IModel model = dialog.ApplyModel(ModelType.Aggregation, aggregation, aggregation, new HostPropertyBag());
            dialog.Show(IntPtr.Zero);
            Application.DoEvents();

            var marketTaking = gridOf(openDialog()).Rows.Single(row => row.Name == "marketTakingSuperGroup");
            Row preferredMarket = marketTaking.ChildRows.OfType<Row>().First(row => "Preferred Market %".Equals(row.Cells[0].Value));
            // The first leg's share is raised from 60 to 70, entered as text.
            preferredMarket.Cells[1].Value = "70";

            // The other leg gives up what the first one took, and the row shows it.
            var legs = new AggregationLeg[0];
            ((IAggregationModelParameters)model.GetParameters()).BuyParameters.FillLegs(ref legs);
            // Only the buy-side legs are read here. 70 + 30 = 100, so the second leg drops from 40
            // to 30.
            CollectionAssert.AreEqual(new[] { 70.0, 30.0 }, legs.Select(leg => leg.MarketTakingTradingDistribution));
            Assert.AreEqual("30", preferredMarket.Cells[2].Value);
        }
    }
}
