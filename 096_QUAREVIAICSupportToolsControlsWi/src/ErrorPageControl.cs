/*
 * A wizard page that shows an error message in its detail label and offers only the Finish button
 * for the user to continue.
 */
using QUAREVIA.ICSupportTools.Controls;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.ICSupportTools.Controls.Wizard
{
    public partial class ErrorPageControl : WizardPageControl
    {
        public ErrorPageControl()
        {
            InitializeComponent();
            VisibleControlButtons = WizardControlButtons.Finish;
        }

        public void SetErrorDetail(string errorDetail)
        {
            this.ErrorDetailLabel.Text = errorDetail;
        }
    }
}
