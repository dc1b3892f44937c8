using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QUAREVIA.Framework.UI.Charting.Layout;
using QUAREVIA.Framework.UI.Charting.Scales;
using QUAREVIA.Framework.UI.Charting.Services;
using QUAREVIA.Framework.UI.Rendering;

namespace QUAREVIA.Framework.UI.Charting
{
    /// <summary>
    /// Background element that draws dotted grid lines at the major notches of the scale services
    /// and turns mouse, wheel and keyboard input on its own extents into panning and zooming. It
    /// cannot hold child elements.
    /// </summary>
    public class BackgroundGridChartElement : ChartElement
    {
        private const string LAYER_GRID = "Grid";
        private IHorizontalNotchesService _horizontalNotchesService;
        private IVerticalNotchesService _verticalNotchesService;

        private const double HORIZONTAL_PAN_SHIFT = 50;
        private const double VERTICAL_PAN_SHIFT = 50;
        /// <summary>
        /// Zoom factor applied per key press or wheel step; the opposite direction uses its
        /// reciprocal, so one step in and one step out return the scale to where it was.
        /// </summary>
        private const double SCALING_COEFFICIENT = 1.1;
        /// <summary>
        /// Pan distance for each wheel step. A standard notch of 120 delta gives a coefficient of 1
        /// and a shift of 120; a delta of -240 gives -2 and a shift of +240.
        /// </summary>
        private const double MOUSE_WHEEL_PAN_SHIFT = 120d;
        /// <summary>
        /// Gap kept at the right end of horizontal lines and past the bottom end of vertical lines.
        /// </summary>
        private const float VERTICAL_DOTTED_LINE_SPACE = 3;
        private const float HORIZONTAL_DOTTED_LINE_SPACE = 6;

        #region ChartElement implementation

        /// <summary>
        /// Gets information about whether the specified zorder level is valid for this element.
        /// </summary>
        /// <param name="level">The level whose validity has to be checked.</param>
        /// <returns>
        /// <c>true</c> only for the background level.
        /// </returns>
        protected override bool IsLevelValid(ZOrderLevel level)
        {
            // Only the background level is accepted, so the grid stays behind every other element.
            return level == ZOrderLevel.Background;
        }

        /// <summary>
        /// Handles mouse double click event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="QUAREVIA.Framework.UI.Rendering.UserInputEventArgs"/> instance containing the event data.</param>
        protected override void OnMouseDoubleClick(object sender, UserInputEventArgs e)
        {
            base.OnMouseDoubleClick(sender, e);
            // The cast throws InvalidCastException if the event carries other arguments, so this
            // handler must only get mouse input.
            UserInputEventArgs<MouseEventArgs> mouseArgs = (UserInputEventArgs<MouseEventArgs>)e;

            // The reset applies only to a left double click inside the grid's own extents; any
            // other click is left unhandled for other elements.
            if (Extents.Contains(mouseArgs.OriginalArgs.Location) && mouseArgs.OriginalArgs.Button == MouseButtons.Left)
            {
                ScalingUtility.ResetToDefault(this);
                // Marks the event as taken so later elements do not act on the same double click.
                e.HandledBy = this;
            }
        }

        /// <summary>
        /// Handles mouse down event.
        /// Performs XY panning.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="QUAREVIA.Framework.UI.Rendering.UserInputEventArgs"/> instance containing the event data.</param>
        protected override void OnMouseDown(object sender, UserInputEventArgs e)
        {
            base.OnMouseDown(sender, e);

            MouseEventArgs mouseArgs = (MouseEventArgs)e.OriginalArgs;

            if (mouseArgs.Button == MouseButtons.Left && Extents.Contains(mouseArgs.Location))
            {
                // Panning starts only on a left press inside the extents, and the press point is
                // passed as the drag origin.
                ScalingUtility.StartXYPaning(this, mouseArgs.Location);
                e.HandledBy = this;
            }
        }

