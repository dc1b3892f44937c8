/*
 * Wizard manager that chooses the first wizard state from the command it was built with. A full
 * issue report starts at choosing what to collect, while log collection starts at choosing how to
 * deliver. An unknown command fails a Verify check and yields a null start state.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.ICSupportTools.Controls.Wizard;

namespace QUAREVIA.ICSupportTools.FileManager.ReportIssueWizard
{
    internal sealed class IssueReportManager : WizardManager
    {
        private readonly IssueReportCommand _command;

        public IssueReportManager(WizardForm wizard, IssueReportCommand command)
            : base(wizard)
        {
            _command = command;
        }

        protected override WizardState GetStartState()
        {
            switch (_command)
            {
                case IssueReportCommand.ReportIssue:
                    {
                        return new SelectWhatToCollectState(this);
                    }
                case IssueReportCommand.CollectLogs:
                    {
                        return new SelectDeliveryState(this);
                    }
                default:
                    {
                        QUAREVIAUtils.Verify(false, "Unknown issue report command: {0}.", _command);
                        return null;
                    }
            }
        }
    }
}
