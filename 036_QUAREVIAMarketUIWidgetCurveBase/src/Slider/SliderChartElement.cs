/*
 * Draws a thin overview of the first curve across all notches, with a viewport rectangle marking
 * the tracker's visible range. Pressing the mouse on the viewport's edges or body starts a
 * SliderPanOperation through the host's IInteractionProvider. The horizontal and vertical scales
 * are rebuilt in computeScale whenever curves, contracts, notches, the main horizontal scale or
 * the extents change, and each rebuild redraws the element. OnInit fetches services, subscribes to
 * events and creates the scales and viewport; OnUninit detaches the same handlers. UpdateLayers
 * draws only into an empty layer, and mouse handlers set the cursor and choose a panning mode from
 * the same viewport rectangle.
 */
#region Using Directives

using System;
using System.Diagnostics;

using QUAREVIA.Framework.UI.Charting;
using QUAREVIA.Framework.UI.Rendering;
using QUAREVIA.Framework.UI.Charting.Scales;
using QUAREVIA.Framework.UI.Charting.Utility;
using QUAREVIA.Framework.UI.Charting.Services;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.UI.Widget.CurveBase.Manager;

using Point = System.Drawing.Point;
using Rectangle = System.Drawing.Rectangle;
using MouseEventArgs = System.Windows.Forms.MouseEventArgs;
using MouseButtons = System.Windows.Forms.MouseButtons;

#endregion

namespace QUAREVIA.Market.UI.Widget.CurveBase.Slider
{
    /// <summary>
    /// Slider element 
    /// </summary>
    public class SliderChartElement : ScaleChartElement
    {
        #region layers
        /// <summary>
        /// Name of the layer that this element draws into at ZOrderLevel.UserBase.
        /// </summary>
        const string SLIDER = "Slider";
        #endregion

        #region fields
        private SliderViewport _viewport;
        /// <summary>
        /// Supplies notch count, notch width, total notch width and the visible range, all in
        /// barrel units.
        /// </summary>
        private Scales.IHorizontalScaleTracker _tracker;
        private IDataManager _dataManager;
        private SliderVerticalScale _verticalScale;
        private SliderHorizontalScale _horizontalScale;
        private readonly Scales.HorizontalScaleContractChartElement _horizontalScaleChartElement;
        #endregion

        #region properties
        /// <summary>
        /// Vertical scale for slider
        /// </summary>
        internal SliderVerticalScale VerticalScale
        {
            [DebuggerStepThrough]
            get
            {
                return _verticalScale;
            }
        }

        /// <summary>
        /// Horizontal scale for slider
        /// </summary>
        internal SliderHorizontalScale HorizontalScale
        {
            [DebuggerStepThrough]
            get
            {
                return _horizontalScale;
            }
        }

        /// <summary>
        /// First curve from the data manager, or null when there are no curves.
        /// </summary>
        internal CurveData Curve
        {
            get
            {
                if (_dataManager.Curves.Count > 0)
                {
                    return _dataManager.Curves[0];
                }

                return null;
            }
        }

        internal Scales.HorizontalScaleContractChartElement HorizontalScaleChartElement
        {
            [DebuggerStepThrough]
            get
            {
                return _horizontalScaleChartElement;
            }
        }
        #endregion

        #region public
        public SliderChartElement(Scales.HorizontalScaleContractChartElement horizontalScaleChartElement)
        {
            // Its scale's ScaleChanged event triggers computeScale once the element is
            // initialised.
            QUAREVIAUtils.VerifyArgumentNotNull(horizontalScaleChartElement, "horizontalScaleChartElement");

            _horizontalScaleChartElement = horizontalScaleChartElement;
        }
        #endregion

        #region overrides
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // Both services must be available here, because they are used right away for
            // subscriptions and by every later recomputation.
            _dataManager = this.GetService<IDataManager>();
            _tracker = this.GetService<Scales.IHorizontalScaleTracker>();

            _tracker.NotchesChanged += trackerNotchesChanged;

            _dataManager.CurveAdded += dataManagerCurveEvent;
            _dataManager.CurveRemoved += dataManagerCurveEvent;
            _dataManager.CurveChanged += dataManagerCurveEvent;
            _dataManager.ContractAdded += dataManagerContractEvent;
            _dataManager.ContractRemoved += dataManagerContractEvent;

            _horizontalScaleChartElement.Scale.ScaleChanged += curveHorizontalScaleScaleChanged;

            // Scales are created before computeScale, which writes their mappings; the viewport
            // shares the tracker with this element.
            _horizontalScale = new SliderHorizontalScale();
            _verticalScale = new SliderVerticalScale();
            _viewport = new SliderViewport(this, _tracker);

            computeScale();
        }

