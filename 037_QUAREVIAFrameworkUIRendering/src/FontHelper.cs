using System;
using System.Drawing;
using System.Collections;

namespace QUAREVIA.Framework.UI.Rendering
{
	/// <summary>
	/// High performance helper that serves font requests
	/// </summary>
	public class FontHelper
	{
		#region Nested type: FontItem

		/// <summary>
		/// Pairs a cached Font with the time it was last handed out, so idle fonts can be expired.
		/// </summary>
		private class FontItem
		{
			#region Variables declaration

			private Font _font;
			private long _lastUsageTime;

			#endregion

			// methods
			public FontItem(Font font)
			{
				_font = font;
				UpdateUsage();
			}

			// properties
			public Font Font
			{
				get { return _font; }
			}

			// methods
			public bool IsExpired()
			{
				// A font expires once more than ExpirationTime milliseconds have passed since its
				// last use. For example, last use at 10000 with the tick count now at 16001 means
				// expired.
				return ((Environment.TickCount - _lastUsageTime) > ExpirationTime);
			}

			public void UpdateUsage()
			{
				_lastUsageTime = Environment.TickCount;
			}
		}

		#endregion

		private static volatile FontHelper _singleton = null;
		private static readonly object _syncRoot = new object();
		/// <summary>
		/// In milliseconds, as measured by Environment.TickCount.
		/// </summary>
		private const long ExpirationTime = 6000;
		private Hashtable _fontsCacheTable;

		private Graphics _graphics;
		private Image _image;

		private FontHelper()
		{
			_fontsCacheTable = new Hashtable();

			_image = new Bitmap(4, 4);
			_graphics = Graphics.FromImage(_image);

			// Pixel units match fonts created in pixels, so measurements come back in pixels.
			_graphics.PageUnit = GraphicsUnit.Pixel;
		}

		private static FontHelper instance
		{
			get
			{
				// Double-checked locking on a volatile field creates exactly one instance, even
				// under concurrent first calls.
				if (_singleton == null)
				{
					lock (_syncRoot)
					{
						if (_singleton == null)
						{
							_singleton = new FontHelper();
						}
					}
				}

				return _singleton;
			}
		}

		private Font createGDIPlusFontObject(FontDescription desc)
		{
			System.Drawing.FontStyle style = System.Drawing.FontStyle.Regular;

			// The two FontStyle enums are separate types, so each flag is copied one by one. For
			// example, Bold|Italic maps to both GDI+ flags.
			if ((desc.Style & FontDescription.FontStyle.Bold) == FontDescription.FontStyle.Bold)
				style |= System.Drawing.FontStyle.Bold;
			if ((desc.Style & FontDescription.FontStyle.Italic) == FontDescription.FontStyle.Italic)
				style |= System.Drawing.FontStyle.Italic;
			if ((desc.Style & FontDescription.FontStyle.Strikeout) == FontDescription.FontStyle.Strikeout)
				style |= System.Drawing.FontStyle.Strikeout;
			if ((desc.Style & FontDescription.FontStyle.Underline) == FontDescription.FontStyle.Underline)
				style |= System.Drawing.FontStyle.Underline;

			// Size is read as pixels, as FontDescription.Size documents.
			return new Font(desc.Name, desc.Size, style, GraphicsUnit.Pixel);
		}

		private Font registerGDIPlusFont(FontDescription desc)
		{
			Font result = null;

			// Lookup and insert share one lock, so two threads cannot both create a font for the
			// same description. Add would throw on the second one.
			lock (_fontsCacheTable.SyncRoot)
			{
				if (!_fontsCacheTable.ContainsKey(desc))
				{
					result = createGDIPlusFontObject(desc);
					_fontsCacheTable.Add(desc, new FontItem(result));
				}
				else
				{
					FontItem item = (FontItem)_fontsCacheTable[desc];
					result = item.Font;
					// Each hit restarts the expiry clock, so fonts in steady use are kept.
					item.UpdateUsage();
				}
			}

			return result;
		}

		private void disposeFonts(bool killPermanently)
		{
			// Keys are collected and removed after the loop, because a Hashtable cannot change
			// while it is being enumerated.
			ArrayList keys = new ArrayList();

			lock (_fontsCacheTable.SyncRoot)
			{
				foreach (DictionaryEntry kvp in _fontsCacheTable)
				{
					FontItem item = kvp.Value as FontItem;
					if (item != null)
					{
						if (killPermanently || item.IsExpired())
						{
							// The cache owns every Font it hands out, including those from
							// RegisterGDIPlusFont. Callers must not keep them across DisposeFonts
							// or DisposeExpiredFonts.
							item.Font.Dispose();
							keys.Add(kvp.Key);
						}
					}
				}

				if (killPermanently)
				{
					_fontsCacheTable.Clear();
				}
				else
				{
					foreach (object key in keys)
						_fontsCacheTable.Remove(key);
				}
			}
		}

		private SizeD measureString(string text, FontDescription desc)
		{
			Font font = registerGDIPlusFont(desc);
			
			SizeF size;
			// One Graphics serves all threads, so measurements are serialized on it.
			lock (_graphics)
			{
				size = _graphics.MeasureString(text, font);
			}

			return new SizeD(size.Width, size.Height);
		}
		
		private SizeD measureString(string text, FontDescription desc, int width, StringFormat format)
		{
			Font font = registerGDIPlusFont(desc);

			SizeF size;
			lock (_graphics)
			{
				// The hint is saved and restored so the change affects only this measurement.
				System.Drawing.Text.TextRenderingHint hint = _graphics.TextRenderingHint;
				_graphics.TextRenderingHint |= System.Drawing.Text.TextRenderingHint.AntiAlias;

				size = _graphics.MeasureString(text, font, width, format);

				_graphics.TextRenderingHint = hint;
			}

			return new SizeD(size.Width, size.Height);
		}

