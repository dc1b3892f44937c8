/*
 * Vertical value axis for a curve chart that keeps its range, labels and notches in step with the
 * curve data. OnInit gets the data manager, curve type, horizontal scale tracker and horizontal
 * notch services from the host, subscribes to their change events and to ScaleChanged, and routes
 * them all into updateScaleRedraw; OnUninit unsubscribes the same handlers. In auto panning mode
 * that method takes the axis range from the curves over the visible horizontal index range. Labels
 * are drawn right-aligned beside the major notches, and the element's preferred width follows the
 * longest label. For forward curves the notches are snapped to contract tick sizes. A left-button
 * press starts a drag zoom, and a right click offers an Auto Scale toggle that switches panning
 * and zooming together.
 */
namespace QUAREVIA.Market.UI.Widget.CurveBase.Scales
{
    using QUAREVIA.Framework.UI.Charting;
    using QUAREVIA.Framework.UI.Charting.Formatting;
    using QUAREVIA.Framework.UI.Charting.Interfaces;
    using QUAREVIA.Framework.UI.Charting.Scales;
    using QUAREVIA.Framework.UI.Charting.Scales.Icons;
    using QUAREVIA.Framework.UI.Charting.Scales.Strategy;
    using QUAREVIA.Framework.UI.Charting.Services;
    using QUAREVIA.Framework.UI.Charting.Utility;
    using QUAREVIA.Framework.UI.Controls.Menu;
    using QUAREVIA.Framework.UI.Rendering;
    using QUAREVIA.Market.UI.Widget.CurveBase.Cursor;
    using QUAREVIA.Market.UI.Widget.CurveBase.Manager;
    using Framework.Core.Utility;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using UI.Widget.CurveBase.Container;
    using UI.Widget.CurveBase.DataRepresentations;
    using Color = QUAREVIA.Framework.UI.Rendering.Color;
    using ToolStripMenuItem = QUAREVIA.Framework.UI.Controls.Menu.ToolStripMenuItem;

    public class VerticalScaleCurveChartElement : VerticalScaleChartElement, IVerticalNotchesService, IScaleNotchesProvider, IVerticalScalingService, IScalingService
    {
        #region Instance fields
        private IDataManager _dataManager;
        private IHorizontalScaleTracker _horizontalScaleTracker;
        private IHorizontalNotchesService _horizontalNotchesService;

        /// <summary>
        /// Re-entrancy guard held while updateScaleRedraw runs, so ScaleChanged events raised by
        /// its own barrel and point changes do not start a nested update.
        /// </summary>
        private bool _scaleUpdateLock;
        /// <summary>
        /// Formatted text of whichever of the first and last major levels has more characters; it
        /// stays null until updateChartLayout first finds levels, and it drives getPrefferedWidth.
        /// </summary>
        private string _longestLabel;

        private ICurveTypeService _curveTypeService;

        /// <summary>
        /// Pixel inset from the top and bottom of Extents at which the scale points are placed; the
        /// bottom inset is doubled when any curve shows value labels.
        /// </summary>
        private const double VERTICAL_MARGIN = 12.8;
        #endregion

        #region Instance properties
        internal IDataManager DataManager
        {
            get { return _dataManager; }
        }

        internal IHorizontalScaleTracker HorizontalScaleTracker
        {
            get { return _horizontalScaleTracker; }
        }

        internal IHorizontalNotchesService HorizontalNotchesService
        {
            get { return _horizontalNotchesService; }
        }

