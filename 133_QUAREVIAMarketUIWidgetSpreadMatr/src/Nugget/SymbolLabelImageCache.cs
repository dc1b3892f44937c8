using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using QUAREVIA.Market.Model.SpreadMatrixContract;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls.Utility;

namespace QUAREVIA.Market.UI.Widget.SpreadMatrix.Nugget
{
	/// <summary>
	/// Caches the images used for drawing symbol labels.
	/// </summary>
	internal sealed class SymbolLabelImageCache : IDisposable
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="T:SymbolLabelImageCache"/> class.
		/// </summary>
		/// <param name="drawingObjects">The drawing objects.</param>
		public SymbolLabelImageCache(SpreadNuggetDrawingObjects drawingObjects)
		{
			_drawingObjects = QUAREVIAUtils.EnsureArgumentNotNull(drawingObjects);
		}

		/// <summary>
		/// Gets or sets the text content area indentation.
		/// </summary>
		public Padding TextPadding
		{
			[DebuggerStepThrough]
			get { return _textPadding; }
			set
			{
				// Only a real change clears the cache, because every cached label image has the
				// old padding baked into its size and text position.
				if (_textPadding != value)
				{
					_textPadding = value;
					Clear();
				}
			}
		}

		/// <summary>
		/// Clears this instance.
		/// </summary>
		public void Clear()
		{
			// Clearing an empty cache is a no-op, so the early return only skips the loop.
			if (_symbolLabelImages.Count == 0)
			{
				return;
			}
			// The cache owns every image it created, so images are disposed here and callers must
			// not keep or dispose one after a clear.
			foreach (Image image in _symbolLabelImages.Values)
			{
				image.Dispose();
			}
			_symbolLabelImages.Clear();
		}

		/// <summary>
		/// Gets the outright symbol label image.
		/// </summary>
		/// <param name="g">The g.</param>
		/// <param name="symbolLabel">The symbol label.</param>
		/// <param name="monthSuffix">The month suffix.</param>
		/// <returns></returns>
		public Image GetOutrightSymbolLabelImage(Graphics g, String symbolLabel, String monthSuffix)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(symbolLabel, "symbolLabel");
			QUAREVIAUtils.VerifyArgumentNotNull(monthSuffix, "monthSuffix");

