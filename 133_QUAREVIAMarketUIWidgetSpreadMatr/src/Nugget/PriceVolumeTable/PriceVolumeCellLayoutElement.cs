/*
 * Lays out, hit-tests and paints one cell of the price/volume table. Setting IsVolumeVisible,
 * LayoutOrientation or WidthScale goes through SetLayoutProperty. The rectangle getters, GetRegion
 * and every draw method call UpdateLayout before they read the rectangles that OnMeasure computes
 * and OnOffset moves. When painting, CalcDrawInfo is called first, and its result is passed to
 * DrawPriceCellBackground and DrawPriceCell. The volume draw methods read the nugget's price data
 * directly.
 */
using System.Drawing;
using System.Windows.Forms;
using QUAREVIA.Market.Model.SpreadMatrixContract;
using QUAREVIA.Market.UI.Widget.SpreadMatrix.Nugget;
using QUAREVIA.Market.UI.Widget.SpreadMatrix.Nugget.PriceVolumeTable;

namespace QUAREVIA.Market.UI.Accessories.Contract
{
    /// <summary>
    /// One cell of the spread nugget's price/volume table: the price cell (price, price type label
    /// and net change sign) and, when volumes are visible, the volume cell beside it (to the right
    /// in a vertical table, below in a horizontal one).
    /// </summary>
    internal class PriceVolumeCellLayoutElement : LayoutElementBase
    {
        /// <summary>
        /// The width of the volume cell in a vertical table, counted in character widths of
        /// TradedVolumeCharSize; see OnMeasure.
        /// </summary>
        private const int VOLUME_DIGITS = 5;
        /// <summary>
        /// Adds 4 pixels to the volume cell's width and 2 pixels to its height.
        /// </summary>
        private static readonly Padding VolumePadding = new Padding(2, 1, 2, 1);

        public PriceVolumeCellLayoutElement(SpreadNuggetLayout parentLayout, DisplayedPrices cellPrice)
            : base(parentLayout)
        {
            CellPrice = cellPrice;
            _priceElement = new PriceLayoutElement(parentLayout);
        }

        #region Properties

        public readonly DisplayedPrices CellPrice;

        public bool IsVolumeVisible
        {
            get { return _isVolumeVisible; }
            set { SetLayoutProperty(ref _isVolumeVisible, value); }
        }

        public Orientation LayoutOrientation
        {
            get { return _layoutOrientation; }
            set { SetLayoutProperty(ref _layoutOrientation, value); }
        }

        public int WidthScale
        {
            get { return _widthScale; }
            set { SetLayoutProperty(ref _widthScale, value); }
        }

        public Rectangle PriceCellRect
        {
            get { UpdateLayout(); return _priceElement.LayoutRect; }
        }

        public Size PriceCellSize
        {
            get { return PriceCellRect.Size; }
        }

