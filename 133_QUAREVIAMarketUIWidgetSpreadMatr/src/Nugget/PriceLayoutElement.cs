/*
 * Lays out one price cell: an optional net-change sign, the price text and a small type label, all
 * on one row inside a text padding. OnMeasure builds the rectangles from zero, aligns the label's
 * bottom with the price's bottom, and widens the price cell when WidthScale is above 1. It then
 * shifts everything to the origin. The Draw methods make sure the layout is current and then paint
 * into those rectangles. The price field width and the character sizes come from the parent
 * layout, so they are shared with the other elements of that layout.
 */
using System.Drawing;
using System.Drawing.Text;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.UI.Widget.SpreadMatrix.Utility;
using System.Windows.Forms;

namespace QUAREVIA.Market.UI.Widget.SpreadMatrix.Nugget
{
  internal class PriceLayoutElement : LayoutElementBase
  {
    #region Public constants
    public static readonly Padding DefaultTextPadding = new Padding(4, 2, 2, 1);

    public const int DEFAULT_GAP_BETWEEN_PRICE_AND_LABEL = 1;
    public const int INTERNAL_GRID_LINE_WIDTH = 1;
    #endregion

    public PriceLayoutElement(SpreadNuggetLayout spreadNuggetLayout)
      : base(spreadNuggetLayout)
    {
    }

    #region Public Properties
    public int WidthScale
    {
      get { return _widthScale; }
      set
      {
        // Must be at least 1; 1 leaves the measured width unchanged.
        QUAREVIAUtils.VerifyArgument(value > 0, "Not expected width scale!");
        SetLayoutProperty(ref _widthScale, value);
      }
    }

    public Padding TextPadding
    {
      get { return _textPadding; }
      set { SetLayoutProperty(ref _textPadding, value); }
    }

    //internval between price cell and text label
    public int GapBetweenPriceAndLabel
    {
      get { return _gapBetweenPriceAndLabel; }
      set { SetLayoutProperty(ref _gapBetweenPriceAndLabel, value);}
    }

    public Rectangle PriceRect
    {
      get { UpdateLayout(); return GetLayoutProperty(_priceRect); }
    }

    public Rectangle LabelRect
    {
      get { UpdateLayout(); return GetLayoutProperty(_labelRect); }
    }
    #endregion Public Properties

    #region Public DrawPrice and DrawLabel Methods
    /// <summary>
    /// Null or empty text draws nothing; the price is centred in its cell while the label is
    /// left-aligned.
    /// </summary>
    public void DrawPrice(Graphics g, Font font, Brush brush, string text)
    {
      UpdateLayout();
      if (!string.IsNullOrEmpty(text))
        SpreadNuggetPaint.DrawText(g, text, font, _priceRect, brush, center: true);
    }

    public void DrawLabel(Graphics g, Font font, Brush brush, string text)
    {
      UpdateLayout();
      if (!string.IsNullOrEmpty(text))
      {
        // Sets text contrast on the Graphics object itself, and it is not restored here, so later
        // text drawn with the same Graphics keeps it.
        g.TextContrast = 0;
        SpreadNuggetPaint.DrawText(g, text, font, _labelRect, brush, center: false); ;
      }
    }

    public void DrawNetChangeDelta(Graphics g, Color color)
    {
      UpdateLayout();

      var image = ParentLayout.NuggetStyle.DrawingObjects.GetDeltaSignImage(g, color);
      // Centres the sign vertically using integer division: a 12-pixel slot and a 7-pixel image
      // give dy = 2.
      int dy = (_deltaSignRect.Height - image.Height) / 2;
      Point location = new Point(_deltaSignRect.X, _deltaSignRect.Y + dy);
      g.DrawImageUnscaled(image, location);
    }
    #endregion Public DrawPrice and DrawLabel Methods

    #region Private Methods
    private void offset(int dx, int dy)
    {
      _priceRect.Offset(dx, dy);
      _labelRect.Offset(dx, dy);
      _deltaSignRect.Offset(dx, dy);
    }
    #endregion Private Methods

