using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using QUAREVIA.Framework.Core.DIOContract;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.ICSupportTools.ExportImport.Properties;

namespace QUAREVIA.ICSupportTools.ExportImport.Export
{
    /// <summary>
    /// Implements the state of the wizard where the user selects the components they want to include in the new PAC.
    /// </summary>
    /// <threadsafety static="true" instance="false"/>
    /// <filterpriority>2</filterpriority>
    internal class SelectComponentsToIncludeState : SpecifyPacInformationState
    {
        #region Private members

        /// <summary>Accumulates the components the user has selected.</summary>
        private IDictionary<Guid, ComponentDataItem> _selectedComponents;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SelectComponentsToIncludeState"/> class with the specified state.
        /// </summary>
        /// <param name="previousState">The state the wizard was in prior to opening the form.</param>
        /// <exception cref="ArgumentNullException"><paramref name="previousState"/> is null.</exception>
        public SelectComponentsToIncludeState(SpecifyPacInformationState previousState)
            : base(previousState)
        {
            // Only this constructor wires the page events. The protected copy constructor does
            // not, so later states built from this one never add a second set of handlers.
            // OnSwitchingBack detaches them.
            subscribeToEvents();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SelectComponentsToIncludeState"/> class with the specified state.
        /// </summary>
        /// <param name="previousState">The state that represents the settings that should be restored when the state stack is unwinded.</param>
        /// <exception cref="ArgumentNullException"><paramref name="previousState"/> is null.</exception>
        protected SelectComponentsToIncludeState(SelectComponentsToIncludeState previousState)
            : base(previousState)
        {
            // Shares the same dictionary instance with the previous state, so later states read
            // exactly the selection built in GetNextStateInternal.
            _selectedComponents = previousState.SelectedComponents;
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Returns the type of the control that is used as a wizard page for the state. 
        /// </summary>
        protected override Type PageControlType
        {
            get { return typeof(SelectComponentsToIncludePageControl); }
        }

        /// <summary>
        /// Returns the new state based on the current state controls.
        /// </summary>
        /// <returns>The new state of this wizard.</returns>
        protected override ICSupportTools.Controls.Wizard.WizardState GetNextStateInternal()
        {
            SelectComponentsToIncludePageControl pageControl =
                (SelectComponentsToIncludePageControl)GetCurrentPageControl();

            // Only directly chosen page-type components are saved as selected pages. Folder
            // contents and dependencies are merged afterwards and so are never recorded here.
            // ToArray runs the lazy query once.
            IEnumerable<Guid> selectedPageIds = pageControl.SelectedComponents
                .Where(kvp => kvp.Value.Info.Type == DIOComponentType.Page)
                .Select(kvp => kvp.Key);
            Manager.DataSource.SaveSelectedPages(selectedPageIds.ToArray());

            // Example: chosen {A, B}; a chosen folder holds {B, C} with C exportable, giving {A,
            // B, C}. If the exportable dependencies of those are {C, D}, the result is {A, B, C,
            // D}.
            _selectedComponents = getComponents(pageControl.SelectedComponents, pageControl.SelectedFolders);
            return new SpecifyPermissionsState(this);
        }

        /// <summary>
        /// Gets the selected components and dependencies for the specified folders.
        /// </summary>
        /// <param name="components">The selected components.</param>
        /// <param name="folders">The names of the selected folders.</param>
        /// <returns>Components.</returns>
        private IDictionary<Guid, ComponentDataItem> getComponents(IDictionary<Guid, ComponentDataItem> components, IEnumerable<string> folders)
        {
            // Copies into a new dictionary so the page control's own selection is never modified.
            // A null selection is treated as empty.
            IDictionary<Guid, ComponentDataItem> selectedComponents = components == null
                ? new Dictionary<Guid, ComponentDataItem>()
                : new Dictionary<Guid, ComponentDataItem>(components);

            if (folders != null)
            {
                foreach (string nextFolder in folders)
                {
                    foreach (ComponentDataItem nextFolderComponent in Manager.DataSource.GetFolderContent(nextFolder))
                    {
                        // An entry the user already chose is kept over the folder's copy. A
                        // component found in several folders is added once. Components that cannot
                        // be exported are skipped.
                        if (!selectedComponents.ContainsKey(nextFolderComponent.ID) &&
                            nextFolderComponent.CanBeExported)
                        {
                            selectedComponents.Add(nextFolderComponent.ID, nextFolderComponent);
                        }
                    }
                }
            }

            // Runs after the folder merge so dependencies of folder contents are included as well.
            // The keys are copied to a list first because the dictionary gains entries inside this
            // loop.
            foreach (ComponentDataItem nextDepedency in
                Manager.DataSource.GetDependentComponentsThatCanBeExported(new List<Guid>(selectedComponents.Keys)))
            {
                if (!selectedComponents.ContainsKey(nextDepedency.ID))
                {
                    selectedComponents.Add(nextDepedency.ID, nextDepedency);
                }
            }

            return selectedComponents;
        }

        /// <summary>
        /// Updates the list of available components when the state is activated.
        /// </summary>
        protected override void OnActivateInternal(ICSupportTools.Controls.Wizard.WizardCurrentPageChangeDirection direction)
        {
            // Refreshing is skipped when the current page control is not this page's type.
            SelectComponentsToIncludePageControl pageControl = GetCurrentPageControl() as SelectComponentsToIncludePageControl;
            if (pageControl != null)
            {
                updateAvailableComponents(pageControl);
            }
        }

        /// <summary>
        /// Gets the selected components.
        /// </summary>
        /// <value>The selected components.</value>
        public IDictionary<Guid, ComponentDataItem> SelectedComponents
        {
            get { return _selectedComponents; }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Handles the SelectedComponentTypeChanged event of PagesAndComponentsForm. Updates the list of components.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event data.</param>
        private void pageControlSelectedComponentTypeChanged(object sender, EventArgs e)
        {
            try
            {
                // Every page handler routes exceptions to OnStateError, so a failure in the data
                // source never leaves the event handler.
                updateAvailableComponents((SelectComponentsToIncludePageControl)sender);
            }
            catch (Exception ex)
            {
                OnStateError(ex);
            }
        }

        /// <summary>
        /// Handles the SelectedAvailableComponentChanged event of PagesAndComponentsForm. Updates the list of selected 
        /// components, and updates dependent and selected component info. 
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event data.</param>
        private void pageControlSelectedAvailableComponentChanged(object sender, EventArgs e)
        {
            SelectComponentsToIncludePageControl pageControl = (SelectComponentsToIncludePageControl)sender;
            try
            {
                // Dependents are refreshed before the info panel, following the newly selected
                // available component.
                updateDependentComponents(pageControl);
                updateComponentInfo(pageControl);
            }
            catch (Exception ex)
            {
                OnStateError(ex);
            }
        }

        /// <summary>
        /// Handles the SelectedDependentComponentChanged event of PagesAndComponentsForm. Updates the clicked component info.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event data.</param>
        private void pageControlSelectedDependentComponentChanged(object sender, EventArgs e)
        {
            try
            {
                updateComponentInfo((SelectComponentsToIncludePageControl)sender);
            }
            catch (Exception ex)
            {
                OnStateError(ex);
            }
        }

        /// <summary>
        /// Handles ShowSelectedComponentInfo. Does nothing until some component has been selected.
        /// </summary>
        private void pageControlShowSelectedComponentInfo(object sender, EventArgs e)
        {
            try
            {
                SelectComponentsToIncludePageControl pageControl = (SelectComponentsToIncludePageControl)sender;
                Guid? componentId = pageControl.LastSelectedComponentID;
                if (componentId != null)
                {
                    Manager.DataSource.ShowChangeInfoDialog(componentId.Value);
                    updateAvailableComponents(pageControl); // to update info in the grid 
                }
            }
            catch (Exception ex)
            {
                OnStateError(ex);
            }
        }

        /// <summary>
        /// Handles the UnlockSelectedComponent event of PagesAndComponentsForm. Tries to unlock selected components.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event data.</param>
        private void pageControlUnlockSelectedComponent(object sender, UnlockComponentEventArgs e)
        {
            try
            {
                SelectComponentsToIncludePageControl pageControl = (SelectComponentsToIncludePageControl)sender;
                Guid? componentId = pageControl.LastSelectedComponentID;
                if (componentId != null)
                {
                    // A wrong password only shows a message. The info panel below is refreshed in
                    // both cases.
                    if (!Manager.DataSource.UnlockComponent(componentId.Value, e.Password))
                    {
                        MessageBox.Show(
                            Resources.IncorrectPassword,
                            "Error",
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Error);
                    }

                    // true also reloads the available list so its lock state matches after a
                    // successful unlock.
                    updateComponentInfo(pageControl, true);
                }
            }
            catch (Exception ex)
            {
                OnStateError(ex);
            }
        }

        /// <summary>
        /// Sets initial data into the form components.
        /// </summary>
        /// <param name="pageControl">Page control to set the data.</param>
        private void setInitialData(SelectComponentsToIncludePageControl pageControl)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(pageControl, "pageControl");

            // Copied into a list so the folder pseudo-type can be added. Sorting after the add
            // puts it in its ordered place by ExportedComponentType's own ordering, not at the
            // end.
            List<ExportedComponentType> componentTypes = new List<ExportedComponentType>(Manager.DataSource.GetComponentTypes());
            componentTypes.Add(new ExportedComponentType(CustomExportedComponentType.Folder));
            componentTypes.Sort();
            pageControl.SetComponentTypes(componentTypes);
            // Re-export pre-selection is done before the lists are filled, so the first refresh
            // already reflects it.
            if (IsReExportEnabled)
            {
                selectComponentsForReExporting(pageControl);
            }

            updateAvailableComponents(pageControl);
            updateDependentComponents(pageControl);
            updateComponentInfo(pageControl);
        }

        /// <summary>
        /// Looks for the components to export for the case re-exporting mode.
        /// </summary>
        /// <param name="pageControl">Page control to select components.</param>
        private void selectComponentsForReExporting(SelectComponentsToIncludePageControl pageControl)
        {
            IList<ComponentDataItem> selectedComponents = new List<ComponentDataItem>();
            foreach (Guid componentId in Manager.DataSource.GetPacComponentIds(PacGuidForReExport))
            {
                DIOComponentGeneralInfo info = Manager.DataSource.GetComponentInfo(componentId);
                bool doesComponentExist = Manager.DataSource.DoesComponentExist(componentId);
                // Lock state is queried only for components that still exist. Missing ones count
                // as unlocked but are still listed.
                bool isLocked = doesComponentExist ? Manager.DataSource.IsComponentLocked(componentId) : false;
                selectedComponents.Add(new ComponentDataItem(componentId, info, isLocked, doesComponentExist));
            }

            pageControl.SelectComponents(selectedComponents);
        }

        /// <summary>
        /// Updates available components.
        /// </summary>
        /// <param name="pageControl">Page control to update.</param>
        private void updateAvailableComponents(SelectComponentsToIncludePageControl pageControl)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(pageControl, "pageControl");

            ExportedComponentType componentType = pageControl.SelectedComponentType;
            // With no type selected the available list is given null.
            if (componentType == null)
            {
                pageControl.SetAvailableComponents(null);
            }
            else
            {
                switch (componentType.Kind)
                {
                    case ExportedComponentKind.DIO:
                        pageControl.SetAvailableComponents(Manager.DataSource.GetAvailableComponents((DIOComponentType)componentType.ID));
                        break;
                    // This kind fills the folder list instead of the component list.
                    case ExportedComponentKind.Custom:
                        pageControl.SetAvailableFolders(Manager.DataSource.GetAvailableFolders());
                        break;
                    default:
                        QUAREVIAUtils.Verify(false, "Unknown exported component data type kind: {0}.", componentType.Kind);
                        break;
                }
            }
        }

        /// <summary>
        /// Updates dependent components.
        /// </summary>
        /// <param name="pageControl">Page control to update dependent components in.</param>
        private void updateDependentComponents(SelectComponentsToIncludePageControl pageControl)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(pageControl, "pageControl");

            Guid? availableComponentId = pageControl.SelectedAvailableComponentID;
            IEnumerable<ComponentDataItem> dependentComponents = null;
            if (availableComponentId != null)
            {
                // Only dependencies that cannot be exported are listed here. Exportable ones are
                // added automatically by getComponents when moving to the next step.
                dependentComponents = Manager.DataSource.GetDependentComponentsThatCannotBeExported(availableComponentId.Value);
            }

            pageControl.SetDependentComponents(dependentComponents);
        }

