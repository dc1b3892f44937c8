/*
 * Provides a wizard page for setting per-component protection on the components chosen for export:
 * password, read-only, deny copy, deny export and enablement. The caller fills the type filter
 * with SetComponentTypes and the components with SetExportedComponents. The combo box filters that
 * dictionary into the list box, and each list selection redraws the right-hand panel through
 * UpdateDisplayedSelectedComponentInfo. The check box handlers write straight into the selected
 * ComponentDataItem, and the panel then enables each control along a chain: passworded, not
 * locked, read-only, use enablement. Unlocking is handed to subscribers of UnlockSelectedComponent
 * rather than done here.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.DIOContract;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls.Types;
using QUAREVIA.ICSupportTools.Common;
using QUAREVIA.ICSupportTools.Controls.Wizard;
using DevExpress.Utils;
using DevExpress.XtraEditors;

namespace QUAREVIA.ICSupportTools.ExportImport.Export
{
	internal class SpecifyPermissionsPageControl : WizardPageControl
	{
		#region Private Fields

		/// <summary>
		/// Keyed by component ID, and null until SetExportedComponents gets a non-null argument.
		/// The handlers edit these item objects in place, so the permissions entered on this page
		/// live in them.
		/// </summary>
		private IDictionary<Guid, ComponentDataItem> _exportedComponents;
		/// <summary>
		/// While set, isPasswordedCheckBoxCheckedChanged ignores CheckedChanged, so a Checked value
		/// assigned in code does not run its logic or reopen the password dialog.
		/// </summary>
		private bool _isSuspendPasswordedHandling;
		/// <summary>
		/// Same guard for useEnablementCheckBoxCheckedChanged. The read-only and deny check boxes
		/// have no such flag.
		/// </summary>
		private bool _isSuspendEnablementHandling;

		private IContainer components;
		private LabelControl _creatorLabel;
		private LabelControl _typeLabel;
		private QUAREVIA.Framework.UI.Controls.Button.Button _setPasswordButton;
		private QUAREVIA.Framework.UI.Controls.ComboBox.DropDownList _componentTypeComboBox;
		private QUAREVIA.ICSupportTools.ExportImport.Controls.ListBoxControlEx _selectedComponentsListBox;
		private QUAREVIA.Framework.UI.Controls.CheckBox.CheckBox _isPasswordedCheckBox;
		private QUAREVIA.Framework.UI.Controls.CheckBox.CheckBox _isDenyExportCheckBox;
		private QUAREVIA.Framework.UI.Controls.CheckBox.CheckBox _isDenyCopyCheckBox;
		private QUAREVIA.Framework.UI.Controls.CheckBox.CheckBox _isReadonlyCheckBox;
		private QUAREVIA.Framework.UI.Controls.Button.Button _applySettingsToAllButton;
		private QUAREVIA.Framework.UI.Controls.CheckBox.CheckBox _useEnablementCheckBox;
		private QUAREVIA.Framework.UI.Controls.Button.Button _unlockButton;
		private QUAREVIA.Framework.UI.Controls.Button.Button _setEnablementButton;
		private QUAREVIA.Framework.UI.Controls.TextBox.TextBox _enablementTextBox;

		#endregion

		/// <summary>
		/// Occurs when user wants to unlock selected component.
		/// </summary>
		public event EventHandler<UnlockComponentEventArgs> UnlockSelectedComponent;

		#region Constructor

		public SpecifyPermissionsPageControl()
		{
			InitializeComponent();   
		}

		#endregion

		#region Private Properties

		/// <summary>
		/// Null when the combo box has no selection, for example before SetComponentTypes has set
		/// its data source.
		/// </summary>
		private ExportedComponentType selectedComponentType
		{
			get { return (ExportedComponentType)_componentTypeComboBox.SelectedItem; }
		}

		public ComponentDataItem SelectedDisplayedComponent
		{
			get { return (ComponentDataItem)_selectedComponentsListBox.SelectedItem; }
		}

		/// <summary>
		/// Reads and writes the check box, not the component, and assigning it raises the box's
		/// CheckedChanged.
		/// </summary>
		private bool isPassworded
		{
			get { return _isPasswordedCheckBox.Checked; }
			set { _isPasswordedCheckBox.Checked = value; }
		}

		private bool useEnablement
		{
			get { return _useEnablementCheckBox.Checked; }
			set { _useEnablementCheckBox.Checked = value; }
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Copies the given types and puts the synthetic All entry first, so the list can show
		/// every component at once.
		/// </summary>
		public void SetComponentTypes(IEnumerable<ExportedComponentType> componentTypes)
		{
			var dataSource = new List<ExportedComponentType>(componentTypes);
			dataSource.Insert(0, new ExportedComponentType(CustomExportedComponentType.All));

			_componentTypeComboBox.DataSource = dataSource;
		}

		/// <summary>
		/// Rebuilds the dictionary from the new values but keeps the old item object for any ID
		/// already held, so settings edited earlier survive a later call. For example, old {A, B}
		/// and new {B', C} give {B (old object), C}, and A is dropped. The values must have
		/// distinct IDs, because Add throws on a repeat.
		/// </summary>
		public void SetExportedComponents(IDictionary<Guid, ComponentDataItem> exportedComponents)
		{
			var oldExportedComponents = _exportedComponents;

			if (exportedComponents == null)
				_exportedComponents = null;
			else
			{
				_exportedComponents = new Dictionary<Guid, ComponentDataItem>(exportedComponents.Count);

				foreach (var component in exportedComponents.Values)
				{
					ComponentDataItem oldComponent;

					if (oldExportedComponents != null && oldExportedComponents.TryGetValue(component.ID, out oldComponent))
						_exportedComponents.Add(oldComponent.ID, oldComponent);
					else
						_exportedComponents.Add(component.ID, component);
				}
			}

			updateDisplayedSelectedComponents();
		}

		#endregion

		#region Private Methods

		#region Event Handlers

		private void componentTypeComboBoxSelectedValueChanged(object sender, EventArgs e)
		{
			updateDisplayedSelectedComponents();
		}

		/// <summary>
		/// When no type is selected or no components are set, the data source becomes null and the
		/// list is emptied. A Custom entry other than All matches no component.
		/// </summary>
		private void updateDisplayedSelectedComponents()
		{
			List<ComponentDataItem> items = null;

			if (selectedComponentType != null && _exportedComponents != null)
			{
				items = new List<ComponentDataItem>();

				foreach (var componentInfo in _exportedComponents.Values)
				{
					// The synthetic "All" entry, a Custom kind that SetComponentTypes puts at
					// index 0, matches every component. A DIO entry matches only components
					// whose Info.Type equals its ID.
					if ((selectedComponentType.Kind == ExportedComponentKind.Custom &&
						(CustomExportedComponentType)selectedComponentType.ID == CustomExportedComponentType.All) ||
						(selectedComponentType.Kind == ExportedComponentKind.DIO &&
						(DIOComponentType)selectedComponentType.ID == componentInfo.Info.Type))
					{
						items.Add(componentInfo);
					}
				}
			}

			// Selection changes in the list box reach the details panel through
			// selectedComponentsListBoxSelectedValueChanged.
			_selectedComponentsListBox.DataSource = items;
		}

		/// <summary>
		/// Raises both suspend flags before assigning Checked values, so this redraw cannot
		/// re-enter the password or enablement handlers. The finally clears them even if an
		/// assignment throws.
		/// </summary>
		public void UpdateDisplayedSelectedComponentInfo()
		{
			_isSuspendPasswordedHandling = true;
			_isSuspendEnablementHandling = true;

			try
			{
				var componentInfo = SelectedDisplayedComponent;

				if (componentInfo == null)
				{
					_typeLabel.Text = null;
					_creatorLabel.Text = null;
					_isPasswordedCheckBox.Checked = false;
					_isPasswordedCheckBox.Enabled = false;
					_setPasswordButton.Enabled = false;
					_isReadonlyCheckBox.Checked = false;
					_isReadonlyCheckBox.Enabled = false;
					_isDenyCopyCheckBox.Checked = false;
					_isDenyCopyCheckBox.Enabled = false;
					_isDenyExportCheckBox.Checked = false;
					_isDenyExportCheckBox.Enabled = false;
					_useEnablementCheckBox.Enabled = false;
					_setEnablementButton.Enabled = false;
					_enablementTextBox.Text = null;
					_unlockButton.Enabled = false;
					_applySettingsToAllButton.Enabled = false;
				}
				else
				{
					_typeLabel.Text = EnumUtil.GetEnumDescription(componentInfo.Info.Type);
					_creatorLabel.Text = componentInfo.Info.Creator;
					// Example: passworded, not locked and not read-only enables the password box,
					// Set Password and read-only, but disables deny copy, deny export, use
					// enablement and Set Enablement. A locked item enables only Unlock.
					_isPasswordedCheckBox.Checked = componentInfo.IsPassworded;
					_isPasswordedCheckBox.Enabled = !componentInfo.IsLocked;
					_setPasswordButton.Enabled = componentInfo.IsPassworded && !componentInfo.IsLocked;
					_isReadonlyCheckBox.Checked = componentInfo.IsReadOnly;
					_isReadonlyCheckBox.Enabled = componentInfo.IsPassworded && !componentInfo.IsLocked;
					_isDenyCopyCheckBox.Checked = componentInfo.IsCopyingDenied;
					_isDenyCopyCheckBox.Enabled = componentInfo.IsPassworded && !componentInfo.IsLocked && componentInfo.IsReadOnly;
					_isDenyExportCheckBox.Checked = componentInfo.IsExportingDenied;
					_isDenyExportCheckBox.Enabled = componentInfo.IsPassworded && !componentInfo.IsLocked && componentInfo.IsReadOnly;
					_useEnablementCheckBox.Checked = componentInfo.UseEnablement;
					_useEnablementCheckBox.Enabled = componentInfo.IsPassworded && !componentInfo.IsLocked && componentInfo.IsReadOnly;
					_setEnablementButton.Enabled = componentInfo.IsPassworded && !componentInfo.IsLocked && componentInfo.IsReadOnly && componentInfo.UseEnablement;
					// A null Enablement shows as empty text. Otherwise ICUtil formats the value.
					_enablementTextBox.Text = componentInfo.Enablement == null ? null : ICUtil.ConvertEnablementToString(componentInfo.Enablement.Value);
					_unlockButton.Enabled = componentInfo.IsLocked;
					_applySettingsToAllButton.Enabled = !componentInfo.IsLocked;
				}
			}
			finally
			{
				_isSuspendPasswordedHandling = false;
				_isSuspendEnablementHandling = false;
			}
		}

		private void selectedComponentsListBoxSelectedValueChanged(object sender, EventArgs e)
		{
			UpdateDisplayedSelectedComponentInfo();
		}

		/// <summary>
		/// Checking the box on a component that has no stored password opens the set-password
		/// dialog. If the dialog is cancelled, the box is unchecked again (the flag makes that
		/// event a no-op) and the component stays unchanged. Unchecking keeps the stored Password,
		/// so checking again does not prompt.
		/// </summary>
		private void isPasswordedCheckBoxCheckedChanged(object sender, EventArgs e)
		{
			if (!_isSuspendPasswordedHandling)
			{
				_isSuspendPasswordedHandling = true;
				try
				{
					var componentInfo = SelectedDisplayedComponent;

					if (componentInfo != null)
					{
						if (isPassworded && String.IsNullOrEmpty(componentInfo.Password) && !setPassword())
							isPassworded = false;
						else
							componentInfo.IsPassworded = isPassworded;

						UpdateDisplayedSelectedComponentInfo();
					}
				}
				finally
				{
					_isSuspendPasswordedHandling = false;
				}
			}
		}

		/// <summary>
		/// Redraws the panel because read-only gates deny copy, deny export and use enablement.
		/// </summary>
		private void isReadonlyCheckBoxCheckedChanged(object sender, EventArgs e)
		{
			var componentInfo = SelectedDisplayedComponent;

			if (componentInfo != null)
			{
				componentInfo.IsReadOnly = _isReadonlyCheckBox.Checked;
				UpdateDisplayedSelectedComponentInfo();
			}
		}

		/// <summary>
		/// No redraw is needed here, since no other control's enabled state depends on this one.
		/// </summary>
		private void isDenyCopyCheckBoxCheckedChanged(object sender, EventArgs e)
		{
			var componentInfo = SelectedDisplayedComponent;

			if (componentInfo != null)
				componentInfo.IsCopyingDenied = _isDenyCopyCheckBox.Checked;
		}

		private void isDenyExportCheckBoxCheckedChanged(object sender, EventArgs e)
		{
			var componentInfo = SelectedDisplayedComponent;

			if (componentInfo != null)
				componentInfo.IsExportingDenied = _isDenyExportCheckBox.Checked;
		}

		/// <summary>
		/// Follows the same flow as the password box: enabling without a stored Enablement prompts
		/// for one, and cancelling reverts the box.
		/// </summary>
		private void useEnablementCheckBoxCheckedChanged(object sender, EventArgs e)
		{
			if (!_isSuspendEnablementHandling)
			{
				_isSuspendEnablementHandling = true;
				try
				{
					var componentInfo = SelectedDisplayedComponent;

					if (componentInfo != null)
					{
						if (useEnablement && componentInfo.Enablement == null && !enterEnablement())
							useEnablement = false;
						else
							componentInfo.UseEnablement = useEnablement;

						UpdateDisplayedSelectedComponentInfo();
					}
				}
				finally
				{
					_isSuspendEnablementHandling = false;
				}
			}
		}

		private void setPasswordButtonClick(object sender, EventArgs e)
		{
			if (setPassword())
				UpdateDisplayedSelectedComponentInfo();
		}

		/// <summary>
		/// Asks for a password in CheckPassword mode, using the parent form's title. On OK the
		/// entered text goes to UnlockSelectedComponent subscribers. This control neither checks
		/// the text nor redraws the panel.
		/// </summary>
		private void unlockButtonClick(object sender, EventArgs e)
		{
			var form = new TextEntryDialog();

			form.Mode = TextEntryFormMode.CheckPassword;
			form.Text = ParentForm.Text;

			if (form.ShowDialog() == DialogResult.OK)
			{
				var args = new UnlockComponentEventArgs(form.EnteredText);
				EventsHelper.InvokeEventHandler(UnlockSelectedComponent, this, args);
			}
		}

		/// <summary>
		/// Copies the selected component's settings to every other unlocked component, following
		/// the same chain the panel uses. If the selection is not passworded, only IsPassworded is
		/// copied and the other fields keep their values. Enablement is copied only when
		/// UseEnablement is set. Locked items and the selection itself are skipped.
		/// </summary>
		private void applySettingsToAllButtonClick(object sender, EventArgs e)
		{
			var selectedComponent = SelectedDisplayedComponent;

			if (selectedComponent != null)
			{
				foreach (var component in _exportedComponents.Values)
				{
					if (!ReferenceEquals(component, selectedComponent) && !component.IsLocked)
					{
						component.IsPassworded = selectedComponent.IsPassworded;

						if (selectedComponent.IsPassworded)
						{
							component.Password = selectedComponent.Password;
							component.IsReadOnly = selectedComponent.IsReadOnly;

							if (selectedComponent.IsReadOnly)
							{
								component.IsCopyingDenied = selectedComponent.IsCopyingDenied;
								component.IsExportingDenied = selectedComponent.IsExportingDenied;
								component.UseEnablement = selectedComponent.UseEnablement;

								if (selectedComponent.UseEnablement)
									component.Enablement = selectedComponent.Enablement;
							}
						}
					}
				}
			}
		}

		#endregion

		/// <summary>
		/// Returns true only when a component is selected and the dialog ends with OK. Stores the
		/// entered text as Password but leaves IsPassworded to the caller.
		/// </summary>
		private bool setPassword()
		{
			var componentInfo = SelectedDisplayedComponent;

			if (componentInfo != null)
			{
				var form = new TextEntryDialog();

				form.Mode = TextEntryFormMode.SetPassword;

				if (form.ShowDialog() == DialogResult.OK)
				{
					componentInfo.Password = form.EnteredText;

					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Pre-fills the dialog with the current enablement string. On OK it stores the text
		/// converted back to a number. It returns false on cancel or when nothing is selected.
		/// </summary>
		private bool enterEnablement()
		{
			var componentInfo = SelectedDisplayedComponent;

			if (componentInfo != null)
			{
				var form = new TextEntryDialog();

				form.Mode = TextEntryFormMode.EnterEnablement;
				form.EnteredText = componentInfo.Enablement == null ? null : ICUtil.ConvertEnablementToString(componentInfo.Enablement.Value);

				if (form.ShowDialog() == DialogResult.OK)
				{
					componentInfo.Enablement = ICUtil.ConvertEnablementToNumber(form.EnteredText);
					return true;
				}
			}

			return false;
		}

		private void setEnablementButtonClick(object sender, EventArgs e)
		{
			if (enterEnablement())
				UpdateDisplayedSelectedComponentInfo();
		}

		#region Windows Form Generated Code

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();

			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the layout from resources and wires every handler, so the event methods above
		/// only run after this call in the constructor.
		/// </summary>
		private void InitializeComponent()
		{
			var resources = new ComponentResourceManager(typeof(SpecifyPermissionsPageControl));
			_enablementTextBox = new QUAREVIA.Framework.UI.Controls.TextBox.TextBox();
			_setEnablementButton = new QUAREVIA.Framework.UI.Controls.Button.Button();
			_unlockButton = new QUAREVIA.Framework.UI.Controls.Button.Button();
			_useEnablementCheckBox = new QUAREVIA.Framework.UI.Controls.CheckBox.CheckBox();
			_applySettingsToAllButton = new QUAREVIA.Framework.UI.Controls.Button.Button();
			_isDenyExportCheckBox = new QUAREVIA.Framework.UI.Controls.CheckBox.CheckBox();
			_isDenyCopyCheckBox = new QUAREVIA.Framework.UI.Controls.CheckBox.CheckBox();
			_isReadonlyCheckBox = new QUAREVIA.Framework.UI.Controls.CheckBox.CheckBox();
			_isPasswordedCheckBox = new QUAREVIA.Framework.UI.Controls.CheckBox.CheckBox();
			_creatorLabel = new LabelControl();
			_typeLabel = new LabelControl();
			_setPasswordButton = new QUAREVIA.Framework.UI.Controls.Button.Button();
			_selectedComponentsListBox = new QUAREVIA.ICSupportTools.ExportImport.Controls.ListBoxControlEx();
			_componentTypeComboBox = new QUAREVIA.Framework.UI.Controls.ComboBox.DropDownList();
			var tableLayoutPanel = new TableLayoutPanel();
			var rightPanel = new Panel();
			var separator = new QUAREVIA.Framework.UI.Controls.Separator.Separator();
			var exportSettingsCaptionLabel = new LabelControl();
			var typeCaptionLabel = new LabelControl();
			var creatorCaptionLabel = new LabelControl();
			var notExportedComponentsLabel = new LabelControl();
			var leftPanel = new Panel();
			var selectedComponentsCaptionLabel = new LabelControl();
			ContentPanel.SuspendLayout();
			tableLayoutPanel.SuspendLayout();
			rightPanel.SuspendLayout();
			leftPanel.SuspendLayout();
			((ISupportInitialize)_selectedComponentsListBox).BeginInit();
			SuspendLayout();
			// 
			// CaptionLabel
			// 
			CaptionLabel.Appearance.Font = new Font("Arial", 11.25F, FontStyle.Bold, GraphicsUnit.Point, 204);
			CaptionLabel.Appearance.ForeColor = Color.FromArgb(51, 51, 51);
			CaptionLabel.Appearance.Options.UseFont = true;
			CaptionLabel.Appearance.Options.UseForeColor = true;
			resources.ApplyResources(CaptionLabel, "CaptionLabel");
			// 
			// DetailsLabel
			// 
			DetailsLabel.Appearance.ForeColor = Color.FromArgb(51, 51, 51);
			DetailsLabel.Appearance.Options.UseForeColor = true;
			DetailsLabel.Appearance.Options.UseTextOptions = true;
			DetailsLabel.Appearance.TextOptions.VAlignment = VertAlignment.Top;
			DetailsLabel.Appearance.TextOptions.WordWrap = WordWrap.Wrap;
			resources.ApplyResources(DetailsLabel, "DetailsLabel");
			// 
			// ContentPanel
			// 
			ContentPanel.Controls.Add(tableLayoutPanel);
			resources.ApplyResources(ContentPanel, "ContentPanel");
			// 
			// _tableLayoutPanel
			// 
			resources.ApplyResources(tableLayoutPanel, "_tableLayoutPanel");
			tableLayoutPanel.Controls.Add(rightPanel, 1, 1);
			tableLayoutPanel.Controls.Add(notExportedComponentsLabel, 0, 0);
			tableLayoutPanel.Controls.Add(leftPanel, 0, 1);
			tableLayoutPanel.Name = "_tableLayoutPanel";
			// 
			// _rightPanel
			// 
			rightPanel.Controls.Add(_enablementTextBox);
			rightPanel.Controls.Add(separator);
			rightPanel.Controls.Add(_setEnablementButton);
			rightPanel.Controls.Add(_unlockButton);
			rightPanel.Controls.Add(_useEnablementCheckBox);
			rightPanel.Controls.Add(_applySettingsToAllButton);
			rightPanel.Controls.Add(_isDenyExportCheckBox);
			rightPanel.Controls.Add(exportSettingsCaptionLabel);
			rightPanel.Controls.Add(_isDenyCopyCheckBox);
			rightPanel.Controls.Add(_isReadonlyCheckBox);
			rightPanel.Controls.Add(typeCaptionLabel);
			rightPanel.Controls.Add(_isPasswordedCheckBox);
			rightPanel.Controls.Add(creatorCaptionLabel);
			rightPanel.Controls.Add(_creatorLabel);
			rightPanel.Controls.Add(_typeLabel);
			rightPanel.Controls.Add(_setPasswordButton);
			resources.ApplyResources(rightPanel, "_rightPanel");
			rightPanel.Name = "_rightPanel";
			// 
			// _enablementTextBox
			// 
			_enablementTextBox.BorderColor = Color.FromArgb(60, 60, 60);
			_enablementTextBox.BorderShadowColor = Color.FromArgb(186, 187, 184);
			_enablementTextBox.BorderStyle = BorderStyle.FixedSingle;
			_enablementTextBox.FocusFrameColor = Color.FromArgb(186, 187, 184);
			resources.ApplyResources(_enablementTextBox, "_enablementTextBox");
			_enablementTextBox.Name = "_enablementTextBox";
			_enablementTextBox.ReadOnly = true;
			_enablementTextBox.TabStop = false;
			_enablementTextBox.TextValidator = null;
			// 
			// _separator
			// 
			resources.ApplyResources(separator, "_separator");
			separator.Name = "_separator";
			separator.Orientation = Orientation.Vertical;
			separator.Size = new Size(1, 393);
			// 
			// _setEnablementButton
			// 
			_setEnablementButton.Appearance = AppearanceStyle.Light;
			_setEnablementButton.AutoHeight = false;
			resources.ApplyResources(_setEnablementButton, "_setEnablementButton");
			_setEnablementButton.Image = null;
			_setEnablementButton.Name = "_setEnablementButton";
			_setEnablementButton.Toggle2 = false;
			_setEnablementButton.UseVisualStyleBackColor = true;
			_setEnablementButton.Click += setEnablementButtonClick;
			// 
			// _unlockButton
			// 
			_unlockButton.Appearance = AppearanceStyle.Light;
			_unlockButton.AutoHeight = false;
			resources.ApplyResources(_unlockButton, "_unlockButton");
			_unlockButton.Image = null;
			_unlockButton.Name = "_unlockButton";
			_unlockButton.Toggle2 = false;
			_unlockButton.UseVisualStyleBackColor = true;
			_unlockButton.Click += unlockButtonClick;
			// 
			// _useEnablementCheckBox
			// 
			resources.ApplyResources(_useEnablementCheckBox, "_useEnablementCheckBox");
			_useEnablementCheckBox.FocusRectangleColor = Color.FromArgb(119, 119, 119);
			_useEnablementCheckBox.FocusTextColor = Color.FromArgb(51, 51, 51);
			_useEnablementCheckBox.Name = "_useEnablementCheckBox";
			_useEnablementCheckBox.UseVisualStyleBackColor = true;
			_useEnablementCheckBox.CheckedChanged += useEnablementCheckBoxCheckedChanged;
			// 
			// _applySettingsToAllButton
			// 
			_applySettingsToAllButton.Appearance = AppearanceStyle.Light;
			_applySettingsToAllButton.AutoHeight = false;
			resources.ApplyResources(_applySettingsToAllButton, "_applySettingsToAllButton");
			_applySettingsToAllButton.Image = null;
			_applySettingsToAllButton.Name = "_applySettingsToAllButton";
			_applySettingsToAllButton.Toggle2 = false;
			_applySettingsToAllButton.UseVisualStyleBackColor = true;
			_applySettingsToAllButton.Click += applySettingsToAllButtonClick;
			// 
			// _isDenyExportCheckBox
			// 
			resources.ApplyResources(_isDenyExportCheckBox, "_isDenyExportCheckBox");
			_isDenyExportCheckBox.FocusRectangleColor = Color.FromArgb(119, 119, 119);
			_isDenyExportCheckBox.FocusTextColor = Color.FromArgb(51, 51, 51);
			_isDenyExportCheckBox.Name = "_isDenyExportCheckBox";
			_isDenyExportCheckBox.UseVisualStyleBackColor = true;
			_isDenyExportCheckBox.CheckedChanged += isDenyExportCheckBoxCheckedChanged;
			// 
			// _exportSettingsCaptionLabel
			// 
			exportSettingsCaptionLabel.Appearance.Font = new Font("Tahoma", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 204);
			exportSettingsCaptionLabel.Appearance.ForeColor = Color.FromArgb(51, 51, 51);
			exportSettingsCaptionLabel.Appearance.Options.UseFont = true;
			exportSettingsCaptionLabel.Appearance.Options.UseForeColor = true;
			resources.ApplyResources(exportSettingsCaptionLabel, "_exportSettingsCaptionLabel");
			exportSettingsCaptionLabel.Name = "_exportSettingsCaptionLabel";
			// 
			// _isDenyCopyCheckBox
			// 
			resources.ApplyResources(_isDenyCopyCheckBox, "_isDenyCopyCheckBox");
			_isDenyCopyCheckBox.FocusRectangleColor = Color.FromArgb(119, 119, 119);
			_isDenyCopyCheckBox.FocusTextColor = Color.FromArgb(51, 51, 51);
			_isDenyCopyCheckBox.Name = "_isDenyCopyCheckBox";
			_isDenyCopyCheckBox.UseVisualStyleBackColor = true;
			_isDenyCopyCheckBox.CheckedChanged += isDenyCopyCheckBoxCheckedChanged;
			// 
			// _isReadonlyCheckBox
			// 
			resources.ApplyResources(_isReadonlyCheckBox, "_isReadonlyCheckBox");
			_isReadonlyCheckBox.FocusRectangleColor = Color.FromArgb(119, 119, 119);
			_isReadonlyCheckBox.FocusTextColor = Color.FromArgb(51, 51, 51);
			_isReadonlyCheckBox.Name = "_isReadonlyCheckBox";
			_isReadonlyCheckBox.UseVisualStyleBackColor = true;
			_isReadonlyCheckBox.CheckedChanged += isReadonlyCheckBoxCheckedChanged;
			// 
			// _typeCaptionLabel
			// 
			typeCaptionLabel.Appearance.ForeColor = Color.FromArgb(51, 51, 51);
			typeCaptionLabel.Appearance.Options.UseForeColor = true;
			resources.ApplyResources(typeCaptionLabel, "_typeCaptionLabel");
			typeCaptionLabel.Name = "_typeCaptionLabel";
			// 
			// _isPasswordedCheckBox
			// 
			resources.ApplyResources(_isPasswordedCheckBox, "_isPasswordedCheckBox");
			_isPasswordedCheckBox.FocusRectangleColor = Color.FromArgb(119, 119, 119);
			_isPasswordedCheckBox.FocusTextColor = Color.FromArgb(51, 51, 51);
			_isPasswordedCheckBox.Name = "_isPasswordedCheckBox";
			_isPasswordedCheckBox.UseVisualStyleBackColor = true;
			_isPasswordedCheckBox.CheckedChanged += isPasswordedCheckBoxCheckedChanged;
			// 
			// _creatorCaptionLabel
			// 
			creatorCaptionLabel.Appearance.ForeColor = Color.FromArgb(51, 51, 51);
			creatorCaptionLabel.Appearance.Options.UseForeColor = true;
			resources.ApplyResources(creatorCaptionLabel, "_creatorCaptionLabel");
			creatorCaptionLabel.Name = "_creatorCaptionLabel";
			// 
			// _creatorLabel
			// 
			_creatorLabel.Appearance.ForeColor = Color.FromArgb(100, 100, 100);
			_creatorLabel.Appearance.Options.UseForeColor = true;
			resources.ApplyResources(_creatorLabel, "_creatorLabel");
			_creatorLabel.Name = "_creatorLabel";
			// 
			// _typeLabel
			// 
			_typeLabel.Appearance.ForeColor = Color.FromArgb(100, 100, 100);
			_typeLabel.Appearance.Options.UseForeColor = true;
			resources.ApplyResources(_typeLabel, "_typeLabel");
			_typeLabel.Name = "_typeLabel";
			// 
			// _setPasswordButton
			// 
			_setPasswordButton.Appearance = AppearanceStyle.Light;
			_setPasswordButton.AutoHeight = false;
			resources.ApplyResources(_setPasswordButton, "_setPasswordButton");
			_setPasswordButton.Image = null;
			_setPasswordButton.Name = "_setPasswordButton";
			_setPasswordButton.Toggle2 = false;
			_setPasswordButton.UseVisualStyleBackColor = true;
			_setPasswordButton.Click += setPasswordButtonClick;
			// 
			// _notExportedComponentsLabel
			// 
			resources.ApplyResources(notExportedComponentsLabel, "_notExportedComponentsLabel");
			notExportedComponentsLabel.Appearance.Options.UseTextOptions = true;
			notExportedComponentsLabel.Appearance.TextOptions.VAlignment = VertAlignment.Top;
			notExportedComponentsLabel.Appearance.TextOptions.WordWrap = WordWrap.Wrap;
			tableLayoutPanel.SetColumnSpan(notExportedComponentsLabel, 2);
			notExportedComponentsLabel.Name = "_notExportedComponentsLabel";
			// 
			// _leftPanel
			// 
			leftPanel.Controls.Add(_selectedComponentsListBox);
			leftPanel.Controls.Add(selectedComponentsCaptionLabel);
			leftPanel.Controls.Add(_componentTypeComboBox);
			resources.ApplyResources(leftPanel, "_leftPanel");
			leftPanel.Name = "_leftPanel";
			// 
			// _selectedComponentsListBox
			// 
			resources.ApplyResources(_selectedComponentsListBox, "_selectedComponentsListBox");
			_selectedComponentsListBox.Appearance.Options.UseTextOptions = true;
			_selectedComponentsListBox.Appearance.TextOptions.Trimming = Trimming.EllipsisCharacter;
			_selectedComponentsListBox.DisplayMember = "Name";
			_selectedComponentsListBox.LookAndFeel.UseDefaultLookAndFeel = false;
			_selectedComponentsListBox.LookAndFeel.UseWindowsXPTheme = true;
			_selectedComponentsListBox.Name = "_selectedComponentsListBox";
			_selectedComponentsListBox.ValueMember = "ID";
			_selectedComponentsListBox.SelectedValueChanged += selectedComponentsListBoxSelectedValueChanged;
			// 
			// _selectedComponentsCaptionLabel
			// 
			selectedComponentsCaptionLabel.Appearance.Font = new Font("Tahoma", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 204);
			selectedComponentsCaptionLabel.Appearance.ForeColor = Color.FromArgb(51, 51, 51);
			selectedComponentsCaptionLabel.Appearance.Options.UseFont = true;
			selectedComponentsCaptionLabel.Appearance.Options.UseForeColor = true;
			resources.ApplyResources(selectedComponentsCaptionLabel, "_selectedComponentsCaptionLabel");
			selectedComponentsCaptionLabel.Name = "_selectedComponentsCaptionLabel";
			// 
			// _componentTypeComboBox
			// 
			_componentTypeComboBox.Appearance = AppearanceStyle.Light;
			_componentTypeComboBox.DisplayMember = "Description";
			_componentTypeComboBox.DropDownWidth = 153;
			resources.ApplyResources(_componentTypeComboBox, "_componentTypeComboBox");
			_componentTypeComboBox.FormattingEnabled = true;
			_componentTypeComboBox.InactiveBackgroundGradient = new DoubleColor(Color.FromArgb(186, 186, 186), Color.FromArgb(176, 176, 176));
			_componentTypeComboBox.InactiveThumbBackgroundGradient = new DoubleColor(Color.FromArgb(149, 149, 149), Color.FromArgb(139, 139, 139));
			_componentTypeComboBox.MouseOverBackgroundGradient = new DoubleColor(Color.FromArgb(242, 242, 242), Color.FromArgb(237, 237, 237));
			_componentTypeComboBox.MouseOverThumbBackgroundGradient = new DoubleColor(Color.FromArgb(199, 199, 199), Color.FromArgb(189, 189, 189));
			_componentTypeComboBox.Name = "_componentTypeComboBox";
			_componentTypeComboBox.NextFocus = null;
			_componentTypeComboBox.NormalBackgroundGradient = new DoubleColor(Color.FromArgb(222, 222, 222), Color.FromArgb(212, 212, 212));
			_componentTypeComboBox.NormalBorderTopLeftColor = Color.White;
			_componentTypeComboBox.NormalThumbBackgroundGradient = new DoubleColor(Color.FromArgb(173, 173, 173), Color.FromArgb(163, 163, 163));
			_componentTypeComboBox.PressedBackgroundGradient = new DoubleColor(Color.FromArgb(196, 196, 196), Color.FromArgb(186, 186, 186));
			_componentTypeComboBox.PressedThumbBackgroundGradient = new DoubleColor(Color.FromArgb(148, 148, 148), Color.FromArgb(138, 138, 138));
			_componentTypeComboBox.ValueMember = "ID";
			_componentTypeComboBox.SelectedValueChanged += componentTypeComboBoxSelectedValueChanged;
			// 
			// SpecifyPermissionsPageControl
			// 
			resources.ApplyResources(this, "$this");
			AutoScaleMode = AutoScaleMode.Font;
			MinimumSize = new Size(494, 374);
			Name = "SpecifyPermissionsPageControl";
			Controls.SetChildIndex(DetailsLabel, 0);
			Controls.SetChildIndex(CaptionLabel, 0);
			ContentPanel.ResumeLayout(false);
			tableLayoutPanel.ResumeLayout(false);
			rightPanel.ResumeLayout(false);
			rightPanel.PerformLayout();
			leftPanel.ResumeLayout(false);
			leftPanel.PerformLayout();
			((ISupportInitialize)_selectedComponentsListBox).EndInit();
			ResumeLayout(false);
			PerformLayout();
		}

		#endregion

		#endregion
	}
}
