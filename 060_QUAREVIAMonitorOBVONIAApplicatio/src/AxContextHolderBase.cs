using System;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract;

namespace QUAREVIA.Monitor.OBVONIA.ApplicationWrapper
{
    /// <summary>
    /// The base class of OBVONIA contexts.
    /// </summary>
    public abstract class AxContextHolderBase<TIController> : IArchiveSerializable, IDisposable where TIController: class, IMonitorController
    {
        /// <summary>
        /// Get or set controller object.
        /// </summary>
        protected TIController Controller { get; private set; }

        /// <summary>
        /// Raises after any changes of the context parameters.
        /// </summary>
        public event EventHandler<EventArgs> ParametersModified;

        #region Public methods

        /// <summary>
        /// Serializes the state of the context holder.
        /// </summary>
        public abstract void Serialize(IBitWriter archive);

        /// <summary>
        /// Deserializes the state of the context holder.
        /// </summary>
        public abstract void Deserialize(IBitReader archive);

        /// <summary>
        /// Shows editor dialog.
        /// </summary>
        public abstract void ShowDialog();

        #endregion

        #region Protected methods

        /// <summary>
        /// Sets a controller to the context holder.
        /// </summary>        
        public void SetController(TIController controller)
        {
            // The current controller is passed as the old one so overrides can detach from it
            // before the new one takes its place.
            SetController(controller, Controller);
        }

        /// <summary>
        /// Sets a new controller to the context holder.
        /// </summary>
        protected virtual void SetController(TIController newController, TIController oldController)
        {
            // Assigned first, so overrides that call the base before their own work already see
            // the new controller through Controller.
            Controller = newController;
        }

        /// <summary>
        /// Releases allocated resources.
        /// </summary>
        public virtual void Dispose()
        {

        }

        /// <summary>
        /// Attaches the context holder to the dialog.
        /// Should be called only after dialog store the context holder to its member field.
        /// </summary>
        public virtual void AttachToDialog()
        {

        }

        /// <summary>
        /// Invokes ParametersModified event.
        /// </summary>        
        protected void RaiseParametersModified()
        {
            // Routed through the helper rather than invoked directly; with no subscribers nothing
            // is raised.
            EventsHelper.SafeInvoke(ParametersModified, this, EventArgs.Empty);
        }

        #endregion


    }
}
