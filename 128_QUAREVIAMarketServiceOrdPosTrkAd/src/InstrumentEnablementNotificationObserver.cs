/*
 * Tracks which kinds of enablement data have arrived and publishes them as an observable flag set
 * with a status. Create builds an instance and subscribes it. It then seeds the flags from the
 * provider's current client and instrument state and marks the state Available. On failure it
 * unsubscribes and the error is rethrown as OrdPosTrkException. Later provider callbacks update
 * one flag. They raise StateChanged if the status was not Available, and LastChanged otherwise.
 * Release only hands the instance to the owner's callback, while Unsubscribe does the detach and
 * moves the state to Unavailable.
 */
using System;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Service.OptProviderAccessorContract;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;

using ORILib;

namespace QUAREVIA.Market.Service.OrdPosTrkAdapter
{
    internal sealed class InstrumentEnablementNotificationObserver : InstrumentEnablementConsumerBase,
                                                                      QUAREVIA.Framework.Domain.DataContract.Observers.IObserver<InstrumentEnablementNotifications>,
                                                                      IUnsubscribable
    {
        #region Constructors

        /// <summary>
        /// Private so that instances come only from Create, which always runs Initialize.
        /// </summary>
        private InstrumentEnablementNotificationObserver(IOptProviderAccessor accessor,
                                                         Action<InstrumentEnablementNotificationObserver> releaseMethod)
            : base(accessor)
        {
            _releaseMethod = QUAREVIAUtils.EnsureArgumentNotNull(releaseMethod, nameof(releaseMethod));
            // Starts with no flags and NotInitialized; Initialize moves it to Available.
            _last = InstrumentEnablementNotifications.None;
            _state = new ObserverState(ObserverStatus.NotInitialized, string.Empty);
        }

        #endregion Constructors

        #region Public Methods

        public static InstrumentEnablementNotificationObserver Create(IOptProviderAccessor accessor, Action<InstrumentEnablementNotificationObserver> releaseMethod)
        {
            try
            {
                var instance = new InstrumentEnablementNotificationObserver(accessor, releaseMethod);
                // If this throws, Initialize has already unsubscribed the instance before the
                // catch below runs.
                instance.Initialize<InstrumentEnablementNotificationObserver>(accessor);
                Log.Info($"[{nameof(InstrumentEnablementNotificationObserver)}] Instance with HashCode:{{0}} created.", instance.GetHashCode());
                return instance;
            }
            catch (Exception ex)
            {
                Log.Error(ex, $"[{nameof(InstrumentEnablementNotificationObserver)}] Failed to create an instance.");
                // The cause is kept as the inner exception.
                throw new OrdPosTrkException($"[{nameof(InstrumentEnablementNotificationObserver)}] Failed to create an instance.", ex);
            }
        }

        public ObserverState GetState() => _state;

        public InstrumentEnablementNotifications GetLast() => _last;

        public event DataEventHandler<ObserverState> StateChanged;

        public event DataEventHandler<InstrumentEnablementNotifications> LastChanged;

        protected override void Initialize<T>(IOptProviderAccessor accessor)
        {
            try
            {
                // The base call subscribes this instance; the accessor is then asked again for the
                // provider whose state is queried.
                base.Initialize<InstrumentEnablementConsumerBase>(accessor);
                bool instrumentsEnablementsReceived;
                bool clientEnablementsReceived;
                bool currencyConverterReceived;
                bool enablementConnectionState;
                bool gWExchangeEnablementsReceived;
                // Of the five outputs, only clientEnablementsReceived and
                // instrumentsEnablementsReceived affect _last.
                accessor.GetProvider<IInstrumentEnablementsProvider>().GetEnablementManagerState(
                    out currencyConverterReceived,
                    out clientEnablementsReceived,
                    out instrumentsEnablementsReceived,
                    out enablementConnectionState,
                    out gWExchangeEnablementsReceived);

                if (clientEnablementsReceived)
                {
                    _last |= InstrumentEnablementNotifications.ClientTradingEnablements;
                }

                if (instrumentsEnablementsReceived)
                {
                    _last |= InstrumentEnablementNotifications.InstrumentsTradingEnablements;
                }

                // No StateChanged is raised here because the instance has not yet been returned
                // from Create.
                _state = new ObserverState(ObserverStatus.Available, "Data is ready to be observed.");
            }
            catch (Exception)
            {
                // Detaches from the provider and moves to Unavailable before the exception goes on
                // to Create.
                Unsubscribe();
                throw;
            }
        }

        /// <summary>
        /// The provider's update type is mapped to a flag first; combined, GW exchange and
        /// unrecognised types all map to None.
        /// </summary>
        public override void UpdateInstrumentEnablements(EInstrumentEnablementsUpdateType updateType, bool enablementReceived)
        {
            updateOrderEnablements(convertToInstrumentEnablementsUpdateType(updateType), enablementReceived);
        }

        /// <summary>
        /// The enablement payload is not read; only the received value is recorded under
        /// ClientTradingEnablements.
        /// </summary>
        public override void UpdateOrderOptionEnablements(ClientTradingEnablements i_clientEnablements, bool enablementReceived)
        {
            updateOrderEnablements(InstrumentEnablementNotifications.ClientTradingEnablements, enablementReceived);
        }

        /// <summary>
        /// Overrides the base so that releasing goes through the owner's callback, which in
        /// InstrumentEnablementProvider returns the instance to its cache; the subscription itself
        /// is dropped by Unsubscribe.
        /// </summary>
        public override void Release()
        {
            _releaseMethod(this);
        }

        public void Unsubscribe()
        {
            try
            {
                // Calls the base version directly, since this class's override only notifies the
                // owner.
                base.Release();
                setUnavailableStatus("The instance was released.");
                Log.Info($"[{nameof(InstrumentEnablementNotificationObserver)}]: Instance with HashCode:{{0}} destroyed.", GetHashCode());
            }
            catch (Exception ex)
            {
                setUnavailableStatus("Release failed.");
                Log.Error(ex, $"[{nameof(InstrumentEnablementNotificationObserver)}] Release failed.");
            }
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Comparing with the previous status means repeated releases or failures raise
        /// StateChanged only once.
        /// </summary>
        private void setUnavailableStatus(string reason)
        {
            // Flags are cleared because nothing is tracked while Unavailable.
            _last = InstrumentEnablementNotifications.None;
            ObserverStatus status = _state.Status;
            _state = new ObserverState(ObserverStatus.Unavailable, reason);
            if (status != _state.Status)
            {
                // ReSharper disable once ExplicitCallerInfoArgument
                EventsHelper.SafeInvoke(StateChanged, this, new DataEventArgs<ObserverState>(_state));
            }
        }

        /// <summary>
        /// UT_CLIENT is the only update type that maps to a flag, InstrumentsTradingEnablements;
        /// client trading enablements are flagged through UpdateOrderOptionEnablements.
        /// </summary>
        private static InstrumentEnablementNotifications convertToInstrumentEnablementsUpdateType(EInstrumentEnablementsUpdateType updateType)
        {
            switch (updateType)
            {
                case EInstrumentEnablementsUpdateType.UT_COMBINED:
                    return InstrumentEnablementNotifications.None;
                case EInstrumentEnablementsUpdateType.UT_CLIENT:
                    return InstrumentEnablementNotifications.InstrumentsTradingEnablements;
                case EInstrumentEnablementsUpdateType.UT_GW_EXCHANGE:
                    return InstrumentEnablementNotifications.None;
                default:
                    // Unrecognised types are logged at Info level and treated like None.
                    Log.Info($"[{nameof(InstrumentEnablementNotificationObserver)}] Unexpected update type: {{0}}.", updateType);
                    return InstrumentEnablementNotifications.None;
            }
        }

        /// <summary>
        /// Example: after a failure the state is Unavailable; the next update restores Available
        /// and raises only StateChanged, not LastChanged, so observers should read GetLast on that
        /// event too.
        /// </summary>
        private void updateOrderEnablements(InstrumentEnablementNotifications enablementNotification, bool enablementReceived)
        {
            try
            {
                _last = _last.SetFlag(enablementNotification, enablementReceived);
                if (_state.Status != ObserverStatus.Available)
                {
                    _state = new ObserverState(ObserverStatus.Available, "Data is ready to be observed.");
                    // ReSharper disable once ExplicitCallerInfoArgument
                    EventsHelper.SafeInvoke(StateChanged, this, new DataEventArgs<ObserverState>(_state));
                }
                else
                {
                    // ReSharper disable once ExplicitCallerInfoArgument
                    EventsHelper.SafeInvoke(LastChanged, this, new DataEventArgs<InstrumentEnablementNotifications>(_last));
                }
            }
            catch (Exception ex)
            {
                // A failure drops the flags and the state to Unavailable; the next successful
                // update makes it Available again.
                setUnavailableStatus("Failed to process enablement notification.");
                Log.Error(ex, $"[{nameof(InstrumentEnablementNotificationObserver)}] Failed to process enablement notification.");
            }
        }

        #endregion Private Methods

        #region Private Members

        /// <summary>
        /// Flag set of received enablement kinds; reset to None whenever the observer becomes
        /// Unavailable.
        /// </summary>
        private InstrumentEnablementNotifications _last;
        private ObserverState _state;
        /// <summary>
        /// Owner callback supplied to Create; Release delegates to it.
        /// </summary>
        private readonly Action<InstrumentEnablementNotificationObserver> _releaseMethod;

        #endregion Private Members
    }
}
