/*
 * Shows a checkable file tree rooted at the application data path, so the user can pick extra
 * files for an issue report. The root is set in OnLoad rather than by the designer, which leaves
 * it null. The state class that owns this page calls GetSelectedFiles when the wizard moves on and
 * stores the result for the next state.
 */
namespace QUAREVIA.ICSupportTools.FileManager.ReportIssueWizard
{
    using System;
    using System.ComponentModel;
    using DevExpress.XtraTreeList;
    using DevExpress.XtraTreeList.Columns;
    using DevExpress.XtraTreeList.Nodes;

    /// <summary>
    ///   Represents a page control that displays additional files that you may want to attach.
    /// </summary>
    internal sealed class SelectAdditionalFilesPageControl : BaseReportIssuePageControl
    {
        /// <summary>
        ///   Required designer variable.
        /// </summary>
        private IContainer components;
        /// <summary>
        /// Tree with check boxes and indeterminate parent states; it is not editable and shows no
        /// columns or grid lines.
        /// </summary>
        private FileSelectionControl _fileSelectionControl;
        
        /// <summary>
        ///   Initializes a new instance of the <b>SelectAdditionalFilesPageControl</b> class.
        /// </summary>
        public SelectAdditionalFilesPageControl()
        {
            InitializeComponent();

            // Unlike the message page, this page offers both Back and Next.
            this.VisibleControlButtons = QUAREVIA.ICSupportTools.Controls.Wizard.WizardControlButtons.BackButton |
                                         QUAREVIA.ICSupportTools.Controls.Wizard.WizardControlButtons.NextButton;
        }

        #region Methods

        /// <summary>
        /// Various operations for a control mush be finished during OnLoad event 
        /// i.e. Handle must be created
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The designer leaves RootPath null, so the tree stays empty until this runs after the
            // base load.
            _fileSelectionControl.RootPath = FileManagerContext.AppDataPath;
        }
        /// <summary>
        /// Delegates to the tree, which works out which checked entries count as selected files.
        /// </summary>
        public string[] GetSelectedFiles()
        {
            return _fileSelectionControl.GetSelectedFiles();
        }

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
            this.components = new System.ComponentModel.Container();
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectAdditionalFilesPageControl));
            this._fileSelectionControl = new FileSelectionControl();
            this.ContentPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._fileSelectionControl)).BeginInit();
            this.SuspendLayout();
            // 
            // CaptionLabel
            // 
            this.CaptionLabel.Appearance.Font = new System.Drawing.Font("Arial", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.CaptionLabel.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.CaptionLabel.Appearance.Options.UseFont = true;
            this.CaptionLabel.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.CaptionLabel, "CaptionLabel");
            // 
            // DetailsLabel
            // 
            this.DetailsLabel.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.DetailsLabel.Appearance.Options.UseForeColor = true;
            this.DetailsLabel.Appearance.Options.UseTextOptions = true;
            this.DetailsLabel.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
            this.DetailsLabel.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            resources.ApplyResources(this.DetailsLabel, "DetailsLabel");
            // 
            // ContentPanel
            // 
            this.ContentPanel.Controls.Add(this._fileSelectionControl);
            resources.ApplyResources(this.ContentPanel, "ContentPanel");
            // 
            // _fileSelectionControl
            // 
            this._fileSelectionControl.Appearance.TreeLine.BackColor = System.Drawing.Color.Transparent;
            this._fileSelectionControl.Appearance.TreeLine.Options.UseBackColor = true;
            resources.ApplyResources(this._fileSelectionControl, "_fileSelectionControl");
            this._fileSelectionControl.LookAndFeel.UseDefaultLookAndFeel = false;
            this._fileSelectionControl.LookAndFeel.UseWindowsXPTheme = true;
            this._fileSelectionControl.Name = "_fileSelectionControl";
            this._fileSelectionControl.OptionsBehavior.AllowIndeterminateCheckState = true;
            this._fileSelectionControl.OptionsBehavior.Editable = false;
            this._fileSelectionControl.OptionsView.ShowCheckBoxes = true;
            this._fileSelectionControl.OptionsView.ShowColumns = false;
            this._fileSelectionControl.OptionsView.ShowHorzLines = false;
            this._fileSelectionControl.OptionsView.ShowIndicator = false;
            this._fileSelectionControl.OptionsView.ShowVertLines = false;
            this._fileSelectionControl.RootPath = null;
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.MinimumSize = new System.Drawing.Size(350, 200);
            this.Name = "SelectAdditionalFilesPageControl";
            this.Controls.SetChildIndex(this.DetailsLabel, 0);
            this.Controls.SetChildIndex(this.CaptionLabel, 0);
            this.ContentPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._fileSelectionControl)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
        #endregion

    }
}
