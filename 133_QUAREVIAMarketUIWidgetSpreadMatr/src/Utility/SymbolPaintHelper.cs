/*
 * Draws a header as a symbol string followed by a suffix string, each in its own rectangle with
 * its own brush. The rectangles are measured once per HeaderText and cached, and DrawSymbol and
 * GetHeaderSize both read from that cache. Configure swaps the font and colours and clears the
 * cache, because cached sizes depend on the font. Dispose releases the font and brushes, and
 * DrawSymbol throws afterwards.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.UI.Widget.SpreadMatrix.Nugget;

namespace QUAREVIA.Market.UI.Widget.SpreadMatrix.Utility
{
	internal class SymbolPaintHelper : IDisposable
	{
		#region Constants

		/// <summary>
		/// Point size that decides the one-pixel adjustments made in measureTexts and
		/// GetHeaderSize.
		/// </summary>
		private const int SIZE_IN_POINTS_OF_MEDIUM_FONT = 13;

		#endregion

		#region Private Types

		private enum RectIndex
		{
			/// <summary>
			/// Values index both the measured sizes and the cached rectangle arrays.
			/// </summary>
			SymbolText,
			SuffixText,

			/// <summary>
			/// Count of rectangles per header, two; DrawSymbol paints only when a cached array has
			/// this length.
			/// </summary>
			EnumSize
		}

		#endregion

		#region Fields

		private PaintingUtils _paintingUtils;
		private FontData _fontData;
		private Font _font;
		private SolidBrush _symbolBrush;
		private SolidBrush _suffixBrush;
		private bool _isDisposed;
		/// <summary>
		/// Keyed by HeaderText equality; entries are removed only by Configure or Dispose.
		/// </summary>
		private Dictionary<HeaderText, Rectangle[]> _cachedMeasures = new Dictionary<HeaderText, Rectangle[]>();

		#endregion

		#region Contructors

		public SymbolPaintHelper(PaintingUtils utils, FontData fontData, Color symbolColor, Color suffixColor)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(utils, "painting utils");
			QUAREVIAUtils.VerifyArgumentNotNull(fontData, "font data");
			_paintingUtils = utils;
			Configure(fontData, symbolColor, suffixColor);
		}

		#endregion

		#region Public Methods

		public void DrawSymbol(HeaderText headerText, Graphics g, Point offset)
		{
			checkDisposed();
			if (g == null) return;

			// The caller's hint and offset mode are saved and restored, so drawing the header
			// leaves the Graphics as it was.
			var orgTextRenderingHint = g.TextRenderingHint;
			var orgPixelOffsetMode = g.PixelOffsetMode;
			g.TextRenderingHint = TextRenderingHint.SystemDefault;
			g.PixelOffsetMode = PixelOffsetMode.Default;
			Rectangle[] boxes = getBoxes(headerText);
			if (boxes.Length == (int)RectIndex.EnumSize)
			{
				// The symbol is right-aligned in its box and the suffix left-aligned, so the two
				// meet at the shared edge.
				paintString(g, headerText.Symbol, boxes[(int)RectIndex.SymbolText], _symbolBrush, offset,
					StringAlignment.Far);
				paintString(g, headerText.Suffix, boxes[(int)RectIndex.SuffixText], _suffixBrush, offset,
					StringAlignment.Near);
			}
			g.TextRenderingHint = orgTextRenderingHint;
			g.PixelOffsetMode = orgPixelOffsetMode;
		}

		public Size GetHeaderSize(HeaderText headerText)
		{
			Rectangle[] rects = getBoxes(headerText);
			Rectangle textRect = rects[(int)RectIndex.SymbolText];
			int width = textRect.Width + rects[(int)RectIndex.SuffixText].Width;
			var fontMetric = Framework.UI.Controls.Utility.FontMetricsCache.GetMetrics(_font);
			// Height drops twice the font descent, rounded down; for example a 21-pixel box with
			// descent 3.4 gives 21 - 6 = 15.
			var size = new Size(width, textRect.Height - (int)Math.Floor(2*fontMetric.Descent));
			// Odd heights of small fonts are rounded up, so the 15 above becomes 16 for a 10-point
			// font.
			if (size.Height%2 != 0
				&& _font.SizeInPoints <= SIZE_IN_POINTS_OF_MEDIUM_FONT)
			{
				++size.Height;
			}
			return size;
		}

		public void Configure(FontData fontData, Color symbolColor, Color suffixColor)
		{
			initializeFont(fontData);
			initializeBrush(ref _symbolBrush, symbolColor);
			initializeBrush(ref _suffixBrush, suffixColor);
			// Cached rectangles were measured with the old font, so they are dropped even if only
			// colours changed.
			_cachedMeasures.Clear();
		}

		public void Dispose()
		{
			_cachedMeasures.Clear();
			_cachedMeasures = null;
			SpreadNuggetPaint.DisposeObject(ref _font);
			SpreadNuggetPaint.DisposeObject(ref _symbolBrush);
			SpreadNuggetPaint.DisposeObject(ref _suffixBrush);
			_isDisposed = true;
		}

		#endregion

		#region Private Methods

		private void checkDisposed()
		{
			if (_isDisposed)
			{
				throw new ObjectDisposedException("SymbolPaintingHelper");
			}
		}

		private void initializeBrush(ref SolidBrush brush, Color color)
		{
			// An existing brush is reused and only its colour is changed, instead of creating a
			// new brush.
			if (brush == null)
			{
				brush = new SolidBrush(color);
			}
			else if (brush.Color != color)
			{
				brush.Color = color;
			}
		}

		private void initializeFont(FontData fontData)
		{
			// The font is compared by FontData reference, so an equal but distinct FontData
			// instance still rebuilds the font.
			if (_font == null || !ReferenceEquals(_fontData, fontData))
			{
				SpreadNuggetPaint.DisposeObject(ref _font);
				_font = fontData.CreateFont();
				_fontData = fontData;
			}
		}

		private Rectangle[] measureTexts(HeaderText headerText)
		{
			Size[] measure = SpreadNuggetPaint.MeasureStringParts(_paintingUtils.Graphics, _font, headerText.Contract,
				headerText.Symbol, headerText.Suffix);

			var point = new Point(0, 0);
			var symbolRect = new Rectangle(point, measure[(int)RectIndex.SymbolText]);
			int indent = SpreadNuggetPaint.MeasureIndention(_paintingUtils.Graphics, headerText.Symbol, symbolRect, _font,
				StringAlignment.Far);
			var fontMetrics = Framework.UI.Controls.Utility.FontMetricsCache.GetMetrics(_font);
			// Moves the text up by the descent rounded down, for example -3 for a descent of 3.4,
			// and one pixel less for fonts above 13 points.
			int lineOffset = -(int)Math.Floor(fontMetrics.Descent);
			if (_font.SizeInPoints > SIZE_IN_POINTS_OF_MEDIUM_FONT)
			{
				++lineOffset;
			}
			// Shifting left by the measured indent cancels the blank space that right alignment
			// leaves before the symbol.
			point.Offset(-indent, lineOffset);
			symbolRect.Offset(point);

			var result = new[] { symbolRect, new Rectangle() };
			// The suffix box starts at the symbol's right edge and keeps its top and height,
			// taking only its own measured width.
			symbolRect.X += symbolRect.Width;
			symbolRect.Width = measure[(int)RectIndex.SuffixText].Width;
			result[(int)RectIndex.SuffixText] = symbolRect;
			return result;
		} 

		private Rectangle[] getBoxes(HeaderText headerText)
		{
			Rectangle[] cachedRects;
			if (!_cachedMeasures.TryGetValue(headerText, out cachedRects))
			{
				cachedRects = measureTexts(headerText);
				_cachedMeasures.Add(headerText, cachedRects);
			}
			return cachedRects;
		}

		private void paintString(Graphics graphics, string str, Rectangle rect, Brush brush, Point offset,
			StringAlignment alignment)
		{
			// The rectangle is a copy, so offsetting it here does not change the cached box.
			rect.Offset(offset);
			SpreadNuggetPaint.DrawString(graphics, str, _font, rect, brush, alignment, StringAlignment.Near);
		}

		#endregion
	}
}
