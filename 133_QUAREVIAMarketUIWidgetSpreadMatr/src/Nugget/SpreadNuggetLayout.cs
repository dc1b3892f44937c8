/*
 * Works out the geometry of a spread nugget and paints it: a price/volume table, an optional
 * symbol header strip above it and an optional thermometer column to its left. The constructor and
 * ApplyStyleChanges load font metrics for the style's price font size, reset the price field width
 * and call measureLayout. measureLayout places the table at the origin, then pushes it down for
 * the symbol strip and right for the thermometer, growing _size each time. The price field width
 * is shared through SpreadNuggetLayoutState. Painting may ask the state for a wider field, and
 * TryUpdate or Reset re-measure when the state's width differs from the one the current layout was
 * built with.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls.Thermometer;
using QUAREVIA.Framework.UI.Nugget;
using QUAREVIA.Market.UI.Widget.SpreadMatrix.Nugget.PriceVolumeTable;
using QUAREVIA.Market.UI.Widget.SpreadMatrix.Utility;
using QUAREVIA.Framework.Domain.DataContract;

namespace QUAREVIA.Market.UI.Widget.SpreadMatrix.Nugget
{
    /// <summary>
    /// Hit testing and painting both rely on the element positions and _size that the last
    /// measureLayout call left behind.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling"), SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
    public sealed class SpreadNuggetLayout : ISpreadNuggetLayout, IDisposable
    {
        private readonly SpreadNuggetStyle _style;
        private readonly SpreadNuggetLayoutState _layoutState;
        /// <summary>
        /// Fixed at construction; measurePriceVolumeTable and reconfigureToNoQuotesLayout use it to
        /// pick the displayed prices and flags.
        /// </summary>
        private readonly SpreadNuggetLayoutType _layoutType;

        /// <summary>
        /// Starts at five digits, so the first width calculation in the constructor is sized for a
        /// five-digit price.
        /// </summary>
        private int _currentNumberOfPriceDigits = DEFAULT_NUMBER_OF_PRICE_DIGITS;
        /// <summary>
        /// The price field width the current measurement was built with; TryUpdate and Reset
        /// compare it with the state's width to decide whether to re-measure.
        /// </summary>
        private int _currentPriceFieldWidth;

        /// <summary>
        /// Stays null until InitializeMeasurings has supplied painting utilities and
        /// ApplyStyleChanges has run; while null, the symbol strip is neither measured nor drawn.
        /// </summary>
        private SymbolPaintHelper _symbolPaintingHelper;
        /// <summary>
        /// measurePriceVolumeTable sets this to the table size, then measureSymbol and
        /// measureThermometer enlarge it in place.
        /// </summary>
        private Size _size;
        private SpreadNuggetLayoutMetrics _layoutMetrics;

        /// <summary>
        /// applyStyleToSymbolPaintingHelper does nothing while this is null, so
        /// InitializeMeasurings must precede an ApplyStyleChanges call for a symbol helper to
        /// exist.
        /// </summary>
        private PaintingUtils _paintingUtils;

        /// <summary>
        /// One-pixel gap below the symbol strip and around the thermometer.
        /// </summary>
        private const int PADDING = 1;
        internal static readonly Padding SymbolPadding = new Padding(2, 2, 3, 1);
        internal static readonly Padding ButtonTextPadding = new Padding(2, 0, 2, 0);

        private readonly RfdThermometerLayoutElement _rfdThermometerElement;
        private readonly PriceVolumeTableLayoutElement _priceVolumeTableElement;
        private SpreadNuggetLayoutButton _buttonPainter;

        /// <summary>
        /// Recorded by measureSymbol and read by measureThermometer; it is only read while the
        /// symbol is shown, so a stale value left after hiding the symbol is ignored.
        /// </summary>
        private int _symbolHeight;

        internal const string SELL_BUTTON_TEXT = "Sell";
        internal const string BUY_BUTTON_TEXT = "Buy";

        internal const int DEFAULT_NUMBER_OF_PRICE_DIGITS = 5;

        /// <summary>
        /// Metrics must load before the width is computed, because calcPriceFieldWidth reads
        /// _layoutMetrics. The three elements must exist before ApplyStyleChanges, which measures
        /// them.
        /// </summary>
        public SpreadNuggetLayout(SpreadNuggetStyle style, SpreadNuggetLayoutState layoutState, SpreadNuggetLayoutType layoutType)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(style, "style");
            QUAREVIAUtils.VerifyArgumentNotNull(layoutState, "layoutState");

            _style = style;
            _layoutState = layoutState;
            _layoutType = layoutType;

            // Checks via Verify that metrics were registered for the style's price font size
            // before any width is computed.
            updateLayoutMetrics();
            revertPriceFieldWidthToMaxPriceLength();

            _rfdThermometerElement = new RfdThermometerLayoutElement(this);
            _buttonPainter = new SpreadNuggetLayoutButton(this);
            _priceVolumeTableElement = new PriceVolumeTableLayoutElement(this, _buttonPainter);

            ApplyStyleChanges();
        }

        /// <summary>
        /// Uses a fresh layout state and the Spread layout type.
        /// </summary>
        public SpreadNuggetLayout(SpreadNuggetStyle style)
            : this(style, new SpreadNuggetLayoutState(), SpreadNuggetLayoutType.Spread)
        {
        }

        /// <returns>
        ///    <c>true</c> if the layout is configured to display the delta sign.
        /// </returns>
        public bool ShouldDisplayDeltaSign
        {
            [DebuggerStepThrough]
            get
            {
                // The flag is set by measurePriceVolumeTable only when net change is enabled, and
                // reconfigureToNoQuotesLayout clears it again.
                return (_priceVolumeTableElement.DisplayedElements & DisplayedElements.NetChangeSymbol) == DisplayedElements.NetChangeSymbol;
            }
        }

        /// <summary>
        /// Total size of the nugget - so the size of the table and the thermometer.
        /// </summary>
        public Size Size
        {
            [DebuggerStepThrough]
            get { return _size; }
        }

        internal SpreadNuggetStyle NuggetStyle
        {
            get { return _style; }
        }

        internal SpreadNuggetLayoutMetrics LayoutMetrics { get { return _layoutMetrics; } }

        internal SpreadNuggetLayoutButton ButtonPainter
        {
            get { return _buttonPainter; }
        }

        /// <summary>
        /// A helper object that can be used for determening the size of a symbol and symbol drawing.
        /// </summary>
        internal SymbolPaintHelper SymbolPainter
        {
            get { return _symbolPaintingHelper; }
        }

        /// <summary>
        /// The width of a price string within this layout
        /// </summary>
        internal int PriceFieldWidth
        {
            get { return _currentPriceFieldWidth; }
        }

        internal int CurrentNumberOfDigits
        {
            get { return _currentNumberOfPriceDigits; }
        }

        /// <summary>
        /// The price links per period trade type, see <see cref="SpreadNuggetLayoutState"/> for more details.
        /// </summary>
        internal SpreadNuggetLayoutState LayoutState
        {
            [DebuggerStepThrough]
            get { return _layoutState; }
        }

        /// <summary>
        /// Only the symbol helper and the button painter are disposed here; DisposeObject takes
        /// them by ref.
        /// </summary>
        public void Dispose()
        {
            SpreadNuggetPaint.DisposeObject(ref _symbolPaintingHelper);
            SpreadNuggetPaint.DisposeObject(ref _buttonPainter);
        }

        public void PaintSpreadNugget(Graphics g, SpreadNugget nugget, NuggetRenderFlags renderFlags)
        {
            g.SmoothingMode = SmoothingMode.HighSpeed;
            g.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
            g.PixelOffsetMode = PixelOffsetMode.Half;
            // Paints the table first, then the symbol strip and the thermometer on top, each only
            // when the style shows it.
            paintLayout(g, nugget, renderFlags);
        }

        public SpreadNuggetRegion GetRegion(Point point)
        {
            // Bounds are exclusive at the far edges, so a point at (Size.Width, 0) is outside.
            if (point.X < 0 || point.X >= _size.Width || point.Y < 0 || point.Y >= _size.Height)
            {
                return SpreadNuggetRegion.OutsideRegion;
            }

            // The table is tested first, so its regions take precedence over the thermometer and
            // symbol.
            SpreadNuggetRegion tableRegion = _priceVolumeTableElement.GetRegion(point);
            if (tableRegion != SpreadNuggetRegion.OutsideRegion)
            {
                return tableRegion;
            }

            if (_style.IsThermometerShown && _rfdThermometerElement.LayoutRect.Contains(point))
            {
                return SpreadNuggetRegion.ThermometerRegion;
            }

            // Any other in-bounds point counts as the symbol region while the symbol is shown,
            // including padding gaps beside the thermometer.
            if (_style.IsSymbolShown)
            {
                return SpreadNuggetRegion.SymbolRegion;
            }

            return SpreadNuggetRegion.InsideRegion;
        }

        public void Reset()
        {
            // Recomputes the width from the state's digit count, then re-measures only if the
            // width the state now holds differs from the current one.
            _layoutState.UpdatePriceFieldWidth(calcPriceFieldWidth(_layoutState.NumberOfPriceDigits));
            if (_currentPriceFieldWidth != _layoutState.PriceFieldWidth)
            {
                _currentPriceFieldWidth = _layoutState.PriceFieldWidth;
                _currentNumberOfPriceDigits = _layoutState.NumberOfPriceDigits;
                measureLayout();
            }
        }

        /// <summary>
        /// Picks up widths that painting stored in the state (updateNumberOfDigits, paintSymbol)
        /// without recomputing them; returns true when the layout was re-measured and Size may have
        /// changed.
        /// </summary>
        internal bool TryUpdate()
        {
            if (_layoutState.PriceFieldWidth != _currentPriceFieldWidth)
            {
                _currentNumberOfPriceDigits = _layoutState.NumberOfPriceDigits;
                _currentPriceFieldWidth = _layoutState.PriceFieldWidth;
                measureLayout();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reinitializes all internals with up-to-date values taken from the associated style object.
        /// </summary>
        internal void ApplyStyleChanges()
        {
            // The symbol helper is configured first so measureSymbol can see it. Metrics are
            // refreshed before the width because the price font size may have changed, and
            // measuring comes last.
            applyStyleToSymbolPaintingHelper();
            updateLayoutMetrics();
            // Uses _currentNumberOfPriceDigits, so the digit count in effect survives a style
            // change.
            revertPriceFieldWidthToMaxPriceLength();
            measureLayout();
            _buttonPainter.ApplyStyle();
        }

        /// <summary>
        /// Must be called before ApplyStyleChanges for the symbol helper to be created.
        /// </summary>
        internal void InitializeMeasurings(PaintingUtils utils)
        {
            _paintingUtils = utils;
        }

        /// <summary>
        /// Determines the price field extra width to fit the required width
        /// </summary>
        /// <param name="requiredLayoutWidth">the required layout total width</param>
        internal int GetPreferredPriceCellWidthAddition(int requiredLayoutWidth)
        {
            // Example: Size.Width 100 and a required width of 130 give 30 extra pixels. A table 90
            // wide then needs 120, which in a horizontal layout with three cells gives a cell
            // width of ceil((120-2)/3) = 40. With a current cell width of 30, the method returns
            // 10.
            int requiredPriceFieldWidth = requiredLayoutWidth - _size.Width;
            if (requiredPriceFieldWidth <= 0)
            {
                return 0;
            }

            int requiredPriceVolumeTableWidth = _priceVolumeTableElement.Width + requiredPriceFieldWidth;

            return getPriceCellWidth(requiredPriceVolumeTableWidth) - _priceVolumeTableElement.PriceCellSize.Width;
        }

        internal NetChangeType GetNetChangeType(SpreadNugget nugget, SpreadNuggetRegion spreadNuggetRegion)
        {
            // Without the net-change flag, the nugget is not consulted and Unknown is returned.
            return ShouldDisplayDeltaSign
                ? nugget.GetNetChangeType(spreadNuggetRegion)
                : NetChangeType.Unknown;
        }

        private void paintSymbol(Graphics g, SpreadNugget nugget, NuggetRenderFlags renderFlags)
        {
            // The header strip is the area above the table, which measureSymbol moved down by the
            // strip height.
            var y = _priceVolumeTableElement.Location.Y;
            if (renderFlags.DrawBackground)
            {
                g.FillRectangle(_style.DrawingObjects.BackgroundBrush, 0, 0, _size.Width, y);
            }

            // The dividing line is drawn even when the background is not.
            g.DrawLine(_style.DrawingObjects.InternalGridPen, 0, y, _size.Width, y);

            // Checked after the background and line, so the strip's frame appears even without a
            // nugget or helper.
            if (_symbolPaintingHelper == null || nugget == null)
            {
                return;
            }

            var headerText = new HeaderText(nugget.DisplayName, nugget.DisplayNameHighlightedPart);
            var symbolOffset = new Point(SymbolPadding.Left, SymbolPadding.Top);
            _symbolPaintingHelper.DrawSymbol(headerText, g, symbolOffset);

            // The header width plus horizontal padding (5 pixels) is compared with the whole
            // layout width. An overflow only asks the state for a wider field; the layout is
            // re-measured later by TryUpdate or Reset, not here.
            int symbolWidthRest = _symbolPaintingHelper.GetHeaderSize(headerText).Width + SymbolPadding.Horizontal - Size.Width;
            if (symbolWidthRest > 0)
            {
                var priceCellWidth = getPriceCellWidth(_priceVolumeTableElement.Width + symbolWidthRest);
                // The new field width is the current width plus the growth of the price cell, e.g.
                // current 40, cell 30 growing to 36, giving 46.
                _layoutState.UpdatePriceFieldWidth(_currentPriceFieldWidth + priceCellWidth - _priceVolumeTableElement.PriceCellSize.Width);
            }
        }

        private void paintLayout(Graphics g, SpreadNugget nugget, NuggetRenderFlags renderFlags)
        {
            paintPriceVolumeTable(g, nugget, renderFlags);
            if (_style.IsSymbolShown)
            {
                paintSymbol(g, nugget, renderFlags);
            }
            if (_style.IsThermometerShown)
            {
                paintThermometer(g, nugget);
            }
        }

        private void paintPriceVolumeTable(Graphics g, SpreadNugget nugget, NuggetRenderFlags renderFlags)
        {
            if (nugget != null)
            {
                // The longest of the four price strings sets the digit count; the resulting width
                // is only stored in the state until TryUpdate applies it.
                updateNumberOfDigits(nugget.SyntheticPriceData.AskString,
                                     nugget.SyntheticPriceData.BidString,
                                     nugget.NativePriceData.AskString,
                                     nugget.NativePriceData.BidString);
            }

            if (renderFlags.DrawBackground)
            {
                Brush backgroundBrush = _style.DrawingObjects.BackgroundBrush;
                //here we have to draw background for whole table because price cells have different background within table
                if (!_style.IsClickAreaVisible)
                {
                    // When the click area is hidden, the whole table is filled; otherwise only the
                    // price/volume cells are.
                    _priceVolumeTableElement.DrawBackground(g, backgroundBrush);
                }
                else
                {
                    _priceVolumeTableElement.DrawPriceVolumeCellsBackground(g, backgroundBrush);
                }
            }
            _priceVolumeTableElement.DrawPriceVolumeTable(g, nugget);
        }

        private void paintThermometer(Graphics g, SpreadNugget nugget)
        {
            if (nugget == null)
            {
                return;
            }

            // The thermometer is fed from native prices only, never synthetic ones.
            double low = nugget.NativePriceData.Low;
            double high = nugget.NativePriceData.High;
            double askPrice = nugget.NativePriceData.AskPrice;
            double bidPrice = nugget.NativePriceData.BidPrice;
            var thermometerData = RfdThermometerData.FromPrices(low, high, askPrice, bidPrice);

            _rfdThermometerElement.DrawThermometer(g, _style.DrawingObjects, thermometerData);
        }

        private void measureSymbol()
        {
            if (_symbolPaintingHelper == null)
            {
                return;
            }
            // The strip is as tall as a price cell plus one pixel, and the table moves down by
            // that amount.
            int symbolHeight = _priceVolumeTableElement.PriceCellSize.Height + PADDING;
            _priceVolumeTableElement.Offset(0, symbolHeight);
            _size.Height += symbolHeight;
            _symbolHeight = symbolHeight;
        }

        /// <summary>
        /// Applies the layout style changes and gets the layout ready to draw.
        /// </summary>
        private void measureLayout()
        {
            // The order matters: the table resets location and size, the symbol then moves the
            // table down, and the thermometer uses the resulting height before moving the table
            // right. Repeated calls start over because the table is put back at the origin.
            measurePriceVolumeTable();

            if (_style.IsSymbolShown)
            {
                measureSymbol();
            }

            if (_style.IsThermometerShown)
            {
                measureThermometer();
            }
        }

        private void reconfigureToNoQuotesLayout(PriceVolumeTableLayoutElement priceVolumeTableLayoutElements,
            SpreadNuggetLayoutType layoutType)
        {
            // The net-change symbol is always removed when quotes are not displayed.
            priceVolumeTableLayoutElements.DisplayedElements &= ~DisplayedElements.NetChangeSymbol;

            if (layoutType == SpreadNuggetLayoutType.HorizontalOutright)
            {
                bool shouldLayoutTypeDisplayQuotesCornerOutright =
                    _style.ShouldLayoutTypeDisplayQuotes(SpreadNuggetLayoutType.CornerOutright);

                // HorizontalOutright keeps the spread click-area text only for an intra-commodity
                // style whose CornerOutright type displays quotes.
                if (!_style.IsIntraCommodity || !shouldLayoutTypeDisplayQuotesCornerOutright)
                {
                    priceVolumeTableLayoutElements.DisplayedElements &= ~DisplayedElements.ClickAreaTextForSpreadLayout;
                }
            }

            else if (layoutType == SpreadNuggetLayoutType.CornerOutright)
            {
                bool shouldLayoutTypeDisplayQuotesHorizontalOutright =
                    _style.ShouldLayoutTypeDisplayQuotes(SpreadNuggetLayoutType.HorizontalOutright);

                // CornerOutright keeps it only if HorizontalOutright displays quotes.
                if (!shouldLayoutTypeDisplayQuotesHorizontalOutright)
                {
                    priceVolumeTableLayoutElements.DisplayedElements &= ~DisplayedElements.ClickAreaTextForSpreadLayout;
                }
            }

            else if (layoutType == SpreadNuggetLayoutType.Spread)
            {
                if (!_style.IsIntraCommodity
                    && priceVolumeTableLayoutElements.LayoutOrientation == Orientation.Horizontal
                    )
                {
                    // A horizontal, non-intra-commodity Spread layout shows only the native bid.
                    priceVolumeTableLayoutElements.DisplayedPrices = DisplayedPrices.NativeBid;
                }
            }
        }

        private void measurePriceVolumeTable()
        {
            // Every measurement starts from the origin, undoing earlier offsets.
            _priceVolumeTableElement.Location = new Point(0, 0);
            _priceVolumeTableElement.LayoutOrientation = _style.LayoutOrientation;
            _priceVolumeTableElement.IsVolumeVisible = _style.IsVolumeCellShown;
            _priceVolumeTableElement.IsSeparatorVisible = true;
            _priceVolumeTableElement.IsEmptyCellsDrawn = false;

            // Starts from the base element set; each style option below adds a flag.
            _priceVolumeTableElement.DisplayedElements = PriceVolumeTable.DisplayedElements.PriceVolumeAreaWithQuotes;

            if (_style.IsSymbolLabelVisible)
            {
                _priceVolumeTableElement.DisplayedElements |= PriceVolumeTable.DisplayedElements.SymbolLabelInHorizontalClickArea;
            }

            if (_style.NativeTradedVolumeDisplay != ETradedVolumeDisplaySettings.None
                && _style.LayoutOrientation == Orientation.Horizontal)
            {
                _priceVolumeTableElement.DisplayedElements |= PriceVolumeTable.DisplayedElements.NativeTradedVolumeBarInHorizontalClickArea;
            }

            if (_style.IsClickAreaVisible)
            {
                // Horizontal layouts use the outright click-area text and vertical ones the spread
                // text.
                PriceVolumeTable.DisplayedElements clickAreaSymbol =
                    _style.LayoutOrientation == Orientation.Horizontal
                        ? PriceVolumeTable.DisplayedElements.ClickAreaTextForOutrightLayout
                        : PriceVolumeTable.DisplayedElements.ClickAreaTextForSpreadLayout;
                _priceVolumeTableElement.DisplayedElements |= clickAreaSymbol;
            }

            if (_style.ShouldLayoutTypeDisplayOrdersPosition(_layoutType, toAccountTradeMode: true))
            {
                _priceVolumeTableElement.DisplayedElements |= DisplayedElements.OrdersPositionQuote;
            }

            if (_style.DisplayNetChange && _style.ShouldLayoutTypeDisplayOrdersPosition(_layoutType, toAccountTradeMode: false))
            {
                _priceVolumeTableElement.DisplayedElements |= DisplayedElements.NetChangeSymbol;
            }

            // Outright is treated as VerticalOutright when choosing the prices, widths and empty
            // cells.
            var layoutType = _layoutType == SpreadNuggetLayoutType.Outright ? SpreadNuggetLayoutType.VerticalOutright : _layoutType;
            switch (layoutType)
            {
                case SpreadNuggetLayoutType.VerticalOutright:
                case SpreadNuggetLayoutType.HorizontalOutright:
                case SpreadNuggetLayoutType.CornerOutright:
                    // Only a vertical VerticalOutright layout showing both prices gets native ask
                    // and bid plus the two empty cells; other outright cases get native prices.
                    _priceVolumeTableElement.DisplayedPrices = _style.LayoutOrientation == Orientation.Vertical
                                                               && _style.PriceDisplay == EPriceDisplay.BothPrices
                                                               && layoutType == SpreadNuggetLayoutType.VerticalOutright
                                                                ? DisplayedPrices.NativeAsk | DisplayedPrices.NativeBid | DisplayedPrices.EmptyAsk | DisplayedPrices.EmptyBid
                                                                : DisplayedPrices.NativePrices;
                    // Horizontal layouts showing both prices are twice as wide.
                    _priceVolumeTableElement.WidthScale = _style.LayoutOrientation == Orientation.Horizontal
                                                          && _style.PriceDisplay == EPriceDisplay.BothPrices
                                                           ? 2
                                                           : 1;
                    // With a symbol shown, the empty cell goes at the top; otherwise along the
                    // edges.
                    _priceVolumeTableElement.EmptyCellsPosition = _style.IsSymbolShown
                                                                      ? EmptyCellsPosition.EmptyTopCell
                                                                      : EmptyCellsPosition.AlongTheEdges;
                    break;

                case SpreadNuggetLayoutType.Spread:
                    _priceVolumeTableElement.DisplayedPrices = getPriceDisplay(_style.PriceDisplay);
                    _priceVolumeTableElement.WidthScale = 1;
                    _priceVolumeTableElement.EmptyCellsPosition = EmptyCellsPosition.AlongTheEdges;
                    break;
            }

            // Runs after the switch so it can override the DisplayedPrices and flags set above.
            if(!_style.ShouldLayoutTypeDisplayQuotes(_layoutType))
            {
                reconfigureToNoQuotesLayout(_priceVolumeTableElement, _layoutType);
            }

            _priceVolumeTableElement.DoLayout();
            // Size is reset to the bare table here; the symbol and thermometer steps add to it.
            _size = _priceVolumeTableElement.LayoutRect.Size;
        }

        /// <remarks>
        /// Request this only after mearuing the symbol.
        /// </remarks>
        private void measureThermometer()
        {
            // The thermometer starts below the symbol strip when it is shown.
            int thermometerY = _style.IsSymbolShown ? _symbolHeight : 0;
            _rfdThermometerElement.Location = new Point(PADDING, thermometerY + PADDING);
            // Example: height 60 with a 20-pixel strip places the thermometer at y 21 with a
            // height of 60 - 20 - 2 = 38.
            _rfdThermometerElement.ThermometerHeight = _size.Height - thermometerY - 2 * PADDING;
            _rfdThermometerElement.DoLayout();

            // The thermometer width plus a one-pixel gap shifts the table right and widens the
            // layout.
            var thermometerWidth = _rfdThermometerElement.Width + PADDING;
            _priceVolumeTableElement.Offset(thermometerWidth, 0);
            _size.Width += thermometerWidth;
        }

        private int calcPriceFieldWidth(int numberOfPriceDigits)
        {
            // Returns 0 for zero or fewer digits; otherwise the digit count times the fractional
            // char width, truncated.
            return _layoutMetrics.CalculatePriceTextWidth(numberOfPriceDigits);
        }

        /// <summary>
        /// Splits a table width evenly over its cells after subtracting one pixel for each
        /// separator between cells. Vertical layouts have one cell, or two with volume.
        /// </summary>
        private int getPriceCellWidth(int requiredPriceVolumeTableWidth)
        {
            int cellsCount;
            if (_priceVolumeTableElement.LayoutOrientation == Orientation.Horizontal)
            {
                cellsCount = _priceVolumeTableElement.DisplayedCellsCount;
            }
            else
            {
                cellsCount = _priceVolumeTableElement.IsVolumeVisible ? 2 : 1;
            }

            int cellLength = cellsCount - 1; //separator length
            // Example: two cells and a width of 61 give ceil((61-1)/2) = 30. Max keeps a too-small
            // width from going negative.
            return (int)Math.Ceiling(Math.Max(0, requiredPriceVolumeTableWidth - cellLength) / (double)cellsCount);
        }

        private static DisplayedPrices getPriceDisplay(EPriceDisplay priceDisplay)
        {
            switch (priceDisplay)
            {
                case EPriceDisplay.NativePrices:
                    return DisplayedPrices.NativePrices;
                case EPriceDisplay.SyntheticPrices:
                    return DisplayedPrices.SyntheticPrices;
                case EPriceDisplay.BothPrices:
                    return DisplayedPrices.AllPrices;
                case EPriceDisplay.BestPrices:
                    return DisplayedPrices.BestPrices;
                default:
                    // Unknown values fall back to AllPrices, the same as BothPrices.
                    return DisplayedPrices.AllPrices;
            }
        }

        private void applyStyleToSymbolPaintingHelper()
        {
            if (_paintingUtils != null)
            {
                // Built once and reconfigured afterwards, so the same helper instance is reused
                // across style changes.
                if (_symbolPaintingHelper == null)
                {
                    _symbolPaintingHelper = new SymbolPaintHelper(_paintingUtils,
                                                                  _style.SymbolFontData,
                                                                  _style.SymbolTextColor,
                                                                  _style.ContractSuffixTextColor);
                }
                else
                {
                    _symbolPaintingHelper.Configure(_style.SymbolFontData,
                                                    _style.SymbolTextColor,
                                                    _style.ContractSuffixTextColor);
                }
            }
        }

        private void updateNumberOfDigits(params string[] pricesAsString)
        {
            int maxDigits = 0;
            foreach (string priceString in pricesAsString)
            {
                if (!string.IsNullOrEmpty(priceString))
                {
                    // Null or empty strings are skipped; if all are empty, zero digits are passed
                    // to the state.
                    maxDigits = Math.Max(maxDigits, priceString.Length);
                }
            }
            _layoutState.UpdateNumberOfPriceDigits(maxDigits);
            _layoutState.UpdatePriceFieldWidth(calcPriceFieldWidth(_layoutState.NumberOfPriceDigits));
        }

        private void revertPriceFieldWidthToMaxPriceLength()
        {
            // Recomputes the width from the current digit count and adopts whatever width the
            // state then holds.
            _layoutState.UpdatePriceFieldWidth(calcPriceFieldWidth(_currentNumberOfPriceDigits));
            _currentPriceFieldWidth = _layoutState.PriceFieldWidth;
        }

        private void updateLayoutMetrics()
        {
            // GetMetrics returns null for an unregistered font size, so Register must have been
            // called for this size beforehand.
            _layoutMetrics = SpreadNuggetLayoutMetrics.GetMetrics(new FontSizeKey(_style.PriceFontSize));

            QUAREVIAUtils.Verify(_layoutMetrics != null,
                "The spread nugget layout metrics are not registered for font size {0}", _style.PriceFontSize);
        }
    }
}
