/*
 * Draws the curve chart's background grid plus a frame rectangle in the bull color, and turns
 * left-button drags on it into panning of both scales. A left press inside the extents captures
 * input with a CurveBackgroundPanning operation. That operation shifts the horizontal scale and
 * pans the vertical scale element. A left double-click inside turns the vertical scale's panning
 * and zooming modes off, and key presses are ignored.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Charting;
using QUAREVIA.Framework.UI.Charting.Interactivity;
using QUAREVIA.Framework.UI.Charting.Services;
using QUAREVIA.Framework.UI.Rendering;
using QUAREVIA.Market.UI.Widget.CurveBase.Scales;
using Color = QUAREVIA.Framework.UI.Rendering.Color;

namespace QUAREVIA.Market.UI.Widget.CurveBase.Background
{
    public class CurveBackgroundChartElement : BackgroundGridChartElement
    {
        #region Constructor

        public CurveBackgroundChartElement(
            HorizontalScale horizontalScale,
            VerticalScaleCurveChartElement verticalScaleChartElement)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(horizontalScale, "horizontalScale");
            QUAREVIAUtils.VerifyArgumentNotNull(verticalScaleChartElement, "verticalScaleChartElement");

            _horizontalScale = horizontalScale;
            _verticalScaleChartElement = verticalScaleChartElement;
            // The field is readonly and set only here, so the panning check in OnMouseDown always
            // passes.
            _allowMousePanning = true;
        }

        #endregion

        #region Methods

        protected override bool IsLevelValid(ZOrderLevel level)
        {
            return level == ZOrderLevel.BACKGROUND;
        }

        protected override void OnMouseDown(object sender, UserInputEventArgs e)
        {
            var args = (MouseEventArgs) e.OriginalArgs;
            if (args.Button == MouseButtons.Left)
            {
                if (Extents.Contains(args.Location) && _allowMousePanning)
                {
                    var service = GetService<IInteractionProvider>();
                    // HandledBy is set even when no interaction provider is found, so the press is
                    // consumed without starting a drag.
                    if (null != service)
                    {
                        IInteractionListener listener = new CurveBackgroundPanning(this, args.Location);
                        service.Capture(listener);
                    }
                    e.HandledBy = this;
                }
            }
        }

        protected override void OnMouseDoubleClick(object sender, UserInputEventArgs e)
        {
            var args = (UserInputEventArgs<MouseEventArgs>) e;

            if (Extents.Contains(args.OriginalArgs.Location) && args.OriginalArgs.Button == MouseButtons.Left)

            {
                // Dragging turns PanningMode back on through CurveBackgroundPanning; a
                // double-click switches both modes off again.
                _verticalScaleChartElement.SetPanningMode(PanningMode.Off);
                _verticalScaleChartElement.SetZoomingMode(ZoomingMode.Off);
                e.HandledBy = this;
            }
        }

        /// <summary>
        /// The empty override makes key presses do nothing for this element.
        /// </summary>
        protected override void OnKeyDown(object sender, UserInputEventArgs e)
        {
        }

        protected override bool UpdateLayers()
        {
            const bool resultOfFrameDrawing = true;
            var result = base.UpdateLayers();

            var frameLayer = DefaultCanvas.GetOrCreateLayer(ID, FRAME_LAYER, ZOrderLevel.BACKGROUND);
            // The frame is drawn only into an empty layer, so once after each reset; drawing it
            // forces the result to true, otherwise the base result is returned unchanged.
            if (frameLayer.IsEmpty)
            {
                frameLayer.LineColor((Color) DefaultRenderProperties[RenderProperty.BULL_COLOR]);
                frameLayer.DrawRectangle(Extents.Left, Extents.Top, Extents.Width, Extents.Height);
                result |= resultOfFrameDrawing;
            }

            return result;
        }

        #endregion

        #region Propertis

        internal HorizontalScale HorizontalScale
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return _horizontalScale; }
        }

        internal VerticalScaleCurveChartElement VerticalScaleChartElement
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return _verticalScaleChartElement; }
        }

        internal bool AllowMousePanning
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return _allowMousePanning; }
        }

        #endregion

        #region Fields

        private const string FRAME_LAYER = "FRAME"; 
        private readonly HorizontalScale _horizontalScale;
        private readonly VerticalScaleCurveChartElement _verticalScaleChartElement;
        private readonly bool _allowMousePanning;

        #endregion
    }
}
