#region using

using System;
using QUAREVIA.ICSupportTools.Common.TestDriveCardLogic.Wizard;
using QUAREVIA.ICSupportTools.Controls.Wizard;

#endregion


namespace QUAREVIA.ICSupportTools.FileManager.ReportIssueWizard
{
    /// <summary>
    /// Selecting the files that we need to dump.
    /// </summary>
    internal class SelectAdditionalFilesState : SelectWhatToCollectState
    {
        #region Members

        /// <summary>
        /// Remains null until GetNextStateInternal runs, unless it is copied from a previous state
        /// of this type.
        /// </summary>
        private string[] _additionalFiles;
        
        #endregion


        /// <summary>
        /// Creates the state for the given wizard manager.
        /// </summary>
        /// <param name="manager"></param>
        protected SelectAdditionalFilesState(WizardManager manager)
            : base(manager)
        {
        }

        protected SelectAdditionalFilesState(SelectAdditionalFilesState previousState)
            : base(previousState)
        {
            // Carries the earlier selection over to the new state.
            _additionalFiles = previousState.AdditionalFiles;
        }

        /// <summary>
        /// Coming from a general SelectWhatToCollectState, nothing is carried over and
        /// AdditionalFiles stays null.
        /// </summary>
        public SelectAdditionalFilesState(SelectWhatToCollectState previousState)
            : base(previousState)
        {
        }

        #region Overriden methods

        /// <summary>
        /// Gets the type of the page control for the state
        /// </summary>
        protected override Type PageControlType
        {
            get { return typeof(SelectAdditionalFilesPageControl); }
        }
        #endregion

        #region Properties
        public string[] AdditionalFiles
        {
            get { return _additionalFiles; }
        }
        #endregion

        protected override WizardState GetNextStateInternal()
        {
            var pageControl = (SelectAdditionalFilesPageControl) GetCurrentPageControl();
            // The selection is read when moving forward, before the delivery state is built, so
            // SelectDeliveryState receives this state with the files already filled in.
            _additionalFiles = pageControl.GetSelectedFiles();
            return new SelectDeliveryState(this);
        }
    }
}
