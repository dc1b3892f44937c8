namespace QUAREVIA.ICSupportTools.Controls.Wizard
{
    partial class WizardForm
    {
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WizardForm));
            System.Windows.Forms.Panel borderPanel = new System.Windows.Forms.Panel();
            this.ContentPanel = new System.Windows.Forms.Panel();
            this.InnerContentPanel = new System.Windows.Forms.Panel();
            this.ControlPanel = new System.Windows.Forms.Panel();
            this._previousPageButton = new QUAREVIA.Framework.UI.Controls.Button.Button();
            this._finishButton = new QUAREVIA.Framework.UI.Controls.Button.Button();
            this._nextPageButton = new QUAREVIA.Framework.UI.Controls.Button.Button();
            this.ContactSupportButton = new QUAREVIA.Framework.UI.Controls.Button.Button();
            this._cancelButton = new QUAREVIA.Framework.UI.Controls.Button.Button();
            this._defaultLookAndFeel = new DevExpress.LookAndFeel.DefaultLookAndFeel(this.components);
            this.ContentPanel.SuspendLayout();
            this.ControlPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // borderPanel
            // 
            borderPanel.BackColor = System.Drawing.Color.Black;
            resources.ApplyResources(borderPanel, "borderPanel");
            borderPanel.Name = "borderPanel";
            // 
            // ContentPanel
            // 
            this.ContentPanel.Controls.Add(this.InnerContentPanel);
            resources.ApplyResources(this.ContentPanel, "ContentPanel");
            this.ContentPanel.Name = "ContentPanel";
            // 
            // InnerContentPanel
            // 
            resources.ApplyResources(this.InnerContentPanel, "InnerContentPanel");
            this.InnerContentPanel.Name = "InnerContentPanel";
            // 
            // ControlPanel
            // 
            this.ControlPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(161)))), ((int)(((byte)(161)))), ((int)(((byte)(161)))));
            this.ControlPanel.Controls.Add(this._previousPageButton);
            this.ControlPanel.Controls.Add(this._finishButton);
            this.ControlPanel.Controls.Add(this._nextPageButton);
            this.ControlPanel.Controls.Add(this.ContactSupportButton);
            this.ControlPanel.Controls.Add(this._cancelButton);
            resources.ApplyResources(this.ControlPanel, "ControlPanel");
            this.ControlPanel.Name = "ControlPanel";
            // 
            // _previousPageButton
            // 
            resources.ApplyResources(this._previousPageButton, "_previousPageButton");
            this._previousPageButton.Appearance = QUAREVIA.Framework.UI.Controls.Types.AppearanceStyle.MetroLike;
            this._previousPageButton.AutoHeight = false;
            this._previousPageButton.Image = null;
            this._previousPageButton.Name = "_previousPageButton";
            this._previousPageButton.Toggle2 = false;
            this._previousPageButton.UseVisualStyleBackColor = true;
            this._previousPageButton.Click += new System.EventHandler(this.previousPageButtonClick);
            // 
            // _finishButton
            // 
            resources.ApplyResources(this._finishButton, "_finishButton");
            this._finishButton.Appearance = QUAREVIA.Framework.UI.Controls.Types.AppearanceStyle.MetroLike;
            this._finishButton.AutoHeight = false;
            this._finishButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._finishButton.Image = null;
            this._finishButton.Name = "_finishButton";
            this._finishButton.Toggle2 = false;
            this._finishButton.UseVisualStyleBackColor = false;
            // 
            // _nextPageButton
            // 
            resources.ApplyResources(this._nextPageButton, "_nextPageButton");
            this._nextPageButton.Appearance = QUAREVIA.Framework.UI.Controls.Types.AppearanceStyle.MetroLike;
            this._nextPageButton.AutoHeight = false;
            this._nextPageButton.Image = null;
            this._nextPageButton.Name = "_nextPageButton";
            this._nextPageButton.Toggle2 = false;
            this._nextPageButton.UseVisualStyleBackColor = true;
            this._nextPageButton.Click += new System.EventHandler(this.nextPageButtonClick);
            // 
            // ContactSupportButton
            // 
            this.ContactSupportButton.Appearance = QUAREVIA.Framework.UI.Controls.Types.AppearanceStyle.MetroLike;
            this.ContactSupportButton.AutoHeight = false;
            resources.ApplyResources(this.ContactSupportButton, "ContactSupportButton");
            this.ContactSupportButton.Name = "ContactSupportButton";
            this.ContactSupportButton.TabStop = false;
            this.ContactSupportButton.Toggle2 = false;
            this.ContactSupportButton.UseVisualStyleBackColor = true;
            this.ContactSupportButton.Click += new System.EventHandler(contactSupportButtonClick);
            // 
            // _cancelButton
            // 
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.Appearance = QUAREVIA.Framework.UI.Controls.Types.AppearanceStyle.MetroLike;
            this._cancelButton.AutoHeight = false;
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelButton.Image = null;
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.Toggle2 = false;
            this._cancelButton.UseVisualStyleBackColor = true;
            // 
            // _defaultLookAndFeel
            // 
            this._defaultLookAndFeel.LookAndFeel.SkinName = "QUAREVIABlack";
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._cancelButton;
            this.Controls.Add(this.ContentPanel);
            this.Controls.Add(borderPanel);
            this.Controls.Add(this.ControlPanel);
            this.Name = "WizardForm";
            this.ContentPanel.ResumeLayout(false);
            this.ControlPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// Gets the native Cancel button.
        /// </summary>
        protected QUAREVIA.Framework.UI.Controls.Button.Button _cancelButton;
        /// <summary>
        /// Gets the native Finish button.
        /// </summary>
        protected QUAREVIA.Framework.UI.Controls.Button.Button _finishButton;
     
    }
}
