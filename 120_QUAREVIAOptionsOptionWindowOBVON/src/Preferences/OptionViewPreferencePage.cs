/*
 * Loads three preference sets (the view instance keyed by InstanceId, the defaults for new views
 * keyed by Guid.Empty, and the global set), fills the hosted OptionViewPreferenceControl from the
 * instance set, and marks the page modified whenever the control reports an edit. On apply, the
 * control's theme, colors and settings are first written into the instance set, which is then
 * copied to the defaults when requested and saved with the scope chosen in the target selector.
 * OnInitialize must run before OnApply, since OnApply relies on the three sets it creates.
 */
using System.Linq;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.PreferencesContract;
using QUAREVIA.Framework.Core.PreferencesContract.Consumer;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Interop.Components;
using QUAREVIA.Framework.Interop.Components.Preferences;
using QUAREVIA.Framework.UI.BrandingContract;
using QUAREVIA.Framework.UI.Controls.ColorPicker;
using QUAREVIA.Market.UI.Accessories.Preferences;

namespace QUAREVIA.Options.OptionWindow.OBVONIA.ApplicationWrapper.Preferences
{
	/// <summary>
	/// Class to represent <see cref="OptionViewPreferenceControl"/> tab page and handle its events (colors options etc.).
	/// </summary>
	public sealed class OptionViewPreferencePage : PreferencePage<OptionViewPreferenceControl>
	{
		/// <summary>
		/// Preferences stored under Guid.Empty act as the template for new option views; they are
		/// written only when the user asks to apply to all new views.
		/// </summary>
		private OptionViewPreferences _defaultInstancePreferences;
		/// <summary>
		/// Preferences of this view instance: the source the control is filled from and the single
		/// object every apply step writes into.
		/// </summary>
		private OptionViewPreferences _instancePreferences;
		/// <summary>
		/// Declared as OptionViewPreferences but holds a GlobalOptionViewPreferences; saved only
		/// for the all-pages target.
		/// </summary>
		private OptionViewPreferences _globalPreferences;

		public OptionViewPreferencePage()
			: base( new OptionViewPreferenceControl() )
		{ }

		protected override void OnInitialize()
		{
			base.OnInitialize();

			// Predefined themes are read through BrandingHelper, so it must be initialized first;
			// the Initialized check avoids initializing it a second time.
			if ( !BrandingHelper.Instance.Initialized )
				BrandingHelper.Instance.Initialize( new QUAREVIA.Framework.UI.Branding.OBVONIABrandInfo(), new BrandingIniFileAccessor() );

			PreferencesManagerComponent preferencesManager = ComponentManagerAx.ComponentManagerInstance.CreateObject<PreferencesManagerComponent>();
			_instancePreferences = new OptionViewPreferences( preferencesManager.PreferenceManager, InstanceId );
			_instancePreferences.Load();

			// for option view we don't have wildcard settings storage - the default instance preferences do the same job
			_defaultInstancePreferences = new OptionViewPreferences( preferencesManager.PreferenceManager, System.Guid.Empty );
			_defaultInstancePreferences.Load();

			// preferences that affects global colors for all view instances and ids
			_globalPreferences = new GlobalOptionViewPreferences( preferencesManager.PreferenceManager );
			_globalPreferences.Load();

			// The subscription comes last so that values pushed into the control here raise no
			// Modified handling and the page does not start out marked as modified.
			initializeLayout();
			initializeColorThemeEditorFromInstancePreferences();
			initializeColorListBoxFromInstancePreferences();
			initializeOptionSettingsFromInstancePreferences();
			subscribeToPreferencesControl();
		}

		protected override void OnApply()
		{
			base.OnApply();

			// All three steps write into _instancePreferences before the copy below, so the
			// default preferences receive the values just edited.
			applySelectedThemeToInstancePreferences();
			applyOptionColorsToInstancePreferences();
			applyOptionSettingsToInstancePreferences();

			// This copy happens before and independently of the target switch, so it applies
			// whichever target is selected.
			if ( HostedControl.ToApplyToAllNewOptionViews )
			{
				// 'No Color' values doesn't be changed in any cases - don't skip it
				_defaultInstancePreferences.CopyFrom( _instancePreferences );
				_defaultInstancePreferences.Save();
			}

			// Each case returns, so the error log below is reached only for a target value none of
			// the four cases matches; in that case the instance preferences are changed in memory
			// but not saved.
			switch ( HostedControl.PreferencesTarget.Value )
			{
				case PreferencesTarget.ThisTabOnly:
					_instancePreferences.Save();
					return;

				case PreferencesTarget.ThisWindow:
					_instancePreferences.Save( PreferenceApplyingStyle.ForGroup, GroupName );
					return;

				case PreferencesTarget.AllWindowsOfTypeOnThisPage:
					_instancePreferences.Save( PreferenceApplyingStyle.ForClass );
					return;

				// Only this target also overwrites the global preferences and calls
				// SetGlobalColorsApplied.
				case PreferencesTarget.AllWindowsOfTypeOnAllPages:
					_instancePreferences.Save( PreferenceApplyingStyle.Application );
					_globalPreferences.CopyFrom( _instancePreferences );
					_globalPreferences.Save();
					SetGlobalColorsApplied();
					return;
			}

			Log.Error( "[OptionViewPreferencePage.OnApply] Not supported preferences apply target {0} received.", HostedControl.PreferencesTarget.Value );
		}

