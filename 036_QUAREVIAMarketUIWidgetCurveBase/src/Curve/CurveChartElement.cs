/*
 * Draws every curve of the data manager inside the element's extents and lays out clickable curve
 * labels along the top. For the NC and NCPercent curve types it also adds a zero line with value
 * labels. Each curve is drawn by the ChartTypePolicy its chart type maps to, so this element only
 * chooses the index range and drawing order. Services are resolved and events hooked in OnInit,
 * and every data, notch or scale event calls RedrawAll. Label rectangles recorded while drawing
 * serve right-click hit testing; left clicks select contracts through the policies.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Charting;
using QUAREVIA.Framework.UI.Charting.Scales;
using QUAREVIA.Framework.UI.Charting.Services;
using QUAREVIA.Framework.UI.Charting.Utility;
using QUAREVIA.Framework.UI.Controls.Menu;
using QUAREVIA.Framework.UI.Rendering;
using QUAREVIA.Market.UI.Widget.CurveBase.Com;
using QUAREVIA.Market.UI.Widget.CurveBase.Manager;
using QUAREVIA.Market.UI.Widget.CurveBase.Scales;
using QUAREVIA.Market.UI.Widget.CurveBase.Utility;
using Color = QUAREVIA.Framework.UI.Rendering.Color;
using MouseButtons = System.Windows.Forms.MouseButtons;
using MouseEventArgs = System.Windows.Forms.MouseEventArgs;

namespace QUAREVIA.Market.UI.Widget.CurveBase.Curve
{
    public class CurveChartElement : ChartElement
    {
        /// <summary>
        /// Layer names, combined with ID when calling GetOrCreateLayer.
        /// </summary>
        public const String LAYER_CURVES = "Curves";
        public const String LAYER_CURVE_LABELS = "CurveLabels";
        public const Double CURVE_POINT_RADIUS = 1.6;
        private IDataManager _dataManager;
        private ICurveTypeService _curveTypeService;
        private IHorizontalNotchesService _horizontalNotchesService;
        private IHorizontalScaleTracker _horizontalScaleTracker;
        readonly HorizontalScale _horizontalScale;
        readonly VerticalScale _verticalScale;
        /// <summary>
        /// The curve and rectangle of each drawn label. It is rebuilt by every UpdateLayers, read
        /// by hitTestCurveLabel, and null until the first layout.
        /// </summary>
        private List<KeyValuePair<CurveData, Rectangle>> _labelsPos;

        internal IHorizontalScaleTracker HorizontalScaleTracker
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return _horizontalScaleTracker; }
        }

        internal IHorizontalNotchesService HorizontalNotchesService
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return _horizontalNotchesService; }
        }

        internal IDataManager DataManager
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return _dataManager; }
        }

        internal HorizontalScale HorizontalScale
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return _horizontalScale; }
        }

        internal VerticalScale VerticalScale
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return _verticalScale; }
        }

        /// <summary>
        /// Assigned in OnInit, so it is null until the element is initialized.
        /// </summary>
        internal ChartTypePolicy.IProvider ChartTypePolicyProvider { get; private set; }

        /// <summary>
        /// Only the scales are taken here. The other services are looked up in OnInit, so their
        /// properties return null before then.
        /// </summary>
        public CurveChartElement(HorizontalScale horizontalScale, VerticalScale verticalScale)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(horizontalScale, "horizontalScale");
            QUAREVIAUtils.VerifyArgumentNotNull(verticalScale, "verticalScale");
            _horizontalScale = horizontalScale;
            _verticalScale = verticalScale;
        }

        protected override Boolean IsLevelValid(ZOrderLevel level) { return level == ZOrderLevel.Data; }
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            _horizontalNotchesService = this.GetService<IHorizontalNotchesService>();
            _horizontalScaleTracker = this.GetService<IHorizontalScaleTracker>();
            _dataManager = this.GetService<IDataManager>();
            _curveTypeService = this.GetService<ICurveTypeService>();
            ChartTypePolicyProvider = this.GetService<ChartTypePolicy.IProvider>();
            // Added, removed and changed curves share one handler that redraws everything.
            _dataManager.CurveAdded += new EventHandler<GenericEventArgs<CurveData>>(dataManagerCurveEvent);
            _dataManager.CurveRemoved += new EventHandler<GenericEventArgs<CurveData>>(dataManagerCurveEvent);
            _dataManager.CurveChanged += new EventHandler<GenericEventArgs<CurveData>>(dataManagerCurveEvent);
            _horizontalNotchesService.NotchesChanged += new EventHandler(horizontalNotchesServiceNotchesChanged);
            _verticalScale.ScaleChanged += new EventHandler<ScaleChangedEventArgs>(scaleChanged);
            _horizontalScale.ScaleChanged += new EventHandler<ScaleChangedEventArgs>(scaleChanged);
        }

        protected override void OnUninit(EventArgs e)
        {
            // Removing a newly created delegate works because delegates compare equal by target
            // and method, so these undo the subscriptions made in OnInit.
            _dataManager.CurveAdded -= new EventHandler<GenericEventArgs<CurveData>>(dataManagerCurveEvent);
            _dataManager.CurveRemoved -= new EventHandler<GenericEventArgs<CurveData>>(dataManagerCurveEvent);
            _dataManager.CurveChanged -= new EventHandler<GenericEventArgs<CurveData>>(dataManagerCurveEvent);
            _horizontalNotchesService.NotchesChanged -= new EventHandler(horizontalNotchesServiceNotchesChanged);
            _verticalScale.ScaleChanged -= new EventHandler<ScaleChangedEventArgs>(scaleChanged);
            _horizontalScale.ScaleChanged -= new EventHandler<ScaleChangedEventArgs>(scaleChanged);
            base.OnUninit(e);
        }

        protected override Boolean UpdateLayers()
        {
            // With no curves nothing is drawn and false is returned.
            if (_dataManager.Curves.Count == 0)
                return false;
            IRenderPropertiesProvider defaultRenderProperties = DefaultRenderProperties;
            ILayer curvesLayer = DefaultCanvas.GetOrCreateLayer(ID, LAYER_CURVES, ZOrderLevel.Data);
            curvesLayer.Clipping(Extents.X, Extents.Y, Extents.Width, Extents.Height);
            var indexRange = _horizontalScaleTracker.VisibleIndexRange;
            // The range is widened by one contract on each side and clamped to the contracts, so
            // bars cut by the edges still get drawn. For example, visible 10..20 gives begin 9 and
            // end 22, drawing 9 through 21.
            int beginIndex = Math.Max(0, indexRange.Left - 1);
            int endIndex = Math.Min(_dataManager.Contracts.Count, indexRange.Right + 2);
            var curves = new List<CurveData>(CurveData.SortCurves(_dataManager.Curves));
            // Reversing draws curves opposite to their sorted order, so the first sorted curve is
            // drawn last. The labels below follow the same reversed order.
            curves.Reverse();
            foreach (CurveData curveData in curves)
                ChartTypePolicyProvider.GetPolicy(curveData.ChartType).Draw(curvesLayer, curveData, beginIndex, endIndex);
            ILayer labelsLayer = DefaultCanvas.GetOrCreateLayer(ID, LAYER_CURVE_LABELS, ZOrderLevel.Data);
            labelsLayer.Clipping(Extents.X, Extents.Y, Extents.Width, Extents.Height);
            String fontName = (String)defaultRenderProperties[RenderProperty.FontNameTitle];
            Single fontSize = (Single)defaultRenderProperties[RenderProperty.FontSizeTitle];
            FontDescription.FontStyle fontStyle = (FontDescription.FontStyle)defaultRenderProperties[RenderProperty.FontStyle];
            FontDescription font = new FontDescription(fontName, fontSize, fontStyle);
            labelsLayer.Font(font);

            // Half the size of "X" is used as padding around labels and as the gap between them.
            SizeD charOffset1 = font.MeasureString("X");
            SizeD charOffset = new SizeD(charOffset1.Width / 2f, charOffset1.Height / 2f);
            double YOffset = Extents.Y + charOffset.Height;
            double XOffset = Extents.X + charOffset.Width;
            _labelsPos = new List<KeyValuePair<CurveData, Rectangle>>();
            Boolean isFirstRow = true;
            // A row is one and a half character heights, leaving a half-character gap between
            // wrapped rows.
            Double lineHeight = charOffset1.Height + charOffset.Height;
            foreach (CurveData curveData in curves)
            {
                if (curveData.IsLabelVisible)
                {
                    double width = font.MeasureString(curveData.Label).Width + charOffset.Width;
                    // A label wraps to a new row when it would pass the right edge. The very first
                    // label never wraps, however wide, so the first row is never left empty.
                    if (XOffset + width > Extents.Right && !isFirstRow)
                    {
                        XOffset = Extents.X + charOffset.Width;
                        YOffset += lineHeight;
                    }
                    else
                        isFirstRow = false;
                    labelsLayer.FontColor(curveData.Color);
                    labelsLayer.DrawString(curveData.Label, XOffset, YOffset);
                    // The stored rectangle includes the gap after the text and the full row
                    // height, so right clicks just beside a label still hit it.
                    Rectangle rectangle = new Rectangle((Int32)XOffset, (Int32)YOffset, (Int32)width, (Int32)lineHeight);
                    _labelsPos.Add(new KeyValuePair<CurveData, Rectangle>(curveData, rectangle));
                    XOffset += width;
                }
            }
            // The zero line and value labels appear only for the NC and NCPercent curve types.
            if (_curveTypeService.CurveType == CurveType.NC || _curveTypeService.CurveType == CurveType.NCPercent)
            {
                Color zeroLineColor = DefaultRenderProperties.GetProperty<Color>(RenderProperty.AxisColor);
                ILayer gridLayer = DefaultCanvas.GetOrCreateLayer(ID, "Grid", ZOrderLevel.Grid);
                gridLayer.Clipping(Extents.X, Extents.Y, Extents.Width, Extents.Height);
                gridLayer.LineColor(zeroLineColor);
                // The zero line goes on the Grid layer, at the y of value 0.
                gridLayer.DrawHorizontalLine(Extents.Left, Extents.Right, _verticalScale.ConvertBarrelsToPoints(0));
                labelsLayer.FontColor(zeroLineColor);
                int majorNotchCount = _horizontalNotchesService.MajorNotches.Count;
                foreach (CurveData curveData in curves)
                {
                    if (curveData.ShowValueLabels)
                    {
                        // Also bounded by the notch count, since each label is placed at its
                        // contract's major notch.
                        for (int contractIndex = beginIndex; contractIndex < endIndex && contractIndex < majorNotchCount; ++contractIndex)
                        {
                            if (curveData.Values[contractIndex].IsValid)
                            {
                                String label = _curveTypeService.GetScaleDescriptor(_dataManager.Contracts[contractIndex].ContractId).Format(curveData.Values[contractIndex].Last);
                                // A label is drawn only if it fits within one notch width, which
                                // keeps neighbouring labels apart.
                                if (font.MeasureString(label).Width <= _horizontalScaleTracker.ScaledNotchWidth)
                                {
                                    // Each label sits half a character below the zero line,
                                    // centered on its notch.
                                    PointD point = new PointD(_horizontalNotchesService.GetMajorNotch(contractIndex), _verticalScale.ConvertBarrelsToPoints(0) + charOffset.Height);
                                    labelsLayer.FontHorizontalAlignment(FontAlignment.Center);
                                    labelsLayer.DrawString(label, point);
                                    // Centering is undone after each label, so later strings on
                                    // this layer are not drawn centered.
                                    labelsLayer.FontHorizontalAlignment(FontAlignment.Near);
                                }
                            }
                        }

                        // Only the first curve in drawing order that shows value labels gets them;
                        // later curves are skipped.
                        break;
                    }
                }
            }
            return true;
        }

        protected override void OnMouseClick(Object sender, UserInputEventArgs e)
        {
            base.OnMouseClick(sender, e);
            // The original arguments are read as WinForms mouse arguments to get the button and
            // location.
            MouseEventArgs origMouseEventArgs = (MouseEventArgs)e.OriginalArgs;
            Point location = origMouseEventArgs.Location;
            // Clicks outside the element's extents are ignored for every button.
            if (!this.Extents.Contains(location))
                return;
            MouseButtons button = origMouseEventArgs.Button;
            switch (button)
            {
                case MouseButtons.Left:
                    // A left click first clears the selection, so clicking where no bar is leaves
                    // nothing selected.
                    _dataManager.UnselectAllContracts();
                    foreach (CurveData curveData in CurveData.SortCurves(_dataManager.Curves))
                    {
                        foreach (int index in ChartTypePolicyProvider.GetPolicy(curveData.ChartType).HitTestContracts(location, curveData))
                        {
                            // The check avoids selecting a contract again when several curves hit
                            // the same one.
                            if (!_dataManager.Contracts[index].Selected)
                                _dataManager.SelectContract(index, true);
                        }
                    }

                    break;
                case MouseButtons.Right:
                    // Right clicks act only on curve labels, using the rectangles from the last
                    // layout.
                    CurveData curve = hitTestCurveLabel(location);
                    if (curve == null)
                        return;
                    showContextMenu(location, curve);
                    // The event is marked handled only when the menu is actually shown.
                    e.HandledBy = this;
                    break;
            }
        }

        void showContextMenu(Point location, CurveData curve)
        {
            IStandardContextMenuProvider service = GetService<IStandardContextMenuProvider>();
            // Without a context menu service, the right click does nothing.
            if (service == null)
                return;
            // The host services are looked up when the item is clicked, not when the menu opens.
            // If they are missing, the click does nothing.
            EventHandler eventHandler = (menuSender, menuArgs) =>
            {
                IHostUIServices uiServices = this.GetService<IHostUIServices>();
                if (uiServices != null)
                    uiServices.RemoveCurve(curve.Id);
            };
            ToolStripMenuItem[] items = new ToolStripMenuItem[1]
      {
        new ToolStripMenuItem("Remove Curve", null, eventHandler)
      };
            // Only Cursor and Quick curves can be removed; for any other kind the item is shown
            // disabled.
            items[0].Enabled = curve.Kind == CurveKind.Cursor || curve.Kind == CurveKind.Quick;
            service.Show(items, location);
        }

        CurveData hitTestCurveLabel(Point point)
        {
            // Returns the curve of the first label rectangle containing the point. It returns null
            // before any layout or when no rectangle matches.
            if (_labelsPos != null)
                foreach (KeyValuePair<CurveData, Rectangle> labelPos in _labelsPos)
                {
                    if (labelPos.Value.Contains(point))
                        return labelPos.Key;
                }
            return null;
        }

        void dataManagerCurveEvent(Object sender, GenericEventArgs<CurveData> e)
        {
            RedrawAll();
        }

        void horizontalNotchesServiceNotchesChanged(Object sender, EventArgs e)
        {
            RedrawAll();
        }

        void scaleChanged(Object sender, ScaleChangedEventArgs e)
        {
            RedrawAll();
        }

        void curvePreferencesChanged(Object sender, EventArgs e)
        {
            RedrawAll();
        }
    }
}
