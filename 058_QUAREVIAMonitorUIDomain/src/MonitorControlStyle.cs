/*
 * Holds a monitor's appearance settings: four nested styles (grid, tooltip, watch list, color
 * picker), each built with this object as its constructor argument, plus font size, button style
 * and high-contrast text coloring. The font-size and high-contrast setters also push the new value
 * into the grid and watch-list styles, so those two nested styles stay in step with the top-level
 * setting. Assign and Reset change many values inside one outer BeginEdit/EndEdit(true) pair.
 * Through IThemeColors, a theme's colors are written into the grid and watch-list styles, and the
 * theme colors read back from this object all come from the grid style.
 */
using System.Drawing;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls.Types;
using QUAREVIA.Market.UI.Accessories.Preferences;

namespace QUAREVIA.Monitor.UI.Domain {
	/// <summary>
	///	Controls style of a monitor.
	/// </summary>
	public sealed class MonitorControlStyle : ControlStyleBase, IThemeColors {
		//======================================================================================
		//
		//	constant fields
		//
		//======================================================================================

		internal const AppearanceStyle DEFAULT_BUTTON_STYLE = AppearanceStyle.Classic;

		//======================================================================================
		//
		//	member variables
		//
		//======================================================================================

		private readonly MonitorGridStyle _gridStyle;
		private readonly MonitorToolTipStyle _toolTipStyle;
		private readonly WatchListStyle _watchListStyle;
		private readonly ColorPickerStyle _colorPickerStyle;

		/// <summary>
		/// Medium matches the value Reset restores.
		/// </summary>
		private FontSize _fontSize = FontSize.Medium;
		/// <summary>
		/// Not set by the constructor, so it holds the enum's default value until the setter or
		/// Reset assigns it.
		/// </summary>
		private AppearanceStyle _buttonStyle;
		/// <summary>
		/// True matches the value Reset restores.
		/// </summary>
		private bool _useHighContrastTextColoring = true;

		//======================================================================================
		//
		//	constructors/destructors
		//
		//======================================================================================

		public MonitorControlStyle() {
			// The nested styles are created before any setter can run, because the FontSize and
			// UseHighContrastTextColoring setters call into _gridStyle and _watchListStyle.
			_gridStyle = new MonitorGridStyle(this);
			_toolTipStyle = new MonitorToolTipStyle(this);
			_watchListStyle = new WatchListStyle(this);
			_colorPickerStyle = new ColorPickerStyle(this);
		}

		//======================================================================================
		//
		//	properties
		//
		//======================================================================================

		public MonitorGridStyle GridStyle {
			[System.Diagnostics.DebuggerStepThrough]
			get { return _gridStyle; }
		}

		public MonitorToolTipStyle ToolTipStyle {
			[System.Diagnostics.DebuggerStepThrough]
			get { return _toolTipStyle; }
		}

		public WatchListStyle WatchListStyle {
			[System.Diagnostics.DebuggerStepThrough]
			get { return _watchListStyle; }
		}

		public ColorPickerStyle ColorPickerStyle {
			[System.Diagnostics.DebuggerStepThrough]
			get { return _colorPickerStyle; }
		}

		//======================================================================================
		//
		//	public properties
		//
		//======================================================================================

		public FontSize FontSize {
			[System.Diagnostics.DebuggerStepThrough]
			get { return _fontSize; }
			set {
				BeginEdit();
				// The stored value is updated first, then the grid and watch-list styles get the
				// same value, all inside one BeginEdit/EndEdit(true) pair.
				this.UpdateProperty(ref _fontSize, value);
				_gridStyle.ApplyFontSize(value);
				_watchListStyle.ApplyFontSize(value);
				EndEdit(true);
			}
		}

		/// <summary>
		/// Gets or sets a tabs' style the monitor control uses.
		/// </summary>
		/// <remarks>
		/// For more information on the supported styles, see <see cref="AppearanceStyle"/>
		/// enumerator.
		/// </remarks>
		public AppearanceStyle ButtonStyle {
			[System.Diagnostics.DebuggerStepThrough]
			get { return _buttonStyle; }
			// Unlike FontSize, this value goes to no nested style.
			set { this.UpdateProperty(ref _buttonStyle, value); }
		}

		public bool UseHighContrastTextColoring {
			[System.Diagnostics.DebuggerStepThrough]
			get { return _useHighContrastTextColoring; }
			set {
				BeginEdit();
				// Same pattern as FontSize: store the value, then copy it to the grid and
				// watch-list styles.
				this.UpdateProperty(ref _useHighContrastTextColoring, value);
				_gridStyle.UseHighContrastTextColoring = value;
				_watchListStyle.UseHighContrastTextColoring = value;
				EndEdit(true);
			}
		}

		//======================================================================================
		//
		//	public methods
		//
		//======================================================================================

		public void Assign(MonitorControlStyle other) {
			QUAREVIAUtils.VerifyArgumentNotNull(other, "other");
			BeginEdit();
			// Only the grid and watch-list styles are copied. The tooltip and color-picker styles
			// keep their current values.
			_gridStyle.Assign(other.GridStyle);
			_watchListStyle.Assign(other.WatchListStyle);
			// This runs after the grid and watch-list Assign calls, so the font size and
			// high-contrast flag from other are applied to those two styles again through these
			// setters.
			FontSize = other.FontSize;
			ButtonStyle = other.ButtonStyle;
			UseHighContrastTextColoring = other.UseHighContrastTextColoring;
			EndEdit(true);
		}