		private void measureTrailings(string text, FontDescription desc, out int topSpace, out int downSpace, out int leftSpace, out int rightSpace)
		{
			SizeD size = measureString(text, desc);
			// Rounding sets the scratch bitmap size. For example, 37.6 × 14.4 becomes 38 × 14.
			int sizeX = (int)Math.Round(size.Width);
			int sizeY = (int)Math.Round(size.Height);

			topSpace = 0;
			downSpace = 0;
			leftSpace = 0;
			rightSpace = 0;

			if (sizeX <= 0 || sizeY <= 0)
				return;

			using (Bitmap image = new Bitmap(sizeX, sizeY))
			using (Graphics graph = Graphics.FromImage(image))
			{
				graph.PageUnit = GraphicsUnit.Pixel;
				Font font = registerGDIPlusFont(desc);

				// Text is drawn in black on white, so any pixel whose red value is not 255 counts
				// as ink, including grey antialiased edges.
				graph.Clear(System.Drawing.Color.White);
				graph.DrawString(text, font, Brushes.Black, 0, 0);

				// Each scan returns how many blank rows or columns lie before the first ink from
				// that edge. For example, in a 38-wide image with ink in columns 3 to 35, left is
				// 3 and right is 37 − 35 = 2. An image with no ink gives 0 on every side.
				topSpace = foundFirstTop(sizeX, sizeY, image);
				downSpace = foundFirstDown(sizeX, sizeY, image);
				leftSpace = foundFirstLeft(sizeX, sizeY, image);
				rightSpace = foundFirstRight(sizeX, sizeY, image);
			}
		}

		private static int foundFirstRight(int sizeX, int sizeY, Bitmap image)
		{
			for (int x = sizeX - 1; x >= 0; --x)
				for (int y = 0; y < sizeY; ++y)
					if (image.GetPixel(x, y).R != 255)
						return (sizeX - 1) - x;

			return 0;
		}

		private static int foundFirstLeft(int sizeX, int sizeY, Bitmap image)
		{
			for (int x = 0; x < sizeX; ++x)
				for (int y = 0; y < sizeY; ++y)
					if (image.GetPixel(x, y).R != 255)
						return x;

			return 0;
		}

		private static int foundFirstDown(int sizeX, int sizeY, Bitmap image)
		{
			for (int y = sizeY - 1; y >= 0; --y)
				for (int x = 0; x < sizeX; ++x)
					if (image.GetPixel(x, y).R != 255)
						return (sizeY - 1) - y;

			return 0;
		}

		private static int foundFirstTop(int sizeX, int sizeY, Bitmap image)
		{
			for (int y = 0; y < sizeY; ++y)
				for (int x = 0; x < sizeX; ++x)
					if (image.GetPixel(x, y).R != 255)
						return y;

			return 0;
		}

		#region Public Static methods

		/// <summary>
		/// Disposes all fonts registered by the _singleton service.
		/// </summary>
		public static void DisposeFonts()
		{
			// The cache is emptied, and later requests create new Font objects.
			instance.disposeFonts(true);
		}

		/// <summary>
		/// Disposes all expired fonts registered by the _singleton service.
		/// Expired fonts are these whom ExpirationTime is expired.
		/// </summary>
		/// <seealso cref="FontHelper.ExpirationTime"/>
		public static void DisposeExpiredFonts()
		{
			// Only fonts unused for longer than ExpirationTime are disposed, and the rest stay
			// cached.
			instance.disposeFonts(false);
		}

		/// <summary>
		/// Calculates size of given string
		/// </summary>
		/// <param name="text">text for calculation</param>
		/// <param name="desc">the description of the font</param>
		/// <returns>size of given string</returns>
		public static SizeD MeasureString(string text, FontDescription desc)
		{
			return instance.measureString(text, desc);
		}
		/// <summary>
		/// Calculates size of given string that fits into a rectangle with the specified width and format, 
		/// which may include line breaks and tab-stops.
		/// </summary>
		/// <param name="text">string to measure</param>
		/// <param name="desc">the description of the font</param>
		/// <param name="width">width of rectangle in which string will be bounded</param>
		/// <param name="format">string format(trimming, clipping, ...) of string</param>
		/// <returns></returns>
		public static SizeD MeasureString(string text, FontDescription desc, int width, StringFormat format)
		{
			return instance.measureString(text, desc, width, format);
		}
		/// <summary>
		/// Calculates physical trailing area of text in pixels.
		/// </summary>
		/// <param name="text">string to measure</param>
		/// <param name="desc">the description of the font</param>
		/// <param name="topSpace">top trailing area</param>
		/// <param name="downSpace">down trailing area</param>
		/// <param name="leftSpace">left trailing area</param>
		/// <param name="rightSpace">right trailing area</param>
		public static void MeasureTrailings(string text, FontDescription desc, out int topSpace, out int downSpace, out int leftSpace, out int rightSpace)
		{
			instance.measureTrailings(text, desc, out topSpace, out downSpace, out leftSpace, out rightSpace);
		}

		/// <summary>
		/// Creates an appropriate font instance according to given description and puts it into text cache.
		/// </summary>
		/// <param name="desc">font description</param>
		/// <returns></returns>
		public static Font RegisterGDIPlusFont(FontDescription desc)
		{
			return instance.registerGDIPlusFont(desc);
		}

		#endregion
	}
}
