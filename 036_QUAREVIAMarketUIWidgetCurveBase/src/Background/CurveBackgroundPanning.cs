/*
 * Drag operation that pans the curve chart while the background element holds input capture. Each
 * mouse move compares the new point with LastMouseLocation from DragOperation. The X difference
 * shifts the horizontal scale's points. The Y difference is inverted so that dragging upward is
 * positive; it switches the vertical scale element into panning mode and pans it. Any other input
 * ends the drag by releasing capture, and the capture change puts the default cursor back.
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

namespace QUAREVIA.Market.UI.Widget.CurveBase.Background
{
    internal class CurveBackgroundPanning : DragOperation
    {
        #region Constructors

        public CurveBackgroundPanning(CurveBackgroundChartElement element, Point initialMouseLocation)
            : base(initialMouseLocation)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(element, "element");

            _backgroundChartElement = element;
            _cursorChange = new DelayedMouseCursorChange(element);
        }

        #endregion

        #region Methods
        
        protected override bool ProcessUserEvent(UserInputEventArgs e)
        {
            if (e.InputType == UserInputType.MouseMove)
            {
                _cursorChange.SetGrabCursor();

                var newMouseLocation = ((UserInputEventArgs<MouseEventArgs>) e).OriginalArgs.Location;

                // Example: a last point of (100, 50) and a new one of (112, 40) give a horizontal
                // delta of +12 and a vertical delta of +10; a zero delta skips its scale.
                var horizontalScalePixelsDelta = newMouseLocation.X - LastMouseLocation.X;
                if (horizontalScalePixelsDelta != 0)
                {
                    _backgroundChartElement.HorizontalScale.ShiftPoints(horizontalScalePixelsDelta);
                }

                var verticalScalePixelsDelta = LastMouseLocation.Y - newMouseLocation.Y;
                if (verticalScalePixelsDelta != 0)
                {
                    _backgroundChartElement.VerticalScaleChartElement.SetPanningMode(PanningMode.On);
                    _backgroundChartElement.VerticalScaleChartElement.Pan(verticalScalePixelsDelta);
                }

                return true;
            }

            // Any input other than a move, such as the button release, ends panning; the method
            // returns false for it.
            _backgroundChartElement.GetService<IInteractionProvider>().ReleaseCapture();
            return false;
        }

        public override void OnCaptureChanged(EventArgs e)
        {
            base.OnCaptureChanged(e);
            // Restores the cursor whenever capture changes, which covers the release above as well
            // as capture taken by something else.
            _cursorChange.SetDefaultCursor();
        }
        #endregion

        #region Properties

        internal ChartElement BackgroundChartElement
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return _backgroundChartElement; }
        }

        #endregion

        #region Fields

        private readonly CurveBackgroundChartElement _backgroundChartElement;
        private readonly DelayedMouseCursorChange _cursorChange;

        #endregion
    }
}
