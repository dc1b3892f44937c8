/*
 * A layout element for the traded-volume cell, which lays out a padded text rectangle inside its
 * own bounds. It also draws a progress bar and the volume text there, refreshing the layout before
 * each use.
 */
using System.Drawing;
using System.Windows.Forms;

namespace QUAREVIA.Market.UI.Widget.SpreadMatrix.Nugget.PriceVolumeTable
{
	internal class TradedVolumeLayoutElement : LayoutElementBase
	{
		public static readonly Padding DefaultNumericVolumePadding = new Padding(1, 2, 0, 1);

		private Rectangle _numericVolumeRect;
		private Padding _numericVolumePadding = DefaultNumericVolumePadding;
		private int _requiredWidth;

		public TradedVolumeLayoutElement(SpreadNuggetLayout parentLayout)
			: base(parentLayout)
		{
		}

		public int RequiredWidth
		{
			get { return _requiredWidth; }
			set { SetLayoutProperty(ref _requiredWidth, value); }
		}

		public Padding NumericVolumePadding
		{
			get { return _numericVolumePadding; }
			set { SetLayoutProperty(ref _numericVolumePadding, value); }
		}

		public SpreadNuggetRegion GetRegion(Point point)
		{
			UpdateLayout();
			// Any point is classed only as inside or outside this element's bounds.
			if (LayoutRect.Contains(point)) return SpreadNuggetRegion.InsideRegion;
			else return SpreadNuggetRegion.OutsideRegion;
		}

		public void DrawProgressBar(Graphics g, Brush brush, double percent)
		{
			UpdateLayout();
			Rectangle rect = LayoutRect;
			// The percentage is clamped to 0–100. For a width of 80, a value of 25 gives 20 pixels
			// and a value of 150 gives 80.
			percent = System.Math.Max(0, System.Math.Min(100, percent));
			rect.Width = (int)(rect.Width / 100f * percent);
			g.FillRectangle(brush, rect);
		}

		public void DrawTradedVolume(Graphics g, Font font, Brush brush, string text)
		{
			UpdateLayout();
			if (!string.IsNullOrEmpty(text)) SpreadNuggetPaint.DrawText(g, text, font, _numericVolumeRect, brush, false);
		}

		protected override void OnOffset(int dx, int dy)
		{
			// Shifts the text rectangle by the same amount as the element, so the text stays
			// aligned after a move.
			_numericVolumeRect.Offset(dx, dy);
		}

		protected override Size OnMeasure(Point origin)
		{
			// For example, a character height of 13 with the default padding (1,2,0,1) gives
			// 13+3=16. The text rectangle then becomes (RequiredWidth-1)×13 at origin+(1,2).
			int height = ParentLayout.LayoutMetrics.TradedVolumeCharSize.Height + _numericVolumePadding.Vertical;
			Size size = new Size(_requiredWidth, height);
			_numericVolumeRect.Size = size - _numericVolumePadding.Size;
			_numericVolumeRect.Location = origin;
			_numericVolumeRect.Offset(_numericVolumePadding.Left, _numericVolumePadding.Top);

			return size;
		}
	}
}
