/*
 * Collects the message, screenshots and extra files a user attaches to an issue report on one
 * wizard page. The message box, the attached-files list and a row of buttons sit in a three-row
 * table. The middle row, which holds the list, is collapsed or expanded through ShowAttachments
 * whenever the list raises AttachmentsChanged. Screenshots are written as JPEG files to the
 * context's temp path, registered with the context, and attached together with any files picked in
 * the open dialog. Validation blocks leaving the page while the message is empty, and the wizard
 * reads the message and files through CustomerMessage and AttachedFiles.
 */
namespace QUAREVIA.ICSupportTools.FileManager.ReportIssueWizard
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Windows.Forms;

    using QUAREVIA.Framework.Core.Utility;

    /// <summary>
    ///   Represents a page control that displays additional information that you may want to attach.
    /// </summary>
    /// <intdoc>
    ///   Derived from the <see cref="WizardPageControl" /> class, the <b>AddMoreInformationPageControl</b>
    ///   overrides the <see cref="WizardPageControl.ValidatePage()" /> method to validate its child controls.
    /// </intdoc>
    internal sealed class AddMoreInformationPageControl : BaseReportIssuePageControl
    {
        /// <summary>
        ///   Required designer variable.
        /// </summary>
        private IContainer components;

        /// <summary>
        ///   Including a message text box.
        /// </summary>
        private QUAREVIA.Framework.UI.Controls.TextBox.TextBox _includeAMessageTextBox;
        /// <summary>
        /// Lives in row 1 of the table, so ShowAttachments sizes it by changing that row's height.
        /// </summary>
        private AttachedFilesControl _attachedFilesControl;
        private System.Windows.Forms.TableLayoutPanel _tableLayoutPanel;
        /// <summary>
        /// Starts true so that the first assignment of false in OnLoad counts as a change and
        /// collapses the row.
        /// </summary>
        private bool _showAttachments = true;
        
        /// <summary>
        ///   Initializes a new instance of the <b>AddMoreInformationPageControl</b> class.
        /// </summary>
        public AddMoreInformationPageControl()
        {
            this.InitializeComponent();

            // Back, and Next, which sends the report once the message is valid.
            this.VisibleControlButtons = QUAREVIA.ICSupportTools.Controls.Wizard.WizardControlButtons.BackButton;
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
            // Needs the table layout to exist; because the field starts true, this assignment
            // passes the change check in the setter and sets row 1 to height 0, hiding the empty
            // attachment list.
            ShowAttachments = false;
        }

        /// <summary>
        ///   Performs validation on the child controls and displays error <see cref="WizardPageControl.Messages">messages</see> if any are found.
        /// </summary>
        /// <returns>
        ///   <see langword="true" /> if the child controls pass validation; otherwise <see langword="false" />.
        /// </returns>
        public override bool ValidatePage()
        {
            // Only null or empty text fails, so a message of spaces passes; on failure the warning
            // is shown and the base validation is not run.
            if (string.IsNullOrEmpty(_includeAMessageTextBox.Text))
            {
                MessageBox.Show("Please specify your logon username and email address. If you're experiencing an issue, tell us what happened and what you were doing at the time the issue occurred.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            // Reached only with a non-empty message, so the base class result decides the outcome.
            return base.ValidatePage();
        }

        #endregion

        #region Properties

        /// <summary>
        ///   Gets the message entered by the customer.
        /// </summary>
        /// <returns>
        ///   The text of the message <see cref="QUAREVIA.Framework.UI.Controls.TextBox.TextBox">TextBox</see> control.
        /// </returns>
        public string CustomerMessage
        {
            get
            {
                // Returns the raw text with no trimming, exactly as validated above.
                return _includeAMessageTextBox.Text;
            }
        }

        /// <summary>
        /// Gets or sets whether to show the attachments.
        /// </summary>
        public bool ShowAttachments
        {
            get { return _showAttachments; }
            set
            {
                // Setting the current value does nothing, which avoids touching the layout on
                // repeated AttachmentsChanged events.
                if (value != _showAttachments)
                {
                    _showAttachments = value;
                    // Row 1 holds the attached-files control; 55 expands it and 0 collapses it, in
                    // whatever units the row style uses.
                    _tableLayoutPanel.RowStyles[1].Height = value ? 55 : 0;
                }
            }
        }
        public IEnumerable<string> AttachedFiles
        {
            // Passes the list control's collection straight through, so callers see its current
            // contents.
            get { return _attachedFilesControl.AttachedFiles; }
        }

        /// <summary>
        /// Captures each screen into its own file; a failure on one screen is logged and the loop
        /// goes on with the next, and only the files that saved are attached.
        /// </summary>
        private void captureScreenButtonClick(object sender, EventArgs e)
        {
            var result = new CaseInsensitiveStringSet();
            for (int i = 0; i < Screen.AllScreens.Length; i++)
            {
                Screen screen = Screen.AllScreens[i];
                // Gives, for example, "scr_<date>_<time> [screen 2].jpg" for the second of two
                // screens, or no bracket part with a single screen.
                const string screenshotNameFormat = "scr_{0:yyyyMMdd_HHmmss}{1}.jpg";
                try
                {
                    using (var bitmap = new Bitmap(screen.Bounds.Width, screen.Bounds.Height))
                    using (Graphics g = Graphics.FromImage(bitmap))
                    {
                        g.CopyFromScreen(screen.Bounds.Location, Point.Empty, screen.Bounds.Size);
                        string screenshotFileName = string.Format(
                            screenshotNameFormat,
                            DateTime.Now,
                            Screen.AllScreens.Length > 1 ? string.Format(" [screen {0}]", i + 1) : null);
                        string tempFilePath;
                        // Tries the plain name first, then "name (1).jpg", "name (2).jpg" and so
                        // on, and stops at the first path with no existing file.
                        for (int count = 0; ; count++)
                        {
                            string tempFileName = (count == 0)
                                                      ? screenshotFileName
                                                      : string.Format(
                                                            "{0} ({1}){2}",
                                                            Path.GetFileNameWithoutExtension(screenshotFileName),
                                                            count,
                                                            Path.GetExtension(screenshotFileName));
                            tempFilePath = Path.Combine(FileManagerContext.TempPath, tempFileName);
                            if (!File.Exists(tempFilePath))
                            {
                                break;
                            }
                        }

                        // The temp directory may not exist yet, and Save needs it before writing.
                        DirectoryUtil.EnsureDirectoryExists(Path.GetDirectoryName(tempFilePath));

                        // Looks up the JPEG codec by format GUID, so the encoder quality parameter
                        // below can be passed to Save.
                        ImageCodecInfo imageCodecInfo = getImageCodecInfo(ImageFormat.Jpeg);
                        QUAREVIAUtils.VerifyNotNull(imageCodecInfo, "Image codec info not found: {0}.", ImageFormat.Jpeg);
                        var parameters = new EncoderParameters(1);
                        // Quality 95 on the 0 to 100 JPEG scale keeps screenshots sharp at a
                        // larger file size.
                        var parameter = new EncoderParameter(Encoder.Quality, 95L);
                        parameters.Param[0] = parameter;
                        bitmap.Save(tempFilePath, imageCodecInfo, parameters);
                        result.Add(tempFilePath);
                        // Registered only after a successful save, so the context learns only of
                        // files that exist.
                        FileManagerContext.RegisterTemporaryFile(tempFilePath);
                    }
                }
                catch (Exception ex)
                {
                    // Catches any failure for this screen, including codec lookup and saving, so
                    // one bad screen does not stop the others.
                    Log.Error(ex, "Failed to take a screenshot of screen: {0}.", screen);
                }
            }

            // Called once with every saved path, even when the set is empty because all captures
            // failed.
            _attachedFilesControl.AttachFiles(result);
        }

        /// <summary>
        /// Lets the user pick several files; if the dialog is cancelled, the attachments are left
        /// unchanged.
        /// </summary>
        private void attachFileButtonClick(object sender, EventArgs e)
        {
            var openFileDialog = new OpenFileDialog();
            openFileDialog.Multiselect = true;
            openFileDialog.Filter = Properties.Settings.Default.FilterAllFiles;
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                _attachedFilesControl.AttachFiles(openFileDialog.FileNames);
            }
        }

        /// <summary>
        /// Returns the first codec in GetImageDecoders whose FormatID matches the format's GUID, or
        /// null when none matches.
        /// </summary>
        private static ImageCodecInfo getImageCodecInfo(ImageFormat imageFormat)
        {
            foreach (ImageCodecInfo imageCodec in ImageCodecInfo.GetImageDecoders())
            {
                if (imageCodec.FormatID == imageFormat.Guid)
                    return imageCodec;
            }

            return null;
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

        private void attachedFilesControlAttachmentsChanged(object sender, EventArgs e)
        {
            // Expands the attachment row when at least one file is attached and collapses it when
            // the list becomes empty.
            ShowAttachments = !_attachedFilesControl.AttachedFiles.IsEmpty();
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(AddMoreInformationPageControl));
            this._includeAMessageTextBox = new QUAREVIA.Framework.UI.Controls.TextBox.TextBox();
            this._tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this._attachedFilesControl = new QUAREVIA.ICSupportTools.FileManager.ReportIssueWizard.AttachedFilesControl();
            DevExpress.XtraEditors.LabelControl _includeAMessageLabel = new DevExpress.XtraEditors.LabelControl();
            var _attachFileButton = new QUAREVIA.Framework.UI.Controls.Button.Button();
            var _captureScreenButton = new QUAREVIA.Framework.UI.Controls.Button.Button();
            var _buttonsPanel = new System.Windows.Forms.Panel();
            var _includeMessagePanel = new System.Windows.Forms.Panel();
            this.ContentPanel.SuspendLayout();
            _buttonsPanel.SuspendLayout();
            _includeMessagePanel.SuspendLayout();
            this._tableLayoutPanel.SuspendLayout();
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
            this.ContentPanel.Controls.Add(this._tableLayoutPanel);
            // 
            // _includeAMessageLabel
            // 
            _includeAMessageLabel.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            _includeAMessageLabel.Appearance.Options.UseFont = true;
            resources.ApplyResources(_includeAMessageLabel, "_includeAMessageLabel");
            _includeAMessageLabel.Name = "_includeAMessageLabel";
            // 
            // _attachFileButton
            // 
            resources.ApplyResources(_attachFileButton, "_attachFileButton");
            _attachFileButton.Appearance = QUAREVIA.Framework.UI.Controls.Types.AppearanceStyle.Flat;
            _attachFileButton.AutoHeight = false;
            _attachFileButton.Image = null;
            _attachFileButton.Name = "_attachFileButton";
            _attachFileButton.Toggle2 = false;
            _attachFileButton.UseVisualStyleBackColor = true;
            _attachFileButton.Click += new System.EventHandler(this.attachFileButtonClick);
            // 
            // _captureScreenButton
            // 
            resources.ApplyResources(_captureScreenButton, "_captureScreenButton");
            _captureScreenButton.Appearance = QUAREVIA.Framework.UI.Controls.Types.AppearanceStyle.Flat;
            _captureScreenButton.AutoHeight = false;
            _captureScreenButton.Image = null;
            _captureScreenButton.Name = "_captureScreenButton";
            _captureScreenButton.Toggle2 = false;
            _captureScreenButton.UseVisualStyleBackColor = true;
            _captureScreenButton.Click += new System.EventHandler(this.captureScreenButtonClick);
            // 
            // _buttonsPanel
            // 
            _buttonsPanel.Controls.Add(_attachFileButton);
            _buttonsPanel.Controls.Add(_captureScreenButton);
            resources.ApplyResources(_buttonsPanel, "_buttonsPanel");
            _buttonsPanel.Name = "_buttonsPanel";
            // 
            // _includeMessagePanel
            // 
            _includeMessagePanel.Controls.Add(_includeAMessageLabel);
            _includeMessagePanel.Controls.Add(this._includeAMessageTextBox);
            resources.ApplyResources(_includeMessagePanel, "_includeMessagePanel");
            _includeMessagePanel.Name = "_includeMessagePanel";
            // 
            // _includeAMessageTextBox
            // 
            this._includeAMessageTextBox.AcceptsReturn = true;
            this._includeAMessageTextBox.AutoTextSelectionOnMouseClick = false;
            resources.ApplyResources(this._includeAMessageTextBox, "_includeAMessageTextBox");
            this._includeAMessageTextBox.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(60)))), ((int)(((byte)(60)))), ((int)(((byte)(60)))));
            this._includeAMessageTextBox.BorderShadowColor = System.Drawing.Color.FromArgb(((int)(((byte)(186)))), ((int)(((byte)(187)))), ((int)(((byte)(184)))));
            this._includeAMessageTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._includeAMessageTextBox.FocusFrameColor = System.Drawing.Color.FromArgb(((int)(((byte)(186)))), ((int)(((byte)(187)))), ((int)(((byte)(184)))));
            this._includeAMessageTextBox.Name = "_includeAMessageTextBox";
            this._includeAMessageTextBox.TextValidator = null;
            // 
            // _tableLayoutPanel
            // 
            resources.ApplyResources(this._tableLayoutPanel, "_tableLayoutPanel");
            this._tableLayoutPanel.Controls.Add(_buttonsPanel, 0, 2);
            this._tableLayoutPanel.Controls.Add(_includeMessagePanel, 0, 0);
            this._tableLayoutPanel.Controls.Add(this._attachedFilesControl, 0, 1);
            this._tableLayoutPanel.Name = "_tableLayoutPanel";
            // 
            // _attachedFilesControl
            // 
            this._attachedFilesControl.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this._attachedFilesControl, "_attachedFilesControl");
            this._attachedFilesControl.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this._attachedFilesControl.Name = "_attachedFilesControl";
            this._attachedFilesControl.TabStop = false;
            this._attachedFilesControl.AttachmentsChanged += new System.EventHandler(this.attachedFilesControlAttachmentsChanged);
            // 
            // AddMoreInformationPageControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.MinimumSize = new System.Drawing.Size(300, 232);
            this.Name = "AddMoreInformationPageControl";
            this.Controls.SetChildIndex(this.DetailsLabel, 0);
            this.Controls.SetChildIndex(this.CaptionLabel, 0);
            this.ContentPanel.ResumeLayout(false);
            _buttonsPanel.ResumeLayout(false);
            _includeMessagePanel.ResumeLayout(false);
            _includeMessagePanel.PerformLayout();
            this._tableLayoutPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        
        #endregion

        #endregion

    }
}
