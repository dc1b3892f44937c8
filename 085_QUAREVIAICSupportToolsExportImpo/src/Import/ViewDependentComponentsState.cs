/*
 * Wizard state for the dependent-components page, built from the previous included-components
 * state. It asks the data source which components the PAC file at PacGeneralInfo.FilePath needs
 * but lacks, then hands that list to its page. Moving forward leads to the overwriting-components
 * state.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Diagnostics;
using QUAREVIA.ICSupportTools.Controls.Wizard;

#endregion

namespace QUAREVIA.ICSupportTools.ExportImport.Import
{
    internal class ViewDependentComponentsState: ViewIncludedComponentsState
    {
        #region Constructors

        public ViewDependentComponentsState(ViewIncludedComponentsState previousState): base(previousState)
        {
            // The query runs once, here, so the page shows the list as it stood when this state
            // was created.
            IList<ImportDependentComponentDataItem> dependentComponents =
                Manager.DataSource.GetImportPacMissingDependentComponents(PacGeneralInfo.FilePath);

            ((ViewDependentComponentsPageControl) GetCurrentPageControl()).SetComponents(dependentComponents);
        }

        /// <summary>
        /// This constructor runs neither the query nor SetComponents; only the base constructor
        /// runs.
        /// </summary>
        protected ViewDependentComponentsState(ViewDependentComponentsState previousState)
            : base(previousState)
        {
        }

        #endregion

        #region Protected Functions

        protected override WizardState GetNextStateInternal()
        {
            return new ViewOverwritingComponentsState(this);
        }

        #endregion

        #region Properties

        /// <summary>
        /// This must match the cast applied to GetCurrentPageControl in the public constructor.
        /// </summary>
        protected override Type PageControlType
        {
            [DebuggerStepThrough]
            get
            {
                return typeof(ViewDependentComponentsPageControl);
            }
        }

        #endregion
    }
}
