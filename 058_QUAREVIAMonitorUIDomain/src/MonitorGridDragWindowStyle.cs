/*
 * Holds the look of the window shown while a grid item is dragged: text, border and back colors, a
 * transparency key color, an opacity and a font style. Each value starts at its default and
 * changes through UpdateProperty in its setter. The only constructor takes a parent style, and
 * Reset puts all six values back to their defaults inside one BeginEdit/EndEdit bracket.
 */
namespace QUAREVIA.Monitor.UI.Domain
{
	using System.ComponentModel;
	using System.Drawing;

	[TypeConverter(typeof(ExpandableObjectConverter))]
	public sealed class MonitorGridDragWindowStyle : ControlStyleBase
	{
		public static readonly Color DefaultTextColor = Color.FromArgb(0, 0, 0);
		private static readonly Color DefaultBorderColor = Color.FromArgb(0, 0, 0);
		private static readonly Color DefaultBackColor = Color.FromArgb(204, 204, 204);
		private static readonly Color DefaultTransparencyKey = Color.Magenta;
		private const double DefaultOpacity = 0.8;
		private const FontStyle DefaultFontStyle = FontStyle.Bold;

		private Color _textColor = DefaultTextColor;
		private Color _borderColor = DefaultBorderColor;
		private Color _backColor = DefaultBackColor;
		private Color _transparencyKey = DefaultTransparencyKey;
		private double _opacity = DefaultOpacity;
		private FontStyle _fontStyle = DefaultFontStyle;

		public MonitorGridDragWindowStyle(ControlStyleBase parentStyle) : base(parentStyle)
		{
		}

		public Color TextColor
		{
			get { return _textColor; }
			set { UpdateProperty(ref _textColor, value); }
		}

		public Color BorderColor
		{
			get { return _borderColor; }
			set { UpdateProperty(ref _borderColor, value); }
		}

		public Color BackColor
		{
			get { return _backColor; }
			set { UpdateProperty(ref _backColor, value); }
		}

		public Color TransparencyKey
		{
			get { return _transparencyKey; }
			set { UpdateProperty(ref _transparencyKey, value); }
		}

		public double Opacity
		{
			get { return _opacity; }
			set { UpdateProperty(ref _opacity, value); }
		}

		public FontStyle FontStyle
		{
			get { return _fontStyle; }
			set { UpdateProperty(ref _fontStyle, value); }
		}

		#region Overrides

		/// <summary>
		/// Sets the values through the public setters rather than the fields, so each change takes
		/// the same UpdateProperty path as an outside edit.
		/// </summary>
		public override void Reset()
		{
			BeginEdit();
			TextColor = DefaultTextColor;
			BorderColor = DefaultBorderColor;
			BackColor = DefaultBackColor;
			Opacity = DefaultOpacity;
			FontStyle = DefaultFontStyle;
			TransparencyKey = DefaultTransparencyKey;
			EndEdit(true);
		}

		#endregion
	}
}