        protected override void OnUninit(EventArgs e)
        {
            //unsubscribe scale

            _tracker.NotchesChanged -= trackerNotchesChanged;

            _dataManager.CurveAdded -= dataManagerCurveEvent;
            _dataManager.CurveRemoved -= dataManagerCurveEvent;
            _dataManager.CurveChanged -= dataManagerCurveEvent;
            _dataManager.ContractAdded -= dataManagerContractEvent;
            _dataManager.ContractRemoved -= dataManagerContractEvent;

            _horizontalScaleChartElement.Scale.ScaleChanged -= curveHorizontalScaleScaleChanged;

            base.OnUninit(e);
        }

        /// <summary>
        /// Every handler below rebuilds both scales and redraws, whatever changed.
        /// </summary>
        private void dataManagerCurveEvent(object sender, GenericEventArgs<CurveData> e)
        {
            computeScale();
        }

        private void dataManagerContractEvent(object sender, GenericEventArgs<ContractData> e)
        {
            computeScale();
        }

        private void trackerNotchesChanged(object sender, EventArgs e)
        {
            computeScale();
        }

        private void curveHorizontalScaleScaleChanged(object sender, ScaleChangedEventArgs e)
        {
            computeScale();
        }

        private void computeScale()
        {
            // Horizontal barrels run from 0 to the tracker's total notch width and map onto the
            // element's left and right edges.
            _horizontalScale.SetChartElementBarrels(ID, 0, _tracker.TotalNotchWidth);
            _horizontalScale.SetChartElementPoints(ID, Extents.Left, Extents.Right);

            // With no curve or no values, the vertical scale keeps its previous mapping.
            if (_dataManager.Curves.Count > 0)
            {
                CurveData curve = _dataManager.Curves[0];
                if (curve.Values.Count > 0)
                {
                    // Range of the first curve over every value index, from 0 to Count - 1.
                    Range<double> verticalRange = _dataManager.GetCurveRange(curve.Id,
                        new Range<int>(0, curve.Values.Count - 1));

                    _verticalScale.SetChartElementBarrels(ID, verticalRange.Left,
                        verticalRange.Right);

                    // The one-pixel inset at top and bottom keeps the curve's extreme values
                    // inside the element's border.
                    _verticalScale.SetChartElementPoints(ID, Extents.Top + 1, Extents.Bottom - 1);
                }
            }

            // RedrawAll empties the layer so UpdateLayers will draw it again.
            RedrawAll();
        }

        protected override void OnExtentsChanged()
        {
            base.OnExtentsChanged();
            
            // The scales map onto the extents, so they must be rebuilt after the extents change.
            computeScale();
        }

        protected override bool UpdateLayers()
        {
            bool result = false;

            ILayer slider = DefaultCanvas.GetOrCreateLayer(ID,
                SLIDER, ZOrderLevel.UserBase);

            // Drawing happens only when the layer is empty and the element is visible; the return
            // value reports whether anything was drawn.
            if (slider.IsEmpty && Visible)
            {
                slider.Clipping(Extents.Left, Extents.Top,
                    Extents.Width, Extents.Height);

                Range<double> horizontalRange = _tracker.VisibleRange;

                // The visible range is clamped to the element's edges. For example, with extents
                // from 10 to 410 and a range that maps to 5 and 300, the viewport runs from 10 to
                // 300.
                double start = Math.Max(_horizontalScale.ConvertBarrelsToPoints(
                    horizontalRange.Left), Extents.Left);

                double end = Math.Min(_horizontalScale.ConvertBarrelsToPoints(
                    horizontalRange.Right), Extents.Right);

                RectangleD viewport = new RectangleD(start, Extents.Top, end - start, Extents.Height);

                // DrawControl is false when both clamped ends match the element's edges according
                // to DoubleUtility.Compare. The whole curve is then visible, and only the viewport
                // is drawn, with no background or mini curve.
                _viewport.DrawControl = DoubleUtility.Compare(start, Extents.Left, 1) != 0 ||
                                        DoubleUtility.Compare(end, Extents.Right, 1) != 0;

                if (_viewport.DrawControl)
                {
                    slider.FillColor(PropertiesUtils.GetProperty<Color>(
                        DefaultRenderProperties, RenderProperty.DrawingFillColor));

                    slider.FillRectangle(Extents.Left, Extents.Top, Extents.Width, Extents.Height);
                    drawSliderCurve(slider, DefaultRenderProperties);
                }

                //draw viewport
                _viewport.Extents = viewport;
                _viewport.DrawViewportLayer(slider, DefaultRenderProperties);

                // Clears the clip set above so that later drawing on the layer is not limited to
                // this element.
                slider.Clipping();

                result = true;
            }

            return result;
        }