		protected override void Dispose( bool disposing )
		{
			// Detaches the handler so the hosted control no longer triggers SetModified on this
			// page.
			unsubscribeFromPreferencesControl();
			base.Dispose( disposing );
		}

		private void applySelectedThemeToInstancePreferences()
		{
			System.Guid themeId = HostedControl.ColorThemeEditor.SelectedColorThemeId;
			// Looks the selected id up among the predefined themes; if no theme has that id, the
			// method returns and the instance keeps its previous theme id and colors.
			PredefinedColorTheme selectedColorTheme = BrandingHelper.Instance.PredefinedColorThemes.PredefinedColorTheme.FirstOrDefault( theme => theme.ThemeId.Equals( themeId ) );
			if ( null == selectedColorTheme )
				return;

			// The theme id and seven theme colors are copied together, so stored colors always
			// match the stored id after a successful lookup.
			_instancePreferences.ThemeId = themeId;
			_instancePreferences.HeaderTextColor = selectedColorTheme.HeaderTextColor;
			_instancePreferences.HeaderBackColor = selectedColorTheme.HeaderBackgroundColor;
			_instancePreferences.HeaderDividerColor = selectedColorTheme.HeaderDividerColor;
			_instancePreferences.TextColor = selectedColorTheme.TextColor;
			_instancePreferences.RowColumnDividerColor = selectedColorTheme.GridlinesColor;
			_instancePreferences.OddRowBackColor = selectedColorTheme.OddRowsColor;
			_instancePreferences.EvenRowBackColor = selectedColorTheme.EvenRowsColor;
		}

		private void applyOptionColorsToInstancePreferences()
		{
			// The color is stored even when NoColor is set; NoColor only turns the matching Use
			// flag off, e.g. a pick with NoColor true gives UseYesterdayBackColoring false while
			// YesterdayBackColor keeps its value.
			ColorPick colorPick = HostedControl.GetPreferenceColorPick( PreferenceColor.YesterdayBack );
			_instancePreferences.YesterdayBackColor = colorPick.Color;
			_instancePreferences.UseYesterdayBackColoring = !colorPick.NoColor;

			colorPick = HostedControl.GetPreferenceColorPick( PreferenceColor.YesterdayFore );
			_instancePreferences.YesterdayForeColor = colorPick.Color;
			_instancePreferences.UseYesterdayForeColoring = !colorPick.NoColor;

			colorPick = HostedControl.GetPreferenceColorPick( PreferenceColor.OldBack );
			_instancePreferences.OldBackColor = colorPick.Color;
			_instancePreferences.UseOldBackColoring = !colorPick.NoColor;

			colorPick = HostedControl.GetPreferenceColorPick( PreferenceColor.OldFore );
			_instancePreferences.OldForeColor = colorPick.Color;
			_instancePreferences.UseOldForeColoring = !colorPick.NoColor;

			colorPick = HostedControl.GetPreferenceColorPick( PreferenceColor.StaleBack );
			_instancePreferences.StaleBackColor = colorPick.Color;
			_instancePreferences.UseStaleBackColoring = !colorPick.NoColor;

			colorPick = HostedControl.GetPreferenceColorPick( PreferenceColor.StaleFore );
			_instancePreferences.StaleForeColor = colorPick.Color;
			_instancePreferences.UseStaleForeColoring = !colorPick.NoColor;

			colorPick = HostedControl.GetPreferenceColorPick( PreferenceColor.AtTheMoneyBack );
			_instancePreferences.AtTheMoneyBackColor = colorPick.Color;
			_instancePreferences.UseAtTheMoneyBackColoring = !colorPick.NoColor;
		}

		private void applyOptionSettingsToInstancePreferences()
		{
			// Settings are taken straight from the check boxes and font selector;
			// initializeOptionSettingsFromInstancePreferences performs the reverse copy.
			_instancePreferences.UseForePriceColoring = HostedControl.UseForePriceColoring;
			_instancePreferences.UseBackPriceColoring = HostedControl.UseBackPriceColoring;
			_instancePreferences.UseHighContrast = HostedControl.UseHighContrast;
			_instancePreferences.FontSize = HostedControl.FontSize;
		}


