using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using DevExpress.XtraEditors;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.ICSupportTools.Controls.Wizard
{
    /// <summary>
    /// One page of a <see cref="WizardForm"/>: a caption, a details text under it and a content
    /// panel that the page fills with its own controls. The page names the navigation buttons it
    /// wants, may veto leaving it forward (<see cref="ValidatePage"/>), and reports the end of its
    /// own work through <see cref="PageCompleted"/> or <see cref="PageFailed"/>.
    /// </summary>
    public class WizardPageControl : UserControl
    {
        private WizardControlButtons? _visibleControlButtons;

        /// <summary>The page's caption, above the details text.</summary>
        protected LabelControl CaptionLabel;

        /// <summary>The text that explains the page, under the caption.</summary>
        protected LabelControl DetailsLabel;

        /// <summary>The panel that holds the page's own controls.</summary>
        protected Panel ContentPanel;

        /// <summary>
        /// Creates an empty page.
        /// </summary>
        public WizardPageControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the wizard form that shows this page; the form sets it when it creates
        /// the page.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public WizardForm WizardForm { get; set; }

        /// <summary>
        /// Gets or sets the buttons the form shows with this page. Until a page sets them, they
        /// follow the form's page order: Next (or Finish on the last page) and Back where there
        /// is a page to go back to.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public WizardControlButtons VisibleControlButtons
        {
            get
            {
                if (_visibleControlButtons.HasValue)
                {
                    return _visibleControlButtons.Value;
                }

                return WizardForm != null ? WizardForm.GetDefaultVisibleControlButtons() : WizardControlButtons.None;
            }
            set { _visibleControlButtons = value; }
        }

        /// <summary>
        /// Gets or sets whether the form takes the page's size and may not be resized while the
        /// page is shown.
        /// </summary>
        [DefaultValue(false)]
        public bool IsFixedSize { get; set; }

        /// <summary>
        /// Gets whether the page runs an activity that must end before the wizard may leave it.
        /// </summary>
        [Browsable(false)]
        public virtual bool IsActivityInProgress
        {
            get { return false; }
        }

        /// <summary>
        /// Asks the page to stop its activity; returns false if it must go on.
        /// </summary>
        public virtual bool CancelActivity()
        {
            return true;
        }

        /// <summary>
        /// Returns whether the page's input allows the wizard to move forward.
        /// </summary>
        public virtual bool ValidatePage()
        {
            return true;
        }

        /// <summary>
        /// Raised when the page has finished its work and the wizard may go on.
        /// </summary>
        public event EventHandler PageCompleted;

        /// <summary>
        /// Raised when the page's work failed.
        /// </summary>
        public event EventHandler<WizardPageFailedEventArgs> PageFailed;

        /// <summary>
        /// Raises <see cref="PageCompleted"/>.
        /// </summary>
        protected virtual void OnPageCompleted()
        {
            EventsHelper.InvokeEventHandler(PageCompleted, this, EventArgs.Empty);
        }

        /// <summary>
        /// Raises <see cref="PageFailed"/>.
        /// </summary>
        protected virtual void OnPageFailed(WizardPageFailedEventArgs args)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(args, "args");

            EventsHelper.InvokeEventHandler(PageFailed, this, args);
        }

        /// <summary>
        /// Shows <paramref name="caption"/> as the page's caption.
        /// </summary>
        protected void SetCaption(string caption)
        {
            CaptionLabel.Text = caption;
        }

        private void InitializeComponent()
        {
            CaptionLabel = new LabelControl();
            DetailsLabel = new LabelControl();
            ContentPanel = new Panel();
            SuspendLayout();

            CaptionLabel.Name = "CaptionLabel";
            CaptionLabel.Location = new Point(12, 12);
            CaptionLabel.Size = new Size(376, 22);
            CaptionLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

            DetailsLabel.Name = "DetailsLabel";
            DetailsLabel.Location = new Point(12, 40);
            DetailsLabel.Size = new Size(376, 36);
            DetailsLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

            ContentPanel.Name = "ContentPanel";
            ContentPanel.Location = new Point(12, 82);
            ContentPanel.Size = new Size(376, 206);
            ContentPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

            BackColor = Color.White;
            Controls.Add(ContentPanel);
            Controls.Add(DetailsLabel);
            Controls.Add(CaptionLabel);
            Name = "WizardPageControl";
            Size = new Size(400, 300);
            ResumeLayout(false);
        }
    }
}
