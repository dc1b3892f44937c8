using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Charting;
using QUAREVIA.Framework.UI.Charting.Scales;
using QUAREVIA.Framework.UI.Charting.Utility;
using QUAREVIA.Framework.UI.Charting.Services;
using QUAREVIA.Framework.UI.Controls.Menu;
using QUAREVIA.Framework.UI.Rendering;
using QUAREVIA.Market.UI.Widget.CurveBase.Annotations;
using QUAREVIA.Market.UI.Widget.CurveBase.Manager;
using Color = QUAREVIA.Framework.UI.Rendering.Color;
using ToolStripMenuItem = QUAREVIA.Framework.UI.Controls.Menu.ToolStripMenuItem;

namespace QUAREVIA.Market.UI.Widget.CurveBase.Scales
{
    /// <summary>
    /// Horizontal axis of a curve chart: one notch per contract of the data manager. Contract i
    /// covers the barrels i * NotchWidth to (i + 1) * NotchWidth of the horizontal scale, and its
    /// major notch (where the curves put its point) is the middle of that cell. The element
    /// draws each visible contract's label in its cell, keeps the scale's correction within the
    /// contracts, and pans and zooms the scale for the chart's horizontal scaling service.
    /// </summary>
    public class HorizontalScaleContractChartElement : ScaleChartElement, IHorizontalScaleTracker, IHorizontalNotchesService,
        IScaleNotchesProvider, IHorizontalScalingService, IScalingService
    {
        #region Constants
        private const string LAYER_AXIS = "HorizontalScaleAxis";
        private const double NOTCH_WIDTH = 1.0d;
        private const int LABEL_MARGIN = 3;
        private const int TOOL_TIP_PRIORITY = 1;
        #endregion

        #region Instance fields
        private readonly HorizontalScale _scale;
        private readonly HorizontalScaleToolTipRule _toolTipRule;
        private readonly List<double> _majorNotches = new List<double>();
        private readonly List<double> _minorNotches = new List<double>();
        private readonly List<double> _subMinorNotches = new List<double>();
        private readonly List<ContractNotch> _notches = new List<ContractNotch>();
        private IDataManager _dataManager;
        private int _fittedCount;
        private int _fittedWidth;
        #endregion

        #region Constructors
        /// <summary>
        /// Creates the axis of the given horizontal scale.
        /// </summary>
        public HorizontalScaleContractChartElement(HorizontalScale scale)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(scale, "scale");
            _scale = scale;
            _toolTipRule = new HorizontalScaleToolTipRule(this, TOOL_TIP_PRIORITY);
        }
        #endregion

        #region Events
        /// <summary>
        /// Occurs when the notches moved: the scale changed, or contracts came or went.
        /// </summary>
        public event EventHandler NotchesChanged;
        #endregion

        #region Properties
        /// <summary>
        /// The horizontal scale the axis maps contracts on.
        /// </summary>
        public HorizontalScale Scale
        {
            get { return _scale; }
        }

        /// <summary>
        /// The rule that shows the contract under the mouse on this axis.
        /// </summary>
        public HorizontalScaleToolTipRule ToolTipRule
        {
            get { return _toolTipRule; }
        }

        /// <summary>
        /// The contracts and curves, once the element is initialized.
        /// </summary>
        internal IDataManager DataManager
        {
            get { return _dataManager; }
        }

        /// <summary>
        /// The cell of each contract, in contract order.
        /// </summary>
        public IList<ContractNotch> Notches
        {
            get { return _notches; }
        }

        /// <summary>
        /// Width of one contract in barrels.
        /// </summary>
        public double NotchWidth
        {
            get { return NOTCH_WIDTH; }
        }

        /// <summary>
        /// Width of all contracts in barrels.
        /// </summary>
        public double TotalNotchWidth
        {
            get { return NotchWidth * TotalNotchCount; }
        }

        /// <summary>
        /// Number of contracts on the axis.
        /// </summary>
        public int TotalNotchCount
        {
            get { return _dataManager != null ? _dataManager.Contracts.Count : 0; }
        }

        /// <summary>
        /// Width of one contract in pixels at the current zoom.
        /// </summary>
        public double ScaledNotchWidth
        {
            get { return NotchWidth * _scale.GetOneBarrelExtent(); }
        }

        /// <summary>
        /// Whether a contract cell is wide enough to hold a label.
        /// </summary>
        public bool DisplayLabels
        {
            get { return ScaledNotchWidth > 2 * LABEL_MARGIN; }
        }