        internal ICurveTypeService CurveTypeService
        {
            get { return _curveTypeService; }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// The empty descriptor is only a placeholder; OnInit replaces the formatter with the one
        /// from the curve type service.
        /// </summary>
        public VerticalScaleCurveChartElement(VerticalScale scale)
            : base(scale, new EmptyScaleDescriptor())
        {
            _scaleUpdateLock = false;
        }
        #endregion

        #region Instance methods
        #region Public instance methods        
        public override Size GetPrefferedSize(Size proposedSize)
        {
            const int defaultAxisWidth = 50;

            // This is 0 when there are no default render properties, and then the 50-pixel default
            // is used; the height is passed through unchanged.
            int axisWidth = getPrefferedWidth();
            return new Size(axisWidth > 0 ? axisWidth : defaultAxisWidth, proposedSize.Height);
        }
        #endregion

        #region Public sealed methods
        public string GetFormattedValue(double value)
        {
            return FormatValue(value);
        }

        /// <summary>
        /// For forward curves, picks the resolved contract whose tick grid lies closest to value,
        /// measured in tick units, and rounds value to that contract's tick. Example: 10.37 is
        /// 41.48 ticks at a 0.25 tick size (deviation 0.48) and 103.7 ticks at 0.1 (deviation 0.3),
        /// so 0.1 wins and the result is about 10.4. For other curve types, or with no resolved
        /// contract, value is returned as is.
        /// </summary>
        public double SnapToTick(double value)
        {
            if (CurveTypeService.CurveType == CurveType.Forward)
            {
                ContractData minDeviationContractData = null;
                double? minDeviation = null;
                foreach (ContractData contractData in DataManager.Contracts)
                {
                    if (contractData.State == ContractDataState.Resolved)
                    {
                        // The deviation is the fractional distance to the nearest whole tick, so
                        // contracts with different tick sizes are compared in their own tick
                        // units, not in price.
                        double tickIndex = value / contractData.TickSize;
                        tickIndex = Math.Abs(tickIndex - Math.Round(tickIndex));
                        // The comparison is strict, so on a tie the first contract in
                        // DataManager.Contracts is kept.
                        if (!minDeviation.HasValue || tickIndex < minDeviation.Value)
                        {
                            minDeviationContractData = contractData;
                            minDeviation = tickIndex;
                        }
                    }
                }

                if (minDeviationContractData != null)
                {
                    value = Math.Round(value / minDeviationContractData.TickSize) * minDeviationContractData.TickSize;
                }
            }

            return value;
        }
        #endregion

        #region Protected instance methods       
        protected override void OnInit(System.EventArgs e)
        {
            base.OnInit(e);
            //в действительности вертикальная шкала может двигаться, но по умлочанию предполагается, что она фиксированна

            Scale.SetChartElementBarrels(ID, 0, 1);
            Scale.SetChartElementPoints(ID, Extents.Top + VERTICAL_MARGIN, Extents.Bottom - VERTICAL_MARGIN);

            // The services must be assigned before any handler is subscribed, because every
            // handler reaches updateScaleRedraw, which dereferences them.
            _dataManager = GetService<IDataManager>();
            _curveTypeService = GetService<ICurveTypeService>();
            _horizontalScaleTracker = GetService<IHorizontalScaleTracker>();
            _horizontalNotchesService = GetService<IHorizontalNotchesService>();

            _dataManager.CurveAdded += dataManagerCurveChanged;
            _dataManager.CurveRemoved += dataManagerCurveChanged;
            _dataManager.CurveChanged += dataManagerCurveChanged;

            _horizontalNotchesService.NotchesChanged += horizontalNotchesServiceNotchesChanged;

            Scale.ScaleChanged += scaleChanged;

            _curveTypeService.CurveTypeChanged += curveTypeChanged;

            ICursorProvider cursorProvider = GetService<ICursorProvider>();
            if (cursorProvider != null)
            {
                cursorProvider.SetCursor(this, CursorType.Hand);
            }

            // The formatter is set before updateScaleRedraw so that the first redraw formats
            // labels for the current curve type.
            ValueFormatter = _curveTypeService.GetScaleDescriptor();

            updateScaleRedraw();
        }

        protected override void OnUninit(System.EventArgs e)
        {
            _curveTypeService.CurveTypeChanged -= curveTypeChanged;

            _dataManager.CurveAdded -= dataManagerCurveChanged;
            _dataManager.CurveRemoved -= dataManagerCurveChanged;
            _dataManager.CurveChanged -= dataManagerCurveChanged;

            _horizontalNotchesService.NotchesChanged -= horizontalNotchesServiceNotchesChanged;

            Scale.ScaleChanged -= scaleChanged;

            base.OnUninit(e);
        }

        /// <summary>
        /// Recomputed notches can change the label text and so the needed axis width; the layout is
        /// refreshed only when the longest label actually changes.
        /// </summary>
        protected override void OnNotchesChanged()
        {
            base.OnNotchesChanged();

            updateChartLayout(false);
        }

        #region IRenderable implementation
        /// <summary>
        /// Fills the element, then draws one value label for each major notch, right-aligned to
        /// Extents.Right and vertically centred on the notch.
        /// </summary>
        protected override void DrawAxisLayer(IRender render, IRenderPropertiesProvider propertiesProvider)
        {
            render.Clipping(Extents.X, Extents.Y, Extents.Width, Extents.Height);

            //fill background
            render.FillColor((Color)propertiesProvider[RenderProperty.ForegroundColor]);
            render.FillRectangle(Extents.X, Extents.Y, Extents.Width, Extents.Height);

            if (Scale.IsInitialized)
            {
                render.LineWidth(0);
                render.LineColor((Color)propertiesProvider[RenderProperty.DefaultColor]);

                //get font properties
                string fontName = (string)propertiesProvider[RenderProperty.FontName];
                float fontSize = (float)propertiesProvider[RenderProperty.FontSize];
                FontDescription.FontStyle fontStyle = (FontDescription.FontStyle)propertiesProvider[RenderProperty.FontStyle];
                FontDescription font = new FontDescription(fontName, fontSize, fontStyle);

                render.FontColor((Color)propertiesProvider[RenderProperty.DefaultColor]);
                render.Font(font);

                // MajorNotches holds pixel positions and MajorLevelPositions holds the scale
                // values, matched by index.
                IList<double> levelPositions = MajorNotches;
                for (int i = 0; i < levelPositions.Count; i++)
                {
                    string valueLabel = FormatValue(MajorLevelPositions[i]);
                    SizeD textSizeD = font.MeasureString(valueLabel);
                    PointD anchorPoint = new PointD(Extents.Right - textSizeD.Width, levelPositions[i] - (textSizeD.Height / 2));

                    // A label that would cross the top or bottom edge is skipped entirely rather
                    // than drawn partly clipped.
                    if (anchorPoint.Y < Extents.Top)
                        continue;

                    if (Extents.Bottom < anchorPoint.Y + textSizeD.Height)
                        continue;

                    render.DrawString(valueLabel, anchorPoint);
                }
            }
        }

        /// <summary>
        /// The notch ticks sit in a 5-pixel strip just left of Extents, and the clipping is set to
        /// that strip so only the ticks are painted there.
        /// </summary>
        protected override void DrawNotches(IRender render, IRenderPropertiesProvider propertiesProvider, Point snapPoint)
        {
            if (Scale.IsInitialized)
            {
                //draw notches 
                const int notchOffset = 5;
                render.Clipping(Extents.Left - notchOffset, Extents.Top, notchOffset, Extents.Height);

                //draw color border
                render.LineColor((Color)propertiesProvider[RenderProperty.LineColor]);
                render.LineWidth(0);

                //Draw Major notches
                foreach (double notch in MajorNotches)
                {
                    render.DrawHorizontalLine(Extents.Left - notchOffset, Extents.Left - 1, notch);
                }
            }
        }

        /// <summary>
        /// The element takes part in rendering only at Z-order level D.
        /// </summary>
        protected override bool IsLevelValid(ZOrderLevel level)
        {
            return level == ZOrderLevel.D;
        }
        #endregion


        /// <summary>
        /// A left press inside the element hands mouse capture to a zoom operation anchored at the
        /// press point; the event is marked handled even when no interaction provider exists.
        /// </summary>
        protected override void OnMouseDown(object sender, UserInputEventArgs e)
        {
            base.OnMouseDown(sender, e);

            MouseEventArgs mouseEventArgs = (MouseEventArgs)e.OriginalArgs;
            if (Extents.Contains(mouseEventArgs.Location) && mouseEventArgs.Button == MouseButtons.Left)
            {
                IInteractionProvider interactionProvider = GetService<IInteractionProvider>();
                if (interactionProvider != null)
                {
                    IInteractionListener interactionListener = new VerticalScaleZoomOperation(this, Scale, mouseEventArgs.Location);
                    interactionProvider.Capture(interactionListener);
                }
                e.HandledBy = this;
            }
        }

        /// <summary>
        /// The context menu opens only when a current-cursor service is present and reports no
        /// current cursor; otherwise the right click is left unhandled.
        /// </summary>
        protected override void OnMouseClick(object sender, UserInputEventArgs e)
        {
            base.OnMouseClick(sender, e);

            MouseEventArgs mouseEventArgs = (MouseEventArgs)e.OriginalArgs;
            if (Extents.Contains(mouseEventArgs.Location) && mouseEventArgs.Button == MouseButtons.Right)
            {
                ICurrentCursorService currentCursorService = GetService<ICurrentCursorService>();
                if (currentCursorService != null && !currentCursorService.IsCurrentCursor)
                {
                    showContextMenu(mouseEventArgs.Location);
                    e.HandledBy = this;
                }
            }
        }
        #endregion

        #region Private sealed methods
        /// <summary>
        /// Width is the measured width of the longest label rounded up, plus 8 pixels of padding,
        /// for example 37.2 px gives 38 + 8 = 46.
        /// </summary>
        private int getPrefferedWidth()
        {
            int width = 0;
            IRenderPropertiesProvider defaultRenderProperties = DefaultRenderProperties;
            if (defaultRenderProperties != null)
            {
                string fontName = defaultRenderProperties.GetProperty<string>(RenderProperty.FontName);
                float fontSize = defaultRenderProperties.GetProperty<float>(RenderProperty.FontSize);
                FontDescription.FontStyle fontStyle = defaultRenderProperties.GetProperty<FontDescription.FontStyle>(RenderProperty.FontStyle);
                FontDescription fontDescription = new FontDescription(fontName, fontSize, fontStyle);

                width = (int)Math.Ceiling(fontDescription.MeasureString(_longestLabel).Width) + 8;
            }

            return width;
        }

        /// <summary>
        /// Only the first and last major levels are compared, by character count rather than
        /// measured width. For example, levels from 9.5 to 12.25 give "12.25". Layout is redone
        /// when that label changes or when forceUpdate is set; with no levels nothing happens and
        /// the previous label is kept.
        /// </summary>
        private void updateChartLayout(bool forceUpdate)
        {
            if (MajorLevelPositions.Count > 0)
            {
                string oldLongestLabel = _longestLabel;
                string firstLabel = FormatValue(MajorLevelPositions[0]);
                _longestLabel = FormatValue(MajorLevelPositions[MajorLevelPositions.Count - 1]);
                if (firstLabel.Length > _longestLabel.Length)
                {
                    _longestLabel = firstLabel;
                }

                if (!_longestLabel.Equals(oldLongestLabel) || forceUpdate)
                {
                    ILayoutUpdateService layoutUpdateService = GetService<ILayoutUpdateService>();
                    if (layoutUpdateService != null)
                    {
                        // Suspend and resume wrap the update so the host applies the new preferred
                        // width in a single layout pass.
                        layoutUpdateService.SuspendLayout();
                        layoutUpdateService.UpdateLayout();
                        layoutUpdateService.ResumeLayout();
                    }
                }
            }
        }

        private void scaleChanged(object sender, System.EventArgs e)
        {
            updateScaleRedraw();
        }

        private void horizontalNotchesServiceNotchesChanged(object sender, System.EventArgs e)
        {
            updateScaleRedraw();
        }

        private void dataManagerCurveChanged(object sender, GenericEventArgs<CurveData> e)
        {
            updateScaleRedraw();
        }

        /// <summary>
        /// When panning is auto, recomputes the scale's value range and point span from the curves,
        /// then redraws everything. With manual panning the range is left alone and only the redraw
        /// happens, so user pans and zooms survive data changes. The nested finally blocks resume
        /// transitions and release the lock even if an exception is thrown.
        /// </summary>
        private void updateScaleRedraw()
        {
            if (_scaleUpdateLock)
            {
                return;
            }
            _scaleUpdateLock = true;

            try
            {
                try
                {
                    // Transitions are suspended so that the barrel and point changes below take
                    // effect together.
                    Scale.SuspendTransition();
                    if (PanningAutoStrategy.Instance == Scale.PanningStrategy)
                    {
                        double verticalMargin = VERTICAL_MARGIN;

                        //update bars
                        var chartRange = _dataManager.GetCurvesRange(_horizontalScaleTracker.VisibleIndexRange);


                        // When any curve shows value labels, the range is unioned with the single
                        // value 0, and the bottom inset doubles to 25.6 px to leave room for the
                        // labels.
                        if (_dataManager.Curves.Any(c => c.ShowValueLabels))
                        {
                            chartRange = chartRange.Union(new QUAREVIA.Framework.UI.Charting.Scales.Range<double>(0, 0));
                            verticalMargin = VERTICAL_MARGIN * 2d;
                        }

                        Scale.SetChartElementBarrels(ID, chartRange.Left, chartRange.Right);

                        Scale.SetChartElementPoints(ID, Extents.Top + VERTICAL_MARGIN, Extents.Bottom - verticalMargin);
                    }
                }
                finally
                {
                    Scale.ResumeTransition();
                }

                RedrawAll();
            }
            finally
            {
                _scaleUpdateLock = false;
            }
        }

        /// <summary>
        /// Builds a one-item menu whose check mark is set only when both panning and zooming are
        /// auto.
        /// </summary>
        private void showContextMenu(Point location)
        {
            //Find Context Menu Provider
            IStandardContextMenuProvider contextMenuProvider = GetService<IStandardContextMenuProvider>();
            if (contextMenuProvider != null)
            {
                var contextMenuItems = new[] 
                {
                    new ToolStripMenuItem("Auto Scale", null),
                };

                // The handler reads Checked when the click happens; it is subscribed before
                // Checked is assigned below.
                contextMenuItems[0].Click += (a, b) => { autoScaleClick(contextMenuItems[0].Checked); };
                contextMenuItems[0].Checked = Scale.PanningStrategy.Type == Panning.Auto && Scale.ZoomingStrategy.Type == Zooming.Auto;

                contextMenuProvider.Show(contextMenuItems, location);
            }
        }

        /// <summary>
        /// The argument is the state before the click: an unchecked item turns both modes to auto,
        /// a checked one turns both to manual.
        /// </summary>
        private void autoScaleClick(bool isChecked)
        {
            //swap currently pressed button state. If it was not checked, auto scaling is enabled
            if (!isChecked)
            {
                SetPanningMode(PanningMode.Auto);
                SetZoomingMode(ZoomingMode.Auto);
            }
            else
            {
                SetPanningMode(PanningMode.Manual);
                SetZoomingMode(ZoomingMode.Manual);
            }
        }

        /// <summary>
        /// The formatter can change the label text without the notches changing, so the layout
        /// update is forced.
        /// </summary>
        private void curveTypeChanged(object sender, System.EventArgs e)
        {
            ValueFormatter = _curveTypeService.GetScaleDescriptor();

            updateChartLayout(true);
        }
        #endregion

        #region IVerticalScalingService implementation
        /// <summary>
        /// Only this element's own scale is accepted. The strategies are singletons compared by
        /// reference, and the scale is redrawn only when the strategy actually changes; switching
        /// to auto at once recomputes the range from the data.
        /// </summary>
        public void SetPanningMode(Scale scale, PanningMode mode)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(scale, "scale");
            QUAREVIAUtils.VerifyArgument(scale == Scale, "Invalid scale");

            IPanningStrategy panningMode = (mode == PanningMode.Auto) ? (IPanningStrategy)PanningAutoStrategy.Instance : PanningManualStrategy.Instance;

            if (scale.PanningStrategy != panningMode)
            {
                scale.PanningStrategy = panningMode;
                updateScaleRedraw();
            }
        }

