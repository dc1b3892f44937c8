/*
 * Keeps a filtering parameters context for a monitor and stores it in a versioned binary archive.
 * The base class reaches the controller's filtering context holder through GetContextHolder and
 * tracks the selection in LastSelectedContext. Serialize writes a format byte and then the
 * context. Deserialize reads that layout back into LastSelectedContext, and the base applies it to
 * the controller when one is set later.
 */
using System;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Market.Service.VisualParametersContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract;

namespace QUAREVIA.Monitor.OBVONIA.ApplicationWrapper
{
    /// <summary>
    /// ActiveX wrapper for <see cref="IVisualParametersContextHolder"/>.
    /// </summary>
    public sealed class AxFilteringParametersContextHolder<TIController> : AxVisualParametersContextHolderBase<TIController> where TIController : class, IMonitorController
    {
        #region Private members

        /// <summary>
        /// The latest serialization format version for the context holder.
        /// </summary>
        private const byte SERIALIZATION_VERSION = 0;

        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="AxFilteringParametersContextHolder{TIController}"/> class.
        /// </summary>
        public AxFilteringParametersContextHolder(IVisualParametersManager visualParametersManager)
            : base(visualParametersManager)
        {
        }

        #endregion

        #region IVisualParametersContextHolder implementation

        /// <inheritdoc />
        protected override IMonitorVisualParametersContextHolder GetContextHolder(IMonitorController controller)
        {
            // Picks which of the controller's holders the base subscribes to and applies
            // parameters through; the base checks for a null controller before it calls this.
            return controller.FilteringParametersContextHolder;
        }

        /// <inheritdoc />
        public override void Serialize(IBitWriter archive)
        {
            Log.Debug($"[{nameof(AxFilteringParametersContextHolder<TIController>)}.{nameof(Serialize)}] Started. Version: {SERIALIZATION_VERSION}.");
            archive.VerifyArgumentNotNull(nameof(archive));

            // The format byte goes first because Deserialize reads it before anything else to pick
            // the matching reader.
            archive.WriteByte(SERIALIZATION_VERSION);
            serializeRecentVersion(archive);

            Log.Debug($"[{nameof(AxFilteringParametersContextHolder<TIController>)}.{nameof(Serialize)}] Finished.");
        }

        /// <inheritdoc />
        public override void Deserialize(IBitReader archive)
        {
            archive.VerifyArgumentNotNull(nameof(archive));

            byte formatVersion = archive.ReadByte();
            Log.Debug($"[{nameof(AxFilteringParametersContextHolder<TIController>)}.{nameof(Deserialize)}] Started. Version: {formatVersion}.");

            // Only format 0 is read. Any other byte is passed to QUAREVIAUtils.Verify with a false
            // condition, and nothing more is read from the archive.
            if (formatVersion == 0)
            {
                deserializeVersion0(archive);
            }
            else
            {
                QUAREVIAUtils.Verify(false, "Not supported serialization version {0} of type {1}.", formatVersion, GetType());
            }

            Log.Debug($"[{nameof(AxFilteringParametersContextHolder<TIController>)}.{nameof(Deserialize)}] Finished.");
        }

        #endregion

        #region Private methods

        #region Serialization

        /// <summary>
        /// Serialize version 0.
        /// is context selected, version boolean
        /// context, version 1
        /// </summary>
        private void serializeRecentVersion(IBitWriter archive)
        {
            // Only a FilteringParametersContext is written. A null context, or a context of
            // another type, is written as false, and reading that back leaves LastSelectedContext
            // unchanged.
            bool isSelected = LastSelectedContext is Service.MonitorController.PortfolioMonitor.Filters.FilteringParametersContext;
            archive.WriteBool(isSelected);
            if (isSelected)
            {
                LastSelectedContext.Serialize(archive);
            }
        }

        /// <summary>
        /// Deserialize version 0.
        /// is context selected, version boolean
        /// context, version 0
        /// </summary>
        private void deserializeVersion0(IBitReader archive)
        {
            // The flag written by serializeRecentVersion tells whether a context body follows; the
            // constructor that takes the archive reads that body itself.
            if (archive.ReadBool())
            {
                LastSelectedContext = new Service.MonitorController.PortfolioMonitor.Filters.FilteringParametersContext(archive);
            }
        }

        #endregion

        #endregion
    }
}
