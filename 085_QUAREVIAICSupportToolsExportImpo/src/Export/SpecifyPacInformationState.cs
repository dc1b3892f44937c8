/*
 * A wizard state that drives the export-details page and carries its values to the following
 * states. When the page is initialized it fills in defaults: the creator from the data source
 * login, a dated file name in the last export folder, and notes built from a resource template.
 * Re-export mode then replaces the creator and path with those stored for an earlier package.
 * Moving on copies the page's values into fields and hands this state to
 * SelectComponentsToIncludeState, and failures are routed to ExportErrorState.
 */
using System;
using System.IO;
using QUAREVIA.ICSupportTools.Common;
using QUAREVIA.ICSupportTools.Controls.Wizard;
using QUAREVIA.ICSupportTools.ExportImport.Properties;
using QUAREVIA.Framework.Core.DIOContract;
using QUAREVIA.Framework.UI.BrandingContract;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.ICSupportTools.ExportImport.Export
{
    internal class SpecifyPacInformationState : WizardState
    {
        private bool _enablePacReExport;
        private string _pacFilePath = string.Empty;
        private string _creatorName = string.Empty;
        private string _notes = string.Empty;
        private string _password = string.Empty;
        private Guid _pacGuidForReExport = Guid.Empty;

        public SpecifyPacInformationState(WizardManager manager)
            :base(manager)
        {
        }
        public SpecifyPacInformationState(SelectExportImportOperationState previousState)
            : base(previousState)
        {
            // This page follows the operation-selection page, so Back is added to the Cancel
            // button set by the page control.
            GetCurrentPageControl().VisibleControlButtons |= WizardControlButtons.Back;
        }
        /// <summary>
        /// Copies all six captured values, so a state built from this one reports the same path,
        /// creator, notes, password and re-export settings.
        /// </summary>
        protected SpecifyPacInformationState(SpecifyPacInformationState previousState)
            : base(previousState)
        {
            _pacFilePath = previousState.PacFilePath;
            _creatorName = previousState.CreatorName;
            _notes = previousState.Notes;
            _password = previousState.Password;
            _enablePacReExport = previousState.IsReExportEnabled;
            _pacGuidForReExport = previousState.PacGuidForReExport;
        }
        protected override Type PageControlType
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return typeof(SpecifyPacInformationPageControl); }
        }
        /// <summary>
        /// The cast throws if the wizard was not started with a PagesAndComponentsManager.
        /// </summary>
        protected new PagesAndComponentsManager Manager
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return (PagesAndComponentsManager)base.Manager; }
        }
        protected bool IsReExportEnabled
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return _enablePacReExport; }
        }
        protected Guid PacGuidForReExport
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return _pacGuidForReExport; }
        }
        public string PacFilePath
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return _pacFilePath; }
        }
        public string CreatorName
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return _creatorName; }
        }
        public string Notes
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return _notes; }
        }
        public string Password
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return _password; }
        }


        /// <summary>
        /// A null or empty string leaves re-export off. A non-empty string must parse as a Guid, or
        /// the constructor throws. This writes straight into the current page, and setInitialData
        /// overwrites the same creator and path fields, so the call must follow page
        /// initialization.
        /// </summary>
        public void EnablePacReExport(string pacGuidString)
        {
            if (!string.IsNullOrEmpty(pacGuidString))
            {
                _enablePacReExport = true;
                _pacGuidForReExport = new Guid(pacGuidString);
                setDataForReExporting();
            }
        }
        private void setInitialData(SpecifyPacInformationPageControl pageControl)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(pageControl, "pageControl");

            // Creator editability comes from a setting, so the login value may be locked in place.
            pageControl.CreatorName = Manager.DataSource.GetZallabexLogin();
            pageControl.PacFilePath = getInitialPacFilePath();
            pageControl.Notes = getInitialNotes();
            pageControl.CreatorNameEditable = ICUtil.GetCanEditCreatorDuringPacExport();
        }
        private static string getInitialPacFilePath()
        {
            // Default name holds the version and today's date, e.g. a version of 5 on 3 Feb 2024
            // gives "quarevia5_20240203.pac".
            var defaultPacFileName = string.Format("quarevia{0}_{1:yyyyMMdd}.pac", ICUtil.GetQuareviaVersion(), DateTime.Today);
            return Path.Combine(ICUtil.GetLastExportPacFilePath(), defaultPacFileName);
        }
        private static string getInitialNotes()
        {
            return string.Format(Resources.Notes,
                BrandingHelper.Instance.ProductName,
                ICUtil.GetQuareviaVersion());
        }

        private void setDataForReExporting()
        {
            DIOPacGeneralInfo pacGeneralInfo = Manager.DataSource.GetReExportPacInfo(PacGuidForReExport);
            SpecifyPacInformationPageControl pc = (SpecifyPacInformationPageControl)this.GetCurrentPageControl();
            pc.CreatorName = pacGeneralInfo.Creator;

            // For example, a stored name "Batch" becomes "Batch.pac" in the last export folder.
            // The notes and creator editability keep their defaults.
            var pacName = pacGeneralInfo.Name + ".pac";
            pc.PacFilePath = Path.Combine(ICUtil.GetLastExportPacFilePath(), pacName);
        }

        /// <summary>
        /// The values are captured only when moving forward. Password can be null here when no
        /// password is required, replacing the empty-string default.
        /// </summary>
        protected override WizardState GetNextStateInternal()
        {
            SpecifyPacInformationPageControl pageControl = (SpecifyPacInformationPageControl)GetCurrentPageControl();
            _pacFilePath = pageControl.PacFilePath;
            _creatorName = pageControl.CreatorName;
            _notes = pageControl.Notes;
            _password = pageControl.Password;
            return new SelectComponentsToIncludeState(this);
        }

        protected override void OnInitializePageControlInternal(WizardPageControl pageControl)
        {
            // Page controls of any other type are ignored.
            if (pageControl is SpecifyPacInformationPageControl)
            {
                setInitialData((SpecifyPacInformationPageControl)pageControl);
            }
        }

        /// <summary>
        /// Any error raised by this state moves the wizard to the export error page.
        /// </summary>
        protected override WizardState GetErrorState(Exception error)
        {
            return new ExportErrorState(this, error);
        }
    }
}