        /// <summary>
        /// Performs XY scaling.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="QUAREVIA.Framework.UI.Rendering.UserInputEventArgs"/> instance containing the event data.</param>
        protected override void OnKeyDown(object sender, UserInputEventArgs e)
        {
            base.OnKeyDown(sender, e);
            KeyEventArgs keyArgs = (KeyEventArgs)e.OriginalArgs;

            // These key values are bit combinations of Keys members matched exactly against
            // KeyData, so any extra modifier stops a match. Control pans and Shift zooms; each
            // pair of cases moves in opposite directions.
            switch (keyArgs.KeyData)
            {
                case Keys.LButton | Keys.MButton | Keys.Space | Keys.Control:
                    ScalingUtility.PerformXPanning(this, HORIZONTAL_PAN_SHIFT);
                    break;
                case Keys.LButton | Keys.RButton | Keys.MButton | Keys.Space | Keys.Control:
                    ScalingUtility.PerformXPanning(this, -HORIZONTAL_PAN_SHIFT);
                    break;
                case Keys.RButton | Keys.MButton | Keys.Space | Keys.Control:
                    ScalingUtility.PerformYPanning(this, -VERTICAL_PAN_SHIFT);
                    break;
                case Keys.Back | Keys.Space | Keys.Control:
                    ScalingUtility.PerformYPanning(this, VERTICAL_PAN_SHIFT);
                    break;

                case Keys.LButton | Keys.MButton | Keys.Space | Keys.Shift:
                    // Zooming in one direction multiplies by 1.1 and the reverse divides by it, so
                    // repeated steps stay symmetric.
                    ScalingUtility.PerformXZooming(this, SCALING_COEFFICIENT);
                    break;

                case Keys.LButton | Keys.RButton | Keys.MButton | Keys.Space | Keys.Shift:
                    ScalingUtility.PerformXZooming(this, 1 / SCALING_COEFFICIENT);
                    break;

                case Keys.RButton | Keys.MButton | Keys.Space | Keys.Shift:
                    ScalingUtility.PerformYZooming(this, SCALING_COEFFICIENT);
                    break;

                case Keys.Back | Keys.Space | Keys.Shift:
                    ScalingUtility.PerformYZooming(this, 1 / SCALING_COEFFICIENT);
                    break;
            }
        }

        /// <summary>
        /// Handles mouse wheel event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="QUAREVIA.Framework.UI.Rendering.UserInputEventArgs"/> instance containing the event data.</param>
        protected override void OnMouseWheel(object sender, UserInputEventArgs e)
        {
            base.OnMouseWheel(sender, e);
            MouseEventArgs mouseArgs = (MouseEventArgs)e.OriginalArgs;
            IWidgetServices widgetServices = GetService<IWidgetServices>();

            // A zero delta, a pointer outside the extents or no widget services ends the handler
            // with no change.
            if (mouseArgs.Delta != 0 && Extents.Contains(mouseArgs.Location) && widgetServices != null)
            {
                // Integer division: a delta smaller than MouseWheelScrollDelta gives 0, which
                // yields a scale of 1 or a shift of 0, so partial notches from fine-grained wheels
                // are dropped.
                int coefficient = mouseArgs.Delta / System.Windows.Forms.SystemInformation.MouseWheelScrollDelta;
                // The modifier must be Shift alone or Control alone; any other combination, or
                // none, does nothing.
                if (widgetServices.ModifierKeys == Keys.Shift)
                {
                    // Each notch compounds the factor: two notches up give 1.1^2 = 1.21 and two
                    // down give 1.1^-2.
                    double scale = Math.Pow(SCALING_COEFFICIENT, coefficient);
                    ScalingUtility.PerformYZooming(this, scale);
                }
                else if (widgetServices.ModifierKeys == Keys.Control)
                {
                    // The sign is inverted, so a wheel roll up pans by a negative amount.
                    ScalingUtility.PerformYPanning(this, -coefficient * MOUSE_WHEEL_PAN_SHIFT);
                }
            }
        }

        /// <summary>
        /// Raises the <see cref="E:ChartElement.Init"/> event.
        /// </summary>
        /// <param name="e">An <see cref="T:EventArgs"/> that contains the event data.</param>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // saving service references for fast access
            _horizontalNotchesService = GetService<IHorizontalNotchesService>();
            // Either notch service may be missing; that direction then gets no grid lines and no
            // redraw subscription.
            if (_horizontalNotchesService != null)
            {
                _horizontalNotchesService.NotchesChanged += notchesService_NotchesChanged;
            }

            _verticalNotchesService = GetService<IVerticalNotchesService>();
            if (_verticalNotchesService != null)
            {
                _verticalNotchesService.NotchesChanged += notchesService_NotchesChanged;
            }
        }

