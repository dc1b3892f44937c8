/*
 * Wizard state for the permissions step of an export. On creation it subscribes to the page's
 * unlock request and builds an exported-components dictionary from the value-wise clones of
 * SelectedComponents, which it hands to the page. When the page is initialized, the state also
 * passes in the component types from the data source. An unlock request checks the password
 * through the data source; on success the displayed item is unlocked and its info refreshed, and
 * on failure an error box appears. Advancing builds a SearchingForDependenciesState and skips past
 * it when there are no dependencies. Going back unsubscribes the unlock handler.
 */
#region

using System.Collections.Generic;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.ICSupportTools.ExportImport.Properties;

#endregion

namespace QUAREVIA.ICSupportTools.ExportImport.Export
{
    internal class SpecifyPermissionsState : SelectComponentsToIncludeState
    {
        #region Fields

        private readonly IDictionary<System.Guid, ComponentDataItem> _exportedComponents;

        #endregion

        #region Constructors

        public SpecifyPermissionsState(SelectComponentsToIncludeState previousState)
            : base(previousState)
        {
            subscribeToEvents();

            var pageControl = (SpecifyPermissionsPageControl) GetCurrentPageControl();
            // Each exported entry is the Clone() of a selected one, keyed by its ID. A null
            // SelectedComponents yields a null dictionary.
            _exportedComponents = getExportedComponents(SelectedComponents);
            pageControl.SetExportedComponents(ExportedComponents);
        }

        /// <summary>
        /// Carries the same dictionary instance forward, so later states see the components built
        /// by the first constructor. This constructor does not subscribe to the page's events.
        /// </summary>
        protected SpecifyPermissionsState(SpecifyPermissionsState previousState)
            : base(previousState)
        {
            _exportedComponents = previousState.ExportedComponents;
        }

        #endregion

        #region Properties

        protected override System.Type PageControlType
        {
            get
            {
                return typeof (SpecifyPermissionsPageControl);
            }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Gets next state.
        /// </summary>
        protected override ICSupportTools.Controls.Wizard.WizardState GetNextStateInternal()
        {
            var nextState = new SearchingForDependenciesState(this);
            // When the dependency search finds nothing, its own next state is returned instead, so
            // the dependencies page is never shown empty.
            return nextState.DependenciesExist ? nextState : nextState.GetNextState();
        }

        #endregion

        #region Private Methods

        private static Dictionary<System.Guid, ComponentDataItem> getExportedComponents(IDictionary<System.Guid, ComponentDataItem> selectedComponents)
        {
            Dictionary<System.Guid, ComponentDataItem> exportedComponents;
            if (selectedComponents == null)
            {
                exportedComponents = null;
            }
            else
            {
                // Presized to the source count; Add throws if two values share an ID.
                exportedComponents = new Dictionary<System.Guid, ComponentDataItem>(selectedComponents.Count);
                foreach (ComponentDataItem nodeDataItem in selectedComponents.Values)
                {
                    exportedComponents.Add(nodeDataItem.ID, nodeDataItem.Clone());
                }
            }
            return exportedComponents;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets exported components.
        /// </summary>
        public IDictionary<System.Guid, ComponentDataItem> ExportedComponents
        {
            get { return _exportedComponents; }
        }

        #endregion

        #region Public Methods

        private void setInitialData(SpecifyPermissionsPageControl pageControl)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(pageControl, "pageControl");
            pageControl.SetComponentTypes(Manager.DataSource.GetComponentTypes());
        }

        /// <summary>
        /// Setup runs only for the permissions page type; any other page is left untouched.
        /// </summary>
        protected override void OnInitializePageControlInternal(ICSupportTools.Controls.Wizard.WizardPageControl pageControl)
        {
            if (pageControl is SpecifyPermissionsPageControl)
            {
                setInitialData((SpecifyPermissionsPageControl) pageControl);
            }
        }

        #endregion

        #region Event Handling

        private void subscribeToEvents()
        {
            var pageControl = GetCurrentPageControl() as SpecifyPermissionsPageControl;
            if (pageControl != null)
            {
                // Paired with unsubscribeFromEvents, which removes the same handler when the state
                // switches back.
                pageControl.UnlockSelectedComponent += pageControlUnlockSelectedComponent;
            }
        }

        private void unsubscribeFromEvents()
        {
            var pageControl = GetCurrentPageControl() as SpecifyPermissionsPageControl;
            if (pageControl != null)
            {
                pageControl.UnlockSelectedComponent -= pageControlUnlockSelectedComponent;
            }
        }

        /// <summary>
        /// The sender is the page that raised the request, and the item acted on is whatever that
        /// page currently shows as selected.
        /// </summary>
        private void pageControlUnlockSelectedComponent(object sender, UnlockComponentEventArgs e)
        {
            try
            {
                var pageControl = (SpecifyPermissionsPageControl) sender;
                var selectedNodeDataItem = pageControl.SelectedDisplayedComponent;
                if (selectedNodeDataItem != null)
                {
                    // The item is unlocked locally only after the data source accepts the
                    // password, so a wrong password leaves it locked and shows the error box.
                    if (Manager.DataSource.UnlockComponent(selectedNodeDataItem.ID, e.Password))
                    {
                        selectedNodeDataItem.Unlock(e.Password);
                        pageControl.UpdateDisplayedSelectedComponentInfo();
                    }
                    else
                    {
                        MessageBox.Show(Resources.IncorrectPassword, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
            catch (System.Exception aException)
            {
                // Any exception from the cast, the data source or the unlock goes to the state's
                // error handling instead of escaping the UI event.
                OnStateError(aException);
            }
        }

        /// <summary>
        /// Detaches the unlock handler when leaving backwards, so this state no longer reacts to
        /// the page's unlock requests.
        /// </summary>
        protected override void OnSwitchingBack()
        {
            unsubscribeFromEvents();
        }

        #endregion
    }
}
