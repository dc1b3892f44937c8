/*
 * Reports per-contract trading permissions from a native enablements provider and relays that
 * provider's change notifications. Verification starts suppressed, so GetTradingPermissions
 * returns None and provider updates are not forwarded until a caller sets
 * IsEnablementsVerificationSuppressed to false. Each actual change of that flag raises
 * TradingPermissionsChanged with an empty contract name.
 */
using System;
using QUAREVIA.Market.Model.SpreadMatrixContract;
using QUAREVIA.Framework.Core.Utility;
using SpreadMatrixLib;

namespace QUAREVIA.Application.IC.SpreadMatrixWrapper.ICDataConsumers
{
    internal class TradingEnablementsProvider : ITradingEnablementsProvider, ISpreadMatrixTREnablementsConsumer, IDisposable
    {
        private ISpreadMatrixTREnablementsProvider _enablementsProvider;
        private bool _isDisposed;
        /// <summary>
        /// Starts true, so every permission query returns None until a caller clears it.
        /// </summary>
        private bool _isEnablementsVerificationSuppressed = true;

        public TradingEnablementsProvider(ISpreadMatrixTREnablementsProvider enablementsProvider)
        {
            ICProvidersUtils.InitializeComReference(ref _enablementsProvider, enablementsProvider);
            enablementsProvider.Subscribe(this);
        }

        #region Implementation of ITradingEnablementsProvider

        public bool IsEnablementsVerificationSuppressed
        {
            get
            {
                return _isEnablementsVerificationSuppressed;
            }
            set
            {
                if(_isEnablementsVerificationSuppressed != value)
                {
                    _isEnablementsVerificationSuppressed = value;
                    // Passes an empty contract name, because the change does not belong to a
                    // single contract.
                    EventsHelper.SafeInvoke(TradingPermissionsChanged, string.Empty);
                }
            }
        }

        TradingPermissions ITradingEnablementsProvider.GetTradingPermissions(string contract)
        {
            // Returns None without calling the provider for an empty contract, suppressed
            // verification or a null provider reference.
            if (string.IsNullOrEmpty(contract) || _isEnablementsVerificationSuppressed || _enablementsProvider == null)
                return TradingPermissions.None;

            SSpreadMatrixTREnablements enablements = default(SSpreadMatrixTREnablements);
            try
            {
                bool contractSelectable = _enablementsProvider.GetEnablements(contract, ref enablements);
                // Both the call's return value and the struct's selectable flag must allow the
                // contract. Each nonzero flag then adds its permission; for example, market 1 and
                // limit 0 gives MarketOrders alone.
                if (!contractSelectable || enablements.isContractSelectable == 0)
                    return TradingPermissions.None;

                TradingPermissions result = TradingPermissions.None;
                if (enablements.isMarketOrdersAllowed != 0)
                    result |= TradingPermissions.MarketOrders;
                if (enablements.isLimitOrdersAllowed != 0)
                    result |= TradingPermissions.LimitOrders;
                return result;
            }
            catch(Exception ex)
            {
                // An exception from the native call is logged and treated as no permissions.
                Log.Warn("ITradingEnablementsProvider.CheckContractEnablementsForTrading return an exception: {0}",
                         ex.Message);
                return TradingPermissions.None;
            }
        }

        public event Action<string> TradingPermissionsChanged;

        #endregion

        #region Implementation of ISpreadMatrixTREnablementsConsumer

        void ISpreadMatrixTREnablementsConsumer.OnSpreadMatrixTREnablementsUpdate(string contract)
        {
            Log.Info("[SpreadMatrixAxControl] OnSpreadMatrixTREnablementsUpdate called");
            // Updates that arrive while verification is suppressed are dropped, not queued.
            if(!_isEnablementsVerificationSuppressed)
                EventsHelper.SafeInvoke(TradingPermissionsChanged, contract);
        }

        #endregion
        
        #region Implementation of IDisposable

        /// <summary>
        /// A second call throws ObjectDisposedException, because checkDisposed runs first.
        /// </summary>
        public void Dispose()
        {
            checkDisposed();

            ICProvidersUtils.UnsubscribeConsumer(_enablementsProvider, this);
            ICProvidersUtils.ReleaseCOMObject(ref _enablementsProvider);

            _isDisposed = true;
        }

        #endregion

        private void checkDisposed()
        {
            if (_isDisposed)
                throw new ObjectDisposedException("TradingEnablementsProvider");
        }
    }
}
