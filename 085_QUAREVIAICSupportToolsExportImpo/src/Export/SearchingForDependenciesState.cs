using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using QUAREVIA.Framework.Core.DIOContract;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.ICSupportTools.Controls.Wizard;

namespace QUAREVIA.ICSupportTools.ExportImport.Export
{
    /// <summary>
    /// SearchingForDependenciesState manages the wizard page that lists the missing or locked
    /// components referenced by the selected components, and exports the PAC file.
    /// </summary>
    internal class SearchingForDependenciesState : SpecifyPermissionsState
    {
        #region Fields

        /// <summary>
        /// Specifies if any dependencies have been found
        /// </summary>
        private readonly bool _dependenciesExist;

        #endregion Fields

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="SearchingForDependenciesState"/> class.
        /// </summary>
        /// <param name="previousState">The previous state.</param>
        public SearchingForDependenciesState(SpecifyPermissionsState previousState)
            : base(previousState)
        {
            // The cast assumes the current page control is the PageControlType declared below; any
            // other type throws InvalidCastException.
            SearchingForDependenciesPageControl pageControl =
                (SearchingForDependenciesPageControl) GetCurrentPageControl();

            // The dependency scan runs once, at construction. DependenciesExist and the page's
            // list do not change if the data source changes later.
            IDictionary<Guid, ComponentDataItem> dependentComponents = getDependentComponents();
            _dependenciesExist = dependentComponents.Count != 0;
            pageControl.SetDependentComponents(dependentComponents);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SearchingForDependenciesState"/> class.
        /// </summary>
        /// <param name="previousState">State of the previous.</param>
        protected SearchingForDependenciesState(SearchingForDependenciesState previousState)
            : base(previousState)
        {
        }

        #endregion Construction

        #region Overrides of WizardState

        /// <summary>
        /// Gets the type of the page control.
        /// </summary>
        protected override Type PageControlType
        {
            [DebuggerStepThrough]
            get { return typeof (SearchingForDependenciesPageControl); }
        }

        /// <summary>
        /// Gets the next state internal.
        /// </summary>
        /// <returns>the appropriate <see cref="WizardState"/></returns>
        protected override WizardState GetNextStateInternal()
        {
            // Any failure during export, including PacExportException, becomes an error state
            // rather than propagating. FinalState is reached only after a successful export.
            try
            {
                exportPac();
                return new FinalState(this);
            }
            catch(Exception exception)
            {
                return GetErrorState(exception);
            }
        }

        #endregion Overrides of WizardState

        #region PAC File

        /// <summary>
        /// Exports the exported components with their security info to the PAC file.
        /// </summary>
        private void exportPac()
        {
            List<DIOComponentSecurityInfo> components = new List<DIOComponentSecurityInfo>();
            // A null ExportedComponents still exports, with an empty component list.
            if (ExportedComponents != null)
            {
                foreach (ComponentDataItem itm in ExportedComponents.Values)
                {
                    components.Add(new DIOComponentSecurityInfo(itm.ID, itm.Info));
                }
            }

            // The package object is named after the file without its extension. For example,
            // "C:\Exports\Orders.pac" gives "Orders".
            string pacObjectName = Path.GetFileNameWithoutExtension(PacFilePath);
            DIOPacExportResult result = Manager.DataSource.ExportPac(components, CreatorName,
                Password, Notes, pacObjectName, PacFilePath);

            // The data source reports failure through the result rather than by throwing. It is
            // turned into an exception here so GetNextStateInternal routes it to the error state.
            if (!result.Success)
            {
                throw new PacExportException(result.ErrorMessage);
            }
        }

        #endregion PAC File

        #region Private Methods

        private void setInitialData(SearchingForDependenciesPageControl pageControl)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(pageControl, "pageControl");
            pageControl.SetComponentTypes(Manager.DataSource.GetComponentTypes());
        }

        #endregion Private Methods

        #region Overrides of WizardState

        /// <summary>
        /// Called when [initialize page control internal].
        /// </summary>
        /// <param name="pageControl">The page control.</param>
        protected override void OnInitializePageControlInternal(ICSupportTools.Controls.Wizard.WizardPageControl pageControl)
        {
            // Page controls of any other type are left uninitialised.
            if(pageControl is SearchingForDependenciesPageControl)
            {
                setInitialData((SearchingForDependenciesPageControl)pageControl);
            }
        }

        #endregion Overrides Of WizardState

        #region Private Methods

        /// <summary>
        /// Gets the dependent components.
        /// </summary>
        /// <returns></returns>
        private IDictionary<Guid, ComponentDataItem> getDependentComponents()
        {
            Dictionary<Guid, ComponentDataItem> dependentComponents = new Dictionary<Guid, ComponentDataItem>();

            // Only direct references of the selected components are scanned; references of those
            // referenced components are not followed.
            foreach (ComponentDataItem component in SelectedComponents.Values)
            {
                var references = component.Info.References;
                if (references != null)
                {
                    foreach (Guid refId in references)
                    {
                        // Each referenced ID is checked once, even when several selected
                        // components reference it. ReferencedByComponent therefore names only the
                        // first selected component found.
                        if (!dependentComponents.ContainsKey(refId))
                        {
                            var refInfo = Manager.DataSource.GetComponentInfo(refId);
                            bool exist = Manager.DataSource.DoesComponentExist(refId);
                            // Lock state is queried only for components that exist, so a missing
                            // component is listed with isLocked false.
                            bool isLocked = exist && Manager.DataSource.IsComponentLocked(refId);

                            // A reference is listed only if it is missing, or if it is both locked
                            // and denied for export. Locked but exportable components, and
                            // unlocked ones, are left out.
                            if (!exist || ((isLocked && refInfo.IsExportingDenied)))
                            {
                                ComponentDataItem newComponentDataItem = new ComponentDataItem(refId, refInfo, isLocked, exist);
                                newComponentDataItem.ReferencedByComponent = component;
                                dependentComponents.Add(refId, newComponentDataItem);
                            }
                        }
                    }
                }
            }

            return dependentComponents;
        }

        #endregion Private Methods

        #region Properties

        /// <summary>
        /// Gets a value indicating if any dependencies exists.
        /// </summary>
        /// <value>True if dependencies were detected, otherwise false</value>
        public bool DependenciesExist
        {
            [DebuggerStepThrough]
            get { return _dependenciesExist; }
        }

        #endregion Properties
    }
}
