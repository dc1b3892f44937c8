/*
 * Wizard manager for the export/import wizard. It starts at the operation-choice state, holds the
 * data source the states share, and maps the current state to a WizardStateType.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.ICSupportTools.Controls.Wizard;
using QUAREVIA.ICSupportTools.ExportImport.Export;
using QUAREVIA.ICSupportTools.ExportImport.Import;

namespace QUAREVIA.ICSupportTools.ExportImport
{
    internal class PagesAndComponentsManager : WizardManager
    {
        #region Construction

        public PagesAndComponentsManager(WizardForm wizard, ExportImportDataSource dataSource)
            : base(wizard)
        {
            DataSource = QUAREVIAUtils.EnsureArgumentNotNull(dataSource, "dataSource");
        }

        #endregion

        #region Public Properties

        public ExportImportDataSource DataSource { get; private set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Compares the current state against three state classes in turn. Any other state, or no
        /// state at all, yields Undefined.
        /// </summary>
        public WizardStateType GetWizardStateType()
        {
            if (State is SelectExportImportOperationState)
            {
                return WizardStateType.ExportImport;
            }

            if (State is SpecifyPacInformationState)
            {
                return WizardStateType.Export;
            }

            if (State is SpecifyPacFileState)
            {
                return WizardStateType.Import;
            }
            return WizardStateType.Undefined;
        }

        #endregion

        #region Implementation

        /// <summary>
        /// The wizard always starts at the page where the user picks either import or export.
        /// </summary>
        protected override WizardState GetStartState()
        {
            return new SelectExportImportOperationState(this);
        }

        #endregion
    }
}