        public Rectangle VolumeRect
        {
            get { UpdateLayout(); return _volumeRect; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The volume cell is the market button of its side (the volumes are drawn on the market
        /// buttons); the price cell beside it places limit orders.
        /// </summary>
        public static SpreadNuggetRegion GetVolumeRegion(DisplayedPrices cellPrice)
        {
            switch (cellPrice)
            {
                case DisplayedPrices.NativeAsk:
                    return SpreadNuggetRegion.NativeMarketSellButtonRegion;
                case DisplayedPrices.NativeBid:
                    return SpreadNuggetRegion.NativeMarketBuyButtonRegion;
                case DisplayedPrices.SyntheticAsk:
                    return SpreadNuggetRegion.SyntheticMarketSellButtonRegion;
                case DisplayedPrices.SyntheticBid:
                    return SpreadNuggetRegion.SyntheticMarketBuyButtonRegion;
                case DisplayedPrices.BestAsk:
                    return SpreadNuggetRegion.MarketSellButtonRegionInBestPriceMode;
                case DisplayedPrices.BestBid:
                    return SpreadNuggetRegion.MarketBuyButtonRegionInBestPriceMode;
                // Empty cells and any other value have no volume region of their own, so they fall
                // back to the price cell mapping. That mapping gives the best-mode market buttons
                // for empty cells and OutsideRegion for anything else.
                default:
                    return PriceCellLayoutElement.GetPriceCellRegion(cellPrice);
            }
        }

        public SpreadNuggetRegion GetRegion(Point point)
        {
            UpdateLayout();
            // The price cell is tested first. The volume rectangle is tested only while it is
            // shown.
            if (_priceElement.LayoutRect.Contains(point))
            {
                return PriceCellLayoutElement.GetPriceCellRegion(CellPrice);
            }
            if (_isVolumeVisible && _volumeRect.Contains(point))
            {
                return GetVolumeRegion(CellPrice);
            }
            return SpreadNuggetRegion.OutsideRegion;
        }

        /// <summary>
        /// Works out the texts and colours of the price cell from the nugget's price data.
        /// </summary>
        public PriceCellDrawInfo CalcDrawInfo(PriceVolumeTableDrawArgs args)
        {
            SpreadNuggetDrawingObjects drawingObjects = args.NuggetStyle.DrawingObjects;
            // Price data, colouring and order state are all looked up by the region that
            // ConvertFromBestToConcrete returns, not by the best-mode region.
            SpreadNuggetRegion concreteRegion = args.Nugget.ConvertFromBestToConcrete(PriceCellLayoutElement.GetPriceCellRegion(CellPrice));
            // EmptyAsk is tested explicitly beside AskPrices. For example, EmptyAsk makes isAsk
            // true, so the cell shows SELL_BUTTON_TEXT.
            bool isAsk = (CellPrice & (DisplayedPrices.AskPrices | DisplayedPrices.EmptyAsk)) != 0;

            string priceText;
            string labelText;
            if ((CellPrice & DisplayedPrices.EmptyPrices) != 0)
            {
                priceText = isAsk ? SpreadNuggetLayout.SELL_BUTTON_TEXT : SpreadNuggetLayout.BUY_BUTTON_TEXT;
                labelText = string.Empty;
            }
            else
            {
                ISpreadNuggetPriceData priceData = getPriceData(args.Nugget, concreteRegion);
                // A region that is neither native nor synthetic gives no price data. The price
                // text is then empty, but the "S" or "B" label is still drawn.
                priceText = priceData == null ? string.Empty : (isAsk ? priceData.AskString : priceData.BidString);
                labelText = isAsk ? "S" : "B";
            }

            ButtonFaceColorScheme scheme = ButtonFaceColorScheme.Common;
            bool isColored = args.NuggetStyle.IsButtonColored(concreteRegion);
            if (isColored)
            {
                bool isNative = SpreadNugget.IsNativeRegion(concreteRegion);
                scheme = isAsk
                    ? (isNative ? ButtonFaceColorScheme.NativeSell : ButtonFaceColorScheme.SyntheticSell)
                    : (isNative ? ButtonFaceColorScheme.NativeBuy : ButtonFaceColorScheme.SyntheticBuy);
            }
            WorkingOrdersState ordersState = args.Nugget.GetWorkingOrdersState(concreteRegion);
            // Orders not known yet paint like no orders.
            if (ordersState == WorkingOrdersState.Unknown)
            {
                // Unknown is mapped to NoOrders before the brush is looked up.
                ordersState = WorkingOrdersState.NoOrders;
            }
            // The casts require the drawing objects to hand out SolidBrush instances, or they
            // throw InvalidCastException. Only the colour is kept; the draw methods turn it back
            // into a brush with GetBrush.
            Color backColor = ((SolidBrush)drawingObjects.GetCellBackgroundBrush(scheme, ordersState)).Color;
            // Coloured buttons get a text brush chosen against their background colour; uncoloured
            // cells use the plain price brush.
            Brush textBrush = isColored ? drawingObjects.GetButtonTextBrush(backColor, false, true) : drawingObjects.PriceBrush;
            return new PriceCellDrawInfo(priceText, labelText, backColor, ((SolidBrush)textBrush).Color);
        }

        public void DrawPriceCellBackground(PriceVolumeTableDrawArgs args, PriceCellDrawInfo drawInfo)
        {
            UpdateLayout();
            Brush backBrush = args.NuggetStyle.DrawingObjects.GetBrush(drawInfo.BackColor);
            // GetBrush can return null, and then no background is filled.
            if (backBrush != null)
            {
                args.Graphics.FillRectangle(backBrush, _priceElement.LayoutRect);
            }
        }

        public void DrawPriceCell(PriceVolumeTableDrawArgs args, PriceCellDrawInfo drawInfo)
        {
            UpdateLayout();
            SpreadNuggetDrawingObjects drawingObjects = args.NuggetStyle.DrawingObjects;
            _priceElement.DrawPrice(args.Graphics, drawingObjects.PriceFont, drawingObjects.GetBrush(drawInfo.TextColor), drawInfo.PriceText);
            _priceElement.DrawLabel(args.Graphics, drawingObjects.PriceTypeLabelFont, drawingObjects.PriceTypeLabelBrush, drawInfo.LabelText);
        }

        public void DrawVolumeCellBackground(PriceVolumeTableDrawArgs args)
        {
            UpdateLayout();
            args.Graphics.FillRectangle(args.NuggetStyle.DrawingObjects.BackgroundBrush, _volumeRect);
        }

        /// <summary>
        /// Shades the implied part of a native volume from the left and the explicit rest.
        /// </summary>
        public void DrawImpliedExplicitVolumeShading(PriceVolumeTableDrawArgs args)
        {
            UpdateLayout();
            // Only native cells are shaded. A hidden volume cell has zero width, so it is skipped
            // here.
            if ((CellPrice & DisplayedPrices.NativePrices) == 0 || _volumeRect.Width <= 0)
            {
                return;
            }
            ISpreadNuggetPriceData priceData = args.Nugget.NativePriceData;
            // Once the native test has passed, any native value other than NativeAsk is treated as
            // the bid side.
            bool isAsk = CellPrice == DisplayedPrices.NativeAsk;
            bool isAvailable = isAsk ? priceData.AreAskImpliedExplicitAvailable : priceData.AreBidImpliedExplicitAvailable;
            if (!isAvailable)
            {
                return;
            }
            decimal ratio = isAsk ? priceData.AskImpliedToCombinedRatio : priceData.BidImpliedToCombinedtRatio;
            // The ratio is clamped to 0..1 and the width is truncated. For example, a width of 50
            // and a ratio of 0.35 give an implied part 17 pixels wide, and the explicit part fills
            // the remaining 33 pixels.
            ratio = System.Math.Max(0m, System.Math.Min(1m, ratio));
            var impliedRect = new Rectangle(_volumeRect.X, _volumeRect.Y, (int)(_volumeRect.Width * ratio), _volumeRect.Height);
            var explicitRect = new Rectangle(impliedRect.Right, _volumeRect.Y, _volumeRect.Right - impliedRect.Right, _volumeRect.Height);
            SpreadNuggetDrawingObjects drawingObjects = args.NuggetStyle.DrawingObjects;
            args.Graphics.FillRectangle(drawingObjects.ImpliedVolumeShadingBrush, impliedRect);
            args.Graphics.FillRectangle(drawingObjects.ExplicitVolumeShadingBrush, explicitRect);
            args.Graphics.DrawRectangle(drawingObjects.ShadedVolumeAreaInnermostBorderPen, impliedRect);
        }

        public void DrawVolumeCell(PriceVolumeTableDrawArgs args)
        {
            UpdateLayout();
            // Empty cells show button captions, not volumes, and a hidden volume cell has zero
            // width.
            if ((CellPrice & DisplayedPrices.EmptyPrices) != 0 || _volumeRect.Width <= 0)
            {
                return;
            }
            SpreadNuggetRegion concreteRegion = args.Nugget.ConvertFromBestToConcrete(PriceCellLayoutElement.GetPriceCellRegion(CellPrice));
            ISpreadNuggetPriceData priceData = getPriceData(args.Nugget, concreteRegion);
            if (priceData == null)
            {
                return;
            }
            // Empty cells have already returned above, so only AskPrices needs to be tested here.
            bool isAsk = (CellPrice & DisplayedPrices.AskPrices) != 0;
            string text = isAsk ? priceData.AskVolumeString : priceData.BidVolumeString;
            SpreadNuggetDrawingObjects drawingObjects = args.NuggetStyle.DrawingObjects;
            SpreadNuggetPaint.DrawText(args.Graphics, text, drawingObjects.TradedVolumeFont, _volumeRect, drawingObjects.TradedVolumeTextBrush, true);
        }

        /// <summary>
        /// Draws the grid line between the price cell and the volume cell.
        /// </summary>
        public void DrawSeparator(PriceVolumeTableDrawArgs args)
        {
            UpdateLayout();
            if (!_isVolumeVisible)
            {
                return;
            }
            Pen pen = args.NuggetStyle.DrawingObjects.InternalGridPen;
            Rectangle priceRect = _priceElement.LayoutRect;
            // The volume cell starts one pixel past the price cell, below it in a horizontal table
            // and to its right in a vertical one. The line is drawn in that pixel row or column.
            if (_layoutOrientation == Orientation.Horizontal)
            {
                int y = priceRect.Bottom;
                args.Graphics.DrawLine(pen, priceRect.Left, y, priceRect.Right, y);
            }
            else
            {
                int x = priceRect.Right;
                args.Graphics.DrawLine(pen, x, priceRect.Top, x, priceRect.Bottom);
            }
        }

        public override void CopyFrom<T>(T other)
        {
            var typedOther = other as PriceVolumeCellLayoutElement;
            // An argument of any other type copies nothing and raises no error.
            if (typedOther == null)
            {
                return;
            }
            // Copies the laid-out rectangles along with the settings.
            base.CopyFrom(typedOther);
            _priceElement.CopyFrom(typedOther._priceElement);
            _volumeRect = typedOther._volumeRect;
            _isVolumeVisible = typedOther._isVolumeVisible;
            _layoutOrientation = typedOther._layoutOrientation;
            _widthScale = typedOther._widthScale;
        }

        protected override void OnOffset(int dx, int dy)
        {
            // Both rectangles move by the same delta, so the price and volume cells keep their
            // relative position.
            _priceElement.Offset(dx, dy);
            _volumeRect.Offset(dx, dy);
        }

        protected override Size OnMeasure(Point origin)
        {
            _priceElement.WidthScale = _widthScale;
            // The price element is laid out at the empty point and then moved to origin, so the
            // priceRect read below already sits at origin.
            _priceElement.Location = Point.Empty;
            _priceElement.DoLayout();
            _priceElement.Location = origin;
            Rectangle priceRect = _priceElement.LayoutRect;

            if (!_isVolumeVisible)
            {
                // A zero-size rectangle at the price cell's top-right corner never contains a
                // point. The cell's size is then just the price cell's size.
                _volumeRect = new Rectangle(priceRect.Right, priceRect.Top, 0, 0);
                return priceRect.Size;
            }

            Size charSize = ParentLayout.LayoutMetrics.TradedVolumeCharSize;
            if (_layoutOrientation == Orientation.Horizontal)
            {
                // For example, a character height of 12 gives a volume cell 14 pixels high. It has
                // the price cell's width and starts one pixel below it.
                _volumeRect = new Rectangle(priceRect.Left, priceRect.Bottom + 1, priceRect.Width, charSize.Height + VolumePadding.Vertical);
            }
            else
            {
                // For example, a character width of 7 gives a volume cell 7 × 5 + 4 = 39 pixels
                // wide. It starts one pixel to the right of the price cell and has the same
                // height.
                _volumeRect = new Rectangle(priceRect.Right + 1, priceRect.Top, charSize.Width * VOLUME_DIGITS + VolumePadding.Horizontal, priceRect.Height);
            }
            Rectangle union = Rectangle.Union(priceRect, _volumeRect);
            // For example, a 60×20 price cell at 0,0 with a vertical volume cell at x = 61 and
            // width 39 gives a size of 100×20, counting the one-pixel gap.
            return union.Size;
        }

        /// <summary>
        /// Returns null for any region that is neither native nor synthetic, such as OutsideRegion.
        /// Callers then show no price and no volume.
        /// </summary>
        private static ISpreadNuggetPriceData getPriceData(SpreadNugget nugget, SpreadNuggetRegion concreteRegion)
        {
            if (SpreadNugget.IsNativeRegion(concreteRegion))
            {
                return nugget.NativePriceData;
            }
            return SpreadNugget.IsSyntheticRegion(concreteRegion) ? nugget.SyntheticPriceData : null;
        }

        #endregion

        #region Fields

        private readonly PriceLayoutElement _priceElement;
        private Rectangle _volumeRect;
        private bool _isVolumeVisible;
        /// <summary>
        /// A new cell starts out vertical, with a width scale of 1 and its volume hidden.
        /// </summary>
        private Orientation _layoutOrientation = Orientation.Vertical;
        private int _widthScale = 1;

        #endregion
    }
}