		/// <summary>
		/// <seealso cref="ControlStyleBase.Reset"/> – resets all nested styles and properties to their defaults.
		/// </summary>
		public override void Reset() {
			BeginEdit();
			// The nested styles are reset first. The property assignments below then push Medium
			// and true back into the grid and watch-list styles through their setters.
			_gridStyle.Reset();
			_toolTipStyle.Reset();
			_watchListStyle.Reset();
			_colorPickerStyle.Reset();

			FontSize = FontSize.Medium;
			ButtonStyle = DEFAULT_BUTTON_STYLE;
			UseHighContrastTextColoring = true;
			EndEdit(true);
		}

		public override void Dispose() {
			// Disposes the four nested styles, then calls base.Dispose.
			_gridStyle.Dispose();
			_toolTipStyle.Dispose();
			_watchListStyle.Dispose();
			_colorPickerStyle.Dispose();
			base.Dispose();
		}

		//======================================================================================
		//
		//	IThemeColors implementation
		//
		//======================================================================================

		/// <summary>
		///	Assigns grid colors related to <see cref="IThemeColors"/> interface.
		/// </summary>
		void IThemeColors.Assign(IThemeColors other) {
			QUAREVIAUtils.VerifyArgumentNotNull(other, "other");
			BeginEdit();
			// The grid and watch-list changes each get their own BeginEdit/EndEdit(true) pair,
			// nested inside the outer pair.
			GridStyle.BeginEdit();
			assignTheme(GridStyle, other);

			// Row, gridline and thermometer colors have matching properties only on the grid
			// style, so they are set here rather than in assignTheme.
			GridStyle.OddRowBackColor = other.OddRowsColor;
			GridStyle.EvenRowBackColor = other.EvenRowsColor;
			GridStyle.RowColumnDividerColor = other.GridlinesColor;
			GridStyle.ThermometerHighColor = other.ThermometerHighColor;
			GridStyle.ThermometerLowColor = other.ThermometerLowColor;
			GridStyle.ThermometerOpenColor = other.ThermometerOpenColor;
			GridStyle.EndEdit(true);

			WatchListStyle.BeginEdit();
			assignTheme(WatchListStyle, other);
			// The watch list has no row colors, so the theme's odd-row color is used for its
			// filter list background.
			WatchListStyle.FilterListBackColor = other.OddRowsColor;
			WatchListStyle.EndEdit(true);
			EndEdit(true);
		}

		/// <summary>
		/// These theme getters read only from GridStyle. A color set only on the watch list, such
		/// as FilterListBackColor, is never reported back.
		/// </summary>
		Color IThemeColors.HeaderBackgroundColor {
			[System.Diagnostics.DebuggerStepThrough]
			get { return GridStyle.HeaderBackColor; }
		}

		Color IThemeColors.HeaderTextColor {
			[System.Diagnostics.DebuggerStepThrough]
			get { return GridStyle.HeaderTextColor; }
		}

		Color IThemeColors.TextColor {
			[System.Diagnostics.DebuggerStepThrough]
			get { return GridStyle.TextColor; }
		}

		Color IThemeColors.OddRowsColor {
			[System.Diagnostics.DebuggerStepThrough]
			get { return GridStyle.OddRowBackColor; }
		}

		Color IThemeColors.EvenRowsColor {
			[System.Diagnostics.DebuggerStepThrough]
			get { return GridStyle.EvenRowBackColor; }
		}

		Color IThemeColors.GridlinesColor {
			[System.Diagnostics.DebuggerStepThrough]
			get { return GridStyle.RowColumnDividerColor; }
		}

		Color IThemeColors.HeaderDividerColor {
			[System.Diagnostics.DebuggerStepThrough]
			get { return GridStyle.HeaderDividerColor; }
		}

		Color IThemeColors.ThermometerOpenColor {
			[System.Diagnostics.DebuggerStepThrough]
			get { return GridStyle.ThermometerOpenColor; }
		}

		Color IThemeColors.ThermometerLowColor {
			[System.Diagnostics.DebuggerStepThrough]
			get { return GridStyle.ThermometerLowColor; }
		}

		Color IThemeColors.ThermometerHighColor {
			[System.Diagnostics.DebuggerStepThrough]
			get { return GridStyle.ThermometerHighColor; }
		}

		//======================================================================================
		//
		//	private static methods
		//
		//======================================================================================

		private static void assignTheme(MonitorPanelStyleBase style, IThemeColors theme) {
			// Sets the four header and text colors that the grid and watch-list styles both have
			// through MonitorPanelStyleBase.
			style.HeaderTextColor = theme.HeaderTextColor;
			style.HeaderBackColor = theme.HeaderBackgroundColor;
			style.HeaderDividerColor = theme.HeaderDividerColor;
			style.TextColor = theme.TextColor;
		}
	}
}
