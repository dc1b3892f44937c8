/*
 * Draws a vertical scale strip made of a filled inscription area with formatted labels at major
 * levels and short tick lines for major, minor and subminor levels, each on its own canvas layer.
 * Level positions are held as Barrels values in three lists that an IScaleNotchesStrategy fills.
 * The lists are recomputed when the scale raises ScaleChanged, when the extents change or when the
 * formatter is replaced, and they are converted to Points only when drawn or read through the
 * notches properties. The ScaleChanged subscription is made in the Scale setter and removed on
 * reassignment and in Dispose. A left click right of the snap point starts Y zooming, and a right
 * click there opens a menu for switching to auto panning or zooming.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Charting.DataRepresentations;
using QUAREVIA.Framework.UI.Charting.Scales.Strategy;
using QUAREVIA.Framework.UI.Charting.Services;
using QUAREVIA.Framework.UI.Rendering;
using Color = QUAREVIA.Framework.UI.Rendering.Color;

namespace QUAREVIA.Framework.UI.Charting.Scales
{
    /// <summary>
    /// Scale element for representation of price/time values in visual chart elements.
    /// </summary>
    public class VerticalScaleChartElement : ScaleChartElement, IScaleNotchesProvider
    {
        public const String LAYER_AXIS = "Axis";
        private const String LAYER_NOTCHES = "Notches";
        private const String LABEL_FORMAT = "g5";
        public const Int32 MIN_TEXT_MARGIN = 4;

        protected const int AXIS_WIDTH = 0;
        protected const int AXIS_MAJOR_WIDTH = 5;
        private const int AXIS_MINOR_WIDTH = 3;
        private const int AXIS_SUBMINOR_WIDTH = 2;

        private const float DEFAULT_FONT_SIZE = 12.0f;
        private const int DEFAULT_INSCRIPTION_AREA_WIDTH = 60;
        internal const int MIN_INSCRIPTION_AREA_HEIGHT = 14;

        private VerticalScale _scale;
        private IValueFormatter _valueFormatter;
        /// <summary>
        /// These lists are passed to the notches strategy, which writes the level positions into
        /// them; the draw methods and notches properties read them.
        /// </summary>
        private List<double> _majorLevelPositions = new List<double>();
        private List<double> _minorLevelPositions = new List<double>();
        private List<double> _subminorLevelPositions = new List<double>();
        /// <summary>
        /// Cached label area width in pixels; 0 means not yet measured, and OnNotchesChanged sets
        /// it back to 0.
        /// </summary>
        private int _inscriptionAreaWidth;

        /// <summary>
        /// Construct new instance of <see cref="VerticalScaleChartElement"/> with specified scale.
        /// </summary>
        public VerticalScaleChartElement(VerticalScale scale, IValueFormatter valueFormatter)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(scale, "scale");
            QUAREVIAUtils.VerifyArgumentNotNull(valueFormatter, "valueFormatter");

            // Assigning through the property rather than the field attaches the ScaleChanged
            // handler.
            Scale = scale;
            _valueFormatter = valueFormatter;
        }

        /// <summary>
        /// Get or set vertical scale instance, that supported by this element.
        /// </summary>
        public VerticalScale Scale
        {
            get { return _scale; }
            set
            {
                // Detaching from the old scale first stops it from calling this element after the
                // switch.
                if (_scale != null)
                {
                    _scale.ScaleChanged -= ScaleChanged;
                }

                _scale = value;

                if (_scale != null)
                {
                    _scale.ScaleChanged += ScaleChanged;
                }
            }
        }

        /// <summary>
        /// Readonly collection of major notches locations for this scale element.
        /// </summary>
        public IList<double> MajorNotches
        {
            get
            {
                // Each read builds a new list converted to Points with the current transformation,
                // so the result is a snapshot that does not follow later scale changes.
                List<double> result = new List<double>(_majorLevelPositions.Count);
                foreach (var position in _majorLevelPositions)
                {
                    result.Add(_scale.ConvertBarrelsToPoints(position));
                }
                return result.AsReadOnly();
            }
        }

        /// <summary>
        /// Readonly collection of minor notches locations for this scale element.
        /// </summary>
        public IList<double> MinorNotches
        {
            get
            {
                List<double> result = new List<double>(_minorLevelPositions.Count);
                foreach (var position in _minorLevelPositions)
                {
                    result.Add(_scale.ConvertBarrelsToPoints(position));
                }
                return result.AsReadOnly();
            }
        }

        /// <summary>
        /// Readonly collection of subminor notches locations for this scale element.
        /// </summary>
        public IList<double> SubMinorNotches
        {
            get
            {
                List<double> result = new List<double>(_subminorLevelPositions.Count);
                foreach (var position in _subminorLevelPositions)
                {
                    result.Add(_scale.ConvertBarrelsToPoints(position));
                }
                return result.AsReadOnly();
            }
        }

        /// <summary>
        /// Readonly collection of major notches locations for this scale element.
        /// </summary>
        protected IList<double> MajorLevelPositions
        {
            // Unlike MajorNotches, this exposes the raw Barrels positions as a read-only view over
            // the live list.
            get { return _majorLevelPositions.AsReadOnly(); }
        }

        /// <summary>
        /// Occurs after levels to draw are changed.
        /// </summary>
        public event EventHandler NotchesChanged;

        /// <summary>
        /// Get or set value formatter.
        /// </summary>
        public IValueFormatter ValueFormatter
        {
            get { return _valueFormatter; }
            set
            {
                _valueFormatter = value;
                // When recomputation runs, it also clears the cached inscription width, so labels
                // are measured again with the new formatting.
                DetermineLevelPositions();
            }
        }

        protected virtual int inscriptionAreaWidth
        {
            get
            {
                if (_inscriptionAreaWidth == 0)
                {
                    IRenderPropertiesProvider font = DefaultRenderProperties;
                    // Without render properties the default width is returned and not cached, so
                    // it is measured once properties are available.
                    if (font == null)
                    {
                        return DEFAULT_INSCRIPTION_AREA_WIDTH;
                    }
                    float size = font != null ? (float)font[RenderProperty.FontSize] : DEFAULT_FONT_SIZE;
                    string name = (string)font[RenderProperty.FontName];
                    FontDescription.FontStyle style = (FontDescription.FontStyle)font[RenderProperty.FontStyle];

                    FontDescription font2 = new FontDescription(name, size, style);

                    // The width fits six '8' characters in the current font plus MIN_TEXT_MARGIN
                    // on each side and one extra pixel; a 40-pixel string gives 40 + 8 + 1 = 49.
                    _inscriptionAreaWidth = (int)font2.MeasureString("888888").Width + MIN_TEXT_MARGIN * 2 + 1;
                }
                return _inscriptionAreaWidth;
            }
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // The hand cursor is set only when an ICursorProvider service is available.
            ICursorProvider cursorProvider = GetService<ICursorProvider>();
            if (cursorProvider != null)
            {
                cursorProvider.SetCursor(this, CursorType.Hand);
            }
        }

        protected virtual void OnNotchesChanged()
        {
            // Clearing the cache makes the next inscriptionAreaWidth read measure the font again.
            _inscriptionAreaWidth = 0;
            if (NotchesChanged != null)
            {
                NotchesChanged(this, EventArgs.Empty);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_scale != null)
                {
                    _scale.ScaleChanged -= ScaleChanged;
                    _scale = null;
                }
            }

            base.Dispose(disposing);
        }

        protected virtual void DrawAxisLayer(IRender render, IRenderPropertiesProvider propertiesProvider)
        {
            Point local_snapPoint = SnapPoint;
            if (_scale == null)
                return;

            // The background fill is drawn only when the element is wide enough for labels,
            // starting one pixel right of the snap point.
            if (Extents.Width >= inscriptionAreaWidth)
            {
                render.LineWidth(AXIS_WIDTH);
                render.LineColor((Color)propertiesProvider[RenderProperty.InscriptionFontColor]);
                render.FillColor((Color)propertiesProvider[RenderProperty.AxisFillColor]);
                render.FillRectangle(local_snapPoint.X + 1, Extents.Top, Extents.Width - NotchesAreaWidth, Extents.Height);
            }

            if (_scale.IsInitialized)
            {
                // Labels are skipped when the space above the snap point is shorter than
                // MIN_INSCRIPTION_AREA_HEIGHT.
                if (local_snapPoint.Y - Extents.Top >= MIN_INSCRIPTION_AREA_HEIGHT)
                {
                    String fontName = (String)propertiesProvider[RenderProperty.FontName];
                    float fontSize = (float)propertiesProvider[RenderProperty.FontSize];
                    FontDescription.FontStyle fontStyle = (FontDescription.FontStyle)propertiesProvider[RenderProperty.FontStyle];
                    FontDescription font = new FontDescription(fontName, fontSize, fontStyle); ;

                    render.FontColor((Color)propertiesProvider[RenderProperty.InscriptionFontColor]); ;
                    render.Font(font);

                    foreach (var pos in _majorLevelPositions)
                    {
                        double posY = _scale.ConvertBarrelsToPoints(pos);
                        String inscription = FormatValue(pos);
                        SizeD size = font.MeasureString(inscription);
                        double x = local_snapPoint.X + MIN_TEXT_MARGIN - 1;
                        // Centres each label on its level, so a 12-pixel-high label at posY 100
                        // starts at y 94.
                        double y = posY - size.Height / 2;
                        if (y + size.Height <= local_snapPoint.Y) // Text might not be hidden behind scale 
                        {
                            if (y >= Extents.Top) // Start text isn't being cropped
                            {
                                render.DrawString(inscription, x, y);
                            }
                        }
                    }
                }
            }
        }

        protected virtual void DrawNotches(IRender render, IRenderPropertiesProvider propertiesProvider, Point snapPoint)
        {
            if (_scale == null)
                return;

            // One line width serves all three notch kinds.
            render.LineWidth(AXIS_WIDTH);

            // Ticks are drawn leftward from one pixel right of the snap point with lengths 5, 3
            // and 2; subminor ticks keep the minor color because no color is set between those
            // loops.
            if (_scale.IsInitialized)
            {
                render.LineColor((Color)propertiesProvider[RenderProperty.MajorNotchColor]);
                foreach (var pos in _majorLevelPositions)
                {
                    double posY = _scale.ConvertBarrelsToPoints(pos);
                    render.DrawLine(snapPoint.X + 1, posY, snapPoint.X + 1 - AXIS_MAJOR_WIDTH, posY);
                }
                render.LineColor((Color)propertiesProvider[RenderProperty.MinorNotchColor]);
                foreach (var pos in _minorLevelPositions)
                {
                    double posY = _scale.ConvertBarrelsToPoints(pos);
                    render.DrawLine(snapPoint.X + 1, posY, snapPoint.X + 1 - AXIS_MINOR_WIDTH, posY);
                }

                foreach (var pos in _subminorLevelPositions)
                {
                    double posY = _scale.ConvertBarrelsToPoints(pos);
                    render.DrawLine(snapPoint.X + 1, posY, snapPoint.X + 1 - AXIS_SUBMINOR_WIDTH, posY);
                }
            }
        }

        protected virtual String FormatValue(double value)
        {
            return _valueFormatter.Format(value);
        }

        protected void DetermineLevelPositions()
        {
            // The usable range runs from the top of the extents down to the snap point. When that
            // range is empty or the scale is not initialized, the previous levels stay and
            // NotchesChanged is not raised.
            int top = Extents.Top;
            int bottom = SnapPoint.Y;
            if (bottom - top > 0 && _scale != null && _scale.IsInitialized)
            {
                // A new strategy comes from the overridable factory on every recompute.
                var strategy = CreateScaleNotchesStrategy();
                strategy.DetermineNotches(top, bottom, _scale, _majorLevelPositions, _minorLevelPositions,
                                          _subminorLevelPositions);
                OnNotchesChanged();
            }
        }

        protected virtual void ScaleChanged(object sender, ScaleChangedEventArgs args)
        {
            if (IsInitialized)
            {
                // The old width is read before recomputing, because OnNotchesChanged clears the
                // cache and the next read measures again.
                int oldWidth = inscriptionAreaWidth;
                DetermineLevelPositions();

                if (oldWidth != inscriptionAreaWidth)
                {
                    // Moves the left edge by the width change and keeps the right edge fixed: old
                    // 60 and new 50 give offset 10, so X grows by 10 and Width shrinks by 10.
                    int offset = oldWidth - inscriptionAreaWidth;
                    Extents = new Rectangle(Extents.X + offset, Extents.Y, Extents.Width - offset, Extents.Height);
                }

                RedrawAll();
            }
        }

        protected virtual IScaleNotchesStrategy CreateScaleNotchesStrategy()
        {
            return new GeneralScaleNotchesStrategy();
        }

        protected override bool UpdateLayers()
        {
            bool redrawAxisArea = false;
            Point local_snapPoint = SnapPoint;

            ILayer axisLayer;
            // When the element is no wider than the notches area, the axis layer is not drawn and
            // the notches snap to the right edge instead.
            if (Extents.Width > NotchesAreaWidth)
            {
                axisLayer = DefaultCanvas.GetOrCreateLayer(ID, LAYER_AXIS, ZOrderLevel.Background);
                // A layer is drawn only while it is empty, so existing content is kept until the
                // layer is cleared elsewhere.
                if (axisLayer.IsEmpty && Visible)
                {
                    // Clipping limits the axis drawing to the part right of the snap point.
                    axisLayer.Clipping(SnapPoint.X, Extents.Top, Extents.Right - SnapPoint.X, Extents.Height);
                    DrawAxisLayer(axisLayer, DefaultRenderProperties);
                    redrawAxisArea = true;
                }
            }
            else
            {
                local_snapPoint = new Point(Extents.Right - 1, local_snapPoint.Y);
            }

            ILayer notchesLayer = DefaultCanvas.GetOrCreateLayer(ID, LAYER_NOTCHES, ZOrderLevel.Background);
            if (notchesLayer.IsEmpty && Visible)
            {
                notchesLayer.RenderingPriority = RenderingPriority.Normal;
                notchesLayer.Clipping(Extents.Left, Extents.Top, NotchesAreaWidth, Extents.Height);
                DrawNotches(notchesLayer, DefaultRenderProperties, local_snapPoint);
                redrawAxisArea = true;
            }

            // True when either layer was drawn during this call.
            return redrawAxisArea;
        }

        public virtual Int32 NotchesAreaWidth
        {
            get { return AXIS_MAJOR_WIDTH; }
        }

        protected override bool IsLevelValid(ZOrderLevel level)
        {
            return level == ZOrderLevel.Foreground;
        }

        /// <summary>
        /// The snap X sits just right of the notches area when the element is wider than that area,
        /// otherwise at the left edge; PreferredSnapPoint applies the same rule and keeps the base
        /// Y.
        /// </summary>
        public Int32 GetPrefferedSnapPointX()
        {
            int snapX = Extents.Left;
            if (Extents.Width > NotchesAreaWidth)
            {
                snapX += NotchesAreaWidth;
            }
            return snapX;
        }
        protected override System.Drawing.Point PreferredSnapPoint
        {
            get
            {
                return new System.Drawing.Point(Extents.Width > NotchesAreaWidth ? Extents.Left + NotchesAreaWidth : Extents.Left, base.PreferredSnapPoint.Y);
            }
        }

        public override Size GetPrefferedSize(Size proposedSize)
        {
            // With notches width 5 and inscription width 49, a height of at least 14 and a width
            // over 3 * 54 = 162 give width 54. Otherwise a width over 15 gives 5, and anything
            // smaller gives Size.Empty.
            if (proposedSize.Height >= MIN_INSCRIPTION_AREA_HEIGHT && proposedSize.Width > 3 * (NotchesAreaWidth + inscriptionAreaWidth))
            {
                proposedSize.Width = NotchesAreaWidth + inscriptionAreaWidth;
            }
            else if (proposedSize.Width > 3 * NotchesAreaWidth)
            {
                proposedSize.Width = NotchesAreaWidth;
            }
            else
            {
                proposedSize = Size.Empty;
            }
            return proposedSize;
        }

        protected override void OnMouseDown(object sender, UserInputEventArgs e)
        {
            base.OnMouseDown(sender, e);

            // The arguments are cast to the WinForms mouse form, and any other argument type makes
            // this cast throw.
            UserInputEventArgs<System.Windows.Forms.MouseEventArgs> mouseEventArgs = (UserInputEventArgs<System.Windows.Forms.MouseEventArgs>)e;
            if (Extents.Contains(mouseEventArgs.OriginalArgs.Location))
            {
                // Only clicks right of the snap point, in the inscription area, are handled. Any
                // button there marks the event handled, including buttons with no action.
                if (SnapPoint.X < mouseEventArgs.OriginalArgs.Location.X)
                {
                    switch (mouseEventArgs.OriginalArgs.Button)
                    {
                        case System.Windows.Forms.MouseButtons.Left:
                            ScalingUtility.StartYZooming(this, mouseEventArgs.OriginalArgs.Location);
                            break;
                        case System.Windows.Forms.MouseButtons.Right:
                            showScaleOptions(mouseEventArgs.OriginalArgs.Location);
                            break;
                    }
                    e.HandledBy = this;
                }
            }
        }
        protected override void OnExtentsChanged()
        {
            // Levels are recomputed for the new extents before the base class is notified.
            DetermineLevelPositions();
            base.OnExtentsChanged();
        }

        private void showScaleOptions(System.Drawing.Point location)
        {
            IContextMenuProvider contextMenuProvider = GetService<IContextMenuProvider>();
            if (contextMenuProvider != null)
            {
                // Check marks show whether the scale's current panning and zooming strategies are
                // auto.
                ContextMenuItem.CheckState checkStateAutoPan = _scale.PanningStrategy.Type == Panning.Auto ? ContextMenuItem.CheckState.Checked : ContextMenuItem.CheckState.Unchecked;
                ContextMenuItem.CheckState checkStateAutoScale = _scale.ZoomingStrategy.Type == Zooming.Auto ? ContextMenuItem.CheckState.Checked : ContextMenuItem.CheckState.Unchecked;

                ContextMenuItem itemAutoPan = new ContextMenuItem("Auto &Pan", checkStateAutoPan);
                ContextMenuItem itemAutoScale = new ContextMenuItem("Auto &Scale", checkStateAutoScale);

                // The handler checks IsInitialized when the item is clicked, not when the menu is
                // built.
                itemAutoPan.Click += (e, x) =>
                {
                    if (IsInitialized)
                    {
                        IScalingService scalingService = GetService<IVerticalScalingService>();
                        scalingService.SetPanningMode(_scale, PanningMode.Auto);
                    }
                };
                // Auto Scale switches both panning and zooming to auto, while Auto Pan switches
                // only panning.
                itemAutoScale.Click += (e, x) =>
                {
                    if (IsInitialized)
                    {
                        IScalingService scalingService = GetService<IVerticalScalingService>();
                        scalingService.SetPanningMode(_scale, PanningMode.Auto);
                        scalingService.SetZoomingMode(_scale, ZoomingMode.Auto);
                    }
                };

                contextMenuProvider.Show(location, new[] { itemAutoPan, itemAutoScale }, DefaultRenderProperties);
            }
        }
    }
}