			Image image;
			// The cache is keyed by the full label only, so the same label asked for with a
			// different month suffix, or first as a spread and then as an outright, gets the image
			// built the first time.
			if (!_symbolLabelImages.TryGetValue(symbolLabel, out image))
			{
				// An empty commodity here means the label does not end with the suffix, and the
				// whole label is then drawn as one part.
				String commodity = parseCommodityFromSymbol(symbolLabel, monthSuffix);

				image = createOutrightSymbolLabelImage(g, commodity, commodity.Length == 0 ? symbolLabel : monthSuffix);

				_symbolLabelImages.Add(symbolLabel, image);
			}
			return image;
		}

		/// <summary>
		/// Gets the spread symbol label image.
		/// </summary>
		/// <param name="g">The g.</param>
		/// <param name="symbolLabel">The symbol label.</param>
		/// <returns></returns>
		public Image GetSpreadSymbolLabelImage(Graphics g, string symbolLabel)
		{
			symbolLabel = QUAREVIAUtils.EnsureArgumentNotNull(symbolLabel);

			Image image;
			if (!_symbolLabelImages.TryGetValue(symbolLabel, out image))
			{
				image = createSpreadSymbolLabelImage(g, symbolLabel);

				_symbolLabelImages.Add(symbolLabel, image);
			}
			return image;
		}

		#region IDisposable Members		
		/// <summary>
		/// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
		/// </summary>
		void IDisposable.Dispose()
		{
			Clear();
		}
		#endregion

		#region private methods
		/// <summary>
		/// Parses the commodity from symbol.
		/// </summary>
		/// <param name="symbol">The symbol.</param>
		/// <param name="monthSuffix">The month suffix.</param>
		/// <returns></returns>
		private static String parseCommodityFromSymbol(String symbol, String monthSuffix)
		{
			// A label that does not end with the suffix gives an empty commodity rather than an
			// error; an empty suffix matches every label and keeps it whole.
			if (!symbol.EndsWith(monthSuffix))
			{
				return String.Empty;
			}

			// Example: label "ESZ4" with suffix "Z4" gives length 4 - 2 = 2 and commodity "ES".
			Int32 commodityLength = symbol.Length - monthSuffix.Length;
			return symbol.Substring(0, commodityLength);
		}

		/// <summary>
		/// Creates the graphics from image.
		/// </summary>
		/// <param name="image">The image.</param>
		/// <param name="deviceGraphics">The device graphics.</param>
		/// <returns></returns>
		private static Graphics createGraphicsFromImage(Image image, Graphics deviceGraphics)
		{
			// The bitmap graphics copies the screen graphics' smoothing, text hint and pixel
			// offset, so the cached image renders text as a direct draw would.
			Graphics g = Graphics.FromImage(image);
			g.SmoothingMode = deviceGraphics.SmoothingMode;
			g.TextRenderingHint = deviceGraphics.TextRenderingHint;
			g.PixelOffsetMode = deviceGraphics.PixelOffsetMode;
			return g;
		}

		/// <summary>
		/// Creates the outright symbol label image.
		/// </summary>
		/// <param name="g">The g.</param>
		/// <param name="commodity">The commodity.</param>
		/// <param name="monthSuffix">The month suffix.</param>
		/// <returns></returns>
		private Image createOutrightSymbolLabelImage(Graphics g, String commodity, String monthSuffix)
		{
			// A native outright has no commodity prefix, so the suffix is drawn alone as the
			// commodity part in the regular label color.
			Boolean isNativeOutright = commodity.Length == 0 && monthSuffix.Length > 0;
			if (isNativeOutright)
			{
				commodity = monthSuffix;
				monthSuffix = String.Empty;
			}

			Rectangle commodityRect;
			Rectangle monthSuffixRect;
			Font symbolFont = _drawingObjects.GetSymbolLabelFont(TradingEntityType.Outright);
			Size size = measureOutrightSymbolLabel(g, commodity, monthSuffix, symbolFont,
				out commodityRect, out monthSuffixRect);

			// The bitmap takes the resolution of the screen graphics it was measured on.
			Image image = new Bitmap(size.Width, size.Height, g);
			using (Graphics localGraphics = createGraphicsFromImage(image, g))
			{
				//The commodity part of the symbol is drawn with the different color
				Brush brush;
				if (isNativeOutright)
				{
					brush = _drawingObjects.GetSymbolLabelForeBrush(TradingEntityType.Outright);
				}
				else
				{
					brush = _drawingObjects.OutrightCommodityForeBrush;
				}
				SpreadNuggetPaint.DrawString(localGraphics, commodity, symbolFont, commodityRect, brush,
					StringAlignment.Far, StringAlignment.Near);
				if (!isNativeOutright)
				{
					//The month suffix part of the symbol is drawn with the regular color
					Brush brush2 = _drawingObjects.GetSymbolLabelForeBrush(TradingEntityType.Outright);
					SpreadNuggetPaint.DrawString(localGraphics, monthSuffix, symbolFont, monthSuffixRect, brush2,
						StringAlignment.Near, StringAlignment.Near);
				}
			}
			return image;
		}

		/// <summary>
		/// Creates the spread symbol label image.
		/// </summary>
		/// <param name="g">The g.</param>
		/// <param name="symbolLabel">The symbol label.</param>
		/// <returns></returns>
		private Image createSpreadSymbolLabelImage(Graphics g, string symbolLabel)
		{
			Rectangle commodityRect;
			Rectangle monthSuffixRect;
			Font symbolFont = _drawingObjects.GetSymbolLabelFont(TradingEntityType.Spread);
			// A spread label reuses the outright measuring with an empty suffix, so the whole
			// label falls in the commodity rectangle.
			Size size = measureOutrightSymbolLabel(g, symbolLabel, String.Empty, symbolFont,
				out commodityRect, out monthSuffixRect);

			Image image = new Bitmap(size.Width, size.Height, g);
			using (Graphics localGraphics = createGraphicsFromImage(image, g))
			{
				Brush brush = _drawingObjects.GetSymbolLabelForeBrush(TradingEntityType.Spread);
				SpreadNuggetPaint.DrawString(localGraphics, symbolLabel, symbolFont, commodityRect, brush,
					StringAlignment.Far, StringAlignment.Near);
			}
			return image;
		}

		/// <summary>
		/// Measures the outright symbol label.
		/// </summary>
		/// <param name="g">The g.</param>
		/// <param name="commodity">The commodity.</param>
		/// <param name="monthSuffix">The month suffix.</param>
		/// <param name="symbolFont">The symbol font.</param>
		/// <param name="commodityRect">The commodity rect.</param>
		/// <param name="monthSuffixRect">The month suffix rect.</param>
		/// <returns></returns>
		private Size measureOutrightSymbolLabel(Graphics g, String commodity, String monthSuffix, Font symbolFont,
			out Rectangle commodityRect, out Rectangle monthSuffixRect)
		{
			String symbolLabel = commodity + monthSuffix;
			Size[] partSizes = SpreadNuggetPaint.MeasureStringParts(g, symbolFont, symbolLabel, new[] { commodity, monthSuffix });
			//The bottom part of the symbol, namely the symbol descent, is shifted up when drawing the symbol.
			Single symbolBottomPartSize = FontMetricsCache.GetMetrics(symbolFont).Descent;

			//An extra 1 pixel shift to the right is needed so the numbers are actually left aligned with the rest.
			commodityRect = new Rectangle(new Point(1 + _textPadding.Left, _textPadding.Top - (Int32)(symbolBottomPartSize)), partSizes[0]);

			//The indents at the end of the italic letters (like S) are not trimmed by drawing routines
			//so we need to add or subtract some pixels manually
			Int32 indention = SpreadNuggetPaint.MeasureIndention(g, commodity, commodityRect, symbolFont, StringAlignment.Far);

			// A positive indention moves the text left to cancel the side bearing of italic
			// glyphs.
			commodityRect.X -= indention;

			monthSuffixRect = commodityRect;

			// The suffix starts right where the commodity ends, so both parts read as one word.
			monthSuffixRect.X += commodityRect.Width;
			monthSuffixRect.Width = partSizes[1].Width;

			// Example: suffix right edge 40, padding 2 on each side and height 16 with descent 3
			// give a size of 42 by 16 + 0 - 6 = 10.
			return new Size(monthSuffixRect.Right + _textPadding.Right, monthSuffixRect.Height + _textPadding.Vertical - (Int32)(2 * symbolBottomPartSize));
		}
		#endregion

		#region private fields
		private readonly SpreadNuggetDrawingObjects _drawingObjects;

		private readonly Dictionary<String, Image> _symbolLabelImages = new Dictionary<String, Image>();

		/// <summary>
		/// Left and right padding of 2 pixels with none above or below.
		/// </summary>
		private Padding _textPadding = new Padding(2, 0, 2, 0);
		#endregion
	}
}
