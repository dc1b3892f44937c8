namespace QUAREVIA.ICSupportTools.ExportImport.Import
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using DevExpress.Utils;
    using DevExpress.XtraEditors.Controls;

    partial class FinishPageControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components;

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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources =
                new System.ComponentModel.ComponentResourceManager(typeof(FinishPageControl));
            this._infoRichEditControl = new DevExpress.XtraRichEdit.RichEditControl();
            DevExpress.XtraEditors.LabelControl detailsLabel = new DevExpress.XtraEditors.LabelControl();
            this.ContentPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // captionLabel
            // 
            this.CaptionLabel.Appearance.Font = new System.Drawing.Font("Arial", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.CaptionLabel.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.CaptionLabel.Appearance.Options.UseFont = true;
            this.CaptionLabel.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.CaptionLabel, "CaptionLabel");
            // 
            // detailsLabel
            // 
            this.DetailsLabel.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.DetailsLabel.Appearance.Options.UseForeColor = true;
            this.DetailsLabel.Appearance.Options.UseTextOptions = true;
            this.DetailsLabel.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
            this.DetailsLabel.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.NoWrap;
            resources.ApplyResources(this.DetailsLabel, "DetailsLabel");
            // 
            // contentPanel
            // 
            this.ContentPanel.Controls.Add(this._infoRichEditControl);
            this.ContentPanel.Controls.Add(detailsLabel);
            // 
            // infoLabel
            // 
            resources.ApplyResources(detailsLabel, "_infoLabel");
            detailsLabel.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            detailsLabel.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            detailsLabel.Appearance.Options.UseFont = true;
            detailsLabel.Appearance.Options.UseForeColor = true;
            detailsLabel.Name = "_infoLabel";
            // 
            // infoRichEditControl
            // 
            this._infoRichEditControl.ActiveViewType = DevExpress.XtraRichEdit.RichEditViewType.Simple;
            resources.ApplyResources(this._infoRichEditControl, "_infoRichEditControl");
            this._infoRichEditControl.BorderStyle = BorderStyles.HotFlat;
            this._infoRichEditControl.Document.DefaultCharacterProperties.FontName = "Tahoma";
            this._infoRichEditControl.Document.DefaultCharacterProperties.FontSize = 8.25F;
            this._infoRichEditControl.Name = "_infoRichEditControl";
            this._infoRichEditControl.Options.AutoCorrect.DetectUrls = false;
            this._infoRichEditControl.Options.AutoCorrect.ReplaceTextAsYouType = false;
            this._infoRichEditControl.Options.Behavior.CreateNew = DevExpress.XtraRichEdit.DocumentCapability.Disabled;
            this._infoRichEditControl.Options.Behavior.Drag = DevExpress.XtraRichEdit.DocumentCapability.Disabled;
            this._infoRichEditControl.Options.Behavior.Drop = DevExpress.XtraRichEdit.DocumentCapability.Disabled;
            this._infoRichEditControl.Options.Behavior.Open = DevExpress.XtraRichEdit.DocumentCapability.Disabled;
            this._infoRichEditControl.Options.Behavior.Paste = DevExpress.XtraRichEdit.DocumentCapability.Disabled;
            this._infoRichEditControl.Options.Behavior.Printing = DevExpress.XtraRichEdit.DocumentCapability.Disabled;
            this._infoRichEditControl.Options.Behavior.Save = DevExpress.XtraRichEdit.DocumentCapability.Disabled;
            this._infoRichEditControl.Options.Behavior.SaveAs = DevExpress.XtraRichEdit.DocumentCapability.Disabled;
            this._infoRichEditControl.Options.Behavior.ShowPopupMenu = DevExpress.XtraRichEdit.DocumentCapability.Disabled;
            this._infoRichEditControl.Options.Behavior.Zooming = DevExpress.XtraRichEdit.DocumentCapability.Disabled;
            this._infoRichEditControl.Options.HorizontalRuler.Visibility = DevExpress.XtraRichEdit.RichEditRulerVisibility.Hidden;
            this._infoRichEditControl.Options.HorizontalScrollbar.Visibility = DevExpress.XtraRichEdit.RichEditScrollbarVisibility.Hidden;
            this._infoRichEditControl.Options.Hyperlinks.ModifierKeys = System.Windows.Forms.Keys.None;
            this._infoRichEditControl.Options.Hyperlinks.ShowToolTip = false;
            this._infoRichEditControl.Options.VerticalRuler.Visibility = DevExpress.XtraRichEdit.RichEditRulerVisibility.Hidden;
            this._infoRichEditControl.Options.VerticalScrollbar.Visibility = DevExpress.XtraRichEdit.RichEditScrollbarVisibility.Auto;
            this._infoRichEditControl.ReadOnly = true;
            this._infoRichEditControl.Views.SimpleView.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(232)))), ((int)(((byte)(232)))), ((int)(((byte)(232)))));
            this._infoRichEditControl.Views.SimpleView.Padding = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this._infoRichEditControl.HyperlinkClick += this.infoRichEditControlHyperlinkClick;
            // 
            // FinishPageControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.MinimumSize = new Size(460, 278);
            this.Name = "FinishPageControl";
            this.Controls.SetChildIndex(this.DetailsLabel, 0);
            this.Controls.SetChildIndex(this.CaptionLabel, 0);
            this.ContentPanel.ResumeLayout(false);
            this.ContentPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
