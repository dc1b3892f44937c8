using System;
using System.Linq;
using System.Windows.Forms;
using NUnit.Framework;
using QUAREVIA.Framework.UI.Branding;
using QUAREVIA.Framework.UI.BrandingContract;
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
        [OneTimeSetUp]
        public void InitializeBranding()
        {
            if (!BrandingHelper.Instance.Initialized)
                BrandingHelper.Instance.Initialize(new OBVONIABrandInfo());
        }

        [Test]
        public void GridShowsTheGroupsOfTheContextAndAPickedThicknessIsApplied()
        {
            var parameters = new VisualParameters
            {
                BasicFormatting = new BasicFormattingGroup(BasicFormattingGroupParameters.All),
                MarketDepthColoring = new MarketDepthColoringGroup(),
                Heatmap = new HeatmapGroup(),
                ConditionalColoring = new ConditionalColoringGroup(DataType.Double),
                Histogram = new HistogramGroup(),
            };
            IVisualParametersPresenter presenter;
            IVisualParametersDialog dialog = createDialog(out presenter);
            int appliedCount = 0;
            dialog.ParametersApplied += (sender, e) => appliedCount++;

            dialog.SetContext(new Context(parameters));

            var grid = (VerticalGridControl)presenter.View;
            SuperGroupRow[] groups = grid.Rows.Cast<RowBase>().OfType<SuperGroupRow>().ToArray();
            Assert.AreEqual(5, groups.Length);
            Assert.AreEqual(new[] { "Basic Formatting", "Market Depth Coloring", "Heat Map", "Conditional Coloring", "Histogram/Bar Chart" },
                groups.Select(g => g.Caption).ToArray());
            // Three default heat map thresholds and the colouring rows of the histogram.
            Assert.AreEqual(3, groups[2].ChildRows.Count);
            Row thicknessRow = groups[4].ChildRows.Cast<Row>().Single(r => Equals(r.Cells[0].Value, "Thickness:"));
            var thicknessCell = (DropDownCell)thicknessRow.Cells[1];
            Assert.AreEqual("Medium (default)", thicknessCell.Value);
            Assert.IsFalse(dialog.Parameters.Histogram.IsActive);

            // The user picks "Thick" in the drop-down.
            thicknessCell.Control.SelectedIndex = thicknessCell.Control.Items.IndexOf("Thick");

            Assert.AreEqual(HistogramBarsThickness.Thick, dialog.Parameters.Histogram.Thickness);
            Assert.IsTrue(dialog.Parameters.Histogram.IsActive, "an edit switches its group on");
            Assert.AreEqual(1, appliedCount);
            Assert.IsFalse(parameters.Histogram.IsActive, "the dialog edits a copy; the manager applies it to the context");
            ((Form)dialog).Dispose();
        }

        /// <summary>
        /// The dialog, presenter and builders as VisualParametersManager.CreateDialog makes them,
        /// with the metadata provider of 083.
        /// </summary>
        private static IVisualParametersDialog createDialog(out IVisualParametersPresenter presenter)
        {
            Type metadataProviderType = Type.GetType("QUAREVIA.Market.Service.VisualParameters.Metadata.MetadataProvider, QUAREVIA.Market.Service.VisualParameters", true);
            var metadataProvider = (IMetadataProvider)Activator.CreateInstance(metadataProviderType, true);

            IVisualParametersDialog dialog = new VisualParametersDialog();
            var builders = new VisualParametersGridBuilder[]
            {
                new BasicFormattingGroupBuilder(),
                new MarketDepthColoringGroupBuilder(),
                new HeatmapGroupBuilder(),
                new ConditionalColoringGroupBuilder(),
                new HistogramGroupBuilder()
            };
            presenter = new VisualParametersPresenter(new VisualParametersGridBuilder(builders), metadataProvider);
            dialog.SetVisualParametersPresenter(presenter);
            return dialog;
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

            public VisualParameters DefaultParameters { get { return null; } }

            public bool Equals(IVisualParametersContext other)
            {
                return ReferenceEquals(this, other);
            }
        }
    }
}