		private void initializeColorThemeEditorFromInstancePreferences()
		{
			if ( !BrandingHelper.Instance.Initialized )
				BrandingHelper.Instance.Initialize( new QUAREVIA.Framework.UI.Branding.OBVONIABrandInfo(), new BrandingIniFileAccessor() );

			try
			{
				// Layout is suspended while themes are added, and the finally block resumes it
				// even if AddColorTheme throws.
				HostedControl.ColorThemeEditor.SuspendLayout();

				foreach ( PredefinedColorTheme theme in BrandingHelper.Instance.PredefinedColorThemes.PredefinedColorTheme )
				{
					// Each predefined theme is listed with its header background color as the
					// color passed to the editor.
					HostedControl.ColorThemeEditor.AddColorTheme( theme.ThemeId,
																  theme.Name,
																  theme.HeaderBackgroundColor,
																  false );
				}
			}
			finally
			{
				HostedControl.ColorThemeEditor.ResumeLayout();
			}

			// The selection is set only after all themes are added, so the stored id can match one
			// of the listed entries.
			HostedControl.ColorThemeEditor.SelectedColorThemeId = _instancePreferences.ThemeId;
			HostedControl.ColorThemeEditor.IsUserAllowedToAddRemoveColorThemes = false;
		}

		private void initializeColorListBoxFromInstancePreferences()
		{
			// The second ColorPick argument is the inverse of the Use flag, mirroring
			// applyOptionColorsToInstancePreferences so a load and apply round trip keeps both
			// color and flag.
			HostedControl.SetPreferenceColorPick( PreferenceColor.YesterdayBack, new ColorPick( _instancePreferences.YesterdayBackColor, !_instancePreferences.UseYesterdayBackColoring ) );
			HostedControl.SetPreferenceColorPick( PreferenceColor.YesterdayFore, new ColorPick( _instancePreferences.YesterdayForeColor, !_instancePreferences.UseYesterdayForeColoring ) );
			HostedControl.SetPreferenceColorPick( PreferenceColor.OldBack, new ColorPick( _instancePreferences.OldBackColor, !_instancePreferences.UseOldBackColoring ) );
			HostedControl.SetPreferenceColorPick( PreferenceColor.OldFore, new ColorPick( _instancePreferences.OldForeColor, !_instancePreferences.UseOldForeColoring ) );
			HostedControl.SetPreferenceColorPick( PreferenceColor.StaleBack, new ColorPick( _instancePreferences.StaleBackColor, !_instancePreferences.UseStaleBackColoring ) );
			HostedControl.SetPreferenceColorPick( PreferenceColor.StaleFore, new ColorPick( _instancePreferences.StaleForeColor, !_instancePreferences.UseStaleForeColoring ) );
			HostedControl.SetPreferenceColorPick( PreferenceColor.AtTheMoneyBack, new ColorPick( _instancePreferences.AtTheMoneyBackColor, !_instancePreferences.UseAtTheMoneyBackColoring ) );
		}

		private void initializeOptionSettingsFromInstancePreferences()
		{
			HostedControl.UseForePriceColoring = _instancePreferences.UseForePriceColoring;
			HostedControl.UseBackPriceColoring = _instancePreferences.UseBackPriceColoring;
			HostedControl.UseHighContrast = _instancePreferences.UseHighContrast;
			HostedControl.FontSize = _instancePreferences.FontSize;
		}

		private void initializeLayout()
		{
			SuspendLayout();

			// Undocking and anchoring top-left keeps the control at DefaultSize; AutoScroll on the
			// page then lets the user scroll when the page is shown smaller than that.
			HostedControl.Dock = DockStyle.None;
			HostedControl.Anchor = AnchorStyles.Top | AnchorStyles.Left;
			HostedControl.Location = new System.Drawing.Point( 0, 0 );
			HostedControl.Size = DefaultSize;

			Size = DefaultSize;
			AutoScroll = true;

			ResumeLayout( false );
		}

		private void subscribeToPreferencesControl()
		{
			HostedControl.Modified += onPreferencesControlModified;
		}

		private void unsubscribeFromPreferencesControl()
		{
			HostedControl.Modified -= onPreferencesControlModified;
		}

		/// <summary>
		/// Forwards every change reported by the hosted control to the base page as a modification.
		/// </summary>
		private void onPreferencesControlModified( object sender, System.EventArgs e )
		{
			SetModified();
		}
	}
}
