/*
 * Last wizard step. It tells the finish page which operation ended and, when the delivery was a
 * local save, the archive path to show. GetNextStateInternal returns null because there is no step
 * after it.
 */
namespace QUAREVIA.ICSupportTools.FileManager.ReportIssueWizard
{
    using System;

    using QUAREVIA.ICSupportTools.Controls.Wizard;

    internal class FinalState : WizardState
    {
        public FinalState( WizardState previousState, DeliveryInfo deliveryInfo ) 
            : this( previousState, Operation.ReportIssue, deliveryInfo )
        { }
        
        public FinalState( WizardState previousState, Operation operation, DeliveryInfo deliveryInfo ) 
            : base( previousState )
        {
            FinishPageControl pageControl = (FinishPageControl)GetCurrentPageControl();
            // A null deliveryInfo, or any method other than a local save, gives the page a null
            // path.
            string filePath = deliveryInfo != null && deliveryInfo.Method == DeliveryMethod.SaveOnLocalDisk
                ? deliveryInfo.ArchiveFilePath
                : null;
            pageControl.SetLocalFilePath( operation, filePath );
        }

        protected override Type PageControlType
        {
            get {return typeof( FinishPageControl );}
        }

        protected override WizardState GetNextStateInternal()
        {
            return null;
        }
    }
}
