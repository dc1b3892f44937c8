/*
 * Exposes the contract root settings from the instrument enablements provider as an observer: a
 * list of settings plus a state of Pending, Available or Unavailable. Create constructs it in
 * Pending, then Initialize runs the base initialization, switches to Available and loads the list.
 * A modified-enablements callback reloads the list and raises LastChanged. Release hands the
 * instance to the release delegate supplied by its owner, while Unsubscribe performs the base
 * release and moves to Unavailable with an empty list. Each load converts the provider's raw
 * items, decoding flag bits and enum values.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.OptProviderAccessorContract;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using ORILib;

namespace QUAREVIA.Market.Service.OrdPosTrkAdapter
{
    using QUAREVIA.Framework.Domain.DataContract.Observers;
    /// <summary>
    ///     Provides ability to observe a contract root settings.
    /// </summary>
    internal sealed class ContractRootSettingsObserver 
        : InstrumentEnablementConsumerBase, IObserver<IEnumerable<ContractRootSettings>>, IUnsubscribable
    {
        #region Public events

        /// <summary>
        ///     Occurs when state is changed.
        /// </summary>
        public event DataEventHandler<ObserverState> StateChanged;

        /// <summary>
        ///     Occurs when last contract root settings collection is changed.
        /// </summary>
        public event DataEventHandler<IEnumerable<ContractRootSettings>> LastChanged;

        #endregion // Public events

        #region Public methods

        /// <summary>
        ///     Factory method. Creates an instance of ContractRootSettingsObserver.
        /// </summary>
        /// <param name="accessor">Instance of OptProviderAccessor.</param>
        /// <param name="releaseMethod">This method will be invoked when instance must be destroyed.</param>
        public static ContractRootSettingsObserver Create(IOptProviderAccessor accessor,
            Action<ContractRootSettingsObserver> releaseMethod)
        {
            // Initialize runs after construction, not from the constructor; on failure it
            // unsubscribes the instance itself, and the error is then logged and rethrown as
            // OrdPosTrkException.
            try
            {
                var instance = new ContractRootSettingsObserver(accessor, releaseMethod);
                instance.Initialize<ContractRootSettingsObserver>(accessor);

                Log.Info("[ContractRootSettingsObserver.Create] Instance with HashCode:{0} created.",
                    instance.GetHashCode());

                return instance;
            }
            catch (Exception ex)
            {
                Log.Error(ex, "[ContractRootSettingsObserver.Create] Failed to create an instance.");
                throw new OrdPosTrkException("[ContractRootSettingsObserver.Create] Failed to create an instance.", ex);
            }
        }

        /// <summary>
        ///     Gets the observer state.
        /// </summary>
        /// <returns>State of the observer.</returns>
        public ObserverState GetState()
        {
            return _state;
        }

        /// <summary>
        ///     Gets the last collection of ContractRootSettings.
        /// </summary>
        /// <returns>Collection of ContractRootSettings.</returns>
        public IEnumerable<ContractRootSettings> GetLast()
        {
            return _last;
        }

        /// <summary>
        ///     Releases InstrumentEnablementConsumerBase.
        /// </summary>
        public override void Release()
        {
            // Passes this instance to the owner-supplied delegate instead of tearing down here;
            // teardown itself is in Unsubscribe.
            _releaseMethod(this);
        }

        /// <summary>
        ///     Unsubscribes from the observer.
        /// </summary>
        public void Unsubscribe()
        {
            try
            {
                // base.Release calls the base implementation directly, skipping the override
                // above, so this does not loop back into the release delegate.
                base.Release();
                setUnavailableStatus("The instance was released.");
                Log.Info("[ContractRootSettingsObserver.Unsubscribe]: Instance with HashCode:{0} destroyed.",
                    GetHashCode());
            }
            catch (Exception ex)
            {
                // Even when the base release fails, the observer is marked Unavailable and its
                // list emptied, and the error is only logged.
                setUnavailableStatus("Release failed.");
                Log.Error(ex, "[ContractRootSettingsObserver.Unsubscribe] Release failed.");
            }
        }

        #endregion

        #region Protected methods

        /// <summary>
        ///     Initializes an observer instance with specified IOptProviderAccessor instance.
        /// </summary>
        /// <param name="accessor">Instance of IOptProviderAccessor.</param>
        protected override void Initialize<T>(IOptProviderAccessor accessor)
        {
            try
            {
                base.Initialize<InstrumentEnablementConsumerBase>(accessor);
                // Moves from Pending to Available without raising StateChanged; this runs inside
                // Create before the instance is returned, so no handler can be attached yet.
                _state = new ObserverState(ObserverStatus.Available, "Data is ready to be observed.");
                // If loading fails after the state was set, the catch below unsubscribes, which
                // switches the state to Unavailable and raises StateChanged before rethrowing.
                _last = getContractRootSettings();
            }
            catch (Exception)
            {
                Unsubscribe();
                throw;
            }
        }

        #endregion // Protected methods

        /// <summary>
        ///     Updates instrument enablements.
        /// </summary>
        /// <param name="updateType">Type of update.</param>
        public override void UpdateInstrumentEnablements(EInstrumentEnablementsUpdateType updateType,
            bool enablementReceived)
        {
            // Only modifications trigger a reload; other update types leave the list and events
            // untouched.
            if (updateType != EInstrumentEnablementsUpdateType.IIEUT_MODIFIED)
            {
                return;
            }
            // The whole list is rebuilt and replaced, and subscribers receive the new list object.
            _last = getContractRootSettings();
            EventsHelper.SafeInvoke(LastChanged, this,
                new DataEventArgs<IEnumerable<ContractRootSettings>>(_last));
        }

        private void setUnavailableStatus(string reason)
        {
            // The last list is replaced with an empty one on every call, even when the state was
            // already Unavailable.
            _last = new List<ContractRootSettings>();
            var prevState = _state.Status;
            _state = new ObserverState(ObserverStatus.Unavailable, reason);

            // StateChanged fires only on a real transition, so repeated failures or releases do
            // not raise it again.
            if (prevState != _state.Status)
            {
                EventsHelper.SafeInvoke(StateChanged, this, new DataEventArgs<ObserverState>(_state));
            }
        }

        private List<ContractRootSettings> getContractRootSettings()
        {
            try
            {
                var collection = _instrumentEnablementsProvider.GetAllContractRootSettings();
                // A null collection from the provider yields an empty list rather than an error.
                if (collection == null)
                {
                    return new List<ContractRootSettings>();
                }

                // The count is cast to int for the list capacity, while the loop index stays uint
                // to match GetItem.
                var count = (int) collection.GetCount();
                var result = new List<ContractRootSettings>(count);

                for (uint i = 0; i < count; i++)
                {
                    var settings = collection.GetItem(i);
                    var positionTrackingType = convertPositionTrackingType(settings.PosTrackingType);
                    // InstrumentFlags is a bit mask: bit 0 allows trading, bit 1 is the ADL flag
                    // and bit 2 allows open/close orders. For example, flags 5 (binary 101) give
                    // allowTrading true, adlFlag false and allowOpenCloseOrders true.
                    var allowTrading = (settings.InstrumentFlags & 1u) != 0u;
                    var adlFlag = (settings.InstrumentFlags & 2u) != 0u;
                    var allowOpenCloseOrders = (settings.InstrumentFlags & 4u) != 0u;
                    // The raw value is cast directly to OpenCloseType, so its numeric value passes
                    // through unchanged.
                    var openCloseType = (OpenCloseType) settings.OpenCloseType;

                    var contractRootSettings = new ContractRootSettings(settings.Instrument, positionTrackingType,
                        openCloseType, allowTrading, adlFlag, allowOpenCloseOrders);
                    
                    result.Add(contractRootSettings);
                }

                return result;
            }
            catch (Exception ex)
            {
                // Any failure, including an unknown position tracking type in a single item,
                // discards the whole list and is rethrown as OrdPosTrkException.
                throw new OrdPosTrkException(
                    "[ContractRootSettingsObserver.getContractRootSettings] Failed to get contract root settings.", ex);
            }
        }

        /// <summary>
        /// Three tracking types map one-to-one; anything else throws instead of being mapped to a
        /// default.
        /// </summary>
        private static PositionTrackingType convertPositionTrackingType(ORILib.EPositionTracking positionTracking)
        {
            switch (positionTracking)
            {
                case EPositionTracking.PT_POSITION:
                    return PositionTrackingType.Position;
                case EPositionTracking.PT_POSATTACH:
                    return PositionTrackingType.PositionAttachment;
                case EPositionTracking.PT_POSITIONLESS:
                    return PositionTrackingType.PositionLess;
                default:
                    throw new OrdPosTrkException(
                        $"[ContractRootSettingsObserver.convertPositionTrackingType] Failed to convert position tracking type: {positionTracking}.");
            }
        }

        #region Private constructors
        private ContractRootSettingsObserver(IOptProviderAccessor accessor,
            Action<ContractRootSettingsObserver> releaseMethod) : base(accessor)
        {
            // The release delegate is required; the enablements provider is fetched once here and
            // used by every later load.
            _releaseMethod = releaseMethod.EnsureArgumentNotNull(nameof(releaseMethod));
            _instrumentEnablementsProvider = accessor.GetProvider<IInstrumentEnablementsProvider>();

            _last = new List<ContractRootSettings>();
            // Starts Pending with an empty list; Initialize moves it to Available.
            _state = new ObserverState(ObserverStatus.Pending, string.Empty);
        }
        #endregion // Private constructors

        #region Private fields

        private List<ContractRootSettings> _last;
        private ObserverState _state;
        private readonly Action<ContractRootSettingsObserver> _releaseMethod;
        private readonly IInstrumentEnablementsProvider _instrumentEnablementsProvider;

        #endregion // Private fields
    }
}
