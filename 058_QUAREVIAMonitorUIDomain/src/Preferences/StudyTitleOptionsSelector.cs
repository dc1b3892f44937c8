/*
 * A WinForms user control holding one custom checkbox. IsStudyParametersSelected reads and writes
 * the checkbox state directly. Each CheckedChanged from the checkbox is relayed as
 * IsStudyParametersSelectedChanged, with this control as sender. The constructor must run
 * InitializeComponent first, because that creates the checkbox and wires its handler.
 */
#region namespaces

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QUAREVIA.Framework.UI.Controls.Utility;
using CheckBox = QUAREVIA.Framework.UI.Controls.CheckBox.CheckBox;
using EventsHelper = QUAREVIA.Framework.Core.Utility.EventsHelper;

#endregion

namespace QUAREVIA.Monitor.UI.Domain.Preferences
{
    #region class

    internal sealed class StudyTitleOptionsSelector : UserControl
    {
        #region interface

        public StudyTitleOptionsSelector()
        {
            InitializeComponent();
        }

        #region events

        /// <summary>
        /// Fired when IsStudyParametersSelected property is changed.
        /// </summary>
        public event EventHandler<EventArgs> IsStudyParametersSelectedChanged;

        #endregion

        #region properties

        /// <summary>
        /// No separate field backs this value. Setting it goes through the checkbox, so any
        /// CheckedChanged it raises also reaches subscribers as IsStudyParametersSelectedChanged.
        /// </summary>
        public bool IsStudyParametersSelected
        {
            get { return _studyParametersCheckBox.Checked; }
            set { _studyParametersCheckBox.Checked = value; }
        }

        #endregion

        #region particular event handlers

        private void onStudyParametersCheckBoxCheckedChanged(object sender, EventArgs e)
        {
            // EventArgs.Empty carries no state, so subscribers read the new value from
            // IsStudyParametersSelected.
            EventsHelper.InvokeEventHandler(IsStudyParametersSelectedChanged, this, EventArgs.Empty);
        }

        #endregion
        #endregion

        #region Disposing

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        private IContainer components;

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            _studyParametersCheckBox = new CheckBox();
            SuspendLayout();
            // 
            // _studyParametersCheckBox
            // 
            _studyParametersCheckBox.FocusRectangleColor = Color.FromArgb(119, 119, 119);
            _studyParametersCheckBox.FocusTextColor = Color.FromArgb(51, 51, 51);
            _studyParametersCheckBox.Font = new Font("Tahoma", 11F, FontStyle.Bold, GraphicsUnit.Pixel, 204);
            _studyParametersCheckBox.ForeColor = Color.FromArgb(66, 66, 66);
            _studyParametersCheckBox.Location = new Point(3, 5);
            _studyParametersCheckBox.Name = "_studyParametersCheckBox";
            _studyParametersCheckBox.Size = new Size(167, 22);
            _studyParametersCheckBox.TabIndex = 2;
            _studyParametersCheckBox.Text = "Display study parameters in titles";
            _studyParametersCheckBox.UseVisualStyleBackColor = true;
            _studyParametersCheckBox.CheckedChanged += onStudyParametersCheckBoxCheckedChanged;
            // 
            // StudyTitleOptionsSelector
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(_studyParametersCheckBox);
            Name = "StudyTitleOptionsSelector";
            Size = new Size(173, 30);
            ResumeLayout(false);
        }

        #endregion
        #region Ui Components

        /// <summary>
        /// Created in InitializeComponent as the only child control; both the property and the
        /// event route through it.
        /// </summary>
        private CheckBox _studyParametersCheckBox;

        #endregion
    }

    #endregion
}
