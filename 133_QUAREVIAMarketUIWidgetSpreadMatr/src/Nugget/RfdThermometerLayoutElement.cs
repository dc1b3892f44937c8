/*
 * Draws a vertical thermometer that shows where the best ask and best bid sit within a price
 * range. RfdThermometerData turns the range's bounds and the current best prices into two ratios.
 * RfdThermometerLayoutElement measures a narrow column and paints coloured bars and separator
 * lines into it from those ratios.
 */
using System;
using System.Drawing;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Market.UI.Widget.SpreadMatrix.Nugget
{
  internal struct RfdThermometerData
  {
    public readonly double BestAskRangeRatio;
    public readonly double BestBidRangeRatio;

    private RfdThermometerData(double bestAskPriceDynamicsValue, double bestBidPriceDynamicsValue)
    {
      BestAskRangeRatio = bestAskPriceDynamicsValue;
      BestBidRangeRatio = bestBidPriceDynamicsValue;
    }

    #region Static CalcRfdStatsByPriceData method
    /// <summary>
    /// Example: a low of 100, a high of 110, a best ask of 104 and a best bid of 103 give a range
    /// of 10, an ask ratio of 0.6 and a bid ratio of 0.3. A zero range, an ask above the high or a
    /// bid below the low gives zeros. Only those bounds are checked, and the ratios are not
    /// clamped.
    /// </summary>
    public static RfdThermometerData FromPrices(
        double bidPriceLow, double askPriceHigh
      , double bestAskPrice, double bestBidPrice)
    {
      double dayPriceRange = Math.Max(0, askPriceHigh - bidPriceLow);
      if(Math.Abs(dayPriceRange) < double.Epsilon
      || askPriceHigh < bestAskPrice || bestBidPrice < bidPriceLow)
        return new RfdThermometerData(0, 0);

      double bestAskRangeRatio = (askPriceHigh - bestAskPrice) / dayPriceRange;
      double bestBidRangeRatio = (bestBidPrice - bidPriceLow) / dayPriceRange;
      return new RfdThermometerData(bestAskRangeRatio, bestBidRangeRatio);
    }
    #endregion Static CalcRfdStatsByPriceData method
  }

  internal class RfdThermometerLayoutElement : LayoutElementBase
  {
    public RfdThermometerLayoutElement(SpreadNuggetLayout parentLayout) : base(parentLayout)
    {}

    #region Public methods
    public int ThermometerHeight
    {
      get { return _thermometerHeight; }
      set
      {
        QUAREVIAUtils.VerifyArgument(value >= 0, "Not expected value of thermometer height!");
        _thermometerHeight = value;
      }
    }
    #endregion Public methods

    #region Protected and Internal Methods
    protected override void OnOffset(int dx, int dy)
    {
    }

    /// <summary>
    /// The width is half a price character rounded up, and the height is whatever ThermometerHeight
    /// currently holds.
    /// </summary>
    protected override Size OnMeasure(Point origin)
    {
      return new Size(
          (int)Math.Ceiling(ParentLayout.LayoutMetrics.PriceCharSize.Width * THERMOMETER_BASE_WIDTH)
        , ThermometerHeight);
    }

    #region Public DrawThermometer methods
    /// <summary>
    /// Returns without drawing for a null Graphics or null drawing objects.
    /// </summary>
    public void DrawThermometer(Graphics g, SpreadNuggetDrawingObjects drawingObjects, RfdThermometerData data)
    {
      if(g == null || drawingObjects == null) return;

      Rectangle thermometerRect = LayoutRect;

      // The 8 inactive pixels match the fixed strips drawn below: a 1-pixel ask line, a 3-pixel
      // bid level, a 3-pixel split level and a 1-pixel gap. If the height leaves no active pixels,
      // the whole column is filled with the price brush.
      int thermometerActiveHeightInItems = Math.Max(0, thermometerRect.Height - THERMOMETER_INACTIVE_HEIGHT);
      if(thermometerActiveHeightInItems == 0)
      {
        g.FillRectangle(drawingObjects.ThermometerPriceBrush, thermometerRect);
        return;
      }

      // Worked example with a height of 48, so 40 active pixels, and ratios of 0.6 and 0.3. The
      // ask bar covers 0 to 24 from the top, the ask line is at 24 and the bid level covers 25 to
      // 28. The bid bar covers 36 to 48, the gap line is at 35 and the split level covers 32 to
      // 35. The split-market fill covers 28 to 32.
      int bestAskPriceBarHeight = (int)(data.BestAskRangeRatio * thermometerActiveHeightInItems);
      Rectangle bestAskRangeRect = new Rectangle(
          thermometerRect.X, thermometerRect.Y, thermometerRect.Width, bestAskPriceBarHeight);

      Rectangle bestAskPriceRect = new Rectangle(
          thermometerRect.X, bestAskRangeRect.Bottom, thermometerRect.Width, 1);

      int bestBidPriceBarHeight = (int)(data.BestBidRangeRatio * thermometerActiveHeightInItems);
      Rectangle bestBidRangeRect = new Rectangle(
          thermometerRect.X, thermometerRect.Bottom - bestBidPriceBarHeight, thermometerRect.Width, bestBidPriceBarHeight);

      Rectangle bestBidPriceRect = new Rectangle(
          thermometerRect.X, bestAskPriceRect.Bottom, thermometerRect.Width, CURRENT_PRICE_LEVEL_HEIGHT);

      Rectangle gapPriceRect = bestAskPriceRect;
      gapPriceRect.Y = bestBidRangeRect.Y - 1;

      Rectangle splitMarketRect = bestBidPriceRect;
      splitMarketRect.Y = gapPriceRect.Y - CURRENT_PRICE_LEVEL_HEIGHT;

      // The split-market fill takes up the pixels left over between the two levels, and is empty
      // when the bars leave no room.
      int splitMarketHeight = Math.Max(0, splitMarketRect.Y - (bestBidPriceRect.Bottom));
      Rectangle splitMarketRect2 = new Rectangle(
          thermometerRect.X, bestBidPriceRect.Bottom, thermometerRect.Width, splitMarketHeight);

      if(bestAskRangeRect.Height > 0)
        g.FillRectangle(drawingObjects.DownIndicatorBrush, bestAskRangeRect);
      if(bestBidRangeRect.Height > 0)
        g.FillRectangle(drawingObjects.UpIndicatorBrush, bestBidRangeRect);

      if(bestBidPriceRect.Height > 0)
        g.FillRectangle(drawingObjects.ThermometerPriceBrush, bestBidPriceRect);
      if(splitMarketRect.Height > 0)
        g.FillRectangle(drawingObjects.ThermometerPriceBrush, splitMarketRect);

      if(splitMarketRect2.Height > 0)
        g.FillRectangle(drawingObjects.ThermometerSplitMarketBrush, splitMarketRect2);

      // The background lines are painted last so that they cut through any bar painted earlier.
      if(bestAskPriceRect.Height > 0)
        g.FillRectangle(drawingObjects.BackgroundBrush, bestAskPriceRect);
      if(gapPriceRect.Height > 0)
        g.FillRectangle(drawingObjects.BackgroundBrush, gapPriceRect);

    }
    #endregion Public DrawThermometer method
    #endregion Protected and Internal Methods

    #region Private Fields. Constants
    private const float THERMOMETER_BASE_WIDTH = 0.5f;
    private const int CURRENT_PRICE_LEVEL_HEIGHT = 3;
    private const int CURRENT_PRICE_LEVEL_PADDING = 1;
    private const int THERMOMETER_INACTIVE_HEIGHT = 8;

    int _thermometerHeight = 0;
    #endregion Private Fields. Constants
  }
}
