using System;

namespace QUAREVIA.Framework.UI.Rendering
{
	/// <summary>
	/// Description of render-oriented font which is used by IRender.Fonts property
	/// </summary>
	[Serializable]
	public sealed class FontDescription
	{
		/// <summary>
		/// All fields are readonly, so hash and equality never change while a description is a key
		/// in FontHelper's cache.
		/// </summary>
		private readonly string _fontName;
		private readonly FontStyle _fontStyle;
		private readonly float _fontSize;

		/// <summary>
		/// Initializes new instance of the class with specified parameters
		/// </summary>
		/// <param name="fontName">name of the font</param>
		/// <param name="fontSize">size of the font</param>
		public FontDescription(string fontName, float fontSize) : this(fontName, fontSize, FontStyle.Regular)
		{
		}

		/// <summary>
		/// Initializes new instance of the class with specified parameters
		/// </summary>
		/// <param name="fontName">name of the font</param>
		/// <param name="fontSize">size of the font</param>
		/// <param name="fontStyle">style of the font</param>
		public FontDescription(string fontName, float fontSize, FontStyle fontStyle)
		{
			_fontName = fontName;
			_fontSize = fontSize;
			_fontStyle = fontStyle;
		}

		/// <summary>
		/// The font name.
		/// </summary>
		public string Name
		{
			get { return _fontName; }
		}

		/// <summary>
		/// Font decoration style
		/// </summary>
		public FontStyle Style
		{
			get { return _fontStyle; }
		}

		/// <summary>
		/// The font size. Specified in pixels.
		/// </summary>
		public float Size
		{
			get { return _fontSize; }
		}

		/// <summary>
		/// Gets a hash code for this font.
		/// </summary>
		/// <returns>hash code</returns>
		public override int GetHashCode()
		{
			int hash_fn = _fontName.GetHashCode();
			int hash_fsz = _fontSize.GetHashCode();
			int hash_fs = _fontStyle.GetHashCode();
			// Equal descriptions always give equal hashes. OR only sets bits, so different
			// descriptions collide more often, and Equals tells them apart.
			return ((hash_fn) | (hash_fsz << 8) | (hash_fs));
		}

		/// <summary>
		/// Overridden. Compares this font with the specified Object for equality.
		/// </summary>
		/// <param name="obj">object for comparison</param>
		/// <returns>Returns a value indicates whether this fonst is equal to the object.</returns>
		public override bool Equals(object obj)
		{
			FontDescription desc = obj as FontDescription;

			if (desc == null)
				return false;

			// Size is compared exactly, so 10f and 10.0001f are separate cache entries. Names
			// compare case-sensitively, so "Arial" and "arial" differ too.
			return (_fontName == desc._fontName && _fontStyle == desc._fontStyle && _fontSize == desc._fontSize);
		}

		/// <summary>
		/// Calculates size of given string
		/// </summary>
		/// <param name="text">text for calculation</param>
		/// <returns>size of given string</returns>
		public SizeD MeasureString(string text)
		{
			// Measuring goes through the shared font cache, so it creates or refreshes a cached
			// Font.
			return FontHelper.MeasureString(text, this);
		}

		/// <summary>
		/// Defines type of the physical font face style
		/// </summary>
		[Flags]
		[Serializable]
		public enum FontStyle
		{
			/// <summary>
			/// The Normal font.
			/// </summary>
			Regular = 0,
			/// <summary>
			/// The Bold font.
			/// </summary>
			Bold = 0x1,
			/// <summary>
			/// The Italic font.
			/// </summary>
			Italic = 0x2,
			/// <summary>
			/// The Strikethrough font.
			/// </summary>
			Strikeout = 0x04,
			/// <summary>
			/// The Underline font.
			/// </summary>
			Underline = 0x08,
		}
	}
}
