/*
 * Wizard step that starts building the export archive as soon as it is entered from the
 * add-information or delivery step. Afterwards it goes to the final page when the delivery method
 * is a local save, and to the transfer step otherwise.
 */
namespace QUAREVIA.ICSupportTools.FileManager.ReportIssueWizard
   {   
    using System;

    using QUAREVIA.ICSupportTools.Controls.Wizard;
    
    internal class BuildingProgressState : AddMoreInformationState
       {
            protected BuildingProgressState( WizardManager manager ) : base( manager ) 
            {
            }
        
            protected BuildingProgressState(BuildingProgressState previousState) 
                : base( previousState ) 
            {
            }
        
            /// <summary>
            /// Both public constructors start the build immediately. The protected ones, used by
            /// subclasses, do not.
            /// </summary>
            public BuildingProgressState( AddMoreInformationState previousState ) 
                : base( previousState )
            {
                startBuildingFiles();
            }

            public BuildingProgressState( SelectDeliveryState previousState )
                : base( previousState )
            {
                startBuildingFiles();
            }

           protected override Type PageControlType
           {
               get {return typeof(BuildingProgressPageControl);}
           }

           protected override WizardState GetNextStateInternal()
           {
               if (DeliveryInfo.Method == DeliveryMethod.SaveOnLocalDisk)
               {
                   return new FinalState(this, DeliveryInfo);
               }

               return new TransferProgressState(this);
           }

           /// <summary>
           /// Collects the gathered data info, the additional files and the archive path from the
           /// inherited delivery settings, and passes them to the progress page's ProcessFiles.
           /// </summary>
           private void startBuildingFiles()
           {
               FileExportParameters fileExportParameters = new FileExportParameters(CollectedDataInfo, AdditionalFiles, DeliveryInfo.ArchiveFilePath);
               BuildingProgressPageControl pageControl = (BuildingProgressPageControl)this.GetCurrentPageControl();
               pageControl.ProcessFiles( fileExportParameters );
           }

           protected override void OnInitializePageControlInternal( WizardPageControl pageControl )
           {
           }
       }
}