    #region Protected and Internal Methods
    protected override void OnOffset(int dx, int dy)
    {
      offset(dx, dy);
    }

    /// <summary>
    /// Worked example with default padding (4,2,2,1), gap 1, a sign width of 6, a price height of
    /// 12, a PriceFieldWidth of 40 and a label size of 8x9. The sign is at (4,2,6,12) and the price
    /// at (11,2,40,12). The label starts at (52,2) and moves down 3 to y 5, ending at the price's
    /// bottom, 14. The size is 62x15.
    /// </summary>
    protected override Size OnMeasure(Point origin)
    {
      SpreadNuggetLayoutMetrics layoutMetrics = ParentLayout.LayoutMetrics;

      int heightOfPriceText = layoutMetrics.PriceCharSize.Height;

      //compute the rectangle for the nugget change indicator
      if (ParentLayout.NuggetStyle.DisplayNetChange)
      {
        _deltaSignRect = new Rectangle(new Point(_textPadding.Left, _textPadding.Top), new Size(layoutMetrics.DeltaSignSize.Width, heightOfPriceText));
      }
      else
      {
        // With net change hidden the sign keeps its position but has no width, so the price starts
        // at Left plus the gap.
        _deltaSignRect = new Rectangle(new Point(_textPadding.Left, _textPadding.Top), Size.Empty);
      }

      _priceRect = new Rectangle(
          new Point(_deltaSignRect.Right + _gapBetweenPriceAndLabel, _textPadding.Top),
          new Size(ParentLayout.PriceFieldWidth, heightOfPriceText));

      _labelRect = new Rectangle(new Point(_priceRect.Right + _gapBetweenPriceAndLabel, _priceRect.Y), layoutMetrics.PriceTypeCharSize);

      //align the bottom of _labelRect with the bottom of _priceRect

      int subPriceDy = _priceRect.Height - _labelRect.Height;
      _labelRect.Y += subPriceDy;

      Size nuggetSize = new Size(
        _labelRect.Right + this.TextPadding.Right,
        _priceRect.Bottom + this.TextPadding.Bottom);

      // If width scale is more than 1 - scale it
      if (_widthScale > 1)
      {
        int gridHeight = _widthScale - 1;
        // Scale 2 on the 62-pixel example gives 62*2+1 = 125, so dx is 63: the price cell grows to
        // 103 and the label moves to x 115.
        int newWidth = nuggetSize.Width * _widthScale + gridHeight;
        int dx = newWidth - nuggetSize.Width;
        
        //update label rectangles
        _priceRect.Width += dx;
        // All extra width goes to the price cell, so the label keeps its size and is pushed
        // right; the sign stays left of the price.
        _labelRect.X += dx;

        //update nugget size
        nuggetSize.Width = newWidth;
      }

      // All rectangles were built relative to (0,0); this single shift places them at the
      // element's location.
      offset(origin.X, origin.Y);

      return nuggetSize;
    }

    public override void CopyFrom<T>(T other)
    {
      // Any argument that is not a PriceLayoutElement is ignored completely, including the base
      // rectangle and dirty flag.
      var typedOther = other as PriceLayoutElement;
      if(typedOther == null)
        return;

      base.CopyFrom(typedOther);

      _labelRect = typedOther._labelRect;
      _priceRect = typedOther._priceRect;
      _deltaSignRect = typedOther._deltaSignRect;
      _gapBetweenPriceAndLabel = typedOther._gapBetweenPriceAndLabel;
      _textPadding = typedOther._textPadding;
      _widthScale = typedOther._widthScale;
    }
    #endregion Protected and Internal Methods

    #region Private Fields. Constants
    //layout data
    private Rectangle _priceRect = Rectangle.Empty;
    private Rectangle _labelRect = Rectangle.Empty;
    private Rectangle _deltaSignRect = Rectangle.Empty;
    
    private Padding _textPadding = DefaultTextPadding;
    private int _gapBetweenPriceAndLabel = DEFAULT_GAP_BETWEEN_PRICE_AND_LABEL;
    private int _widthScale = 1;
    #endregion Private Fields, Constants
  }
}
