/*
 * Error step of the issue-report wizard. It logs the failure, puts the archive path on the error
 * page and, for a failure while sending data, sets an extra detail message. Moving on always
 * switches to a local save at whatever path the page holds at that moment.
 */
namespace QUAREVIA.ICSupportTools.FileManager.ReportIssueWizard
{
    using System;

    using QUAREVIA.Framework.Core.Utility;
    using QUAREVIA.ICSupportTools.Controls.Wizard;

    internal class IssueReportErrorState : SelectDeliveryState
    {
        public IssueReportErrorState( SelectDeliveryState previousState, Exception error ) 
            : base( previousState )
        {
            QUAREVIAUtils.VerifyArgumentNotNull( error, "error" );
            IssueReportErrorPageControl pageControl = (IssueReportErrorPageControl)GetCurrentPageControl();
            // Only the send failure gets the extra detail message; other exceptions set no detail.
            SendDataToCeCenterException exception = error as SendDataToCeCenterException;
            if (exception != null)
            {
                pageControl.SetErrorDetail(Properties.Resource.SendDataToCeCenterExceptionMessage);
            }

            Log.Error( error, error.Message );
            pageControl.DataFilePath = DeliveryInfo.ArchiveFilePath;
        }

        protected override Type PageControlType
        {
            get {return typeof( IssueReportErrorPageControl );}
        }

        protected override WizardState GetNextStateInternal()
        {
            IssueReportErrorPageControl pageControl = (IssueReportErrorPageControl)GetCurrentPageControl();
            // The path is read back from the page rather than from DeliveryInfo, so any change
            // made on the page after construction is what FinalState receives.
            return new FinalState( this, new DeliveryInfo( DeliveryMethod.SaveOnLocalDisk, pageControl.DataFilePath ) );
        }
    }
}