        public void SetPanningMode(PanningMode mode)
        {
            SetPanningMode(Scale, mode);
        }

        public void SetZoomingMode(Scale scale, ZoomingMode mode)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(scale, "scale");
            QUAREVIAUtils.VerifyArgument(scale == Scale, "Invalid scale");

            IZoomingStrategy zoomingMode = (mode == ZoomingMode.Auto) ? (IZoomingStrategy)ZoomingAutoStrategy.Instance : ZoomingManualStrategy.Instance;
            if (scale.ZoomingStrategy != zoomingMode)
            {
                scale.ZoomingStrategy = zoomingMode;
                updateScaleRedraw();
            }
        }

        public void SetZoomingMode(ZoomingMode mode)
        {
            SetZoomingMode(Scale, mode);
        }


        /// <summary>
        /// Both modes are switched to manual before shifting, so any updateScaleRedraw that runs
        /// afterwards leaves the range alone instead of recomputing it over the shift.
        /// </summary>
        public void Pan(Scale scale, double shift)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(scale, "scale");
            QUAREVIAUtils.VerifyArgument(scale == Scale, "Invalid scale");

            SetPanningMode(scale, PanningMode.Manual);
            SetZoomingMode(scale, ZoomingMode.Manual);

            scale.ShiftPoints(shift);
        }

        public void Pan(double shift)
        {
            Pan(Scale, shift);
        }

        /// <summary>
        /// As in Pan, leaving auto mode first keeps an automatic range recomputation from
        /// overriding the magnification.
        /// </summary>
        public void ZoomAbsolute(Scale scale, double magnification)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(scale, "scale");
            QUAREVIAUtils.VerifyArgument(scale == Scale, "Invalid scale");

            SetZoomingMode(scale, ZoomingMode.Manual);
            SetPanningMode(scale, PanningMode.Manual);

            scale.ZoomAbsolute(magnification);
        }

        /// <summary>
        /// Same mode switching as ZoomAbsolute, but the magnification is applied relative to the
        /// current zoom.
        /// </summary>
        public void ZoomRelative(Scale scale, double magnification)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(scale, "scale");
            QUAREVIAUtils.VerifyArgument(scale == Scale, "Invalid scale");

            SetZoomingMode(scale, ZoomingMode.Manual);
            SetPanningMode(scale, PanningMode.Manual);

            scale.ZoomRelative(magnification);
        }
        #endregion

        /// <summary>
        /// Forward curves get tick-aligned notches. Before OnInit, CurveTypeService is still null,
        /// and the general strategy is used.
        /// </summary>
        protected override IScaleNotchesStrategy CreateScaleNotchesStrategy()
        {
            if (CurveTypeService == null || CurveTypeService.CurveType != CurveType.Forward)
                return new GeneralScaleNotchesStrategy();

            return new TickAlignedNotchesStrategy(this);
        }
        #endregion
        /// <summary>
        /// Runs the general notch algorithm, then replaces the major notches with their
        /// tick-snapped values and drops repeats; minor and subminor notches are kept unchanged.
        /// </summary>
        private class TickAlignedNotchesStrategy : GeneralScaleNotchesStrategy
        {
            VerticalScaleCurveChartElement _owner;
            public TickAlignedNotchesStrategy(VerticalScaleCurveChartElement owner)
            {
                _owner = owner;
            }

            public override void DetermineNotches(double lowerScaleBound, double upperScaleBound, Scale scale, IList<double> majorNotches, IList<double> minorNotches, IList<double> subminorNotches)
            {
                base.DetermineNotches(lowerScaleBound, upperScaleBound, scale, majorNotches, minorNotches, subminorNotches);

                // The filtered values are copied into a list first because FilterNotches reads
                // majorNotches lazily; clearing it before the copy would leave no notches.
                var elements = new List<double>(FilterNotches(majorNotches));
                majorNotches.Clear();
                elements.ForEach(notch => majorNotches.Add(notch));
            }

            /// <summary>
            /// Only adjacent repeats are dropped, using exact equality. Example with a single
            /// 0.25-tick contract: 10.0, 10.1 and 10.2 snap to 10.0, 10.0 and 10.25, and the result
            /// is 10.0 and 10.25.
            /// </summary>
            protected IEnumerable<double> FilterNotches(IEnumerable<double> notches)
            {
                double? lastNotch = null;

                foreach (var notch in notches)
                {
                    double tickSnappedNotch = _owner.SnapToTick(notch);
                    if (!lastNotch.HasValue || !lastNotch.Value.Equals(tickSnappedNotch))
                    {
                        lastNotch = tickSnappedNotch;
                        yield return tickSnappedNotch;
                    }
                }
            }
        }
    }
}
