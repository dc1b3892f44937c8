/*
 * First wizard state. It shows the entry page and, when the user moves on, reads the action the
 * page reports and branches either to the import path (choosing a pac file) or to the export path
 * (entering pac information).
 */
using System;

using QUAREVIA.ICSupportTools.Controls.Wizard;
using QUAREVIA.ICSupportTools.ExportImport.Export;
using QUAREVIA.ICSupportTools.ExportImport.Import;

namespace QUAREVIA.ICSupportTools.ExportImport
{
    internal sealed class SelectExportImportOperationState : WizardState
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="SelectExportImportOperationState"/> class.
        /// </summary>
        public SelectExportImportOperationState(WizardManager manager)
            : base(manager)
        {
        }

        #endregion

        #region Implementation

        protected override Type PageControlType
        {
            get { return typeof(ExportImportEntryPageControl); }
        }

        protected override WizardState GetNextStateInternal()
        {
            // The cast assumes the current page is the ExportImportEntryPageControl named by
            // PageControlType. Any action other than import or export returns null, so no next
            // state is produced.
            switch (((ExportImportEntryPageControl)GetCurrentPageControl()).SelectedAction)
            {
                case ExportImportAction.ImportSelected:
                    return new SpecifyPacFileState(this);

                case ExportImportAction.ExportSelected:
                    return new SpecifyPacInformationState(this);

                default:
                    return null;
            }
        }

        #endregion
    }
}
