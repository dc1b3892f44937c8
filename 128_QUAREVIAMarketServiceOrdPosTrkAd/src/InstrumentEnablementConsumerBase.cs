/*
 * Base for classes that receive instrument enablement callbacks from a provider obtained through
 * the provider accessor. Initialize looks up the provider and subscribes this instance to it, and
 * Release drops that subscription. setProvider is the single switch point: it unsubscribes from
 * any current provider, stores the new one and subscribes to it when it is not null. The callback
 * methods are empty virtuals, so subclasses override only the ones they need.
 */
using System;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Service.OptProviderAccessorContract;

using ORILib;

namespace QUAREVIA.Market.Service.OrdPosTrkAdapter
{
    internal class InstrumentEnablementConsumerBase : IInstrumentEnablementsConsumer, IReleasable
    {
        #region Constructors

        /// <summary>
        /// The accessor is kept because subscribing and unsubscribing both go through it later.
        /// </summary>
        protected InstrumentEnablementConsumerBase(IOptProviderAccessor accessor)
        {
            _accessor = QUAREVIAUtils.EnsureArgumentNotNull(accessor, nameof(accessor));
        }

        #endregion Constructors

        #region Protected Methods

        /// <summary>
        /// Must run after construction; the constructor alone does not subscribe.
        /// </summary>
        protected virtual void Initialize<T>(IOptProviderAccessor accessor) where T : InstrumentEnablementConsumerBase
        {
            IInstrumentEnablementsProvider provider = accessor.GetProvider<IInstrumentEnablementsProvider>();
            setProvider(provider);
        }

        #endregion Protected Methods

        #region Public Methods

        public virtual
// ReSharper disable IdentifierTypo
            void GWExchangeEnablementsStartExpiration()
        {
        }

        public virtual void RebuildGwExchangeEnablements(string[] instruments, int[] exchanges)
        {
        }

        public virtual void UpdateInstrumentEnablements(EInstrumentEnablementsUpdateType updateType, bool enablementReceived)
        {
        }

        public virtual void UpdateOrderOptionEnablements(ClientTradingEnablements i_clientEnablements, bool i_received)
        {
        }

        public virtual void UpdateEnablementsConnectionState(bool connectionState)
        {
        }

        public virtual
// ReSharper restore IdentifierTypo
            void Release()
        {
            // Errors are logged and swallowed, so Release does not throw.
            try
            {
                setProvider(null);
            }
            catch (Exception ex)
            {
                Log.Error(ex, $"[{nameof(InstrumentEnablementConsumerBase)}] Release failed.");
            }
        }

        #endregion Public Methods

        #region Private Methods

        private void setProvider(IInstrumentEnablementsProvider instrumentEnablementsProvider)
        {
            try
            {
                // Only unsubscribe if a provider was set, so the first call makes no accessor
                // call.
                if (_instrumentEnablementsProvider != null)
                {
                    _accessor.Unsubscribe<IInstrumentEnablementsConsumer>(this);
                }

                // Passing null leaves the instance with no provider, which is how Release
                // detaches.
                _instrumentEnablementsProvider = instrumentEnablementsProvider;

                if (_instrumentEnablementsProvider != null)
                {
                    // ReSharper disable once SuspiciousTypeConversion.Global
                    _accessor.Subscribe<IInstrumentEnablementsProvider, IInstrumentEnablementsConsumer>(_instrumentEnablementsProvider, this);
                }
            }
            catch (Exception)
            {
                // Cleared before rethrowing so a later call does not try to unsubscribe from a
                // subscription that may not exist.
                _instrumentEnablementsProvider = null;
                throw;
            }
        }

        #endregion Private Methods

        #region Private Members

        private readonly IOptProviderAccessor _accessor;
        /// <summary>
        /// Non-null only after a Subscribe call here returned without throwing.
        /// </summary>
        private IInstrumentEnablementsProvider _instrumentEnablementsProvider;

        #endregion Private Members
    }
}