        /// <summary>
        /// Updates component info.
        /// </summary>
        private void updateComponentInfo(SelectComponentsToIncludePageControl pageControl)
        {
            updateComponentInfo(pageControl, false);
        }

        /// <summary>
        /// Updates the info' for component.
        /// </summary>
        /// <param name="pageControl">Selected page control</param>
        /// <param name="isJustUnlocked">Indicates if component was just unlocked.</param>
        private void updateComponentInfo(SelectComponentsToIncludePageControl pageControl, bool isJustUnlocked)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(pageControl, "pageControl");

            Guid? componentId = pageControl.LastSelectedComponentID;
            if (componentId == null)
            {
                pageControl.SetComponentInfo(null);
                return;
            }

            DIOComponentGeneralInfo info = Manager.DataSource.GetComponentInfo(componentId.Value);
            bool doesComponentExist = Manager.DataSource.DoesComponentExist(componentId.Value);
            // Short-circuit keeps IsComponentLocked from being called for a component that does
            // not exist.
            bool isLocked = doesComponentExist && Manager.DataSource.IsComponentLocked(componentId.Value);

            if (isJustUnlocked)
            {
                // The grid is reloaded before the info panel is set, so both show the post-unlock
                // lock state.
                updateAvailableComponents(pageControl);
            }

