/*
 * Shows a modal confirmation dialog whose view height follows its question text. ShowQuery fills
 * and measures the text, then stacks the buttons and the optional check box below the lower of the
 * icon and the text. It stores the resulting height in _viewHeight and shows the dialog centred on
 * its parent. Read IsToApplyToAll after it returns.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QUAREVIA.Framework.UI.Controls.Button;
using QUAREVIA.Framework.UI.Controls.TextBox;
using QUAREVIA.Framework.UI.Controls.Types;
using QUAREVIA.Framework.UI.Controls.WindowFrame;
using QUAREVIA.Messaging.UI.Widgets.Properties;
using Button = QUAREVIA.Framework.UI.Controls.Button.Button;
using RichTextBox = QUAREVIA.Framework.UI.Controls.TextBox.RichTextBox;

namespace QUAREVIA.Messaging.UI.Widgets
{
    public sealed class ConfirmationForm : WindowFrame
    {   
        private RichTextBox _question;
        private Button _btnCancel;
        private Button _btnOK;
        private PictureBox _warningIcon;
        private CheckBox _applyToAll;
        private int _viewHeight;

        public bool IsToApplyToAll
        {
            get { return _applyToAll.Checked; }
        }

        public DialogResult ShowQuery(string question, bool showApplyToAllButton)
        {
            _question.Text = question;
            _question.Height = _question.GetTextContentHeight();

            // Example: icon bottom 14+32=46 and a one-line question 17+13=30, so y=46; the buttons
            // go to 56 and end at 79; a 17-high check box at 82 ends at 99, and bottom padding 10
            // gives a view height of 109.
            int y = Math.Max(_warningIcon.Bottom, _question.Bottom);
            _btnOK.Top = _btnCancel.Top = y + _btnOK.Margin.Top;
            y = _btnOK.Bottom;

            _applyToAll.Visible = showApplyToAllButton;
            if (showApplyToAllButton)
            {
                _applyToAll.Top = y + _applyToAll.Margin.Top;
                y = _applyToAll.Bottom;
            }
            _viewHeight = y + Padding.Bottom;
            ViewClientSize = new Size(ViewClientSize.Width, _viewHeight);

            CenterToParent();
            // Returns OK from the Delete button or Enter, and Cancel from the other button or
            // Escape, through their DialogResult and the Accept and Cancel buttons.
            return ShowDialog();
        }
        /// <summary>
        /// Default constructor
        /// </summary>
        public ConfirmationForm()
        {
            InitializeComponent();
            // Only a shown frame counts its caption and grab bar in ViewClientSize, so the view
            // takes its height again each time the dialog shows.
            VisibleChanged += (sender, e) => { if (Visible) ViewClientSize = new Size(ViewClientSize.Width, _viewHeight); };
        }
        #region Designer generated code

        private void InitializeComponent()
        {
            _question = new RichTextBox();
            _warningIcon = new PictureBox();
            _btnCancel = new Button();
            _btnOK = new Button();
            _applyToAll = new CheckBox();

            _panelView.SuspendLayout(); 
            ((ISupportInitialize) (_warningIcon)).BeginInit();
            SuspendLayout();
            // 
            // _panelView
            // 
            _panelView.BackColor = Color.FromArgb(233, 233, 233);
            _panelView.Controls.Add(_applyToAll);
            _panelView.Controls.Add(_btnCancel);
            _panelView.Controls.Add(_btnOK);
            _panelView.Controls.Add(_warningIcon);
            _panelView.Controls.Add(_question);
            _panelView.Size = new Size(436, 120);
            // 
            // _question
            // 
            _question.BackColor = Color.FromArgb(233, 233, 233);
            _question.BorderStyle = BorderStyle.None;
            _question.Font = new Font("Tahoma", 8.5F);
            _question.Location = new Point(57, 17);
            _question.Name = "_question";
            _question.ReadOnly = true;
            _question.ScrollBars = RichTextBoxScrollBars.None;
            _question.Size = new Size(322, 13);
            _question.TabIndex = 15;
            _question.TabStop = false;
            _question.Text = "";
            // 
            // _warningIcon
            // 
            _warningIcon.Image = ((Image) (Resources.Warning32));
            _warningIcon.Location = new Point(9, 14);
            _warningIcon.Name = "_warningIcon";
            _warningIcon.Size = new Size(32, 32);
            _warningIcon.TabIndex = 14;
            _warningIcon.TabStop = false;
            // 
            // _btnCancel
            // 
            _btnCancel.Appearance = AppearanceStyle.DefaultClassic;
            _btnCancel.DialogResult = DialogResult.Cancel;
            _btnCancel.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte) (0)));
            _btnCancel.Image = null;
            _btnCancel.Location = new Point(215, 67);
            _btnCancel.Margin = new Padding(3, 10, 3, 3);
            _btnCancel.Name = "_btnCancel";
            _btnCancel.Padding = new Padding(8, 3, 8, 2);
            _btnCancel.Size = new Size(84, 23);
            _btnCancel.TabIndex = 1;
            _btnCancel.Text = "Do Not Delete";
            _btnCancel.UseVisualStyleBackColor = false;
            // 
            // _btnOK
            // 
            _btnOK.Appearance = AppearanceStyle.DefaultClassic;
            _btnOK.DialogResult = DialogResult.OK;
            _btnOK.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte) (0)));
            _btnOK.Image = null;
            _btnOK.Location = new Point(144, 67);
            _btnOK.Margin = new Padding(3, 10, 3, 3);
            _btnOK.Name = "_btnOK";
            _btnOK.Padding = new Padding(8, 3, 8, 2);
            _btnOK.Size = new Size(67, 23);
            _btnOK.TabIndex = 0;
            _btnOK.Text = "Delete";
            _btnOK.UseVisualStyleBackColor = false;
            _applyToAll.AutoSize = true;
            _applyToAll.Location = new Point(160, 96);
            _applyToAll.Name = "_applyToAll";
            _applyToAll.Size = new Size(116, 17);
            _applyToAll.TabIndex = 2;
            _applyToAll.Text = "Don't ask me again";
            _applyToAll.UseVisualStyleBackColor = true;
            // 
            // ConfirmationForm
            // 
            BackColor = Color.FromArgb(233, 233, 233);
            Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte) (0)));
            FormBorderStyle = FormBorderStyle.FixedSingle;
            CancelButton = _btnCancel;
            AcceptButton = _btnOK;
            MaximizeBox = false;
            MinimizeBox = false;
            MinimumSize = new Size(25, 13);
            Name = "ConfirmationForm";
            Padding = new Padding(0, 0, 0, 10);
            Text = "Delete confirmation";
            ViewClientSize = new Size(436, 120);
            _panelView.ResumeLayout(false);
            _panelView.PerformLayout();
            ((ISupportInitialize) (_warningIcon)).EndInit();
            ResumeLayout(false);
        }

        #endregion
    }
}