        /// <summary>
        /// Visible part of the axis in barrels.
        /// </summary>
        public Range<double> VisibleRange
        {
            get
            {
                double left = _scale.ConvertPointsToBarrels(Extents.Left);
                double right = _scale.ConvertPointsToBarrels(Extents.Right);
                return new Range<double>(Math.Min(left, right), Math.Max(left, right));
            }
        }

        /// <summary>
        /// Indexes of the first and the last contract seen (in part) on the axis, within the
        /// contracts; 0..0 while there are none.
        /// </summary>
        public Range<int> VisibleIndexRange
        {
            get
            {
                int last = Math.Max(0, TotalNotchCount - 1);
                int left = Math.Max(0, Math.Min(last, ToIndex(Extents.Left)));
                int right = Math.Max(left, Math.Min(last, ToIndex(Math.Max(Extents.Left, Extents.Right - 1))));
                return new Range<int>(left, right);
            }
        }

        /// <summary>
        /// The middle of each contract's cell, in pixels.
        /// </summary>
        public IList<double> MajorNotches
        {
            get { return _majorNotches; }
        }

        /// <summary>
        /// The borders between contract cells, in pixels.
        /// </summary>
        public IList<double> MinorNotches
        {
            get { return _minorNotches; }
        }

        /// <summary>
        /// None on a contract axis.
        /// </summary>
        public IList<double> SubMinorNotches
        {
            get { return _subMinorNotches; }
        }
        #endregion

        #region Public methods
        /// <summary>
        /// The contract under the pixel x (may lie outside the contracts).
        /// </summary>
        public int ToIndex(double value)
        {
            return (int)Math.Floor(_scale.ConvertPointsToBarrels(value) / NotchWidth);
        }

        /// <summary>
        /// The pixel of the left edge of the contract's cell.
        /// </summary>
        public double FromIndex(int index)
        {
            return _scale.ConvertBarrelsToPoints(index * NotchWidth);
        }

        /// <summary>
        /// The pixel of the middle of the contract's cell, where its points are drawn.
        /// </summary>
        public double GetMajorNotch(int index)
        {
            return _scale.ConvertBarrelsToPoints((index + 0.5) * NotchWidth);
        }

        /// <summary>
        /// Height of one line of labels with its margins; the width proposed.
        /// </summary>
        public override Size GetPrefferedSize(Size proposedSize)
        {
            IRenderPropertiesProvider properties = DefaultRenderProperties;
            int height = 2 * LABEL_MARGIN + (properties != null ? (int)Math.Ceiling(getFont(properties).MeasureString("0").Height) : 12);
            return new Size(proposedSize.Width, height);
        }
        #endregion

        #region IScalingService implementation
        /// <summary>The contract axis always pans by hand.</summary>
        public void SetPanningMode(Framework.UI.Charting.Scales.Scale scale, PanningMode mode)
        {
            verifyScale(scale);
        }

        /// <summary>The contract axis always pans by hand.</summary>
        public void SetPanningMode(PanningMode mode)
        {
            SetPanningMode(_scale, mode);
        }

        /// <summary>The contract axis always zooms by hand.</summary>
        public void SetZoomingMode(Framework.UI.Charting.Scales.Scale scale, ZoomingMode mode)
        {
            verifyScale(scale);
        }

        /// <summary>The contract axis always zooms by hand.</summary>
        public void SetZoomingMode(ZoomingMode mode)
        {
            SetZoomingMode(_scale, mode);
        }

        /// <summary>Shifts the axis by pixels.</summary>
        public void Pan(Framework.UI.Charting.Scales.Scale scale, double shift)
        {
            verifyScale(scale);
            _scale.ShiftPoints(shift);
        }

        /// <summary>Zooms the axis; 1 shows all contracts.</summary>
        public void ZoomAbsolute(Framework.UI.Charting.Scales.Scale scale, double magnification)
        {
            verifyScale(scale);
            _scale.ZoomAbsolute(magnification);
        }

        /// <summary>Zooms the axis by a factor of its current zoom.</summary>
        public void ZoomRelative(Framework.UI.Charting.Scales.Scale scale, double magnification)
        {
            verifyScale(scale);
            _scale.ZoomRelative(magnification);
        }

