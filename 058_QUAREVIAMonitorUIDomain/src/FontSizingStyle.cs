namespace QUAREVIA.Monitor.UI.Domain
{
	using System.ComponentModel;
	using System.Drawing;

	using QUAREVIA.Framework.Core.Utility;
	using QUAREVIA.Market.Service.VisualParametersContract.BasicFormatting;
	using QUAREVIA.Market.UI.Accessories.Preferences;

	using FontFamily = QUAREVIA.Market.UI.Accessories.Preferences.FontFamily;
	using FontSize = QUAREVIA.Market.UI.Accessories.Preferences.FontSize;
	using VisualParametersContract = QUAREVIA.Market.Service.VisualParametersContract;

	/// <summary>
	/// Represent an indexer of property that depends on font size.
	/// </summary>
	[TypeConverter(typeof(PropertyCollectionConverter<FontSize, Font>))]
	public class FontSizingStyle : PropertyCollectionBase<FontSize, Font>
	{
		public const FontSize DEFAULT_FONT_SIZE = FontSize.Smaller;

		private FontSize _fontSize = DEFAULT_FONT_SIZE;

		/// <summary>
		/// Creates new instance of <see cref="FontSizingStyle"/> class.
		/// </summary>
		public FontSizingStyle()
		{
		}

		/// <summary>
		/// Creates new instance of <see cref="FontSizingStyle"/> class with specified parent <see cref="ControlStyleBase"/>.
		/// The created instance will inherit properties with default values from its parent.
		/// </summary>
		/// <param name="parentStyle"></param>
		public FontSizingStyle(ControlStyleBase parentStyle) : base(parentStyle)
		{
		}


		#region Public properties

		/// <summary>
		/// Gets font corresponding to the current <see cref="FontSize"/>.
		/// </summary>
		public Font Font
		{
			get { return GetValue(_fontSize); }
		}

		public FontSize FontSize
		{
			get { return _fontSize; }
			internal set { UpdateProperty(ref _fontSize, value); }
		}

		#endregion Public properties

		#region Public methods

		/// <summary>
		/// Creates new instance of <see cref="Font"/>
		/// from <see cref="Font"/> of current <see cref="FontSizingStyle"/>.
		/// Additional <see cref="BasicFormattingGroup"/> settings are taken into
		/// consideration.
		/// </summary>
		public Font CreateFont(BasicFormattingGroup group)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(group, "group");
			// Each formatting setting that is not active falls back to this style's current font
			// size, family or style.
			FontSize fontSize =
				group.IsFontSizeActive ?
				GetFontSize(group.FontSize.Value) :
				_fontSize;
			Font fontBase = GetValue(fontSize);

			string fontFamily =
				group.IsFontFamilyActive ?
				group.FontFamily :
				fontBase.FontFamily.Name;

			FontStyle fontStyle =
				group.IsFontStyleActive ?
				group.FontStyle.Value :
				fontBase.Style;

			// The caller owns the returned font and must dispose it.
			return new Font(
				fontFamily,
				fontBase.Size,
				fontStyle,
				fontBase.Unit);
		}

		public Font GetFontCopy()
		{
			// The clone belongs to the caller; the cached font stays owned by this collection.
			return (Font)Font.Clone();
		}

		#endregion Public methods

		#region Overrided methods

		public override void Reset()
		{
			BeginEdit();
			base.Reset();
			FontSize = DEFAULT_FONT_SIZE;
			EndEdit(true);
		}

		public override void SetValue(FontSize itemIndex, Font itemValue)
		{
			// Null fonts are rejected, so the null check in getFontInPoints never passes for
			// values stored through here.
			QUAREVIAUtils.VerifyArgumentNotNull(itemValue, "itemValue");

			// Every stored font is converted to points, so sizes compare and copy the same way
			// whatever unit they were created in.
			base.SetValue(itemIndex, getFontInPoints(itemValue));
		}

		#endregion Overrided methods

		#region Protected methods

		protected override Font CreateDefaultItemValue(FontSize itemIndex)
		{
			return FontFactory.CreateFont(FontFamily.Segoe, FontSize.ExtraSmall);
		}

		#endregion Protected methods

		#region Private methods

		private static Font getFontInPoints(Font font)
		{
			if (font == null || font.Unit == GraphicsUnit.Point)
			{
				return font;
			}
			// A 16 pixel font at 96 DPI becomes a 12 point font with the same family and style.
			Font fontInPoints = new Font(
				font.FontFamily,
				font.SizeInPoints,
				font.Style);
			// The passed font is disposed when converted; callers must not use it after calling
			// SetValue.
			font.Dispose();
			return fontInPoints;
		}

		public static FontSize GetFontSize(VisualParametersContract.BasicFormatting.FontSize fontSize)
		{
			switch (fontSize)
			{
				case VisualParametersContract.BasicFormatting.FontSize.ExtraSmall:
					return FontSize.ExtraSmall;
				case VisualParametersContract.BasicFormatting.FontSize.Smaller:
					return FontSize.Smaller;
				case VisualParametersContract.BasicFormatting.FontSize.Small:
					return FontSize.Small;
				case VisualParametersContract.BasicFormatting.FontSize.Medium:
					return FontSize.Medium;
				case VisualParametersContract.BasicFormatting.FontSize.Large:
					return FontSize.Large;
				case VisualParametersContract.BasicFormatting.FontSize.ExtraLarge:
					return FontSize.ExtraLarge;
				// Unknown values are reported, then fall back to the default Smaller size when the
				// check does not throw.
				default:
					QUAREVIAUtils.Verify(
						false,
						"Not supported font size value {0} is provided.",
						fontSize);
					return DEFAULT_FONT_SIZE;
			}
		}

		#endregion Private methods
	}
}