        /// <summary>
        /// Raises the <see cref="E:ChartElement.Uninit"/> event.
        /// </summary>
        /// <param name="e">An <see cref="T:EventArgs"/> that contains the event data.</param>
        protected override void OnUninit(EventArgs e)
        {
            // Unsubscribing here lets the services release this element, and clearing the fields
            // leaves the draw methods with nothing to draw.
            if (_horizontalNotchesService != null)
            {
                _horizontalNotchesService.NotchesChanged -= notchesService_NotchesChanged;
                _horizontalNotchesService = null;
            }

            if (_verticalNotchesService != null)
            {
                _verticalNotchesService.NotchesChanged -= notchesService_NotchesChanged;
                _verticalNotchesService = null;
            }

            // The base is called last so the element is still initialised while it detaches from
            // the services.
            base.OnUninit(e);
        }

        /// <summary>
        /// Prevents adding child elements to this element.
        /// </summary>
        /// <param name="e">An <see cref="T:ChartElementEventArgs"/> that contains the event data.</param>
        /// <exception cref="InvalidOperationException">Always thrown.</exception>
        protected internal override void OnElementAdded(ChartElementEventArgs e)
        {
            // Adding any child always fails.
            throw new InvalidOperationException(
                string.Format("{0} is not supposed to be parent for other elements", GetType()));
        }

        /// <summary>
        /// Updates layers and performs rendering.
        /// </summary>
        /// <returns><c>true</c> if something was changed; otherwise <c>false</c>.</returns>
        protected override bool UpdateLayers()
        {
            bool rendered = false;

            ILayer layerGrid = DefaultCanvas.GetOrCreateLayer(ID, LAYER_GRID, ZOrderLevel.Background);
            // The grid is drawn only into an empty layer, so a full redraw must clear it first;
            // otherwise the old lines remain and this returns false.
            if (layerGrid.IsEmpty)
            {
                layerGrid.RenderingPriority = RenderingPriority.Normal;
                // Clipping to the extents stops lines from spilling past the element's area.
                layerGrid.Clipping(new RectangleD(Extents.Left, Extents.Top, Extents.Width, Extents.Height));

                drawHorizontalLines(layerGrid, DefaultRenderProperties);
                drawVerticalLines(layerGrid, DefaultRenderProperties);
                rendered = true;
            }
            return rendered;
        }

        #endregion

        /// <summary>
        /// Process NotchesChanged event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void notchesService_NotchesChanged(object sender, EventArgs e)
        {
            // Any notch change triggers a full redraw, because lines in the current layer are
            // never moved individually.
            RedrawAll();
        }

        /// <summary>
        /// Draws the horizontal lines.
        /// </summary>
        /// <param name="renderer">The renderer.</param>
        /// <param name="propertiesProvider">The properties provider.</param>
        private void drawHorizontalLines(IRender renderer, IRenderPropertiesProvider propertiesProvider)
        {
            if (_verticalNotchesService != null)
            {
                // Horizontal lines sit at vertical-scale notches, which are y positions.
                ICollection<double> gridlines = _verticalNotchesService.MajorNotches;

                renderer.LineWidth(0);
                renderer.LinePattern(new float[] {1.0f, 6.0f});
                renderer.LineColor((Color)propertiesProvider[RenderProperty.GridColor]);

                foreach (double yy in gridlines)
                {
                    // Notches outside the extents are skipped; the bounds are inclusive so lines
                    // on an edge are still drawn.
                    if (yy >= Extents.Top && yy <= Extents.Bottom)
                    {
                        renderer.DrawHorizontalLine(Extents.Right - VERTICAL_DOTTED_LINE_SPACE, Extents.Left, yy);
                    }
                }
            }
        }

        /// <summary>
        /// Draws the vertical lines.
        /// </summary>
        /// <param name="renderer">The renderer.</param>
        /// <param name="propertiesProvider">The properties provider.</param>
        private void drawVerticalLines(IRender renderer, IRenderPropertiesProvider propertiesProvider)
        {
            if (_horizontalNotchesService != null)
            {
                // Vertical lines sit at horizontal-scale notches, which are x positions.
                ICollection<double> gridlines = _horizontalNotchesService.MajorNotches;

                renderer.LineWidth(0);
                // The dash pattern here uses a 3-unit gap, denser than the 6-unit gap of the
                // horizontal lines.
                renderer.LinePattern(new float[] {1.0f, 3.0f});
                renderer.LineColor((Color)propertiesProvider[RenderProperty.GridColor]);

                foreach (double xx in gridlines)
                {
                    if (xx >= Extents.Left && xx <= Extents.Right)
                    {
                        renderer.DrawVerticalLine(xx, Extents.Bottom + VERTICAL_DOTTED_LINE_SPACE, Extents.Top);
                    }
                }
            }
        }
    }
}