        /// <summary>Zooms the axis so that the given number of contracts fills it.</summary>
        public void ZoomTo(Framework.UI.Charting.Scales.Scale scale, int objectsToDisplay)
        {
            verifyScale(scale);
            if (objectsToDisplay > 0 && TotalNotchCount > 0)
            {
                _scale.ZoomAbsolute((double)TotalNotchCount / objectsToDisplay);
            }
        }
        #endregion

        #region Protected methods
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            _dataManager = GetService<IDataManager>();
            _dataManager.ContractAdded += contractsChanged;
            _dataManager.ContractRemoved += contractsChanged;
            _dataManager.ContractChanged += contractsChanged;
            _dataManager.ContractResolved += contractsChanged;
            _scale.ScaleChanged += scaleChanged;

            updateScale();
        }

        protected override void OnUninit(EventArgs e)
        {
            _scale.ScaleChanged -= scaleChanged;
            _dataManager.ContractAdded -= contractsChanged;
            _dataManager.ContractRemoved -= contractsChanged;
            _dataManager.ContractChanged -= contractsChanged;
            _dataManager.ContractResolved -= contractsChanged;

            base.OnUninit(e);
        }

        protected override void OnExtentsChanged()
        {
            base.OnExtentsChanged();
            if (_dataManager != null)
            {
                updateScale();
            }
        }

        protected override bool UpdateLayers()
        {
            IRenderPropertiesProvider properties = DefaultRenderProperties;
            if (properties == null || _dataManager == null)
            {
                return false;
            }

            ILayer layer = DefaultCanvas.GetOrCreateLayer(ID, LAYER_AXIS, ZOrderLevel.Background);
            layer.Clipping(Extents.X, Extents.Y, Extents.Width, Extents.Height);
            layer.FillColor(properties.GetProperty<Color>(RenderProperty.scaleColor));
            layer.FillRectangle(Extents.X, Extents.Y, Extents.Width, Extents.Height);

            if (TotalNotchCount == 0 || !DisplayLabels)
            {
                return true;
            }

            FontDescription font = getFont(properties);
            layer.Font(font);
            layer.FontColor(properties.GetProperty<Color>(RenderProperty.ForeColor));
            layer.LineColor(properties.GetProperty<Color>(RenderProperty.ForeColor));
            layer.LineWidth(0);

            Range<int> visible = VisibleIndexRange;
            for (int i = visible.Left; i <= visible.Right && i < _notches.Count; i++)
            {
                RectangleD cell = _notches[i].Extents;
                layer.DrawVerticalLine(cell.Left, Extents.Top, Extents.Top + LABEL_MARGIN);

                string label = getLabel(_dataManager.Contracts[i], font, cell.Width - 2 * LABEL_MARGIN);
                if (label.Length > 0)
                {
                    SizeD size = font.MeasureString(label);
                    layer.DrawString(label, new PointD(cell.Left + (cell.Width - size.Width) / 2, Extents.Top + LABEL_MARGIN));
                }
            }

            return true;
        }

        /// <summary>
        /// A right click on a contract selects it and offers the host's actions on it.
        /// </summary>
        protected override void OnMouseClick(object sender, UserInputEventArgs e)
        {
            base.OnMouseClick(sender, e);

            MouseEventArgs mouseEventArgs = (MouseEventArgs)e.OriginalArgs;
            if (mouseEventArgs.Button == MouseButtons.Right && selectContractAt(mouseEventArgs.Location))
            {
                showContextMenu(mouseEventArgs.Location);
                e.HandledBy = this;
            }
        }

        /// <summary>
        /// A left double click on a contract selects it and raises the host's default action.
        /// </summary>
        protected override void OnMouseDoubleClick(object sender, UserInputEventArgs e)
        {
            base.OnMouseDoubleClick(sender, e);

            MouseEventArgs mouseEventArgs = (MouseEventArgs)e.OriginalArgs;
            IHostUIServices uiServices = GetService<IHostUIServices>();
            if (mouseEventArgs.Button == MouseButtons.Left && uiServices != null && selectContractAt(mouseEventArgs.Location))
            {
                uiServices.DefaultContractAction();
                e.HandledBy = this;
            }
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Makes the contract under the point the only selected one, as the host's actions take
        /// the selected contracts; false when the point is on no contract.
        /// </summary>
        private bool selectContractAt(Point location)
        {
            int index = ToIndex(location.X);
            if (_dataManager == null || !Extents.Contains(location) || index < 0 || index >= TotalNotchCount)
            {
                return false;
            }
            _dataManager.SelectContract(index, false);
            return true;
        }

        private void showContextMenu(Point location)
        {
            IStandardContextMenuProvider contextMenuProvider = GetService<IStandardContextMenuProvider>();
            IHostUIServices uiServices = GetService<IHostUIServices>();
            if (contextMenuProvider != null && uiServices != null)
            {
                ToolStripMenuItem[] items =
                {
                    new ToolStripMenuItem("Display Chart", null, (menuSender, menuArgs) => uiServices.DisplayChart()),
                    new ToolStripMenuItem("Place Order", null, (menuSender, menuArgs) => uiServices.PlaceOrder()),
                    new ToolStripMenuItem("Add to Portfolio", null, (menuSender, menuArgs) => uiServices.AddToPortfolio()),
                    new ToolStripMenuItem("Save as Portfolio", null, (menuSender, menuArgs) => uiServices.SaveAsPortfolio()),
                    new ToolStripMenuItem("Open Portfolio", null, (menuSender, menuArgs) => uiServices.OpenPortfolio()),
                };
                contextMenuProvider.Show(items, location);
            }
        }

        private void verifyScale(Framework.UI.Charting.Scales.Scale scale)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(scale, "scale");
            QUAREVIAUtils.VerifyArgument(scale == _scale, "Invalid scale");
        }

        /// <summary>
        /// The scale maps the contracts onto the axis' width, and its correction keeps the view
        /// within the contracts. When the number of contracts or the width changes, the zoom
        /// comes back to 1, which shows all contracts.
        /// </summary>
        private void updateScale()
        {
            _scale.CorrectionStrategy = new ConstrainedCorrectionStrategy(NotchWidth, Math.Max(1, TotalNotchCount), Extents.Left, Math.Max(Extents.Left + 1, Extents.Right));
            _scale.SetChartElementPoints(ID, Extents.Left, Extents.Right);
            _scale.SetChartElementBarrels(ID, 0, Math.Max(NotchWidth, TotalNotchWidth));
            if (TotalNotchCount > 0 && Extents.Width > 0 && (TotalNotchCount != _fittedCount || Extents.Width != _fittedWidth))
            {
                _fittedCount = TotalNotchCount;
                _fittedWidth = Extents.Width;
                _scale.SetBarrelExtent(Extents.Width / TotalNotchWidth);
            }
            updateNotches();
        }

        private void updateNotches()
        {
            _majorNotches.Clear();
            _minorNotches.Clear();
            _notches.Clear();

            double width = ScaledNotchWidth;
            for (int i = 0; i < TotalNotchCount; i++)
            {
                double left = FromIndex(i);
                _majorNotches.Add(GetMajorNotch(i));
                _minorNotches.Add(left);
                _notches.Add(new ContractNotch(new RectangleD(left, Extents.Top, width, Extents.Height)));
            }

            EventsHelper.SafeInvoke(NotchesChanged, this, EventArgs.Empty);
            RedrawAll();
        }

        /// <summary>
        /// The longest label of the contract that fits the width: the dates for a contract with
        /// an expiration where the data allow dates, else its name.
        /// </summary>
        private string getLabel(ContractData contract, FontDescription font, double width)
        {
            if (contract.CanUseDateFormat && _dataManager.IsDateFormatAllowed)
            {
                foreach (ContractLabelType labelType in new[] { ContractLabelType.LongDate, ContractLabelType.Date, ContractLabelType.ShortDate })
                {
                    string dateLabel = contract.GetLabel(labelType);
                    if (font.MeasureString(dateLabel).Width <= width)
                    {
                        return dateLabel;
                    }
                }
            }

            string label = contract.GetLabel(ContractLabelType.Contract) ?? string.Empty;
            return font.MeasureString(label).Width <= width ? label : string.Empty;
        }

        private static FontDescription getFont(IRenderPropertiesProvider properties)
        {
            return new FontDescription(properties.GetProperty<string>(RenderProperty.FontName),
                properties.GetProperty<float>(RenderProperty.FontSize),
                properties.GetProperty<FontDescription.FontStyle>(RenderProperty.FontStyle));
        }

        private void scaleChanged(object sender, ScaleChangedEventArgs e)
        {
            updateNotches();
        }

        private void contractsChanged(object sender, GenericEventArgs<ContractData> e)
        {
            updateScale();
        }
        #endregion
    }
}
