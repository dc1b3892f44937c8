/*
 * Stacks a 4-pixel disclosure strip above the slider chart element and reports a preferred height
 * of 46 pixels when opened and 4 when closed. Open and Close set the disclosure state and the
 * slider's visibility inside a suspended layout, then raise DisclosureActionChanged. The Action
 * setter changes only the state and redraws. SliderContainerLayout gives the top 4 pixels to the
 * disclosure element and the rest to the slider.
 */
#region Using Directives

using System;
using System.Diagnostics;
using System.Drawing;

using QUAREVIA.Framework.UI.Rendering;
using QUAREVIA.Framework.UI.Charting;
using QUAREVIA.Framework.UI.Charting.Services;
using QUAREVIA.Framework.UI.Charting.Layout;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.UI.Widget.CurveBase.Container;

using Rectangle = System.Drawing.Rectangle;
using Size = System.Drawing.Size;

#endregion

namespace QUAREVIA.Market.UI.Widget.CurveBase.Slider
{
    /// <summary>
    /// Slider with disclosure elements
    /// </summary>
    public class SliderContainer : ChartElement,
        IDisclosureService
    {
        /// <summary>
        /// Height of slider control in pixels
        /// </summary>
        private const int SLIDER_HEIGHT = 46;

        #region fields
        private readonly SliderDisclosureElement _sliderDisclosure;
        private readonly SliderChartElement _slider;
        /// <summary>
        /// Starts as Opened; GetPrefferedSize reads it to pick the height.
        /// </summary>
        private DisclosureAction _disclosureAction;
        #endregion

        #region events
        public event EventHandler DisclosureActionChanged;
        #endregion

        #region properties
        /// <summary>
        /// Disclosure element above slider
        /// </summary>
        public SliderDisclosureElement DisclosureElement
        {
            [DebuggerStepThrough]
            get
            {
                return _sliderDisclosure;
            }
        }

        /// <summary>
        /// Slider line
        /// </summary>
        public SliderChartElement Slider
        {
            [DebuggerStepThrough]
            get
            {
                return _slider;
            }
        }
        #endregion

        #region constructors
        public SliderContainer(SliderChartElement sliderChartElement)
        {
            _disclosureAction = DisclosureAction.Opened;
            _sliderDisclosure = new SliderDisclosureElement();
            _slider = sliderChartElement;
            
            // Disclosure element is added first, then the slider.
            Elements.Add(_sliderDisclosure);
            Elements.Add(_slider);
        }
        #endregion

        #region overrides
        protected override QUAREVIA.Framework.UI.Charting.Layout.LayoutEngine CreateLayoutEngine()
        {
            // The layout engine needs a back-reference to this container to reach its children and
            // extents.
            return new SliderContainerLayout(){Container = this};
        }
        #endregion

        /// <summary>
        /// Returns prefferant size;
        /// </summary>
        public override System.Drawing.Size GetPrefferedSize(System.Drawing.Size proposedSize)
        {
            // Width follows the proposal. Height is 46 when opened and 4 when closed, which leaves
            // room for only the disclosure strip.
            return new Size(proposedSize.Width, _disclosureAction == DisclosureAction.Opened
                ? SLIDER_HEIGHT
                : 4);
        }

        #region IDisclosureService Members

        public DisclosureAction Action
        {
            get
            {
                return _disclosureAction;
            }
            set
            {
                // Unlike Open and Close, this setter neither changes slider visibility nor updates
                // layout or raises DisclosureActionChanged; it only redraws on a real change.
                if (_disclosureAction != value)
                {
                    _disclosureAction = value;
                    RedrawAll();
                }
            }
        }

        /// <summary>
        /// Opens slider
        /// </summary>
        public void Open()
        {
            // Without an ILayoutUpdateService, Open does nothing: state, visibility and event all
            // stay unchanged.
            ILayoutUpdateService layout = this.GetService<ILayoutUpdateService>();
            if (layout != null)
            {
                layout.SuspendLayout();
                {
                    // The state is set before UpdateLayout so the layout pass sees the 46-pixel
                    // preferred height.
                    _disclosureAction = DisclosureAction.Opened;
                    this.Slider.Visible = true;
                    layout.UpdateLayout();
                }

                layout.ResumeLayout();

                EventsHelper.InvokeEventHandler(DisclosureActionChanged, this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Closes slider
        /// </summary>
        public void Close()
        {
            // Mirrors Open; with no layout service nothing changes.
            ILayoutUpdateService layout = this.GetService<ILayoutUpdateService>();
            if (layout != null)
            {
                layout.SuspendLayout();
                {
                    _disclosureAction = DisclosureAction.Closed;
                    this.Slider.Visible = false;
                    layout.UpdateLayout();
                }

                layout.ResumeLayout();

                EventsHelper.InvokeEventHandler(DisclosureActionChanged, this, EventArgs.Empty);
            }
        }
        #endregion

        protected override bool IsLevelValid(ZOrderLevel level)
        {
            // Rejects every z-order level, so no level check made by this element passes.
            return false;
        }
    }

    internal class SliderContainerLayout : LayoutEngine
    {
        private SliderContainer _container;

        public SliderContainer Container
        {
            get { return _container; }
            set { _container = value; }
        }

        public override void DoLayout()
        {
            // Container must be set before layout runs; CreateLayoutEngine sets it.
            QUAREVIAUtils.Verify(Container != null, "Container is undefined");

            if (!Container.Visible)
            {
                return;
            }

            // For extents with top 200 and height 46, the disclosure element gets 200 to 204 and
            // the slider starts at 204 with height 42; when closed, with height 4, the slider gets
            // height 0.
            Rectangle barExtents = Container.Extents;

            //1. disclosure element
            Container.DisclosureElement.Extents =
                new Rectangle(barExtents.Left, barExtents.Top,
                barExtents.Width, 4);

            //2. element
            Container.Slider.Extents =
                new Rectangle(barExtents.Left, barExtents.Top + 4,
                barExtents.Width, barExtents.Height - 4);
        }
    }
}
