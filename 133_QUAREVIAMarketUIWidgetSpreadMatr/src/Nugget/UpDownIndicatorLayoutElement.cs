using System;
using System.Drawing;
using QUAREVIA.Market.Domain.Data;

namespace QUAREVIA.Market.UI.Widget.SpreadMatrix.Nugget
{
	/// <summary>
	/// Represents the up/down indicator widget element.
	/// </summary>
	internal class UpDownIndicatorLayoutElement : LayoutElementBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="UpDownIndicatorLayoutElement"/> class.
		/// </summary>
		/// <param name="parentLayout">The parent layout.</param>
		public UpDownIndicatorLayoutElement(SpreadNuggetLayout parentLayout)
			: base(parentLayout)
		{
		}

		/// <summary>
		/// Draws the up down indicator.
		/// </summary>
		/// <param name="g">The g.</param>
		/// <param name="brush">The brush.</param>
		/// <param name="tickDirection">The tick direction.</param>
		public void DrawUpDownIndicator(Graphics g, Brush brush, ChangeDirection tickDirection)
		{
			Rectangle bounds = LayoutRect;

			// Only up and down get an arrow; any other direction draws nothing.
			if (tickDirection != ChangeDirection.Up && tickDirection != ChangeDirection.Down)
			{
				return;
			}

			// For up the tip is at the top edge and the base at the bottom; down swaps them.
			Int32 lowerTriVert = bounds.Y, upperTriVert = bounds.Bottom;
			if (tickDirection == ChangeDirection.Down)
			{
				lowerTriVert = bounds.Bottom;
				upperTriVert = bounds.Y;
			}

			Point[] points = new Point[4];
			// The tip sits at the rounded-up middle, e.g. X 10 and width 15 give 18.
			points[0] = new Point((Int32)(Math.Ceiling(bounds.X + bounds.Width / 2f)), lowerTriVert);
			points[1] = new Point(bounds.X, upperTriVert);
			points[2] = new Point(bounds.Right, upperTriVert);
			// Repeating the first point closes the triangle.
			points[3] = points[0];
			g.FillPolygon(brush, points);
		}

		/// <summary>
		/// Offsets the specified position by x and y.
		/// </summary>
		/// <param name="dx">The dx.</param>
		/// <param name="dy">The dy.</param>
		protected override void OnOffset(Int32 dx, Int32 dy)
		{
			//nothing to do
		}

		/// <summary>
		/// Measures the size of the current element.
		/// </summary>
		/// <returns></returns>
		protected override Size OnMeasure(Point origin)
		{
			SpreadNuggetLayoutMetrics metrics = ParentLayout.LayoutMetrics;
			Int32 widgetSizeX = metrics.PriceCharSize.Width;
			Int32 widgetSizeY = metrics.PriceCharSize.Height;

			// Example: a price character of 8 by 14 gives an arrow 12 wide and 7 high.
			return new Size(
				(Int32)(Math.Floor(widgetSizeX * UP_DOWN_INDICATOR_BASE_WIDTH)),
				(Int32)(Math.Floor(widgetSizeY * UP_DOWN_INDICATOR_BASE_HEIGHT)));
		}

		private const Single UP_DOWN_INDICATOR_BASE_WIDTH = 1.5f;
		private const Single UP_DOWN_INDICATOR_BASE_HEIGHT = 0.5f;
	}
}
