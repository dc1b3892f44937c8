/*
 * Keeps a general visual parameters context for a monitor and stores it in a binary archive,
 * including archives that have no version byte. The base class links it to the controller's
 * VisualParametersContextHolder and keeps the selection in LastSelectedContext. Serialize writes a
 * format byte, a selection flag, a mixed flag and the context. Deserialize reads them back, while
 * DeserializeWithoutVersion reads the older layout, which has neither a format byte nor a mixed
 * flag.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Market.Service.VisualParametersContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract;
using QUAREVIA.Monitor.Service.MonitorController;

namespace QUAREVIA.Monitor.OBVONIA.ApplicationWrapper
{
    /// <summary>
    /// ActiveX wrapper for <see cref="IVisualParametersContextHolder"/>.
    /// </summary>
    public sealed class AxVisualParametersContextHolder<TIController> : AxVisualParametersContextHolderBase<TIController> where TIController : class, IMonitorController
    {
        #region Private members

        /// <summary>
        /// The latest serialization format version for the context holder.
        /// </summary>
        private const byte SERIALIZATION_VERSION = 0;

        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="AxVisualParametersContextHolder{TIController}"/> class.
        /// </summary>
        public AxVisualParametersContextHolder(IVisualParametersManager visualParametersManager)
            : base(visualParametersManager)
        {
        }

        #endregion        

        #region Public properties

        /// <summary>
        /// Only the setter is overridden, so reads still go to the base property. The as cast
        /// stores null for any context that is not a VisualParametersContext, and this includes
        /// selections the base copies from the controller.
        /// </summary>
        protected override IMonitorVisualParametersContext LastSelectedContext
        {
            set { base.LastSelectedContext = value as VisualParametersContext; }
        }

        #endregion

        #region IVisualParametersContextHolder implementation

        /// <inheritdoc />
        protected override IMonitorVisualParametersContextHolder GetContextHolder(IMonitorController controller)
        {
            return controller.VisualParametersContextHolder;
        }

        /// <inheritdoc />
        public override void Serialize(IBitWriter archive)
        {
            archive.VerifyArgumentNotNull(nameof(archive));

            archive.WriteByte(SERIALIZATION_VERSION);
            var context = LastSelectedContext as VisualParametersContext;
            bool contextSelected = context != null;
            archive.WriteBool(contextSelected);
            if (contextSelected)
            {
                // The mixed flag comes before the body so deserializeVersion0 can build the right
                // context type before it reads the body.
                bool isMixedContext = context is MixedVisualParametersContext;
                archive.WriteBool(isMixedContext);
                LastSelectedContext.Serialize(archive);
            }
        }

        /// <inheritdoc />
        public override void Deserialize(IBitReader archive)
        {
            archive.VerifyArgumentNotNull(nameof(archive));

            byte formatVersion = archive.ReadByte();
            // Only format 0 is accepted; any other value goes to QUAREVIAUtils.Verify with a false
            // condition, and no more data is read.
            if (formatVersion == 0)
            {
                deserializeVersion0(archive);
            }
            else
            {
                QUAREVIAUtils.Verify(false, "Not supported serialization version {0} of the type {1}.", formatVersion, GetType());
            }
        }

        #endregion

        #region Private methods

        #region Serialiazation

        /// <summary>
        /// Deserializes version 0.
        /// is context selected, version boolean
        /// context, version 0
        /// </summary>
        internal override void DeserializeWithoutVersion(IBitReader archive)
        {
            // Reads from the current archive position without taking a format byte, so the caller
            // must already know that the archive has none.
            deserializeBeforeVersion0(archive);
        }

        private void deserializeBeforeVersion0(IBitReader archive)
        {
            if (archive.ReadBool())
            {
                // The old layout has no mixed flag, so the context is always rebuilt as a plain
                // VisualParametersContext.
                LastSelectedContext = new VisualParametersContext();
                LastSelectedContext.Deserialize(archive);
            }
        }

        #endregion

        /// <summary>
        /// Deserializes version 0.
        /// is context selected, version boolean
        /// is context mixed, version boolean
        /// context, version 0
        /// </summary>
        private void deserializeVersion0(IBitReader archive)
        {
            if (archive.ReadBool())
            {
                // A true second flag means a MixedVisualParametersContext was written. The empty
                // instance is assigned first and then filled by reading the body through the
                // property.
                LastSelectedContext = archive.ReadBool() ?
                                          new MixedVisualParametersContext() :
                                          new VisualParametersContext();
                LastSelectedContext.Deserialize(archive);
            }
        }

        #endregion
    }
}
