using System;
using System.Drawing;
using System.Windows.Forms;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.BrandingContract;
using QUAREVIA.Framework.UI.Controls.ColorListBox;
using QUAREVIA.Framework.UI.Controls.ColorPicker;
using QUAREVIA.Market.UI.Accessories.Preferences;

namespace QUAREVIA.Options.OptionWindow.OBVONIA.ApplicationWrapper.Preferences
{
	/// <summary>
	/// User control that holds Option Color and some common options.
	/// </summary>
	public sealed partial class OptionViewPreferenceControl : UserControl
	{
		#region Public properties

		public event EventHandler<EventArgs> Modified;

		/// <summary>
		/// Gets <see cref="CustomColorThemeEditor"/>.
		/// </summary>
		public QUAREVIA.Market.UI.AccessoriesContract.Preferences.IColorThemeEditor ColorThemeEditor
		{
			get { return _customColorThemeEditor; }
		}


		/// <summary>
		/// Gets the selected preferences target (view instance, group, type) to which color and other options applies.
		/// </summary>
		public PreferencesTarget? PreferencesTarget
		{
			get
			{
				// Reads Value of the selector's target, so callers always get a value here despite
				// the nullable type.
				return _preferencesTargetSelector.PreferencesTarget.Value;
			}
		}


		/// <summary>
		/// Gets a value indicating whether to apply changes to all new views of the same type.
		/// </summary>
		public bool ToApplyToAllNewOptionViews
		{
			get { return _preferencesTargetSelector.ToApplyToAllNewViewsOfType; }
		}

		/// <summary>
		/// Gets or sets whether to use foreground color depending on price change
		/// </summary>
		public bool UseForePriceColoring
		{
			get { return _useForePriceColoringCheckBox.Checked; }
			set { _useForePriceColoringCheckBox.Checked = value; }
		}

		/// <summary>
		/// Gets or sets whether to use background color depending on price change
		/// </summary>
		public bool UseBackPriceColoring
		{
			get { return _useBackPriceColoringCheckBox.Checked; }
			set { _useBackPriceColoringCheckBox.Checked = value; }
		}

		/// <summary>
		/// Gets or sets whether to use black (for negative values) and white (for positive values) text colors
		/// </summary>
		public bool UseHighContrast
		{
			get { return _useHighContrastCheckBox.Checked; }
			set { _useHighContrastCheckBox.Checked = value; }
		}

		/// <summary>
		/// Gets or sets font size
		/// </summary>
		public FontSize FontSize
		{
			// Unwraps two levels of Value; an unset font size in the selector fails here rather
			// than returning a default.
			get { return _fontSizeSelector.FontSize.Value.Value; }
			set { _fontSizeSelector.FontSize.Value = value; }
		}

		#endregion

		#region Construcion and destruction

		/// <summary>
		/// Designer controls must exist before initializeControls fills and subscribes to them.
		/// </summary>
		public OptionViewPreferenceControl()
		{
			InitializeComponent();
			initializeControls();
		}

		#endregion

		#region Internal interface

		internal ColorPick GetPreferenceColorPick( PreferenceColor item )
		{
			// The enum value is used directly as the list index, so PreferenceColor members must
			// match the order items are added in initializeColorListBox.
			return _colorsListBox.GetColorItem( (int)item ).ColorPick;
		}

		internal void SetPreferenceColorPick( PreferenceColor item, ColorPick colorPick )
		{
			_colorsListBox.SetColor( (int)item, colorPick );
		}

		#endregion

		#region Private functions

		/// <summary>
		/// Subscriptions are made before the default target is set, so setting ViewInstance here
		/// raises Modified once during construction.
		/// </summary>
		private void initializeControls()
		{
			initializeColorListBox();
			subscribeToControls();

			_preferencesTargetSelector.SetViewName( Resources.OptionsViewName );
			_preferencesTargetSelector.PreferencesTarget.Value = QUAREVIA.Market.UI.Accessories.Preferences.PreferencesTarget.ThisTabOnly;

			_colorListBoxHeader.Text = Resources.ColorListBoxHeader;
			_useForePriceColoringCheckBox.Text = Resources.UseForePriceColoring;
			_useBackPriceColoringCheckBox.Text = Resources.UseBackPriceColoring;
			_useHighContrastCheckBox.Text = Resources.UseHighContrast;
		}

		/// <summary>
		/// Item order defines the index each PreferenceColor maps to: AtTheMoneyBack is 0,
		/// YesterdayBack 1, through StaleFore 6. Reordering these lines without changing the enum
		/// swaps colors between settings.
		/// </summary>
		private void initializeColorListBox()
		{
			_colorsListBox.Items.Add( new ColorListBoxItem( Resources.AtTheMoneyBackColorName, Color.Empty, true ) );
			_colorsListBox.Items.Add( new ColorListBoxItem( Resources.YesterdayBackColorName, Color.Empty, true ) );
			_colorsListBox.Items.Add( new ColorListBoxItem( Resources.YesterdayForeColorName, Color.Empty, true ) );
			_colorsListBox.Items.Add( new ColorListBoxItem( Resources.OldBackColorName, Color.Empty, true ) );
			_colorsListBox.Items.Add( new ColorListBoxItem( Resources.OldForeColorName, Color.Empty, true ) );
			_colorsListBox.Items.Add( new ColorListBoxItem( Resources.StaleBackColorName, Color.Empty, true ) );
			_colorsListBox.Items.Add( new ColorListBoxItem( Resources.StaleForeColorName, Color.Empty, true ) );
		}

		private void subscribeToControls()
		{
			_customColorThemeEditor.SelectedColorThemeChanged += onChanged;
			_preferencesTargetSelector.PreferencesTarget.ValueChanged += onChanged;
			_preferencesTargetSelector.ToApplyToAllNewViewsOfTypeChanged += onChanged;
			_colorsListBox.ColorChanged += onChanged;
			_colorsListBox.ShowingColorPicker += onColorListBoxShowingColorPicker;
			_useForePriceColoringCheckBox.CheckedChanged += onChanged;
			_useBackPriceColoringCheckBox.CheckedChanged += onChanged;
			_useHighContrastCheckBox.CheckedChanged += onChanged;
			_fontSizeSelector.FontSize.ValueChanged += onChanged;
		}

		private void unsubscribeFromControls()
		{
			_customColorThemeEditor.SelectedColorThemeChanged -= onChanged;
			_preferencesTargetSelector.PreferencesTarget.ValueChanged -= onChanged;
			_preferencesTargetSelector.ToApplyToAllNewViewsOfTypeChanged -= onChanged;
			_colorsListBox.ColorChanged -= onChanged;
			_colorsListBox.ShowingColorPicker -= onColorListBoxShowingColorPicker;
			_useForePriceColoringCheckBox.CheckedChanged -= onChanged;
			_useBackPriceColoringCheckBox.CheckedChanged -= onChanged;
			_useHighContrastCheckBox.CheckedChanged -= onChanged;
			_fontSizeSelector.FontSize.ValueChanged -= onChanged;
		}

		private void onChanged( object sender, EventArgs e )
		{
			onModified();
		}

		private void onColorListBoxShowingColorPicker( object sender, ShowingColorPickerEventArgs e )
		{
			// Limits the picker opened from the color list to the custom and web color sets.
			e.ColorPickerItems = ColorPickerItems.Custom | ColorPickerItems.Web;
		}

		/// <summary>
		/// Every control change funnels through here so the page sees a single Modified event.
		/// </summary>
		private void onModified()
		{
			Modified.InvokeEventHandler( this, EventArgs.Empty );
		}
		#endregion
	}
}
