/*
 * Base for monitor panel styles: selection, header and text colors, a high-contrast option, and a
 * font sizing style that the panel owns. Colors start from the tree-list table defaults and change
 * through UpdateProperty. The header divider shadow color is derived and never set directly: it is
 * computed from the divider color when the field is initialized and again in the
 * HeaderDividerColor setter. Header text goes through CorrectTextColorToHighContrastOption, which
 * either returns the chosen text color or asks ColorUtilities for a contrasting one against the
 * back color.
 */
namespace QUAREVIA.Monitor.UI.Domain
{
	using System.ComponentModel;
	using System.Drawing;

	using QUAREVIA.Framework.Core.Utility;
	using QUAREVIA.Framework.UI.Controls.Table.TreeList;
	using QUAREVIA.Framework.UI.Controls.Utility;
	using QUAREVIA.Market.UI.Accessories.Preferences;

	[TypeConverter(typeof(ExpandableObjectConverter))]
	public abstract class MonitorPanelStyleBase : ControlStyleBase
	{
		#region Constants and Fields

		public const bool DEFAULT_USE_HIGH_CONTRAST_TEXT_COLORING = true;

		private static readonly Color DefaultSelectionBackColor =
			TreeListTableStyle.DefaultSelectedCellBackColor;

		private static readonly Color DefaultSelectionForeColor =
			TreeListTableStyle.DefaultSelectedCellForeColor;

		public static readonly Color DefaultHeaderTextColor =
			TreeListTableStyle.DefaultNormalHeaderTextColor;

		public static readonly Color DefaultHeaderBackColor =
			TreeListTableStyle.DefaultNormalHeaderBackColor;

		public static readonly Color DefaultHeaderDividerColor =
			TreeListTableStyle.DefaultHeaderSplitterLeftColor;

		public static readonly Color DefaultTextColor =
			TreeListTableStyle.DefaultTextColor;

		/// <summary>
		/// Created in both constructors as a GridFontSizingStyle parented to this style, reset in
		/// Reset and disposed in Dispose.
		/// </summary>
		private readonly FontSizingStyle _fontSizingStyle;

		private bool _useHighContrastTextColoring = DEFAULT_USE_HIGH_CONTRAST_TEXT_COLORING;

		private Color _selectionBackColor = DefaultSelectionBackColor;
		private Color _selectionForeColor = DefaultSelectionForeColor;

		private Color _headerBackColor = DefaultHeaderBackColor;
		private Color _headerTextColor = DefaultHeaderTextColor;
		/// <summary>
		/// Initialized from the default divider color so the pair is consistent before any setter
		/// runs.
		/// </summary>
		private Color _headerDividerShadowColor = ColorUtilities.GetShadowColor(DefaultHeaderDividerColor);
		private Color _headerDividerColor = DefaultHeaderDividerColor;

		private Color _textColor = DefaultTextColor;

		#endregion

		protected MonitorPanelStyleBase()
		{
			_fontSizingStyle = new GridFontSizingStyle(this);
		}

		protected MonitorPanelStyleBase(ControlStyleBase parentStyle) : base(parentStyle)
		{
			_fontSizingStyle = new GridFontSizingStyle(this);
		}

		#region Properties

		public FontSizingStyle FontSizingStyle
		{
			get { return _fontSizingStyle; }
		}

		public Color SelectionBackColor
		{
			get { return _selectionBackColor; }
			set { this.UpdateProperty(ref _selectionBackColor, value); }
		}

		public Color SelectionForeColor
		{
			get { return _selectionForeColor; }
			set { this.UpdateProperty(ref _selectionForeColor, value); }
		}

		public Color HeaderBackColor
		{
			get { return _headerBackColor; }
			set { this.UpdateProperty(ref _headerBackColor, value); }
		}

		public Color HeaderTextColor
		{
			get { return _headerTextColor; }
			set { this.UpdateProperty(ref _headerTextColor, value); }
		}

		/// <summary>
		/// Combines the stored header text and back colors; with the high-contrast option off, it
		/// equals HeaderTextColor.
		/// </summary>
		public Color ActualHeaderTextColor
		{
			get
			{
				return CorrectTextColorToHighContrastOption(_headerTextColor, _headerBackColor);
			}
		}

		public Color HeaderDividerColor
		{
			get { return _headerDividerColor; }
			set
			{
				_headerDividerShadowColor = ColorUtilities.GetShadowColor(value);
				UpdateProperty(ref _headerDividerColor, value);
			}
		}

		public Color HeaderDividerShadowColor
		{
			get { return _headerDividerShadowColor; }
		}

		public Color TextColor
		{
			get { return _textColor; }
			set { UpdateProperty(ref _textColor, value); }
		}

		#endregion

		public void Assign(MonitorPanelStyleBase other)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(other, "other");

			BeginEdit();
			// Copied straight into the field, so no UpdateProperty call is made for this flag; the
			// font sizing style is not copied either.
			_useHighContrastTextColoring = other._useHighContrastTextColoring;
			SelectionBackColor = other.SelectionBackColor;
			SelectionForeColor = other.SelectionForeColor;
			HeaderBackColor = other.HeaderBackColor;
			HeaderTextColor = other.HeaderTextColor;
			// Going through the setter also recomputes the shadow color from the copied divider
			// color.
			HeaderDividerColor = other.HeaderDividerColor;
			TextColor = other.TextColor;
			EndEdit(true);
		}

		public Color CorrectTextColorToHighContrastOption(Color textColor, Color backColor)
		{
			if (!_useHighContrastTextColoring)
			{
				return textColor;
			}

			// Only reached when the option is on; the result depends on backColor as well as
			// textColor.
			return ColorUtilities.CalculateAutoContrastTextColor(textColor, backColor);
		}

		internal bool UseHighContrastTextColoring
		{
			get { return _useHighContrastTextColoring; }
			set { UpdateProperty(ref _useHighContrastTextColoring, value); }
		}

		/// <summary>
		/// Only changes which size the owned font sizing style selects; the fonts it stores are not
		/// touched.
		/// </summary>
		internal virtual void ApplyFontSize(FontSize fontSize)
		{
			_fontSizingStyle.FontSize = fontSize;
		}

		#region Overrides

		public override void Reset()
		{
			BeginEdit();
			base.Reset();
			// Written directly to the field with the same value as
			// DEFAULT_USE_HIGH_CONTRAST_TEXT_COLORING, bypassing UpdateProperty.
			_useHighContrastTextColoring = true;
			_fontSizingStyle.Reset();

			SelectionBackColor = DefaultSelectionBackColor;
			SelectionForeColor = DefaultSelectionForeColor;

			HeaderBackColor = DefaultHeaderBackColor;
			HeaderTextColor = DefaultHeaderTextColor;
			HeaderDividerColor = DefaultHeaderDividerColor;

			TextColor = DefaultTextColor;

			EndEdit(true);
		}

		public override void Dispose()
		{
			_fontSizingStyle.Dispose();
			base.Dispose();
		}

		#endregion
	}
}
