using System;
using System.Diagnostics;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Market.Service.VisualParametersContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract;

namespace QUAREVIA.Monitor.OBVONIA.ApplicationWrapper
{
    /// <summary>
    /// Base ActiveX wrapper for <see cref="IVisualParametersContextHolder"/>.
    /// </summary>
    public abstract class AxVisualParametersContextHolderBase<TIController> : AxContextHolderBase<TIController>, IVisualParametersContextHolder where TIController : class, IMonitorController
    {
        #region Private members

        /// <summary>
        /// Monitor domain object provides visual parameters.
        /// </summary>
        private readonly IVisualParametersManager _visualParametersManager;

        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="AxVisualParametersContextHolderBase{TIController}"/> class.
        /// </summary>
        protected AxVisualParametersContextHolderBase(IVisualParametersManager visualParametersManager)
        {
            // A null manager fails here, so ShowDialog, AttachToDialog and Dispose can use it
            // without checks.
            _visualParametersManager = visualParametersManager.EnsureArgumentNotNull(nameof(visualParametersManager));
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets the object which controls visual parameters.
        /// Null if controller isn't set yet.
        /// </summary>
        private IMonitorVisualParametersContextHolder MonitorContextHolder => getContextHolder(Controller);

        /// <summary>
        /// Gets or sets the last selected visual parameters context.
        /// Can be null.
        /// </summary>
        protected virtual IMonitorVisualParametersContext LastSelectedContext { get; set; }

        /// <summary>
        /// Gets if the context selected
        /// </summary>
        public bool IsVisualParametersContextSelected
        {
            // Is true only while a context is kept; Apply and restore use this to skip work when
            // nothing is selected.
            [DebuggerStepThrough]
            get { return LastSelectedContext != null; }
        }

        /// <summary>
        /// Occurs after context selection changing.
        /// </summary>
        public event EventHandler<EventArgs> SelectedContextChanged;

        #endregion

        #region Abstract methods

        /// <summary>
        /// Chooses which context holder of the controller this wrapper tracks, such as visual
        /// parameters or filtering.
        /// </summary>
        protected abstract IMonitorVisualParametersContextHolder GetContextHolder(IMonitorController controller);

        #endregion

        #region IVisualParametersContextHolder implementation

        /// <inheritdoc />
        [DebuggerStepThrough]
        IVisualParametersContext IVisualParametersContextHolder.GetSelectedContext()
        {
            return LastSelectedContext;
        }

        /// <summary>
        /// With no controller, parameters are applied only to the locally kept context and only
        /// when it equals the given context; other contexts are ignored.
        /// </summary>
        void IVisualParametersContextHolder.Apply(IVisualParametersContext context, VisualParameters parameters,
            bool isPreviewMode)
        {
            context.VerifyArgumentNotNull(nameof(context));

            if (MonitorContextHolder == null)
            {
                if (IsVisualParametersContextSelected && LastSelectedContext.Equals(context))
                {
                    LastSelectedContext.Apply(parameters, isPreviewMode);
                }
            }
            else
            {
                MonitorContextHolder.Apply(context, parameters, isPreviewMode);
            }

            // Preview changes are not reported as modifications, so only committed parameters mark
            // the context as changed.
            if (!isPreviewMode)
            {
                RaiseParametersModified();
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Releases allocated resources.
        /// </summary>
        public override void Dispose()
        {
            // Cleared first; after that the holder reports nothing selected and Apply with no
            // controller does nothing.
            LastSelectedContext = null;

            unsubscribeFromController(Controller);
            _visualParametersManager.DetachFromDialog(this);

            base.Dispose();
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Sets a new controller to the context holder.
        /// </summary>
        protected override void SetController(TIController newController, TIController oldController)
        {
            base.SetController(newController, oldController);

            // Detach from the old holder first so its events no longer overwrite
            // LastSelectedContext during the restore.
            unsubscribeFromController(oldController);

            // Restore must run before subscribing, because subscribing calls
            // updateSelectedContext, which overwrites LastSelectedContext with the controller's
            // current selection.
            restoreLastSelectedContext();

            subscribeToController();
        }

        /// <summary>
        /// Show color parameters editor dialog.
        /// </summary>
        public override void ShowDialog()
        {
            _visualParametersManager.ShowDialog();
        }

        /// <summary>
        /// Attaches this context holder to visual parameter manager's dialog.
        /// Should be called only after dialog store the context holder to its member field.
        /// </summary>
        public override void AttachToDialog()
        {
            _visualParametersManager.AttachToDialog(this);
        }

        /// <summary>
        /// Deserializes the state of object (version 0).
        /// It is used when context does not contain serialization version.
        /// It should be deleted when all contexts will contain version.
        /// </summary>
        /// <param name="archive"> Binary archive. </param>
        internal virtual void DeserializeWithoutVersion(IBitReader archive)
        {
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Restores the selected context.
        /// Should be called when the context holder is set to the controller.
        /// </summary>
        private void restoreLastSelectedContext()
        {
            // Nothing to push when no controller is attached or no context was saved.
            if (MonitorContextHolder == null || IsVisualParametersContextSelected == false)
            {
                return;
            }

            // Both sets are read before any Apply, since applying to the controller could change
            // what the context reports.
            var lastSelectedContextParameters = LastSelectedContext.GetParameters(false);
            var lastSelectedContextPreviewParameters = LastSelectedContext.GetParameters(true);

            // Data type is updated first, then committed parameters are applied, then the preview
            // is laid over them, and only then is the context selected.
            MonitorContextHolder.UpdateDataType(LastSelectedContext, lastSelectedContextParameters);
            MonitorContextHolder.Apply(LastSelectedContext, lastSelectedContextParameters, false);
            if (lastSelectedContextPreviewParameters != null)
            {
                MonitorContextHolder.Apply(LastSelectedContext, lastSelectedContextPreviewParameters, true);
            }
            if (!MonitorContextHolder.SelectContext(LastSelectedContext))
            {
                // A failed selection is only logged; restoring goes on and the holder later takes
                // whatever selection the controller reports.
                Log.Error($"[{nameof(AxVisualParametersContextHolder<TIController>)}.{nameof(restoreLastSelectedContext)}]: Restoration of the last selected context is failed!");
            }
        }

        /// <summary>
        /// VisualParametersContextHolder.SelectedContextChanged callback.
        /// </summary>
        private void onVisualParametersContextHolderSelectedContextChanged(object sender, EventArgs e)
        {
            updateSelectedContext();
        }

        /// <summary>
        /// Subscribes to the current controller.
        /// </summary>
        private void subscribeToController()
        {
            if (Controller == null)
            {
                return;
            }

            // Every attached controller must provide a context holder; a null one fails here
            // instead of throwing later when subscribing.
            QUAREVIAUtils.Verify(MonitorContextHolder != null, "Controller does not provide context holder.");
            MonitorContextHolder.SelectedContextChanged += onVisualParametersContextHolderSelectedContextChanged;
            updateSelectedContext();
        }

        /// <summary>
        /// Unsubscribes from the old controller.
        /// </summary>
        private void unsubscribeFromController(TIController oldController)
        {
            if (oldController == null)
            {
                return;
            }

            var contextHolder = getContextHolder(oldController);
            QUAREVIAUtils.Verify(contextHolder != null, "Controller does not provide context holder.");
            contextHolder.SelectedContextChanged -= onVisualParametersContextHolderSelectedContextChanged;
        }

        /// <summary>
        /// Updates the string representation of the selected context and raise event.
        /// </summary>
        private void updateSelectedContext()
        {
            // Replaces the kept context with the controller's selection, which may be null.
            LastSelectedContext = MonitorContextHolder.GetSelectedMonitorContext();
            SelectedContextChanged.InvokeEventHandler(this, EventArgs.Empty);
        }

        /// <summary>
        /// Gets a visual parameters context holder.
        /// </summary>
        /// <param name="controller">Monitor domain object provides visual parameters. </param>
        /// <returns> A visual parameters context holder. </returns>
        private IMonitorVisualParametersContextHolder getContextHolder(TIController controller)
        {
            // A null controller gives a null holder, so callers test for a null holder instead of
            // testing the controller.
            return controller != null ? GetContextHolder(controller) : null;
        }

        #endregion
    }
}
