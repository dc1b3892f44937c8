/*
 * Wizard step where the user adds a message and attaches files. It inherits the delivery settings
 * from SelectDeliveryState. When the user moves on, it records the page's message and file list
 * and passes itself to BuildingProgressState, so later states read those values through the
 * inherited properties.
 */
namespace QUAREVIA.ICSupportTools.FileManager.ReportIssueWizard
   {   
    using System;
    using System.Collections.Generic;

    using QUAREVIA.ICSupportTools.Controls.Wizard;
    
    internal class AddMoreInformationState : SelectDeliveryState
       {
           private string _customerMessage;
           private IEnumerable<string> _attachedFiles;
        
            protected AddMoreInformationState( WizardManager manager )
                : base( manager ) 
            {
            }
        
            /// <summary>
            /// Copy constructor for subclasses. It carries the recorded message and file list
            /// forward so every later state still has them.
            /// </summary>
            protected AddMoreInformationState( AddMoreInformationState previousState ) 
                : base( previousState )
            {
                _customerMessage = previousState.CustomerMessage;
                _attachedFiles = previousState.AttachedFiles;
            }
        
            /// <summary>
            /// When entered from the delivery step, both values stay null until
            /// GetNextStateInternal reads them from the page.
            /// </summary>
            public AddMoreInformationState( SelectDeliveryState previousState ) 
                : base( previousState )
            {
            }

            protected override Type PageControlType
            {
                get {return typeof( AddMoreInformationPageControl );}
            }

            public string CustomerMessage {get {return _customerMessage;}}
            public IEnumerable<string> AttachedFiles {get {return _attachedFiles;}}

            protected override WizardState GetNextStateInternal()
            {
                AddMoreInformationPageControl pageControl = (AddMoreInformationPageControl)GetCurrentPageControl();
                _customerMessage = pageControl.CustomerMessage;
                _attachedFiles = pageControl.AttachedFiles;
                return new BuildingProgressState( this );
            }
       }
}
