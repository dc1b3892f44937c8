/*
 * Lays out and paints a spread nugget's table of price and volume cells. It can add a strip above
 * the table holding a traded-volume bar, a symbol label and an orders-position box, and a narrow
 * click area on its left. OnMeasure picks the cells whose price flag is in DisplayedPrices from
 * the fixed list for the current orientation and stacks them from the origin. It then shifts the
 * table down or right to make room for the click areas and keeps every result in rectangle fields
 * that OnOffset moves as a group. GetRegion and both public draw methods call UpdateLayout first,
 * so they read rectangles that match the current property values. Drawing runs in a fixed order,
 * with separators painted last over everything else.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Model.SpreadMatrixContract;
using QUAREVIA.Market.UI.Accessories.Contract;

namespace QUAREVIA.Market.UI.Widget.SpreadMatrix.Nugget.PriceVolumeTable
{
    /// <summary>
    /// Owns two fixed lists of eight cells, one per orientation, plus its own traded-volume
    /// element. The button element comes from the caller and is resized to the first displayed
    /// price cell on every measure.
    /// </summary>
    internal class PriceVolumeTableLayoutElement : LayoutElementBase
    {
        #region Private Types

        /// <summary>
        /// Set to drawColumnSeparator or drawRowSeparator by orientation, so drawSeparators walks
        /// the cells the same way in both layouts.
        /// </summary>
        private delegate void DrawSeparatorDelegate(LayoutElementBase cellBeforeSeparator, PriceVolumeTableDrawArgs args);

        /// <summary>
        /// Chooses which part of a cell getCellUnionRect unions: the price rectangle or the volume
        /// rectangle.
        /// </summary>
        private delegate Rectangle GetCellRectMethod(PriceVolumeCellLayoutElement cell);

        /// <summary>
        /// Steps a cell that has just copied its predecessor one cell further along the layout
        /// axis.
        /// </summary>
        private delegate void MoveToNextCellDelegate(LayoutElementBase cellToMove);

        #endregion

        #region Private Fields

        /// <summary>
        /// OnMeasure adds one pixel for the separator line, so showing the vertical click area
        /// shifts the whole table 8 pixels to the right.
        /// </summary>
        private const int VERTICAL_CLICK_AREA_WIDTH = 7;

        /// <summary>
        /// Flags tested with isElementDisplayed, which requires every bit of the tested set. The
        /// clickable-area separators test for any bit instead.
        /// </summary>
        private DisplayedElements _displayedElements;
        /// <summary>
        /// When the bar is not shown it is parked at the origin with RequiredWidth 0. A Width of 0
        /// makes drawTradedVolumeBar skip it and hides the orders-position rectangle's conflict
        /// check.
        /// </summary>
        private readonly TradedVolumeLayoutElement _nativeTradedVolumeBar;
        private bool _isVolumeVisible;
        private readonly SpreadNuggetLayoutButton _buttonElement;
        /// <summary>
        /// The constructor's cell order stays in place until this value changes through the
        /// property. updateAllCellsCollection then moves the two empty cells in both lists.
        /// </summary>
        private EmptyCellsPosition _emptyCellsPosition;
        /// <summary>
        /// Bounds of all stacked cells, including the 1-pixel gaps between them. It is also the
        /// extent of separator lines and of the background fill, and its height is set to 0 when
        /// EmptyPriceVolumeArea is not displayed.
        /// </summary>
        private Rectangle _priceVolumeTableRect = Rectangle.Empty;
        /// <summary>
        /// A Width of 0 means the label is not displayed; drawSymbolLabel and
        /// drawElementSideSeparators test it.
        /// </summary>
        private Rectangle _symbolLabelRect = Rectangle.Empty;
        private Rectangle _horizontalClickAreaRect = Rectangle.Empty;
        /// <summary>
        /// A Width of 0 means the box is not drawn on its own. drawSymbolLabel may then paint its
        /// colour into the label rectangle.
        /// </summary>
        private Rectangle _ordersPositionRect = Rectangle.Empty;
        /// <summary>
        /// Vertical runs from ask to bid, top to bottom. Horizontal runs from bid to ask, left to
        /// right. Cells are created only in the constructor and are afterwards only reordered.
        /// </summary>
        private readonly IDictionary<Orientation, List<PriceVolumeCellLayoutElement>> _allCells = new Dictionary<Orientation, List<PriceVolumeCellLayoutElement>>();
        /// <summary>
        /// The subset of the current orientation's list whose prices are displayed, kept in list
        /// order. It is rebuilt on each measure and emptied when Quotes is not displayed, so
        /// drawing and hit-testing then skip every cell.
        /// </summary>
        private readonly List<PriceVolumeCellLayoutElement> _displayedCells = new List<PriceVolumeCellLayoutElement>();
        private DisplayedPrices _displayedPrices = DisplayedPrices.NativePrices;
        private Orientation _layoutOrientation = Orientation.Vertical;
        private bool _isSeparatorVisible = true;
        /// <summary>
        /// Kept above zero by the setter.
        /// </summary>
        private int _widthScale = 1;
        private bool _isEmptyCellsDrawn = true;
        /// <summary>
        /// Label width times WidthScale divided by the first price cell's width. NaN means no label
        /// or no usable cell width, which disables price-field widening in drawSymbolLabel.
        /// </summary>
        private float _symbolLabelWidthToUnscaledPriceCellWidthRatio = float.NaN;

        #endregion

        #region Constructor

        /// <summary>
        /// Builds both cell lists, then fills _displayedCells so that GetCell, PriceCellSize and
        /// DisplayedCellsCount give answers before the first measure.
        /// </summary>
        public PriceVolumeTableLayoutElement(SpreadNuggetLayout parentLayout, SpreadNuggetLayoutButton buttonElement)
            : base(parentLayout)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(buttonElement, "buttonElement");
            _buttonElement = buttonElement;

            List<PriceVolumeCellLayoutElement> verticalCells = new List<PriceVolumeCellLayoutElement>();
            verticalCells.Add(new PriceVolumeCellLayoutElement(parentLayout, DisplayedPrices.EmptyAsk));
            verticalCells.Add(new PriceVolumeCellLayoutElement(parentLayout, DisplayedPrices.SyntheticAsk));
            verticalCells.Add(new PriceVolumeCellLayoutElement(parentLayout, DisplayedPrices.BestAsk));
            verticalCells.Add(new PriceVolumeCellLayoutElement(parentLayout, DisplayedPrices.NativeAsk));
            verticalCells.Add(new PriceVolumeCellLayoutElement(parentLayout, DisplayedPrices.NativeBid));
            verticalCells.Add(new PriceVolumeCellLayoutElement(parentLayout, DisplayedPrices.BestBid));
            verticalCells.Add(new PriceVolumeCellLayoutElement(parentLayout, DisplayedPrices.SyntheticBid));
            verticalCells.Add(new PriceVolumeCellLayoutElement(parentLayout, DisplayedPrices.EmptyBid));
            _allCells[Orientation.Vertical] = verticalCells;

            List<PriceVolumeCellLayoutElement> horizontalCells = new List<PriceVolumeCellLayoutElement>();
            horizontalCells.Add(new PriceVolumeCellLayoutElement(parentLayout, DisplayedPrices.EmptyBid));
            horizontalCells.Add(new PriceVolumeCellLayoutElement(parentLayout, DisplayedPrices.SyntheticBid));
            horizontalCells.Add(new PriceVolumeCellLayoutElement(parentLayout, DisplayedPrices.BestBid));
            horizontalCells.Add(new PriceVolumeCellLayoutElement(parentLayout, DisplayedPrices.NativeBid));
            horizontalCells.Add(new PriceVolumeCellLayoutElement(parentLayout, DisplayedPrices.NativeAsk));
            horizontalCells.Add(new PriceVolumeCellLayoutElement(parentLayout, DisplayedPrices.BestAsk));
            horizontalCells.Add(new PriceVolumeCellLayoutElement(parentLayout, DisplayedPrices.SyntheticAsk));
            horizontalCells.Add(new PriceVolumeCellLayoutElement(parentLayout, DisplayedPrices.EmptyAsk));
            _allCells[Orientation.Horizontal] = horizontalCells;

            _nativeTradedVolumeBar = new TradedVolumeLayoutElement(parentLayout);
            // Uses the default NativePrices mask and vertical orientation, because no property has
            // been set yet.
            updateDisplayedCells();
            InvalidateLayout();
        }

        #endregion

        #region Public Properties

        public DisplayedElements DisplayedElements
        {
            [DebuggerStepThrough]
            get { return _displayedElements; }
            set { this.SetLayoutProperty(ref _displayedElements, value); }
        }

        /// <summary>
        /// Read only by drawSeparators. It is assigned directly rather than through
        /// SetLayoutProperty.
        /// </summary>
        public bool IsEmptyCellsDrawn
        {
            [DebuggerStepThrough]
            get { return _isEmptyCellsDrawn; }
            [DebuggerStepThrough]
            set { _isEmptyCellsDrawn = value; }
        }

        public EmptyCellsPosition EmptyCellsPosition
        {
            [DebuggerStepThrough]
            get { return _emptyCellsPosition; }
            set
            {
                // Changing the position reorders the lists for both orientations.
                if (this.SetLayoutProperty(ref _emptyCellsPosition, value))
                {
                    updateAllCellsCollection();
                }
            }
        }

        /// <summary>
        /// Reflects the last measure, or the constructor. It is 0 after a measure in which Quotes
        /// was not displayed.
        /// </summary>
        public int DisplayedCellsCount
        {
            [DebuggerStepThrough]
            get { return _displayedCells.Count; }
        }

        public bool IsVolumeVisible
        {
            [DebuggerStepThrough]
            get { return _isVolumeVisible; }
            set { this.SetLayoutProperty(ref _isVolumeVisible, value); }
        }

        public DisplayedPrices DisplayedPrices
        {
            [DebuggerStepThrough]
            get { return _displayedPrices; }
            set { this.SetLayoutProperty(ref _displayedPrices, value); }
        }

        public Orientation LayoutOrientation
        {
            [DebuggerStepThrough]
            get { return _layoutOrientation; }
            set { this.SetLayoutProperty(ref _layoutOrientation, value); }
        }

        /// <summary>
        /// Read only by drawSeparators, which returns at once when it is false. It is assigned
        /// directly rather than through SetLayoutProperty.
        /// </summary>
        public bool IsSeparatorVisible
        {
            [DebuggerStepThrough]
            get { return _isSeparatorVisible; }
            set { _isSeparatorVisible = value; }
        }

        public int WidthScale
        {
            [DebuggerStepThrough]
            get { return _widthScale; }
            set
            {
                // Zero or negative scales are rejected before the field changes.
                QUAREVIAUtils.VerifyArgument(value > 0, "Not expected width scale!");
                this.SetLayoutProperty(ref _widthScale, value);
            }
        }

        /// <summary>
        /// Later cells take their settings from the first cell through CopyFrom during measuring,
        /// so the first cell stands for all of them. The result is (0, 0) when no cell is
        /// displayed.
        /// </summary>
        public Size PriceCellSize
        {
            get
            {
                if (_displayedCells.Count != 0)
                {
                    return _displayedCells[0].PriceCellSize;
                }
                return new Size(0, 0);
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Linear search by exact equality, so it returns null for a price that is not displayed or
        /// for a combination of several price flags.
        /// </summary>
        internal PriceVolumeCellLayoutElement GetCell(DisplayedPrices cellPrice)
        {
            foreach (PriceVolumeCellLayoutElement cell in _displayedCells)
            {
                if (cell.CellPrice == cellPrice)
                {
                    return cell;
                }
            }
            return null;
        }

        /// <summary>
        /// Hit-tests in this order: outside LayoutRect gives OutsideRegion, then the first cell
        /// that claims the point, then the traded-volume bar. Any other point inside, such as the
        /// label, the click areas or a separator gap, gives InsideRegion.
        /// </summary>
        public SpreadNuggetRegion GetRegion(Point point)
        {
            UpdateLayout();
            if (!LayoutRect.Contains(point))
            {
                return SpreadNuggetRegion.OutsideRegion;
            }

            for (int i = 0; i < _displayedCells.Count; i++)
            {
                SpreadNuggetRegion region = _displayedCells[i].GetRegion(point);
                if (region != SpreadNuggetRegion.OutsideRegion)
                {
                    return region;
                }
            }

            if (_nativeTradedVolumeBar.GetRegion(point) == SpreadNuggetRegion.InsideRegion)
            {
                return SpreadNuggetRegion.TradedVolumeBarRegion;
            }
            return SpreadNuggetRegion.InsideRegion;
        }

        /// <summary>
        /// Painting order matters: cells first, then the strip contents, then separators, so the
        /// grid lines stay on top.
        /// </summary>
        public void DrawPriceVolumeTable(Graphics g, SpreadNugget nugget)
        {
            UpdateLayout();
            PriceVolumeTableDrawArgs args = new PriceVolumeTableDrawArgs(g, nugget, ParentLayout.NuggetStyle);
            drawPriceCells(args);
            drawVolumeCells(args);
            drawSymbolLabel(args);
            drawOrdersPosition(args);
            drawTradedVolumeBar(args);
            drawSeparators(args);
        }

        /// <summary>
        /// Fills the table rectangle, including the 1-pixel gaps between cells, so the gaps take
        /// this brush where no separator is drawn.
        /// </summary>
        public void DrawPriceVolumeCellsBackground(Graphics g, Brush brush)
        {
            UpdateLayout();
            g.FillRectangle(brush, _priceVolumeTableRect);
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Every stored rectangle holds absolute coordinates from the last measure, so all of them
        /// move together here.
        /// </summary>
        protected override void OnOffset(int dx, int dy)
        {
            offsetPriceVolumeTable(dx, dy);
            _nativeTradedVolumeBar.Offset(dx, dy);
            _symbolLabelRect.Offset(dx, dy);
            _ordersPositionRect.Offset(dx, dy);
            _horizontalClickAreaRect.Offset(dx, dy);
        }

        /// <summary>
        /// The table is first measured at the origin. The horizontal strip is then laid out at the
        /// origin and the table pushed below it. The vertical click area, if shown, shifts
        /// everything right. The returned size includes these shifts.
        /// </summary>
        protected override Size OnMeasure(Point origin)
        {
            // Rebuilt here because DisplayedPrices or LayoutOrientation may have changed since the
            // last measure.
            updateDisplayedCells();
            Size size = new Size(0, 0);
            if (_displayedCells.Count == 0)
            {
                // With no displayed cells the stored rectangles keep their old values, and only
                // the size is 0.
                return size;
            }

            size = measurePriceVolumeTableRect(origin);

            if (isElementDisplayed(DisplayedElements.HorizontalClickArea))
            {
                // The extra pixel leaves room for the separator drawn along the table's top edge.
                // For example, a bar 16 high moves the table down 17 and adds 17 to the height.
                int clickAreaHeight = measureHorizontalClickAreaElements(origin, size.Width) + 1;
                offsetPriceVolumeTable(0, clickAreaHeight);
                size.Height += clickAreaHeight;
            }
            else
            {
                // Parked at the origin with zero width, so later offsets move it harmlessly and
                // drawing treats it as absent.
                _horizontalClickAreaRect.Location = origin;
                _horizontalClickAreaRect.Width = 0;
            }

            // The label is cleared unless every flag of this set is present, even when it was
            // measured inside the strip above.
            if (!isElementDisplayed(DisplayedElements.SymbolLabelInHorizontalClickArea))
            {
                _symbolLabelRect.Location = origin;
                _symbolLabelRect.Width = 0;
                _symbolLabelWidthToUnscaledPriceCellWidthRatio = float.NaN;
            }

            if (!isElementDisplayed(DisplayedElements.OrdersPositionQuoteInHorizontalClickArea))
            {
                _ordersPositionRect.Location = origin;
                _ordersPositionRect.Width = 0;
            }

            if (!isElementDisplayed(DisplayedElements.NativeTradedVolumeBarInHorizontalClickArea))
            {
                _nativeTradedVolumeBar.Location = origin;
                _nativeTradedVolumeBar.RequiredWidth = 0;
                _nativeTradedVolumeBar.DoLayout();
            }

            // The bar and a separate orders box cannot both be shown. The box is dropped, and
            // drawSymbolLabel then paints the orders colour into the label instead.
            if (_ordersPositionRect.Width != 0 && _nativeTradedVolumeBar.Width != 0)
            {
                _ordersPositionRect.Width = 0;
            }

            // Everything already measured moves right together, so the strip keeps its alignment
            // with the cells.
            if (isElementDisplayed(DisplayedElements.VerticalClickArea))
            {
                int clickAreaWidth = VERTICAL_CLICK_AREA_WIDTH + 1;
                offsetPriceVolumeTable(clickAreaWidth, 0);
                _nativeTradedVolumeBar.Offset(clickAreaWidth, 0);
                _symbolLabelRect.Offset(clickAreaWidth, 0);
                _ordersPositionRect.Offset(clickAreaWidth, 0);
                _horizontalClickAreaRect.Offset(clickAreaWidth, 0);
                size.Width += clickAreaWidth;
            }

            // Cleared only after measuring, so the returned size and the table rectangle still
            // count the cells even though none is drawn or hit-tested.
            if (!isElementDisplayed(DisplayedElements.Quotes))
            {
                _displayedCells.Clear();
            }

            // Example: a table 50 high under a 17-pixel strip gives a height of 67, which drops to
            // 17 here.
            if (!isElementDisplayed(DisplayedElements.EmptyPriceVolumeArea))
            {
                size.Height -= _priceVolumeTableRect.Height;
                _priceVolumeTableRect.Height = 0;
            }

            return size;
        }

        #endregion

        #region Private Methods

        #region Element Positions Methods

        /// <summary>
        /// Moves the cells and the table rectangle together, so their positions stay consistent
        /// when a click area is inserted before them.
        /// </summary>
        private void offsetPriceVolumeTable(int dx, int dy)
        {
            foreach (PriceVolumeCellLayoutElement cell in _displayedCells)
            {
                cell.Offset(dx, dy);
            }
            _priceVolumeTableRect.Offset(dx, dy);
        }

        /// <summary>
        /// Unions the chosen rectangle of every displayed cell that has any bit of the mask. The
        /// result is Rectangle.Empty when no such cell is displayed.
        /// </summary>
        private Rectangle getCellUnionRect(DisplayedPrices pricesUnion, GetCellRectMethod getCellRect)
        {
            Rectangle unionRect = Rectangle.Empty;
            foreach (PriceVolumeCellLayoutElement cell in _displayedCells)
            {
                if ((cell.CellPrice & pricesUnion) != 0)
                {
                    // Empty marks that no rectangle has been taken yet, so the first cell's
                    // rectangle is not unioned with (0,0,0,0), which would stretch it back to the
                    // origin.
                    if (unionRect == Rectangle.Empty)
                    {
                        unionRect = getCellRect(cell);
                    }
                    else
                    {
                        unionRect = Rectangle.Union(unionRect, getCellRect(cell));
                    }
                }
            }
            return unionRect;
        }

        private Rectangle getPricesUnionRect(DisplayedPrices pricesUnion)
        {
            GetCellRectMethod getCellRect = cell => cell.PriceCellRect;
            return getCellUnionRect(pricesUnion, getCellRect);
        }

        private Rectangle getVolumesUnionRect(DisplayedPrices pricesUnion)
        {
            GetCellRectMethod getCellRect = cell => cell.VolumeRect;
            return getCellUnionRect(pricesUnion, getCellRect);
        }

        #region Measurement Methods - Whole element

        /// <summary>
        /// Lays out only the first cell with the current settings. Each later cell copies its
        /// predecessor and is moved by its own size plus one pixel. The size returned is the last
        /// cell's Right and Bottom. For example, three vertical cells 20 high at origin (0,0) sit
        /// at y 0, 21 and 42, which gives a height of 62.
        /// </summary>
        private Size onMeasurePriceVolumeTable(Point origin)
        {
            PriceVolumeCellLayoutElement firstCell = _displayedCells[0];
            firstCell.Location = origin;
            firstCell.IsVolumeVisible = _isVolumeVisible;
            firstCell.LayoutOrientation = _layoutOrientation;
            firstCell.WidthScale = _widthScale;
            firstCell.DoLayout();
            // Keeps the button the same size as a price cell, since drawPriceCells and
            // drawVolumeCells ask it to draw at cell locations.
            _buttonElement.Size = firstCell.PriceCellRect.Size;

            MoveToNextCellDelegate moveToNextCell;
            if (_layoutOrientation == Orientation.Horizontal)
            {
                moveToNextCell = moveToNextCellHorizontal;
            }
            else
            {
                moveToNextCell = moveToNextCellVertical;
            }

            for (int i = 1; i < _displayedCells.Count; i++)
            {
                PriceVolumeCellLayoutElement previousCell = _displayedCells[i - 1];
                PriceVolumeCellLayoutElement cell = _displayedCells[i];
                // After CopyFrom the cell sits where its predecessor is, so the move below places
                // it just past that cell.
                cell.CopyFrom(previousCell);
                moveToNextCell(cell);
            }

            PriceVolumeCellLayoutElement lastCell = _displayedCells[_displayedCells.Count - 1];
            return new Size(lastCell.LayoutRect.Right, lastCell.LayoutRect.Bottom);
        }

        /// <summary>
        /// Stores the table rectangle at the origin before any click-area shift.
        /// </summary>
        private Size measurePriceVolumeTableRect(Point origin)
        {
            _priceVolumeTableRect.Location = origin;
            _priceVolumeTableRect.Size = onMeasurePriceVolumeTable(origin);
            return _priceVolumeTableRect.Size;
        }

        #endregion

        #region Measurement Methods - Horizontal Click Area

        /// <summary>
        /// The bar's height sets the strip's height, and the label and orders rectangles reuse it.
        /// The orders box is measured only when the symbol label is displayed. The strip spans the
        /// full table width passed in.
        /// </summary>
        private int measureHorizontalClickAreaElements(Point origin, int width)
        {
            int height = measureNativeTradedVolumeBar(origin);
            if (isElementDisplayed(DisplayedElements.SymbolLabel))
            {
                measureSymbolLabelRect(origin, height);
                if (isElementDisplayed(DisplayedElements.OrdersPositionQuote))
                {
                    measureOrderPositionRect(origin, height);
                }
            }

            _horizontalClickAreaRect.Location = origin;
            _horizontalClickAreaRect.Width = width;
            _horizontalClickAreaRect.Height = height;
            return _horizontalClickAreaRect.Height;
        }

        #endregion

        #region Measurement Methods - Native Traded Volume Bar

        /// <summary>
        /// With a label shown, the bar covers only the native and best ask cells and leaves room
        /// for the label. Otherwise it covers all native and best cells. Y is forced to the origin
        /// so the bar sits in the strip. If none of these cells is displayed, the union is Empty
        /// and the bar gets width 0.
        /// </summary>
        private int measureNativeTradedVolumeBar(Point origin)
        {
            Rectangle barRect;
            if (isElementDisplayed(DisplayedElements.SymbolLabel))
            {
                barRect = getPricesUnionRect(DisplayedPrices.NativeAsk | DisplayedPrices.BestAsk);
            }
            else
            {
                barRect = getPricesUnionRect(DisplayedPrices.NativeAsk | DisplayedPrices.NativeBid | DisplayedPrices.BestAsk | DisplayedPrices.BestBid);
            }

            barRect.Y = origin.Y;
            _nativeTradedVolumeBar.Location = barRect.Location;
            _nativeTradedVolumeBar.RequiredWidth = barRect.Width;
            _nativeTradedVolumeBar.DoLayout();
            return _nativeTradedVolumeBar.Height;
        }

        #endregion

        #region Measurement Methods - Symbol label

        /// <summary>
        /// Label span: with an orders box, the bid price cells in horizontal layout or all price
        /// cells in vertical layout; otherwise the bid prices when EmptyNativeTradedVolumeBar is
        /// set; otherwise the full table width.
        /// </summary>
        private void measureSymbolLabelRect(Point origin, int height)
        {
            Rectangle labelRect = Rectangle.Empty;
            if (isElementDisplayed(DisplayedElements.OrdersPositionQuote))
            {
                if (_layoutOrientation == Orientation.Horizontal)
                {
                    labelRect = getPricesUnionRect(DisplayedPrices.BidPrices);
                }
                else
                {
                    labelRect = getPricesUnionRect(DisplayedPrices.All);
                }
            }
            else if (isElementDisplayed(DisplayedElements.EmptyNativeTradedVolumeBar))
            {
                labelRect = getPricesUnionRect(DisplayedPrices.BidPrices);
            }
            else
            {
                labelRect.X = _priceVolumeTableRect.X;
                labelRect.Width = _priceVolumeTableRect.Width;
            }

            labelRect.Y = origin.Y;
            _symbolLabelRect.Location = labelRect.Location;
            _symbolLabelRect.Width = labelRect.Width;
            _symbolLabelRect.Height = height;

            _symbolLabelWidthToUnscaledPriceCellWidthRatio = float.NaN;
            if (_symbolLabelRect.Width > 0)
            {
                int priceCellWidth = _displayedCells[0].PriceCellRect.Width;
                if (priceCellWidth > 0)
                {
                    // The integer product comes first, then float division. For example, scale 2,
                    // label 120 and price cell 80 give 240 / 80 = 3.0.
                    _symbolLabelWidthToUnscaledPriceCellWidthRatio = _widthScale * _symbolLabelRect.Width / (float)priceCellWidth;
                }
            }
        }

        #endregion

        #region Measurement Methods - Orders Position

        /// <summary>
        /// Horizontal layout puts the box over the ask price cells. Vertical layout puts it over
        /// the volume parts of all cells. It is inset by one pixel at the top and on the right, so
        /// a strip 16 high gives a box 15 high starting one pixel below the origin.
        /// </summary>
        private void measureOrderPositionRect(Point origin, int height)
        {
            Rectangle positionRect;
            if (_layoutOrientation == Orientation.Horizontal)
            {
                positionRect = getPricesUnionRect(DisplayedPrices.AskPrices);
            }
            else
            {
                positionRect = getVolumesUnionRect(DisplayedPrices.All);
            }

            positionRect.Y = origin.Y + 1;
            _ordersPositionRect.Location = positionRect.Location;
            _ordersPositionRect.Width = positionRect.Width - 1;
            _ordersPositionRect.Height = height - 1;
        }

        #endregion
        #endregion

        #region Internal Structure Updating Methods

        /// <summary>
        /// Moves the EmptyAsk and EmptyBid cells to the ends required by EmptyCellsPosition. Each
        /// list always holds exactly one of each, so FindIndex always finds them. The lists for
        /// both orientations are reordered.
        /// </summary>
        private void updateAllCellsCollection()
        {
            foreach (List<PriceVolumeCellLayoutElement> cells in _allCells.Values)
            {
                int index = cells.FindIndex(element => element.CellPrice == DisplayedPrices.EmptyAsk);
                PriceVolumeCellLayoutElement emptyAskCell = cells[index];
                cells.RemoveAt(index);

                index = cells.FindIndex(element => element.CellPrice == DisplayedPrices.EmptyBid);
                PriceVolumeCellLayoutElement emptyBidCell = cells[index];
                cells.RemoveAt(index);

                // A value outside these three cases leaves both empty cells out of the list after
                // the removals above.
                switch (_emptyCellsPosition)
                {
                    case EmptyCellsPosition.AlongTheEdges:
                        cells.Insert(0, emptyAskCell);
                        cells.Add(emptyBidCell);
                        break;
                    case EmptyCellsPosition.AtTheBeginning:
                        // Inserting EmptyBid and then EmptyAsk at index 0 leaves EmptyAsk first
                        // and EmptyBid second.
                        cells.Insert(0, emptyBidCell);
                        cells.Insert(0, emptyAskCell);
                        break;
                    case EmptyCellsPosition.AtTheEnd:
                        cells.Add(emptyAskCell);
                        cells.Add(emptyBidCell);
                        break;
                }
            }
        }

        /// <summary>
        /// A cell is kept when any bit of its price is in the DisplayedPrices mask, and the list
        /// order for the orientation is preserved.
        /// </summary>
        private void updateDisplayedCells()
        {
            _displayedCells.Clear();
            foreach (PriceVolumeCellLayoutElement cell in _allCells[_layoutOrientation])
            {
                if (isPricesDisplayed(cell.CellPrice))
                {
                    _displayedCells.Add(cell);
                }
            }
        }

        #endregion

        #region Drawing Methods

        private void drawColumnSeparator(LayoutElementBase cellBeforeSeparator, PriceVolumeTableDrawArgs args)
        {
            Rectangle tableRect = _priceVolumeTableRect;
            // The column line spans the full table height, one pixel past the cell's right edge.
            int x = cellBeforeSeparator.LayoutRect.Right + 1;
            args.Graphics.DrawLine(args.NuggetStyle.DrawingObjects.InternalGridPen, x, tableRect.Top, x, tableRect.Bottom);
        }

        private void drawRowSeparator(LayoutElementBase cellBeforeSeparator, PriceVolumeTableDrawArgs args)
        {
            Rectangle tableRect = _priceVolumeTableRect;
            // The row line spans the full table width, one pixel past the cell's bottom edge.
            int y = cellBeforeSeparator.LayoutRect.Bottom + 1;
            args.Graphics.DrawLine(args.NuggetStyle.DrawingObjects.InternalGridPen, tableRect.Left, y, tableRect.Right, y);
        }

        private void drawHorizontalClickableAreaSeparator(PriceVolumeTableDrawArgs args)
        {
            // Any bit of the flag is enough here, unlike isElementDisplayed.
            if ((_displayedElements & DisplayedElements.HorizontalClickArea) != 0)
            {
                int y = _priceVolumeTableRect.Top;
                args.Graphics.DrawLine(args.NuggetStyle.DrawingObjects.InternalGridPen, _priceVolumeTableRect.Left, y, _priceVolumeTableRect.Right, y);
            }
        }

        private void drawVerticalClickableAreaSeparator(PriceVolumeTableDrawArgs args)
        {
            if ((_displayedElements & DisplayedElements.VerticalClickArea) != 0)
            {
                int x = _priceVolumeTableRect.Left;
                args.Graphics.DrawLine(args.NuggetStyle.DrawingObjects.InternalGridPen, x, _priceVolumeTableRect.Top, x, _priceVolumeTableRect.Bottom);
            }
        }

        /// <summary>
        /// Draws the left and right edges of an element, with the right line one pixel past Right.
        /// It does nothing for a zero-width rectangle.
        /// </summary>
        private static void drawElementSideSeparators(PriceVolumeTableDrawArgs args, Rectangle rect)
        {
            if (rect.Width > 0)
            {
                int left = rect.Left;
                int right = rect.Right + 1;
                args.Graphics.DrawLine(args.NuggetStyle.DrawingObjects.InternalGridPen, left, rect.Top, left, rect.Bottom);
                args.Graphics.DrawLine(args.NuggetStyle.DrawingObjects.InternalGridPen, right, rect.Top, right, rect.Bottom);
            }
        }

        /// <summary>
        /// A cell's own separator and the line after it are drawn unless empty cells are hidden.
        /// After a hidden empty cell, the line is still drawn when the next cell is not empty, so
        /// real cells stay bounded.
        /// </summary>
        private void drawSeparators(PriceVolumeTableDrawArgs args)
        {
            if (!_isSeparatorVisible)
            {
                return;
            }

            drawHorizontalClickableAreaSeparator(args);
            drawVerticalClickableAreaSeparator(args);
            drawElementSideSeparators(args, _symbolLabelRect);

            DrawSeparatorDelegate drawSeparator;
            if (_layoutOrientation == Orientation.Horizontal)
            {
                drawSeparator = drawColumnSeparator;
                // The bar's side lines are drawn only in horizontal layout.
                drawElementSideSeparators(args, _nativeTradedVolumeBar.LayoutRect);
            }
            else
            {
                drawSeparator = drawRowSeparator;
            }

            int lastIndex = _displayedCells.Count - 1;
            for (int i = 0; i < _displayedCells.Count; i++)
            {
                PriceVolumeCellLayoutElement cell = _displayedCells[i];
                bool isDrawn = _isEmptyCellsDrawn || !isEmptyCellPrice(cell.CellPrice);
                if (isDrawn)
                {
                    cell.DrawSeparator(args);
                }

                // No separator is drawn after the last cell, since the table border closes it.
                if (i == lastIndex)
                {
                    break;
                }

                // Example: with empty cells hidden and the order EmptyAsk, EmptyBid, NativeAsk,
                // there is no line after EmptyAsk but there is one after EmptyBid.
                if (!isDrawn)
                {
                    isDrawn = !isEmptyCellPrice(_displayedCells[i + 1].CellPrice);
                }

                if (isDrawn)
                {
                    drawSeparator(cell, args);
                }
            }
        }

        private void drawTradedVolumeBar(PriceVolumeTableDrawArgs args)
        {
            // Skipped when there is no data, when the bar was not measured into the strip, or when
            // the quotes are hidden.
            if (args.IsNuggetEmpty || _nativeTradedVolumeBar.Width == 0 || !isElementDisplayed(DisplayedElements.Quotes))
            {
                return;
            }

            if (args.NuggetStyle.IsGraphicNativeTradedVolumeVisible)
            {
                decimal ratio = args.Nugget.NativePriceData.TradedVolumeToMaximumRatio;
                // The value passed is the ratio times 90, so a ratio of 0.5 gives 45.
                _nativeTradedVolumeBar.DrawProgressBar(args.Graphics, args.NuggetStyle.DrawingObjects.TradedVolumeBarBrush, 90d * (double)ratio);
            }

            if (args.NuggetStyle.IsNumericNativeTradedVolumeVisible)
            {
                _nativeTradedVolumeBar.DrawTradedVolume(args.Graphics, args.NuggetStyle.DrawingObjects.TradedVolumeFont, args.NuggetStyle.DrawingObjects.TradedVolumeTextBrush, args.Nugget.NativePriceData.TradedVolumeString);
            }
        }

        private void drawOrdersPosition(PriceVolumeTableDrawArgs args)
        {
            // A zero width means either the box was not measured or it was dropped in favour of
            // the traded-volume bar.
            if (args.IsNuggetEmpty || _ordersPositionRect.Width == 0)
            {
                return;
            }
            drawOrdersPosition(args, _ordersPositionRect, true);
        }

        /// <summary>
        /// Draws nothing when the style has no back brush for the position type. When text is
        /// requested, it uses the outright label font and brush whatever the entity type.
        /// </summary>
        private void drawOrdersPosition(PriceVolumeTableDrawArgs args, Rectangle rect, bool toDrawText)
        {
            OrdersPositionData ordersPosition = args.Nugget.SummaryOrdersPosition;
            Brush backBrush = args.NuggetStyle.DrawingObjects.GetOrdersPositionBackBrush(ordersPosition.PositionType);
            if (backBrush == null)
            {
                return;
            }

            args.Graphics.FillRectangle(backBrush, rect);

            if (toDrawText)
            {
                Brush foreBrush = args.NuggetStyle.DrawingObjects.GetSymbolLabelForeBrush(TradingEntityType.Outright);
                Font font = args.NuggetStyle.DrawingObjects.GetSymbolLabelFont(TradingEntityType.Outright);
                StringFormat format = args.NuggetStyle.DrawingObjects.OrdersPositionStringFormat;
                args.Graphics.DrawString(ordersPosition.PositionString, font, foreBrush, _ordersPositionRect, format);
            }
        }

        private void drawSymbolLabel(PriceVolumeTableDrawArgs args)
        {
            if (args.IsNuggetEmpty || _symbolLabelRect.Width == 0)
            {
                return;
            }

            // Spreads fill the whole strip with the label colour, while outrights fill only the
            // label rectangle. The image comes from the style's cache in both cases.
            TradingEntityType entityType = args.Nugget.TradingEntity.Type;
            Brush backBrush = args.NuggetStyle.DrawingObjects.GetSymbolLabelBackBrush(entityType);
            SymbolLabelImageCache imageCache = args.NuggetStyle.DrawingObjects.SymbolLabelImageCache;
            Image labelImage;
            if (entityType == TradingEntityType.Spread)
            {
                args.Graphics.FillRectangle(backBrush, _horizontalClickAreaRect);
                labelImage = imageCache.GetSpreadSymbolLabelImage(args.Graphics, args.Nugget.DisplayName);
            }
            else
            {
                args.Graphics.FillRectangle(backBrush, _symbolLabelRect);
                labelImage = imageCache.GetOutrightSymbolLabelImage(args.Graphics, args.Nugget.DisplayName, args.Nugget.DisplayNameHighlightedPart);
            }

            // When the orders box has no rectangle of its own but is requested in the strip, its
            // colour fills the label area, without text, before the label image is drawn over it.
            if (isElementDisplayed(DisplayedElements.OrdersPositionQuoteInHorizontalClickArea) && _ordersPositionRect.Width == 0)
            {
                drawOrdersPosition(args, _symbolLabelRect, false);
            }

            if (labelImage.Width > _symbolLabelRect.Width && !float.IsNaN(_symbolLabelWidthToUnscaledPriceCellWidthRatio))
            {
                // The overflow is converted back to unscaled price-cell units. For example, image
                // 150, label 120 and ratio 3.0 give 30 / 3 = 10, which is added to the parent's
                // price field width.
                int widthIncrease = (int)((labelImage.Width - _symbolLabelRect.Width) / _symbolLabelWidthToUnscaledPriceCellWidthRatio);
                ParentLayout.LayoutState.UpdatePriceFieldWidth(ParentLayout.PriceFieldWidth + widthIncrease);
            }

            // Centres the image and rounds half-pixels away from zero. A wider image gives a
            // negative offset: label 120 and image 150 give x = X - 15.
            int x = _symbolLabelRect.X + (int)Math.Round((_symbolLabelRect.Width - labelImage.Width) / 2d, 0, MidpointRounding.AwayFromZero);
            int y = _symbolLabelRect.Y + (int)Math.Round((_symbolLabelRect.Height - labelImage.Height) / 2d, 0, MidpointRounding.AwayFromZero);
            args.Graphics.DrawImage(labelImage, x, y);
        }

        /// <summary>
        /// When DrawButton returns true, the button replaces the cell background. The price text is
        /// drawn in either case.
        /// </summary>
        private void drawPriceCells(PriceVolumeTableDrawArgs args)
        {
            if (args.IsNuggetEmpty)
            {
                return;
            }

            foreach (PriceVolumeCellLayoutElement cell in _displayedCells)
            {
                PriceCellDrawInfo drawInfo = cell.CalcDrawInfo(args);
                if (!_buttonElement.DrawButton(PriceCellLayoutElement.GetPriceCellRegion(cell.CellPrice), args.Graphics, cell.PriceCellRect.Location, args.Nugget))
                {
                    cell.DrawPriceCellBackground(args, drawInfo);
                }
                cell.DrawPriceCell(args, drawInfo);
            }
        }

        /// <summary>
        /// Same button-or-background choice as the price cells. The shading is drawn between the
        /// background and the volume text.
        /// </summary>
        private void drawVolumeCells(PriceVolumeTableDrawArgs args)
        {
            if (args.IsNuggetEmpty || !_isVolumeVisible)
            {
                return;
            }

            foreach (PriceVolumeCellLayoutElement cell in _displayedCells)
            {
                if (!_buttonElement.DrawButton(PriceVolumeCellLayoutElement.GetVolumeRegion(cell.CellPrice), args.Graphics, cell.VolumeRect.Location, args.Nugget))
                {
                    cell.DrawVolumeCellBackground(args);
                }
                cell.DrawImpliedExplicitVolumeShading(args);
                cell.DrawVolumeCell(args);
            }
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Moving by the width plus one leaves a 1-pixel gap for the column separator.
        /// </summary>
        private static void moveToNextCellHorizontal(LayoutElementBase cellToMove)
        {
            cellToMove.Offset(cellToMove.Width + 1, 0);
        }

        /// <summary>
        /// Moving by the height plus one leaves a 1-pixel gap for the row separator.
        /// </summary>
        private static void moveToNextCellVertical(LayoutElementBase cellToMove)
        {
            cellToMove.Offset(0, cellToMove.Height + 1);
        }

        /// <summary>
        /// True when any bit of the given set is among the displayed prices.
        /// </summary>
        private bool isPricesDisplayed(DisplayedPrices setOfPrices)
        {
            return (_displayedPrices & setOfPrices) != 0;
        }

        /// <summary>
        /// True only when every bit of the given set is displayed, so a combined set needs all of
        /// its parts.
        /// </summary>
        private bool isElementDisplayed(DisplayedElements setOfElements)
        {
            return (_displayedElements & setOfElements) == setOfElements;
        }

        /// <summary>
        /// True when the price has any bit of EmptyPrices.
        /// </summary>
        private static bool isEmptyCellPrice(DisplayedPrices cellPrice)
        {
            return (cellPrice & DisplayedPrices.EmptyPrices) != 0;
        }

        #endregion
        #endregion
    }
}
