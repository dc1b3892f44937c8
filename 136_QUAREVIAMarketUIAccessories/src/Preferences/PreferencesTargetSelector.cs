/*
 * Lets the user pick where preferences are saved, using four radio buttons and a check box for
 * applying the choice to new views of the type. The four buttons are registered in a
 * RadioButtonGroup under PreferencesTarget keys, and callers read and set the selected target
 * through the group exposed by PreferencesTarget. The constructor builds the controls before
 * registering them. SetViewName rewrites the captions from resource templates, and every check box
 * change is passed on as ToApplyToAllNewViewsOfTypeChanged.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.UI.Controls.CheckBox;
using QUAREVIA.Framework.UI.Controls.RadioButton;
using QUAREVIA.Framework.UI.Controls.Utility;
using QUAREVIA.Market.UI.AccessoriesContract.Preferences;
using Label = System.Windows.Forms.Label;
using UserControl = System.Windows.Forms.UserControl;

namespace QUAREVIA.Market.UI.Accessories.Preferences
{
    public sealed class PreferencesTargetSelector : UserControl
    {
        /// <summary>
        /// Caption placeholder used before SetViewName is called, and whenever SetViewName gets a
        /// null or empty name.
        /// </summary>
        private const string DEFAULT_VIEW_NAME = "[view]";

        private readonly RadioButtonGroup<PreferencesTarget> _radioButtonGroup = new RadioButtonGroup<PreferencesTarget>();

        public PreferencesTargetSelector()
        {
            // This call must run first, because it creates the buttons that
            // initializeRadioButtonGroup registers, and AddButton rejects a null button.
            InitializeComponent();
            initializeRadioButtonGroup();
        }

        /// <summary>
        /// Raised on every change to the check box's Checked state, so a call to the
        /// ToApplyToAllNewViewsOfType setter that changes the value raises it too.
        /// </summary>
        public event EventHandler<EventArgs> ToApplyToAllNewViewsOfTypeChanged;

        /// <summary>
        /// The selection and enabled state of the four targets are handled through this group. Its
        /// only keys are ThisTabOnly, ThisWindow, AllWindowsOfTypeOnThisPage and
        /// AllWindowsOfTypeOnAllPages.
        /// </summary>
        public IRadioButtonGroup<PreferencesTarget> PreferencesTarget
        {
            [DebuggerStepThrough]
            get { return _radioButtonGroup; }
        }

        public bool ToApplyToAllNewViewsOfType
        {
            [DebuggerStepThrough]
            get { return _allNewViewsCheckBox.Checked; }
            [DebuggerStepThrough]
            set { _allNewViewsCheckBox.Checked = value; }
        }

        public void SetViewName(string viewName)
        {
            string viewNameText = string.IsNullOrEmpty(viewName) ? DEFAULT_VIEW_NAME : viewName;
            updateRadioButtonsText(viewNameText);
        }

        private void initializeRadioButtonGroup()
        {
            _radioButtonGroup.AddButton(Preferences.PreferencesTarget.ThisTabOnly, _thisTabOnlyRadioButton);
            _radioButtonGroup.AddButton(Preferences.PreferencesTarget.ThisWindow, _thisViewOnlyRadioButton);
            _radioButtonGroup.AddButton(Preferences.PreferencesTarget.AllWindowsOfTypeOnThisPage, _allViewsOnThisPageRadioButton);
            _radioButtonGroup.AddButton(Preferences.PreferencesTarget.AllWindowsOfTypeOnAllPages, _allViewsOnAllPagesRadioButton);
            updateRadioButtonsText(DEFAULT_VIEW_NAME);
        }

        /// <summary>
        /// The this-tab button keeps its fixed caption. The other three buttons and the check box
        /// each get the view name placed into their template, so SetViewName(null) builds every one
        /// of those captions with "[view]".
        /// </summary>
        private void updateRadioButtonsText(string viewName)
        {
            _thisViewOnlyRadioButton.Text = string.Format(Resources.PreferenceTargetSelectorAllTabsTemplate, viewName);
            _allViewsOnThisPageRadioButton.Text = string.Format(Resources.PreferenceTargetSelectorOnePageTemplate,
                                                                viewName);
            _allViewsOnAllPagesRadioButton.Text = string.Format(Resources.PreferenceTargetSelectorAllPagesTemplate,
                                                                viewName);
            _allNewViewsCheckBox.Text = string.Format(Resources.PreferenceTargetSelectorAllNewTemplate, viewName);
        }

        private void onAllNewViewsOfTypeCheckBoxCheckedChanged(object sender, EventArgs e)
        {
            ToApplyToAllNewViewsOfTypeChanged.InvokeEventHandler(this, EventArgs.Empty);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components?.Dispose();
                _radioButtonGroup.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            _thisViewOnlyRadioButton = new RadioButton();
            _allViewsOnThisPageRadioButton = new RadioButton();
            _allViewsOnAllPagesRadioButton = new RadioButton();
            _allNewViewsCheckBox = new CheckBox();
            _thisTabOnlyRadioButton = new RadioButton();
            _titleLabel = new Label();
            SuspendLayout();
            // 
            // _thisViewOnlyRadioButton
            // 
            _thisViewOnlyRadioButton.AutoSize = true;
            _thisViewOnlyRadioButton.FocusRectangleColor = System.Drawing.Color.FromArgb(119, 119, 119);
            _thisViewOnlyRadioButton.FocusTextColor = System.Drawing.Color.FromArgb(51, 51, 51);
            _thisViewOnlyRadioButton.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            _thisViewOnlyRadioButton.ForeColor = System.Drawing.Color.FromArgb(66, 66, 66);
            _thisViewOnlyRadioButton.Location = new System.Drawing.Point(3, 41);
            _thisViewOnlyRadioButton.Name = "_thisViewOnlyRadioButton";
            _thisViewOnlyRadioButton.Size = new System.Drawing.Size(175, 15);
            _thisViewOnlyRadioButton.TabIndex = 1;
            _thisViewOnlyRadioButton.TabStop = true;
            _thisViewOnlyRadioButton.Text = Resources.PreferenceTargetSelectorAllTabsTemplate;
            _thisViewOnlyRadioButton.UseVisualStyleBackColor = true;
            // 
            // _allViewsOnThisPageRadioButton
            // 
            _allViewsOnThisPageRadioButton.AutoSize = true;
            _allViewsOnThisPageRadioButton.FocusRectangleColor = System.Drawing.Color.FromArgb(119, 119, 119);
            _allViewsOnThisPageRadioButton.FocusTextColor = System.Drawing.Color.FromArgb(51, 51, 51);
            _allViewsOnThisPageRadioButton.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            _allViewsOnThisPageRadioButton.ForeColor = System.Drawing.Color.FromArgb(66, 66, 66);
            _allViewsOnThisPageRadioButton.Location = new System.Drawing.Point(3, 61);
            _allViewsOnThisPageRadioButton.Name = "_allViewsOnThisPageRadioButton";
            _allViewsOnThisPageRadioButton.Size = new System.Drawing.Size(187, 15);
            _allViewsOnThisPageRadioButton.TabIndex = 2;
            _allViewsOnThisPageRadioButton.TabStop = true;
            _allViewsOnThisPageRadioButton.Text = Resources.PreferenceTargetSelectorOnePageTemplate;
            _allViewsOnThisPageRadioButton.UseVisualStyleBackColor = true;
            // 
            // _allViewsOnAllPagesRadioButton
            // 
            _allViewsOnAllPagesRadioButton.AutoSize = true;
            _allViewsOnAllPagesRadioButton.FocusRectangleColor = System.Drawing.Color.FromArgb(119, 119, 119);
            _allViewsOnAllPagesRadioButton.FocusTextColor = System.Drawing.Color.FromArgb(51, 51, 51);
            _allViewsOnAllPagesRadioButton.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            _allViewsOnAllPagesRadioButton.ForeColor = System.Drawing.Color.FromArgb(66, 66, 66);
            _allViewsOnAllPagesRadioButton.Location = new System.Drawing.Point(3, 81);
            _allViewsOnAllPagesRadioButton.Name = "_allViewsOnAllPagesRadioButton";
            _allViewsOnAllPagesRadioButton.Size = new System.Drawing.Size(186, 15);
            _allViewsOnAllPagesRadioButton.TabIndex = 3;
            _allViewsOnAllPagesRadioButton.TabStop = true;
            _allViewsOnAllPagesRadioButton.Text = Resources.PreferenceTargetSelectorAllPagesTemplate;
            _allViewsOnAllPagesRadioButton.UseVisualStyleBackColor = true;
            // 
            // _allNewViewsCheckBox
            // 
            _allNewViewsCheckBox.AutoSize = true;
            _allNewViewsCheckBox.FocusRectangleColor = System.Drawing.Color.FromArgb(119, 119, 119);
            _allNewViewsCheckBox.FocusTextColor = System.Drawing.Color.FromArgb(51, 51, 51);
            _allNewViewsCheckBox.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            _allNewViewsCheckBox.ForeColor = System.Drawing.Color.FromArgb(66, 66, 66);
            _allNewViewsCheckBox.Location = new System.Drawing.Point(3, 101);
            _allNewViewsCheckBox.Name = "_allNewViewsCheckBox";
            _allNewViewsCheckBox.Size = new System.Drawing.Size(105, 15);
            _allNewViewsCheckBox.TabIndex = 4;
            _allNewViewsCheckBox.Text = Resources.PreferenceTargetSelectorAllNewTemplate;
            _allNewViewsCheckBox.UseVisualStyleBackColor = true;
            _allNewViewsCheckBox.CheckedChanged += onAllNewViewsOfTypeCheckBoxCheckedChanged;
            // 
            // _thisTabOnlyRadioButton
            // 
            _thisTabOnlyRadioButton.AutoSize = true;
            _thisTabOnlyRadioButton.FocusRectangleColor = System.Drawing.Color.FromArgb(119, 119, 119);
            _thisTabOnlyRadioButton.FocusTextColor = System.Drawing.Color.FromArgb(51, 51, 51);
            _thisTabOnlyRadioButton.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            _thisTabOnlyRadioButton.ForeColor = System.Drawing.Color.FromArgb(66, 66, 66);
            _thisTabOnlyRadioButton.Location = new System.Drawing.Point(3, 21);
            _thisTabOnlyRadioButton.Name = "_thisTabOnlyRadioButton";
            _thisTabOnlyRadioButton.Size = new System.Drawing.Size(86, 15);
            _thisTabOnlyRadioButton.TabIndex = 0;
            _thisTabOnlyRadioButton.TabStop = true;
            _thisTabOnlyRadioButton.Text = Resources.PreferenceTargetSelectorOneTab;
            _thisTabOnlyRadioButton.UseVisualStyleBackColor = true;
            // 
            // _titleLabel
            // 
            _titleLabel.AutoSize = true;
            _titleLabel.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            _titleLabel.ForeColor = System.Drawing.Color.FromArgb(66, 66, 66);
            _titleLabel.Location = new System.Drawing.Point(0, 0);
            _titleLabel.Name = "_titleLabel";
            _titleLabel.Size = new System.Drawing.Size(170, 13);
            _titleLabel.TabIndex = 5;
            _titleLabel.Text = Resources.PreferenceTargetSelectorHeader;
            // 
            // PreferencesTargetSelector
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(_titleLabel);
            Controls.Add(_thisTabOnlyRadioButton);
            Controls.Add(_thisViewOnlyRadioButton);
            Controls.Add(_allViewsOnThisPageRadioButton);
            Controls.Add(_allViewsOnAllPagesRadioButton);
            Controls.Add(_allNewViewsCheckBox);
            Name = "PreferencesTargetSelector";
            Size = new System.Drawing.Size(200, 126);
            ResumeLayout(false);
            PerformLayout();
        }

        private IContainer components;
        private RadioButton _thisViewOnlyRadioButton;
        private RadioButton _allViewsOnThisPageRadioButton;
        private RadioButton _allViewsOnAllPagesRadioButton;
        private CheckBox _allNewViewsCheckBox;
        private RadioButton _thisTabOnlyRadioButton;
        private Label _titleLabel;
        #endregion
    }
}
