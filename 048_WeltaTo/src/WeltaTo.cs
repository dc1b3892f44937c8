using System;
using System.Drawing;
using System.Windows.Forms;
using Excel = Microsoft.Office.Interop.Excel;
using System.ComponentModel.Design;

namespace WeltaTo
{
    public partial class WeltaTo : UserControl
    {
        private int m_heightParentForm; //height of parent form
        private Rectangle m_rectComponent; // for save size of component
        private bool m_isPress; // is press button
        private bool m_isFocus; // for check focus in form
        private System.Windows.Forms.Control m_firstParent; // for save old parent form 

        private Excel.Application m_excel; // for excel work
        private bool m_isRange; // is range in variable text

        /// <summary>
        /// get or set text in text box
        /// </summary>
        public override string Text { 
            get 
            {
                // Reading Text can rewrite the box, which fires TextChanged and repeats the range
                // check.
                verifyText();
                return textBox.Text; 
            }
            set { textBox.Text = value; }
        }

        public WeltaTo()
        {
            InitializeComponent();
            m_isPress = false;
            m_isFocus = false;
            m_isRange = false;
        }

        #region Public members
        public bool GetIsRange()
        {
            return m_isRange;
        }

        public bool UseAbsoluteRange { get; set; }

        /// <summary>
        /// get or set the running Excel, which the add-in showing the form hands on; the typed
        /// text is a range when Excel can select it
        /// </summary>
        public Excel.Application ExcelApplication
        {
            get { return m_excel; }
            set { m_excel = value; }
        }
        #endregion

        #region Private members

        /// <summary>
        /// set minimum view of form
        /// </summary>
        private void setMinFormView()
        {
            //save old value for view
            m_rectComponent.Y = this.Top;
            m_rectComponent.X = this.Left;
            m_rectComponent.Width = this.Width;
            // Saved before resizing so setNormalFormView can restore the height.
            m_heightParentForm = this.ParentForm.Height;

            // convert point for zero
            Point ptFormTextBox = this.ParentForm.PointToScreen(new Point(0, 0));
            // These offsets are the form's non-client size, so the shrunk form keeps room for the
            // title bar and border. For example, offsets of 31 and 8 with a height of 20 give 59.
            int topFromParentPoint = ptFormTextBox.Y - this.ParentForm.Top; // get offset Top coordinates in form
            int lefFromParentPoint = ptFormTextBox.X - this.ParentForm.Left;// get offset Left coordinates in form

            //calcul new value for form
            this.ParentForm.Height = this.Height + topFromParentPoint + lefFromParentPoint;

            // change parent 
            m_firstParent = this.Parent;
            // Reparent before hiding the other controls; the old container is one of the form's
            // controls and would otherwise hide this control too.
            this.Parent = this.ParentForm;

            // set new value for user conrol
            this.BringToFront();
            this.Top = 0;
            this.Left = 0;
            this.Dock = DockStyle.Top;
            
            //hide all components
            changeVisibleOtherComponents(false);

            //mark to check click
            m_isPress = true;
        }

        /// <summary>
        /// set normal view of form
        /// </summary>
        private void setNormalFormView()
        {
            changeVisibleOtherComponents(true);
            this.ParentForm.Height = m_heightParentForm;
            // Docking must be released before Top, Left and Width are restored, or Dock overrides
            // them.
            this.Dock = DockStyle.None;
            this.Top = m_rectComponent.Y;
            this.Left = m_rectComponent.X;
            this.Width = m_rectComponent.Width;
            this.Parent = m_firstParent;
            m_isPress = false;
        }

        private void button1_Click_1(object sender, EventArgs e)
        {
            // Each click alternates between the minimal and the normal view.
            if (m_isPress)
            {
                setNormalFormView();
            }
            else
            {
                setMinFormView();
            }
            textBox.Select();
        }

        private void WeltaTo_Enter(object sender, EventArgs e)
        {
            m_isFocus = true;
        }

        private void WeltaTo_Leave(object sender, EventArgs e)
        {
            m_isFocus = false;
            // Leaving the control quotes any text that is not a range.
            verifyText();
        }

        // event for selection second time
        private void textBox1_TextChanged(object sender, EventArgs e)
        {
            m_isFocus = false;

            try
            {
                // Any exception here, including one for an invalid reference, marks the text as
                // not a range.
                m_excel.Application.Range[textBox.Text].Select();
                m_isRange = true;
            }
            catch (System.Exception)
            {
                m_isRange = false;
            }

            m_isFocus = true;
            textBox.Select();
        }

        /// <summary>
        /// verify text for Excel
        /// </summary>
        private void verifyText()
        {
            // Quotes only non-blank text that failed the range check and has no quote at either
            // end. For example, abc becomes "abc"; blank text and text like "abc or abc" stay
            // unchanged.
            if (m_isRange == false && textBox.Text.StartsWith("\"") == false && textBox.Text.EndsWith("\"") == false && textBox.Text.Trim().Length != 0)
            {
                textBox.Text = "\"" + textBox.Text + "\"";
            }
        }

        /// <summary>
        /// change visible other component on form 
        /// </summary>
        /// <param name="i_bFlag"> flag for visible component</param>
        private void changeVisibleOtherComponents(bool i_bFlag)
        {
            foreach (Control o_ctrl in this.ParentForm.Controls)
            {
                if (o_ctrl.Equals(this) == false)
                {
                    o_ctrl.Visible = i_bFlag;
                }
            }
        }
        #endregion 

    }
}
