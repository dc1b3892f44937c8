using System.ComponentModel;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.ICSupportTools.ExportImport.Export
{
    /// <summary>
    /// Represents the modal dialog for user input.
    /// </summary>
    /// <threadsafety static="true" instance="false"/>
    /// <filterpriority>2</filterpriority>
    public class TextEntryDialog : Form
    {
        #region Private members

        /// <summary>
        /// Must equal the initial value of _mode. The DefaultValue attribute on Mode uses it to
        /// decide when the designer writes the property.
        /// </summary>
        private const TextEntryFormMode DEFAULT_MODE = TextEntryFormMode.SetPassword;
        private IContainer components = null;
        private ITextEntryControl _textEntryControl;
        private TextEntryFormMode _mode = TextEntryFormMode.SetPassword;

        #endregion

        /// <summary>
        /// Class constructor.
        /// </summary>
        public TextEntryDialog()
        {
            InitializeComponent();
            // Builds the control for the initial mode here, because the Mode setter only rebuilds
            // on an actual change.
            initializeTextEntryControl();
        }

        /// <summary>
        /// Verifies user input on form closing.
        /// </summary>
        /// <param name="e">The event data.</param>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            // Only an OK close is verified. Cancel or the close box always closes. A failed check
            // keeps the dialog open with the entered text intact.
            if (DialogResult == DialogResult.OK && !_textEntryControl.Verify())
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Initializes the text entry control.
        /// </summary>
        private void initializeTextEntryControl()
        {
            Control newControl = null;
            switch (Mode)
            {
                case TextEntryFormMode.SetPassword:
                    newControl = new SetPasswordControl();
                    break;
                case TextEntryFormMode.CheckPassword:
                    newControl = new CheckPasswordControl();
                    break;
                case TextEntryFormMode.EnterEnablement:
                    newControl = new EnterEnablementControl();
                    break;
                default:
                    QUAREVIAUtils.Verify(false, "Unknown text entry form mode: {0}.", Mode);
                    break;
            }

            SuspendLayout();
            try
            {
                // On a mode change the previous control is removed before its replacement is
                // added, so only one entry control is hosted.
                Control oldControl = _textEntryControl as Control;
                if (oldControl != null && Controls.Contains(oldControl))
                {
                    Controls.Remove(oldControl);
                }

                newControl.Dock = DockStyle.Fill;

                // Adds the border and caption size to the control's size. Example: form 300x200
                // with client 284x161 gives 16x39; a 250x120 control gives a 266x159 form.
                int formWidth = newControl.Width + (Width - ClientSize.Width);
                int formHeight = newControl.Height + (Height - ClientSize.Height);
                Size = new System.Drawing.Size(formWidth, formHeight);

                Controls.Add(newControl);

                // Every mode's control must implement ITextEntryControl, or this cast throws.
                _textEntryControl = (ITextEntryControl)newControl;
            }
            finally
            {
                ResumeLayout();
            }
        }

        /// <summary>
        /// Gets or sets text entered by user.
        /// </summary>
        public string EnteredText
        {
            get { return _textEntryControl.EnteredText; }
            set { _textEntryControl.EnteredText = value; }
        }

        /// <summary>
        /// <see cref="TextEntryFormMode"/>. Gets or sets the mode of the text entry dialog.
        /// </summary>
        [DefaultValue(DEFAULT_MODE)]
        public TextEntryFormMode Mode
        {
            get { return _mode; }
            set
            {
                // Assigning the current mode does nothing, so the existing control and its text
                // are kept.
                if (Mode != value)
                {
                    _mode = value;
                    initializeTextEntryControl();
                }
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">Indicates whether the Dispose method has been called.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(TextEntryDialog));
            SuspendLayout();
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            FormBorderStyle = FormBorderStyle.FixedSingle;
            Name = "TextEntryDialog";
            ResumeLayout(false);
        }

        #endregion
    }
}
