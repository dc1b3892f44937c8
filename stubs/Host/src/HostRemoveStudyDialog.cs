// Stand-in for the native host application (not part of this code and not rebuilt): the host's dialog
// that removes studies from a study manager (ICQGRemoveStudyDialog), which 063's RemoveStudyDialog shows
// and asks for the count of the studies it would display.

using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using AutomationLib;

using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.HostStandIn
{
    /// <summary>
    /// Lists the studies of a study manager that the user can remove (every study on top of the
    /// root study); the checked ones are removed on OK and the apply handler is told.
    /// </summary>
    public sealed class HostRemoveStudyDialog : ICQGRemoveStudyDialog
    {
        /// <inheritdoc />
        public int GetDisplayedStudiesCount(ICQGStudyManager studyManager)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(studyManager, "studyManager");
            return displayedStudies(studyManager).Length;
        }

        /// <inheritdoc />
        public void Show(ICQGStudyManager studyManager, ICQGDialogApplyHandler applyHandler)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(studyManager, "studyManager");
            HostStudy[] studies = displayedStudies(studyManager);
            using (var form = new Form { Text = "Remove Studies", ClientSize = new Size(320, 260), StartPosition = FormStartPosition.CenterParent })
            {
                var list = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };
                list.Items.AddRange(studies.Select(s => (object)s.Name).ToArray());
                var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
                form.Controls.Add(list);
                form.Controls.Add(ok);
                form.AcceptButton = ok;
                if (form.ShowDialog() != DialogResult.OK || list.CheckedIndices.Count == 0)
                {
                    return;
                }

                foreach (int index in list.CheckedIndices)
                {
                    studyManager.RemoveStudy(studies[index].InstanceID);
                }
            }

            Log.Info("[HostRemoveStudyDialog.Show] Studies removed.");
            if (applyHandler != null)
            {
                applyHandler.OnApply();
            }
        }

        private static HostStudy[] displayedStudies(ICQGStudyManager studyManager)
        {
            var studies = (ICQGCollection)studyManager.Studies;
            return Enumerable.Range(0, studies.Count).Select(i => (HostStudy)studies[i]).Where(s => s.BaseStudy != null).ToArray();
        }
    }
}