        /// <summary>
        /// Each valid value is drawn at the centre of its notch. With NotchWidth 10, index 3 sits
        /// at barrel 35. An invalid value breaks the polyline, so gaps are not bridged, and the
        /// loop stops at the smaller of the notch count and the value count.
        /// </summary>
        private void drawSliderCurve(IRender layer, IRenderPropertiesProvider properties)
        {
            if (_dataManager.Curves.Count > 0)
            {
                CurveData curve = _dataManager.Curves[0];

                layer.SetAntiAlias(true);

                layer.LineColor(PropertiesUtils.GetProperty<Color>(properties,
                    RenderProperty.DrawingLineColor));

                bool drawLines = false;
                double x = 0, y = 0, prevX = 0, prevY = 0;
                for (int i = 0; i < _tracker.TotalNotchCount && i < curve.Values.Count; i++)
                {
                    if (curve.Values[i].IsValid)
                    {
                        x = _horizontalScale.ConvertBarrelsToPoints((_tracker.NotchWidth * (.5 + i)));
                        y = _verticalScale.ConvertBarrelsToPoints(curve.Values[i].Last);
                        if (drawLines)
                        {
                            layer.DrawLine(x, y, prevX, prevY);
                        }

                        prevX = x;
                        prevY = y;
                        drawLines = true;
                    }
                    else
                    {
                        drawLines = false;
                    }
                }

                layer.SetAntiAlias(false);
            }
        }

        protected override bool IsLevelValid(ZOrderLevel level)
        {
            // Only UserBase counts as this element's level; mouse moves at other levels are
            // ignored.
            return (level == ZOrderLevel.UserBase);
        }

        protected override void OnMouseMove(object sender, UserInputEventArgs e)
        {
            base.OnMouseMove(sender, e);

            if (IsLevelValid(e.Level))
            {
                // The event is assumed to carry WinForms MouseEventArgs; any other payload makes
                // the cast throw.
                Point mouse = ((UserInputEventArgs<MouseEventArgs>) e).OriginalArgs.Location;
                if (Extents.Contains(mouse))
                {
                    //set cursor shape:
                    ICursorProvider _cursorProvider = this.GetService<ICursorProvider>();
                    if (_cursorProvider != null)
                    {
                        // Being within 2 pixels of either viewport edge takes priority and shows a
                        // horizontal resize cursor. Otherwise SizeAll is shown inside the viewport
                        // only when DrawControl is true.
                        if (Math.Abs(mouse.X - _viewport.Extents.Right) <= 2 ||
                            Math.Abs(mouse.X - _viewport.Extents.Left) <= 2)
                        {
                            _cursorProvider.SetCursor(this, CursorType.HorizontalSize);
                        }
                        else
                        {
                            if (_viewport.DrawControl)
                            {
                                if (_viewport.Extents.Contains(mouse.X, mouse.Y))
                                {
                                    _cursorProvider.SetCursor(this, CursorType.SizeAll);
                                }
                                else
                                {
                                    _cursorProvider.SetCursor(this, CursorType.Default);
                                }
                            }
                            else
                            {
                                _cursorProvider.SetCursor(this, CursorType.Default);
                            }
                        }
                    }

                    // Marked handled whenever the pointer is inside the element, even if no cursor
                    // provider exists.
                    e.HandledBy = this;
                }
            }
        }

        protected override void OnMouseDown(object sender, UserInputEventArgs e)
        {
            base.OnMouseDown(sender, e);

            UserInputEventArgs<MouseEventArgs> mouseArgs = (UserInputEventArgs<MouseEventArgs>)e;
            Point position = mouseArgs.OriginalArgs.Location;
            Rectangle barExtents = Extents;

            int x = position.X;
            int y = position.Y;

            // The bounds test includes every edge, so a press on the element's bottom or right
            // edge still counts.
            if (mouseArgs.OriginalArgs.Button == MouseButtons.Left &&
                (y >= barExtents.Top && y <= barExtents.Bottom &&
                x >= barExtents.Left && x <= barExtents.Right))
            {
                IInteractionProvider _interaction = this.GetService<IInteractionProvider>();
                if (_interaction != null)
                {
                    PanningType type = PanningType.None;
                    // Edges are tested before the body and work even when DrawControl is false.
                    // For example, with the viewport's left edge at 100, a press at x = 101
                    // selects ViewportLeftBorder.
                    if (Math.Abs(x - _viewport.Extents.Left) <= 2)
                    {
                        type = PanningType.ViewportLeftBorder;
                    }
                    else if (Math.Abs(_viewport.Extents.Right - x) <= 2)
                    {
                        type = PanningType.ViewportRightBorder;
                    }
                    else if (_viewport.DrawControl)
                    {
                        if (_viewport.Extents.Contains(position.X, position.Y))
                            type = PanningType.Viewport;
                    }

                    if (type != PanningType.None)
                    {
                        // The pan operation becomes the capture holder, so CurveControl sends it
                        // every later user event until capture is released.
                        _interaction.Capture(new SliderPanOperation(this, type, position));
                        e.HandledBy = this;
                    }
                }
            }
        }
        #endregion
    }
}