            pageControl.SetComponentInfo(new ComponentDataItem(componentId.Value, info, isLocked, doesComponentExist));
        }

        /// <summary>
        /// Calls methods that set form configuration for the case open exported.
        /// </summary>
        protected override void OnInitializePageControlInternal(ICSupportTools.Controls.Wizard.WizardPageControl pageControl)
        {
            // Only a page control of this page's type receives the initial data.
            if (pageControl is SelectComponentsToIncludePageControl)
            {
                setInitialData((SelectComponentsToIncludePageControl)pageControl);
            }
        }

        /// <summary>
        /// Detaches the page handlers so this state stops reacting once the wizard moves back from
        /// it.
        /// </summary>
        protected override void OnSwitchingBack()
        {
            unsubscribeFromEvents();
        }

        /// <summary>
        /// Uses the page control current at construction time. If that is not this page's type,
        /// nothing is wired.
        /// </summary>
        private void subscribeToEvents()
        {
            SelectComponentsToIncludePageControl pageControl = GetCurrentPageControl() as SelectComponentsToIncludePageControl;
            if (pageControl != null)
            {
                pageControl.SelectedComponentTypeChanged += pageControlSelectedComponentTypeChanged;
                pageControl.SelectedAvailableComponentChanged += pageControlSelectedAvailableComponentChanged;
                pageControl.SelectedDependentComponentChanged += pageControlSelectedDependentComponentChanged;
                pageControl.ShowSelectedComponentInfo += pageControlShowSelectedComponentInfo;
                pageControl.UnlockSelectedComponent += pageControlUnlockSelectedComponent;
            }
        }

        /// <summary>
        /// Must resolve to the same control instance that subscribeToEvents used, or the handlers
        /// stay attached.
        /// </summary>
        private void unsubscribeFromEvents()
        {
            SelectComponentsToIncludePageControl pageControl = GetCurrentPageControl() as SelectComponentsToIncludePageControl;
            if (pageControl != null)
            {
                pageControl.SelectedComponentTypeChanged -= pageControlSelectedComponentTypeChanged;
                pageControl.SelectedAvailableComponentChanged -= pageControlSelectedAvailableComponentChanged;
                pageControl.SelectedDependentComponentChanged -= pageControlSelectedDependentComponentChanged;
                pageControl.ShowSelectedComponentInfo -= pageControlShowSelectedComponentInfo;
                pageControl.UnlockSelectedComponent -= pageControlUnlockSelectedComponent;
            }
        }

        #endregion
    }
}
