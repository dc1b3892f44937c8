/*
 * Builds the visual parameters dialog the way its manager does: a root builder over the five group
 * builders, a metadata provider created by reflection, and a presenter handed to the dialog. Each
 * test gives the dialog a context that wraps saved parameters, reads the super-group rows of the
 * presenter's vertical grid, edits cells as a user would, and checks the dialog's Parameters and
 * its ParametersApplied event. The tests cover the group layout, marking of a colour used both as
 * text and as background, a numeric range typed upside down, and a group builder added to the root
 * after the data is set.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using NUnit.Framework;
using QUAREVIA.Framework.UI.Branding;
using QUAREVIA.Framework.UI.BrandingContract;
using QUAREVIA.Framework.UI.Controls.ColorPicker;
using QUAREVIA.Framework.UI.Controls.Theming;
using QUAREVIA.Framework.UI.Controls.VerticalLayout;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Cells;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Rows;
using QUAREVIA.Market.Service.VisualParametersContract;
using QUAREVIA.Market.Service.VisualParametersContract.BasicFormatting;
using QUAREVIA.Market.Service.VisualParametersContract.ConditionalColoring;
using QUAREVIA.Market.Service.VisualParametersContract.Heatmap;
using QUAREVIA.Market.Service.VisualParametersContract.Histogram;
using QUAREVIA.Market.Service.VisualParametersContract.MarketDepthColoring;
using QUAREVIA.Market.UI.VisualParameters;
using QUAREVIA.Market.UI.VisualParameters.GridBuilders;
using QUAREVIA.Market.UI.VisualParametersContract;
using VisualParameters = QUAREVIA.Market.Service.VisualParametersContract.VisualParameters;

namespace MarketUI.Tests
{
    /// <summary>
    /// The visual parameters dialog (018) as its manager (083) builds it: the five group builders
    /// fill the vertical grid (147) from the selected column's parameters, and a choice the user
    /// makes in a cell flows back into the dialog's parameters, which it applies.
    /// </summary>
    [TestFixture]
    public class VisualParametersGridTests
    {
        /// <summary>
        /// The branding helper is a shared instance, so it is initialized only if nothing has done
        /// so before this fixture.
        /// </summary>
        [OneTimeSetUp]
        public void InitializeBranding()
        {
            if (!BrandingHelper.Instance.Initialized)
                BrandingHelper.Instance.Initialize(new OBVONIABrandInfo());
        }

        [Test]
        public void GridShowsTheGroupsOfTheContextAndAPickedThicknessIsApplied()
        {
            // One group for each builder, so all five super-group rows appear.
            var parameters = new VisualParameters
            {
                BasicFormatting = new BasicFormattingGroup(BasicFormattingGroupParameters.All),
                MarketDepthColoring = new MarketDepthColoringGroup(),
                Heatmap = new HeatmapGroup(),
                ConditionalColoring = new ConditionalColoringGroup(DataType.Double),
                Histogram = new HistogramGroup(),
            };
            IVisualParametersPresenter presenter;
            IMetadataProvider metadataProvider;
            IVisualParametersDialog dialog = createDialog(out presenter, out metadataProvider);
            int appliedCount = 0;
            // Counts the applies, so each test can check that one edit applies once.
            dialog.ParametersApplied += (sender, e) => appliedCount++;

            // Setting the context is what fills the grid from the parameters.
            dialog.SetContext(new Context(parameters));

            var grid = (VerticalGridControl)presenter.View;
            SuperGroupRow[] groups = grid.Rows.Cast<RowBase>().OfType<SuperGroupRow>().ToArray();
            // One super-group row for each builder, with captions in builder order.
            Assert.AreEqual(5, groups.Length);
            Assert.AreEqual(new[] { "Basic Formatting", "Market Depth Coloring", "Heat Map", "Conditional Coloring", "Histogram/Bar Chart" },
                groups.Select(g => g.Caption).ToArray());
            // Three default heat map thresholds and the colouring rows of the histogram.
            Assert.AreEqual(3, groups[2].ChildRows.Count);
            // Single throws unless exactly one histogram row has "Thickness:" in its first cell.
            Row thicknessRow = groups[4].ChildRows.Cast<Row>().Single(r => Equals(r.Cells[0].Value, "Thickness:"));
            var thicknessCell = (DropDownCell)thicknessRow.Cells[1];
            Assert.AreEqual("Medium (default)", thicknessCell.Value);
            // The group starts inactive, so the check after the edit shows that the edit turned it
            // on.
            Assert.IsFalse(dialog.Parameters.Histogram.IsActive);

            // The user picks "Thick" in the drop-down.
            thicknessCell.Control.SelectedIndex = thicknessCell.Control.Items.IndexOf("Thick");

            // Setting SelectedIndex alone writes Thick into the dialog's parameters, with no
            // separate confirm step.
            Assert.AreEqual(HistogramBarsThickness.Thick, dialog.Parameters.Histogram.Thickness);
            Assert.IsTrue(dialog.Parameters.Histogram.IsActive, "an edit switches its group on");
            Assert.AreEqual(1, appliedCount);
            Assert.IsFalse(parameters.Histogram.IsActive, "the dialog edits a copy; the manager applies it to the context");
            ((Form)dialog).Dispose();
        }

        /// <summary>
        /// The basic background is black and the rule writes black text, so black is used both as a
        /// background and as text.
        /// </summary>
        [Test]
        public void ColourUsedAsTextAndAsBackgroundIsMarkedUntilTheUserPicksAnother()
        {
            // Saved parameters of a column: black cell background, and a rule that writes black
            // text on orange.
            var basicFormatting = new BasicFormattingGroup(BasicFormattingGroupParameters.All)
            {
                BackColor = Color.Black, IsBackColorUsed = true, ForeColor = Color.White, IsForeColorUsed = true,
                IsInitialized = true, ActiveState = true,
            };
            var condition = new SimpleCondition
            {
                Operator = ConditionOperator.GreaterThan, Parameters = new[] { "0" },
                ForeColor = Color.Black, IsForeColorUsed = true, BackColor = Color.Orange, IsBackColorUsed = true,
                IsInitialized = true, ActiveState = true,
            };
            var conditionalColoring = new ConditionalColoringGroup(DataType.Double) { IsInitialized = true, ActiveState = true };
            conditionalColoring.Conditions.Add(condition);
            var parameters = new VisualParameters { BasicFormatting = basicFormatting, ConditionalColoring = conditionalColoring };
            IVisualParametersPresenter presenter;
            IMetadataProvider metadataProvider;
            IVisualParametersDialog dialog = createDialog(out presenter, out metadataProvider);

            dialog.SetContext(new Context(parameters));

            SuperGroupRow[] groups = ((VerticalGridControl)presenter.View).Rows.Cast<RowBase>().OfType<SuperGroupRow>().ToArray();
            // The first row of Basic Formatting holds the colours, and its Cells[2] is the
            // background.
            var basicColoringRow = (Row)groups[0].ChildRows[0];
            // The second child of the first rule under Conditional Coloring holds its colours:
            // Cells[1] is the text and Cells[2] the background.
            var ruleColoringRow = (Row)((GroupRowBase)groups[3].ChildRows[0]).ChildRows[1];
            Cell backgroundCell = basicColoringRow.Cells[2];
            Cell ruleTextCell = ruleColoringRow.Cells[1];
            Cell ruleBackgroundCell = ruleColoringRow.Cells[2];
            // Both cells that use black are marked with the urgent-toast colour, and the text cell
            // also carries the conflict tooltip; the orange rule background is left unmarked.
            Assert.AreEqual(DefaultColors.BACKGROUND_TOAST_URGENT, backgroundCell.BackColor);
            Assert.AreEqual(DefaultColors.BACKGROUND_TOAST_URGENT, ruleTextCell.BackColor);
            Assert.AreEqual(metadataProvider.ConflictedColorTooltip, ruleTextCell.Tooltip);
            Assert.AreNotEqual(DefaultColors.BACKGROUND_TOAST_URGENT, ruleBackgroundCell.BackColor);

            // The user picks navy as the cell background.
            backgroundCell.Value = new ColorPick(Color.Navy);

            // With navy as the background, black is used only as text, so both marks and the
            // tooltip are cleared.
            Assert.AreEqual(Color.Navy, dialog.Parameters.BasicFormatting.BackColor);
            Assert.AreNotEqual(DefaultColors.BACKGROUND_TOAST_URGENT, backgroundCell.BackColor);
            Assert.AreNotEqual(DefaultColors.BACKGROUND_TOAST_URGENT, ruleTextCell.BackColor);
            Assert.AreNotEqual(metadataProvider.ConflictedColorTooltip, ruleTextCell.Tooltip);
            ((Form)dialog).Dispose();
        }

        /// <summary>
        /// The range starts at 10 to 20; typing 5 as the upper bound gives 5 to 5, because the
        /// lower bound is pulled down to the typed value.
        /// </summary>
        [Test]
        public void InvertedRangeTypedIntoANumericRuleTakesTheTypedValue()
        {
            var condition = new SimpleCondition
            {
                Operator = ConditionOperator.Between, Parameters = new[] { "10", "20" }, IsInitialized = true, ActiveState = true,
            };
            var conditionalColoring = new ConditionalColoringGroup(DataType.Double) { IsInitialized = true, ActiveState = true };
            conditionalColoring.Conditions.Add(condition);
            IVisualParametersPresenter presenter;
            IMetadataProvider metadataProvider;
            IVisualParametersDialog dialog = createDialog(out presenter, out metadataProvider);
            dialog.SetContext(new Context(new VisualParameters { ConditionalColoring = conditionalColoring }));

            SuperGroupRow[] groups = ((VerticalGridControl)presenter.View).Rows.Cast<RowBase>().OfType<SuperGroupRow>().ToArray();
            // The first child row of the rule holds the operator and its bounds; Cells[2] is the
            // upper bound.
            var ruleOperatorRow = (Row)((GroupRowBase)groups[3].ChildRows[0]).ChildRows[0];
            // The user types an upper bound below the lower one.
            ruleOperatorRow.Cells[2].Value = "5";

            Assert.AreEqual(new[] { "5", "5" }, dialog.Parameters.ConditionalColoring.Conditions[0].Parameters);
            ((Form)dialog).Dispose();
        }

        /// <summary>
        /// The root starts with no children when the context is set, so the histogram group reaches
        /// the grid only through the later Add.
        /// </summary>
        [Test]
        public void GroupAddedUnderARowlessBuilderAfterTheDataShowsAndEditsTheData()
        {
            var root = new TreeBuilder();
            IVisualParametersPresenter presenter;
            IMetadataProvider metadataProvider;
            IVisualParametersDialog dialog = createDialog(root, out presenter, out metadataProvider);
            int appliedCount = 0;
            dialog.ParametersApplied += (sender, e) => appliedCount++;
            dialog.SetContext(new Context(new VisualParameters { Histogram = new HistogramGroup() }));

            // A builder without rows of its own, holding the histogram group, comes after the data.
            root.Add(new VisualParametersGridBuilder(new VisualParametersGridBuilder[] { new HistogramGroupBuilder() }));

            // Single checks that the late builder produced exactly one super-group row.
            SuperGroupRow histogram = ((VerticalGridControl)presenter.View).Rows.Cast<RowBase>().OfType<SuperGroupRow>().Single();
            var thicknessCell = (DropDownCell)histogram.ChildRows.Cast<Row>().Single(r => Equals(r.Cells[0].Value, "Thickness:")).Cells[1];
            Assert.AreEqual("Medium (default)", thicknessCell.Value);
            thicknessCell.Control.SelectedIndex = thicknessCell.Control.Items.IndexOf("Thick");

            Assert.AreEqual(HistogramBarsThickness.Thick, dialog.Parameters.Histogram.Thickness);
            // The late group edits the dialog's parameters and applies them once, as a group built
            // with the dialog does.
            Assert.AreEqual(1, appliedCount);
            ((Form)dialog).Dispose();
        }

        /// <summary>
        /// The dialog, presenter and builders as VisualParametersManager.CreateDialog makes them,
        /// with the metadata provider of 083.
        /// </summary>
        private static IVisualParametersDialog createDialog(out IVisualParametersPresenter presenter, out IMetadataProvider metadataProvider)
        {
            // Builder order sets the order of the group captions checked in the first test.
            var builders = new VisualParametersGridBuilder[]
            {
                new BasicFormattingGroupBuilder(),
                new MarketDepthColoringGroupBuilder(),
                new HeatmapGroupBuilder(),
                new ConditionalColoringGroupBuilder(),
                new HistogramGroupBuilder()
            };
            return createDialog(new VisualParametersGridBuilder(builders), out presenter, out metadataProvider);
        }

        private static IVisualParametersDialog createDialog(VisualParametersGridBuilder root, out IVisualParametersPresenter presenter, out IMetadataProvider metadataProvider)
        {
            // Passing true makes GetType throw if the type cannot be loaded; CreateInstance with
            // true also reaches a non-public constructor.
            Type metadataProviderType = Type.GetType("QUAREVIA.Market.Service.VisualParameters.Metadata.MetadataProvider, QUAREVIA.Market.Service.VisualParameters", true);
            metadataProvider = (IMetadataProvider)Activator.CreateInstance(metadataProviderType, true);

            IVisualParametersDialog dialog = new VisualParametersDialog();
            presenter = new VisualParametersPresenter(root, metadataProvider);
            // The presenter is handed to the dialog before any context is set, so SetContext can
            // build the grid through it.
            dialog.SetVisualParametersPresenter(presenter);
            return dialog;
        }

        /// <summary>
        /// A root builder that takes children after it is in the grid, as a collection group does.
        /// </summary>
        private sealed class TreeBuilder : VisualParametersGridBuilder
        {
            /// <summary>
            /// Begins with no children; they arrive only through Add.
            /// </summary>
            public TreeBuilder() : base(new VisualParametersGridBuilder[0])
            {
            }

            public void Add(VisualParametersGridBuilder childBuilder)
            {
                // Add exposes the protected AddChildBuilder to the test.
                AddChildBuilder(childBuilder);
            }
        }

        /// <summary>
        /// The selected column of a watch list, as a monitor hands it to the dialog.
        /// </summary>
        private sealed class Context : IVisualParametersContext
        {
            private readonly VisualParameters _parameters;

            public Context(VisualParameters parameters)
            {
                _parameters = parameters;
            }

            public string LongCaption { get { return "Watch list 1: Last"; } }

            public string ShortCaption { get { return "Last"; } }

            public VisualParameters Parameters { get { return _parameters; } }

            /// <summary>
            /// There are no defaults for this column.
            /// </summary>
            public VisualParameters DefaultParameters { get { return null; } }

            public bool Equals(IVisualParametersContext other)
            {
                // Two contexts are equal only when they are the same instance.
                return ReferenceEquals(this, other);
            }
        }
    }
}
