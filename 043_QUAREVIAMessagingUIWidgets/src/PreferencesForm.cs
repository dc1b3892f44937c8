/*
 * Edits the message center's local preferences in a fixed dialog whose checkboxes and timeout
 * combo box are bound to one preferences object. The dependency injector hands over the
 * preferences manager through InjectComponent, which loads that object, and the constructor then
 * adds it to a binding source. User edits write straight into that object. A change notifier
 * watches the form's controls and enables Apply while anything is dirty. Apply and OK give the
 * same object back to the manager, while Cancel and the caption's close button only close the
 * form.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Components;
using QUAREVIA.Framework.UI.Controls.ChangeNotifier;
using QUAREVIA.Framework.UI.Controls.WindowFrame;
using QUAREVIA.Framework.UI.Gadgets;
using QUAREVIA.IM.Service.ClientContract;
using QUAREVIA.Messaging.Service.ClientContract;

using WindowFrame = QUAREVIA.Framework.UI.Controls.WindowFrame.WindowFrame;
using IPreferencesManager = QUAREVIA.Messaging.Service.ClientContract.IPreferencesManager;

namespace QUAREVIA.Messaging.UI.Widgets
{
	public class PreferencesForm:WindowFrame, IConsumer<IPreferencesManager>, IHelpful
	{
		private static readonly string MESSAGECENTER_PREFERENCES_CAPTION = "Message Center - Preferences";
		/// <summary>
		/// Null until injected; while it is null, loading and saving both do nothing.
		/// </summary>
		private IPreferencesManager _preferencesManager;
		private IMessageCenterLocalPreferences _localPreferences;

		private IContainer components;
		private QUAREVIA.Framework.UI.Controls.CheckBox.CheckBox _showQUAREVIALogsCheckbox;
		private QUAREVIA.Framework.UI.Controls.ComboBox.ComboBox _notificationTimeoutCombobox;
		private Panel _confirmPanel;
		private QUAREVIA.Framework.UI.Controls.Button.Button _applyButton;
		private QUAREVIA.Framework.UI.Controls.Button.Button _cancelButton;
		private QUAREVIA.Framework.UI.Controls.Button.Button _okButton;
		private QUAREVIA.Framework.UI.Controls.CheckBox.CheckBox _showQUAREVIAMessagesCheckbox;
		private QUAREVIA.Framework.UI.Controls.CheckBox.CheckBox _archiveMessageOnExitCheckbox;
		private BindingSource _localPreferencesBindingSource;
		private BindingSource _timeoutDataRowBindingSource;

		/// <summary>
		/// Tracks edits in subscribed controls; its Dirty flag decides whether Apply is enabled.
		/// </summary>
		private ControlChangeNotifier _changeNotifier = new ControlChangeNotifier ();

		public PreferencesForm()
		{
			// Registered first, so if the manager is injected during this call, preferences are
			// loaded before they are bound below.
			DependencyInjector.AddConsumer<IPreferencesManager>(this);
			InitializeComponent();
			initCaption ();
			setUpTimeouts ();
			// The binding source keeps this reference; assigning a new object to _localPreferences
			// afterwards does not rebind the controls.
			_localPreferencesBindingSource.Add (_localPreferences);

      _changeNotifier.DirtyChanged += _changeNotifier_DirtyChanged;
      _changeNotifier.Subscribe(this);
		}

    public HelpId HelpId
    {
      get { return HelpId.ConfiguringMC; }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }

      if (disposing)
      {
        _changeNotifier.DirtyChanged -= _changeNotifier_DirtyChanged;

        // Removal from the injector is wrapped so that any exception it throws cannot stop base
        // disposal.
        try
        {
          DependencyInjector.RemoveConsumer<IPreferencesManager>(this);
        }
        catch
        {}
      }

      base.Dispose (disposing);
    }

		private void initCaption()
		{
			Caption = new BaseCaption().Control;
			Caption.Frame = this;
			Caption.ShowTitle = true;
			Caption.Text = MESSAGECENTER_PREFERENCES_CAPTION;			
			Caption.MaxVisible = MaximizeBox = false;
			Caption.MinVisible = MinimizeBox = false;
			// Closing from the caption takes the same path as Cancel, so the form closes without
			// saving.
			Caption.CloseButtonClick += _cancelButton_Click;
			Caption.ContextMenuStrip = new MCCaptionContextMenu ();
		}

    private void _cancelButton_Click(object sender, EventArgs e)
    {
      Close();
    }

    private void _changeNotifier_DirtyChanged(object sender, EventArgs e)
    {
      _applyButton.Enabled = _changeNotifier.Dirty;
    }

    private void _okButton_Click(object sender, EventArgs e)
    {
      // Saving runs before closing, so the preferences reach the manager while the form still
      // exists.
      _applyButton_Click(sender, e);
      _cancelButton_Click(sender, e);
    }

    private void _applyButton_Click(object sender, EventArgs e)
    {
      savePreferences();
      // Marks the saved state as clean; Apply's enabled state follows Dirty through DirtyChanged.
      _changeNotifier.Dirty = false;
    }

		private void savePreferences()
		{
			if (_preferencesManager != null)
			{
				// Passes back the same instance the controls edit, because each binding updates it
				// as soon as a property changes.
				_preferencesManager.SetLocalPreferences (_localPreferences);
			}
		}

		private void loadPreferences()
		{
			if (_preferencesManager != null)
			{
				_localPreferences = _preferencesManager.GetLocalPreferences ();
			}
		}

    #region IConsumer<IPreferencesManager> Members
    /// <summary>
    /// Called by the dependency injector; it stores the manager and at once replaces
    /// _localPreferences with the preferences the manager returns.
    /// </summary>
    public void InjectComponent(IPreferencesManager component)
    {
      _preferencesManager = component;

			loadPreferences ();
    }
		#endregion

		#region SetUpTimeout
		/// <summary>
		/// The combo shows DisplayValue and writes Value into NotificationTimeout, so picking "5
		/// seconds" stores 5.
		/// </summary>
		private void setUpTimeouts()
		{
			_timeoutDataRowBindingSource.Add (new TimeoutDataRow ("2 seconds", 2));
			_timeoutDataRowBindingSource.Add (new TimeoutDataRow ("5 seconds", 5));
			_timeoutDataRowBindingSource.Add (new TimeoutDataRow ("10 seconds", 10));
		}
		#endregion

		#region Component Designer generated code
		/// <summary>
		/// All three preference bindings use OnPropertyChanged, so each click or selection updates
		/// the preferences object immediately.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new Container();
			this._showQUAREVIALogsCheckbox = new QUAREVIA.Framework.UI.Controls.CheckBox.CheckBox();
			this._localPreferencesBindingSource = new BindingSource(this.components);
			this._notificationTimeoutCombobox = new QUAREVIA.Framework.UI.Controls.ComboBox.ComboBox();
			this._timeoutDataRowBindingSource = new BindingSource(this.components);
			this._confirmPanel = new Panel();
			this._applyButton = new QUAREVIA.Framework.UI.Controls.Button.Button();
			this._cancelButton = new QUAREVIA.Framework.UI.Controls.Button.Button();
			this._okButton = new QUAREVIA.Framework.UI.Controls.Button.Button();
			this._showQUAREVIAMessagesCheckbox = new QUAREVIA.Framework.UI.Controls.CheckBox.CheckBox();
			this._archiveMessageOnExitCheckbox = new QUAREVIA.Framework.UI.Controls.CheckBox.CheckBox();
			Label showPopupNotificationLabel = new Label();
			Label popupNotificationHint = new Label();
			Label showQUAREVIALogsHint = new Label();
			Label showQUAREVIAMessagesHint = new Label();
			Label notificationTimeoutLabel = new Label();
			this._panelView.SuspendLayout();
			((ISupportInitialize)(this._localPreferencesBindingSource)).BeginInit();
			((ISupportInitialize)(this._timeoutDataRowBindingSource)).BeginInit();
			this._confirmPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// _panelView
			// 
			this._panelView.BackColor = Color.FromArgb(233, 233, 233);
			this._panelView.Controls.Add(this._archiveMessageOnExitCheckbox);
			this._panelView.Controls.Add(notificationTimeoutLabel);
			this._panelView.Controls.Add(showQUAREVIAMessagesHint);
			this._panelView.Controls.Add(showQUAREVIALogsHint);
			this._panelView.Controls.Add(this._showQUAREVIAMessagesCheckbox);
			this._panelView.Controls.Add(this._confirmPanel);
			this._panelView.Controls.Add(this._notificationTimeoutCombobox);
			this._panelView.Controls.Add(this._showQUAREVIALogsCheckbox);
			this._panelView.Controls.Add(popupNotificationHint);
			this._panelView.Controls.Add(showPopupNotificationLabel);
			this._panelView.Size = new Size(516, 258);
			// 
			// _showPopupNotificationLabel
			// 
			showPopupNotificationLabel.AutoSize = true;
			showPopupNotificationLabel.Font = new Font("Tahoma", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(204)));
			showPopupNotificationLabel.Location = new Point(18, 16);
			showPopupNotificationLabel.Name = "_showPopupNotificationLabel";
			showPopupNotificationLabel.Size = new Size(187, 14);
			showPopupNotificationLabel.TabIndex = 0;
			showPopupNotificationLabel.Text = "Show popup notification for:";
			// 
			// _popupNotificationHint
			// 
			popupNotificationHint.AutoSize = true;
			popupNotificationHint.Font = new Font("Tahoma", 9.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
			popupNotificationHint.Location = new Point(18, 39);
			popupNotificationHint.Name = "_popupNotificationHint";
			popupNotificationHint.Size = new Size(370, 16);
			popupNotificationHint.TabIndex = 1;
			popupNotificationHint.Text = "Popup notifications will appear in lower right corner of window.";
			// 
			// _showQUAREVIALogsHint
			// 
			showQUAREVIALogsHint.AutoSize = true;
			showQUAREVIALogsHint.Font = new Font("Tahoma", 9.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
			showQUAREVIALogsHint.Location = new Point(35, 87);
			showQUAREVIALogsHint.Name = "_showQUAREVIALogsHint";
			showQUAREVIALogsHint.Size = new Size(148, 16);
			showQUAREVIALogsHint.TabIndex = 3;
			showQUAREVIALogsHint.Text = "(System messages)";
			// 
			// _showQUAREVIAMessagesHint
			// 
			showQUAREVIAMessagesHint.AutoSize = true;
			showQUAREVIAMessagesHint.Font = new Font("Tahoma", 9.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
			showQUAREVIAMessagesHint.Location = new Point(35, 135);
			showQUAREVIAMessagesHint.Name = "_showQUAREVIAMessagesHint";
			showQUAREVIAMessagesHint.Size = new Size(176, 16);
			showQUAREVIAMessagesHint.TabIndex = 5;
			showQUAREVIAMessagesHint.Text = "(CSP and industry messages)";
			// 
			// _notificationTimeoutLabel
			// 
			notificationTimeoutLabel.AutoSize = true;
			notificationTimeoutLabel.Font = new Font("Tahoma", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(204)));
			notificationTimeoutLabel.Location = new Point(18, 160);
			notificationTimeoutLabel.Name = "_notificationTimeoutLabel";
			notificationTimeoutLabel.Size = new Size(379, 14);
			notificationTimeoutLabel.TabIndex = 6;
			notificationTimeoutLabel.Text = "Low priority and alert popup notifications should close after";
			// 
			// _showQUAREVIALogsCheckbox
			// 
			this._showQUAREVIALogsCheckbox.AutoSize = true;
			this._showQUAREVIALogsCheckbox.DataBindings.Add(new Binding("Checked", this._localPreferencesBindingSource, "ShowQUAREVIALogs", true, DataSourceUpdateMode.OnPropertyChanged));
			this._showQUAREVIALogsCheckbox.Font = new Font("Tahoma", 10F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
			this._showQUAREVIALogsCheckbox.Location = new Point(21, 64);
			this._showQUAREVIALogsCheckbox.Name = "_showQUAREVIALogsCheckbox";
			this._showQUAREVIALogsCheckbox.Size = new Size(88, 21);
			this._showQUAREVIALogsCheckbox.TabIndex = 2;
			this._showQUAREVIALogsCheckbox.Text = "System Logs";
			this._showQUAREVIALogsCheckbox.UseVisualStyleBackColor = true;
			// 
			// _localPreferencesBindingSource
			// 
			this._localPreferencesBindingSource.DataSource = typeof(IMessageCenterLocalPreferences);
			// 
			// _notificationTimeoutCombobox
			// 
			this._notificationTimeoutCombobox.DataBindings.Add(new Binding("SelectedValue", this._localPreferencesBindingSource, "NotificationTimeout", true, DataSourceUpdateMode.OnPropertyChanged));
			this._notificationTimeoutCombobox.DataSource = this._timeoutDataRowBindingSource;
			this._notificationTimeoutCombobox.DisplayMember = "DisplayValue";
			this._notificationTimeoutCombobox.DropDownWidth = 92;
			this._notificationTimeoutCombobox.FormattingEnabled = true;
			this._notificationTimeoutCombobox.Location = new Point(403, 155);
			this._notificationTimeoutCombobox.Name = "_notificationTimeoutCombobox";
			this._notificationTimeoutCombobox.NextFocus = null;
			this._notificationTimeoutCombobox.Size = new Size(92, 25);
			this._notificationTimeoutCombobox.TabIndex = 7;
			this._notificationTimeoutCombobox.ValueMember = "Value";
			// 
			// _timeoutDataRowBindingSource
			// 
			this._timeoutDataRowBindingSource.DataSource = typeof(TimeoutDataRow);
			// 
			// _confirmPanel
			// 
			this._confirmPanel.Controls.Add(this._applyButton);
			this._confirmPanel.Controls.Add(this._cancelButton);
			this._confirmPanel.Controls.Add(this._okButton);
			this._confirmPanel.Dock = DockStyle.Bottom;
			this._confirmPanel.Location = new Point(0, 221);
			this._confirmPanel.Name = "_confirmPanel";
			this._confirmPanel.Size = new Size(516, 37);
			this._confirmPanel.TabIndex = 9;
			this._confirmPanel.BackColor = Color.FromArgb(172, 168, 153);
			// 
			// _applyButton
			// 
			this._applyButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this._applyButton.Enabled = false;
			this._applyButton.Image = null;
			this._applyButton.Location = new Point(421, 6);
			this._applyButton.Name = "_applyButton";
			this._applyButton.ShowDefaultCues = false;
			this._applyButton.Size = new Size(70, 25);
			this._applyButton.TabIndex = 2;
			this._applyButton.Text = "Apply";
			this._applyButton.UseVisualStyleBackColor = true;
			this._applyButton.Click += new EventHandler(this._applyButton_Click);
			// 
			// _cancelButton
			// 
			this._cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this._cancelButton.DialogResult = DialogResult.Cancel;
			this._cancelButton.Image = null;
			this._cancelButton.Location = new Point(340, 6);
			this._cancelButton.Name = "_cancelButton";
			this._cancelButton.ShowDefaultCues = false;
			this._cancelButton.Size = new Size(75, 25);
			this._cancelButton.TabIndex = 1;
			this._cancelButton.Text = "Cancel";
			this._cancelButton.UseVisualStyleBackColor = true;
			this._cancelButton.Click += new EventHandler(this._cancelButton_Click);
			// 
			// _okButton
			// 
			this._okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this._okButton.DialogResult = DialogResult.OK;
			this._okButton.Image = null;
			this._okButton.Location = new Point(259, 6);
			this._okButton.Name = "_okButton";
			this._okButton.ShowDefaultCues = false;
			this._okButton.Size = new Size(75, 25);
			this._okButton.TabIndex = 0;
			this._okButton.Text = "OK";
			this._okButton.UseVisualStyleBackColor = true;
			this._okButton.Click += new EventHandler(this._okButton_Click);
			// 
			// _showQUAREVIAMessagesCheckbox
			// 
			this._showQUAREVIAMessagesCheckbox.AutoSize = true;
			this._showQUAREVIAMessagesCheckbox.DataBindings.Add(new Binding("Checked", this._localPreferencesBindingSource, "ShowQUAREVIAMessages", true, DataSourceUpdateMode.OnPropertyChanged));
			this._showQUAREVIAMessagesCheckbox.Font = new Font("Tahoma", 10F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
			this._showQUAREVIAMessagesCheckbox.Location = new Point(21, 112);
			this._showQUAREVIAMessagesCheckbox.Name = "_showQUAREVIAMessagesCheckbox";
			this._showQUAREVIAMessagesCheckbox.Size = new Size(116, 21);
			this._showQUAREVIAMessagesCheckbox.TabIndex = 4;
			this._showQUAREVIAMessagesCheckbox.Text = "System Messages";
			this._showQUAREVIAMessagesCheckbox.UseVisualStyleBackColor = true;
			// 
			// _archiveMessagesOnExitCheckbox
			// 
			this._archiveMessageOnExitCheckbox.AutoSize = true;
			this._archiveMessageOnExitCheckbox.DataBindings.Add(new Binding("Checked", this._localPreferencesBindingSource, "ArchiveMessagesOnExit", true, DataSourceUpdateMode.OnPropertyChanged));
			this._archiveMessageOnExitCheckbox.Font = new Font("Tahoma", 10F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(204)));
			this._archiveMessageOnExitCheckbox.Location = new Point(21, 183);
			this._archiveMessageOnExitCheckbox.Name = "_archiveMessagesOnExitCheckbox";
			this._archiveMessageOnExitCheckbox.Size = new Size(340, 21);
			this._archiveMessageOnExitCheckbox.TabIndex = 8;
			this._archiveMessageOnExitCheckbox.Text = "Archive messages in message center on exit";
			this._archiveMessageOnExitCheckbox.UseVisualStyleBackColor = true;
			// 
			// PreferencesForm
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.ShowInTaskbar = false;
			this.MinimumSize = new Size(57, 13);
			this.Name = "PreferencesForm";
			this.Text = MESSAGECENTER_PREFERENCES_CAPTION;
			this.ViewClientSize = new Size(516, 258);
			this._panelView.ResumeLayout(false);
			this._panelView.PerformLayout();
			((ISupportInitialize)(this._localPreferencesBindingSource)).EndInit();
			((ISupportInitialize)(this._timeoutDataRowBindingSource)).EndInit();
			this._confirmPanel.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
	}

	/// <summary>
	/// Immutable entry in the timeout list, made of a required caption and an integer value.
	/// </summary>
	public sealed class TimeoutDataRow
	{
		private string _displayValue;
		private int _value;

		public TimeoutDataRow (string displayValue, int value)
		{
			// Null or empty text is rejected, so every row has visible text in the combo.
			if (string.IsNullOrEmpty (displayValue))
			{
				throw new ArgumentException ("displayValue can't be null or empty");
			}

			_displayValue = displayValue;
			_value = value;
		}

		public string DisplayValue
		{
			get { return _displayValue; }
		}

		public int Value
		{
			get { return _value; }
		}

		/// <summary>
		/// Returns the caption, so the row still reads correctly where DisplayMember is not
		/// applied.
		/// </summary>
		public override string ToString ()
		{
			return DisplayValue;
		}
	}
}
