using System;
using System.Collections.Generic;
using System.Windows.Forms;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.UI.Controls.Types;
using QUAREVIA.Market.UI.Accessories.Preferences;
using QUAREVIA.Market.UI.AccessoriesContract.Preferences;

namespace QUAREVIA.Monitor.UI.Domain.Preferences
{
	/// <summary>
	/// Lets the user select an <see cref="AppearanceStyle"/> through radio buttons or sample buttons.
	/// </summary>
	internal sealed partial class ButtonStyleSelector : UserControl
	{

		/// <summary>
		/// Initializes a new instance of <see cref="ButtonStyleSelector"/>.
		/// </summary>
		public ButtonStyleSelector()
		{
			InitializeComponent();
			// Order matters: the group must know every style before initializeButtons reads
			// IsEnabled for each one, and the cache must be filled before initializeButtons walks
			// it.
			initializeRadioButtonGroup();
			initializeButtonCache();
			initializeButtons();
		}

		/// <summary>
		/// Indicates the selected style.
		/// </summary>
		public IRadioButtonGroup<AppearanceStyle> ButtonStyle
		{
			get { return _radioButtonGroup; }
		}


		/// <summary>
		/// Initializes the radio button group enabled for use.
		/// </summary>
		private void initializeRadioButtonGroup()
		{
			_radioButtonGroup.AddButton(AppearanceStyle.Style1, _style1RadioButton);
			_radioButtonGroup.AddButton(AppearanceStyle.Style2, _style2RadioButton);
			// Flat is the style shown as the third radio button and the third sample button.
			_radioButtonGroup.AddButton(AppearanceStyle.Flat, _style3RadioButton);

			// Subscribing before any enabled change keeps each sample button in step with its
			// radio button.
			_radioButtonGroup.EnabledChanged += onRadioButtonGroupEnabledChanged;

			_style1RadioButton.CheckedChanged += onRadioButtonCheckedChanged;
			_style2RadioButton.CheckedChanged += onRadioButtonCheckedChanged;
			_style3RadioButton.CheckedChanged += onRadioButtonCheckedChanged;
		}

		/// <summary>
		/// Initializes the button cache <see cref="_buttonCache"/>.
		/// </summary>
		private void initializeButtonCache()
		{
			_buttonCache.Add(AppearanceStyle.Style1, _style1Button);
			_buttonCache.Add(AppearanceStyle.Style2, _style2Button);
			_buttonCache.Add(AppearanceStyle.Flat, _style3Button);
		}

		/// <summary>
		/// Called when one of the radio buttons in the <see cref="RadioButtonGroup{T}"/> has its enabled
		/// state changed; updates the enabled state of the matching button.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">The data event args container.</param>
		private void onRadioButtonGroupEnabledChanged(object sender, DataEventArgs<AppearanceStyle> e)
		{
			// e.Data must be a style present in _buttonCache; a style the group holds without a
			// cached button would throw KeyNotFoundException.
			updateButtonEnabledState(e.Data);
		}

		/// <summary>
		/// Turns off the tab stop of a radio button whenever its checked state changes.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">Event args.</param>
		private static void onRadioButtonCheckedChanged(object sender, EventArgs e)
		{
			RadioButton button = sender as RadioButton;
			if (button != null)
			{
				// Tab stop is cleared on every checked change, whether the button was checked or
				// unchecked.
				button.TabStop = false;
			}
		}

		/// <summary>
		/// Called to update the enabled state of a button based upon the radio button groups state.
		/// </summary>
		/// <param name="buttonStyle">The button style state being changed.</param>
		private void updateButtonEnabledState(AppearanceStyle buttonStyle)
		{
			_buttonCache[buttonStyle].Enabled = _radioButtonGroup.IsEnabled(buttonStyle);
		}

		/// <summary>
		/// Initializes the buttons to reflect the radio button group state as well as hooking up an event
		/// to change the state of the button group to reflect a new selection.
		/// </summary>
		private void initializeButtons()
		{
			foreach (var keyValuePair in _buttonCache)
			{
				AppearanceStyle style = keyValuePair.Key;
				// Enabled state is copied once here; later changes arrive through
				// onRadioButtonGroupEnabledChanged.
				updateButtonEnabledState(style);
				Button button = keyValuePair.Value;
				// The style is stored in Tag so one shared click handler can recover which style
				// the button stands for.
				button.Tag = style;
				button.Click += onButtonClick;
			}
		}

		/// <summary>
		/// Called when a button has been clicked to select the style represented by the button.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">Event args.</param>
		private void onButtonClick(object sender, EventArgs e)
		{
			// The cast only holds for buttons wired in initializeButtons, whose Tag is always an
			// AppearanceStyle.
			var style = (AppearanceStyle) ((Button) sender).Tag;
			// Setting Value selects the matching radio button, so a click on a sample button and a
			// click on its radio button give the same result.
			_radioButtonGroup.Value = style;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing"><c>true</c> if managed resources should be disposed; otherwise, <c>false</c></param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}

				_radioButtonGroup.Dispose();
			}

			base.Dispose(disposing);
		}

		private readonly RadioButtonGroup<AppearanceStyle> _radioButtonGroup = new RadioButtonGroup<AppearanceStyle>();
		private readonly Dictionary<AppearanceStyle, Button> _buttonCache = new Dictionary<AppearanceStyle, Button>();
	}
}
