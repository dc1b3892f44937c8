namespace QUAREVIA.ICSupportTools.ExportImport
{
    partial class ExportImportEntryForm
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private QUAREVIA.Framework.UI.Controls.Button.Button _manageExistingComponentsButton;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExportImportEntryForm));
            this._manageExistingComponentsButton = new QUAREVIA.Framework.UI.Controls.Button.Button();
            this.ContentPanel.SuspendLayout();
            this.ControlPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // InnerContentPanel
            // 
            resources.ApplyResources(this.InnerContentPanel, "InnerContentPanel");
            // 
            // ContentPanel
            // 
            resources.ApplyResources(this.ContentPanel, "ContentPanel");
            // 
            // ControlPanel
            // 
            this.ControlPanel.Controls.Add(this._manageExistingComponentsButton);
            resources.ApplyResources(this.ControlPanel, "ControlPanel");
            this.ControlPanel.Controls.SetChildIndex(this._manageExistingComponentsButton, 0);
            // 
            // _manageExistingComponentsButton
            // 
            this._manageExistingComponentsButton.AutoHeight = false;
            this._manageExistingComponentsButton.Image = null;
            resources.ApplyResources(this._manageExistingComponentsButton, "_manageExistingComponentsButton");
            this._manageExistingComponentsButton.Name = "_manageExistingComponentsButton";
            this._manageExistingComponentsButton.TabStop = false;
            this._manageExistingComponentsButton.Toggle2 = false;
            this._manageExistingComponentsButton.UseVisualStyleBackColor = true;
            this._manageExistingComponentsButton.Click += new System.EventHandler(this.manageExistingComponentsButton_Click);
            // 
            // ExportImportEntryForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.Name = "ExportImportEntryForm";
            this.ShowInTaskbar = false;
            this.Controls.SetChildIndex(this.ControlPanel, 0);
            this.Controls.SetChildIndex(this.ContentPanel, 0);
            this.ContentPanel.ResumeLayout(false);
            this.ControlPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
