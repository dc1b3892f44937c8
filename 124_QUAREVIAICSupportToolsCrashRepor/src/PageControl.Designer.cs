using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace QUAREVIA.ICSupportTools.CrashReporter
{
    public partial class PageControl
    {
        private IContainer components;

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
            this.SuspendLayout();
            // 
            // PageControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "PageControl";
            this.Size = new System.Drawing.Size(300, 100);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
