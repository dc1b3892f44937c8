/*
 * Answers whether a trading interface is enabled for an account by asking the ASTI enablements
 * provider obtained from the accessor. Each answer is cached per gateway account ID and interface.
 * Create builds the instance, subscribes it as consumer to that provider and runs a first update,
 * which marks the data complete; queries are refused until then. Every later UpdateTIEnablements
 * callback empties the whole cache, so the next queries ask the provider again, and raises
 * EnablementsUpdated. Dispose unsubscribes from the provider.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.OptProviderAccessorContract;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using ORILib;

namespace QUAREVIA.Market.Service.OrdPosTrkAdapter
{
    /// <summary>
    ///     Provides a list of enabled trading interfaces for accounts.
    /// </summary>
    internal sealed class AstiEnablementsProvider : IASTIEnablementsConsumer, IAstiEnablementsProvider, IDisposable
    {
        #region Public properties

        /// <summary>
        ///     Gets the value indicating whether data is complete or not.
        /// </summary>
        public bool IsDataComplete { get; private set; }

        #endregion // Public properties

        #region Public events

        /// <summary>
        ///     Occurs when enablements are updated.
        /// </summary>
        public event EventHandler EnablementsUpdated;

        #endregion // Public events

        #region Public methods

        /// <summary>
        ///     Updates TI enablements.
        /// </summary>
        /// <param name="astiEnablementsData">Information about ASTI enablements.</param>
        public void UpdateTIEnablements(IASTIEnablementsData astiEnablementsData)
        {
            // Invoked as the consumer callback; any error is logged and not rethrown to the
            // caller.
            try
            {
                updateTiEnablements(astiEnablementsData);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "[AstiEnablementsProvider.UpdateTIEnablements] Method failed.");
            }
        }

        /// <summary>
        ///     Disposes instance.
        /// </summary>
        public void Dispose()
        {
            // Setting the provider to null unsubscribes this consumer, and errors from that are
            // only logged, so they do not escape Dispose.
            try
            {
                setProvider(null);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "[AstiEnablementsProvider] Dispose failed.");
            }
        }

        #endregion

        #region Private methods

        private void updateTiEnablements(IASTIEnablementsData astiEnablementsData)
        {
            // Drops every cached answer, so each later IsTradingInterfaceEnabled call for an
            // account and interface asks the provider afresh.
            _enablementsCache.Clear();
            // Set here and never reset to false by this class, so after the first update queries
            // stay allowed.
            IsDataComplete = true;

            Log.Info("[AstiEnablementsProvider] Enablements were updated.");
            EventsHelper.SafeInvoke(EnablementsUpdated, this, EventArgs.Empty);
        }

        private void setProvider(IASTIEnablementsProvider provider)
        {
            try
            {
                // The old subscription is removed before the field is replaced, so at most one
                // provider is subscribed to; Unsubscribe is keyed only by the consumer type and
                // this instance.
                if (_provider != null)
                {
                    _accessor.Unsubscribe<IASTIEnablementsConsumer>(this);
                }

                _provider = provider;

                if (_provider != null)
                {
                    _accessor.Subscribe<IASTIEnablementsProvider, IASTIEnablementsConsumer>(_provider, this);
                }
            }
            catch (Exception)
            {
                // If subscribing or unsubscribing throws, the field is cleared, so a later Dispose
                // skips unsubscribing from a half-set provider; then the error propagates.
                _provider = null;
                throw;
            }
        }

        private static AstiEnablementsProvider initialize(AstiEnablementsProvider instance,
            IASTIEnablementsProvider provider)
        {
            try
            {
                // Order matters: the instance subscribes first, then pulls the current data
                // itself, so IsDataComplete becomes true without waiting for a callback.
                instance.setProvider(provider);
                instance.updateTiEnablements(provider.GetEnablementsData());

                return instance;
            }
            catch (Exception)
            {
                // On any failure the subscription made so far is undone before the error reaches
                // Create.
                instance.Dispose();
                throw;
            }
        }

        private AstiEnablementsProvider(IOptProviderAccessor accessor)
        {
            _accessor = accessor.EnsureArgumentNotNull("accessor");

            // Outer key is the gateway account ID; the inner map holds one cached yes/no per
            // trading interface.
            _enablementsCache = new Dictionary<int, Dictionary<TradingInterface, bool>>();
            IsDataComplete = false;
        }

        #endregion // Private methods

        public static AstiEnablementsProvider Create(IOptProviderAccessor accessor)
        {
            try
            {
                // Checked here as well as in the constructor because GetProvider is called on the
                // accessor before the instance exists.
                accessor.VerifyArgumentNotNull("accessor");
                var astiEnablementsProvider = accessor.GetProvider<IASTIEnablementsProvider>();

                return initialize(new AstiEnablementsProvider(accessor), astiEnablementsProvider);
            }
            catch (Exception ex)
            {
                // Every failure, including one from initialize, is rethrown as the exception
                // OrdPosTrkUtil.CreateException builds from it and this message.
                throw OrdPosTrkUtil.CreateException(ex,
                    "[AstiEnablementsProvider] Failed to create an instance of ASTI enablements provider.");
            }
        }

        /// <summary>
        ///     Gets the value indicating whether trading interface is enabled or not for account.
        /// </summary>
        /// <param name="tradingInterface">Type of trading interface to check.</param>
        /// <param name="accountId">Identifier of the account to check.</param>
        /// <returns>true if trading interface is enabled for account; otherwise, false.</returns>
        public bool IsTradingInterfaceEnabled(TradingInterface tradingInterface, AccountId accountId)
        {
            accountId.VerifyArgumentNotNull("account");
            // Refuses the query while IsDataComplete is false; Create runs the first update, so an
            // instance it returns passes this check.
            QUAREVIAUtils.Verify(IsDataComplete, "[AstiEnablementsProvider] Provider is not ready.");
            
            try
            {
                Dictionary<TradingInterface, bool> tradingInterfaces;

                // Lazy two-level lookup. The first query for gateway account 5 and Option adds an
                // empty inner map for 5, asks the provider via IsTIEnabled and stores the answer.
                // A repeat query for 5 and Option returns the stored value without a provider call
                // until the next update clears the cache.
                if (!_enablementsCache.TryGetValue(accountId.GatewayAccountId, out tradingInterfaces))
                {
                    tradingInterfaces = new Dictionary<TradingInterface, bool>(1);
                    _enablementsCache.Add(accountId.GatewayAccountId, tradingInterfaces);
                }

                bool isTradingInterfaceEnabled;
                if (!tradingInterfaces.TryGetValue(tradingInterface, out isTradingInterfaceEnabled))
                {
                    // Only a cache miss reaches the provider; convert throws for unmapped
                    // interface values, and that error is wrapped below like any other.
                    isTradingInterfaceEnabled =
                        _provider.IsTIEnabled(convert(tradingInterface), accountId.GatewayAccountId);
                    tradingInterfaces.Add(tradingInterface, isTradingInterfaceEnabled);
                }

                return isTradingInterfaceEnabled;
            }
            catch (Exception ex)
            {
                throw OrdPosTrkUtil.CreateException(ex, "[AstiEnablementsProvider] IsTradingInterfaceEnabled failed.");
            }
        }

        /// <summary>
        /// Maps each supported TradingInterface one-to-one onto the ORILib enum; any other value
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        private static EOEMTradingInterface convert(TradingInterface tradingInterface)
        {
            switch (tradingInterface)
            {
                case TradingInterface.QuoteTrading:
                    return EOEMTradingInterface.EOEM_TI_QUOTE_TRADING;
                case TradingInterface.Option:
                    return EOEMTradingInterface.EOEM_TI_OPTION;
                case TradingInterface.PairsTrading:
                    return EOEMTradingInterface.EOEM_TI_PAIRS_TRADING;
                case TradingInterface.SpotForex:
                    return EOEMTradingInterface.EOEM_TI_SPOT_FOREX;
                case TradingInterface.RiskView:
                    return EOEMTradingInterface.EOEM_TI_RISK_VIEW;
                case TradingInterface.Api:
                    return EOEMTradingInterface.EOEM_TI_API;
                case TradingInterface.Atomic:
                    return EOEMTradingInterface.EOEM_TI_ATOMIC;
                default:
                    throw new ArgumentOutOfRangeException(nameof(tradingInterface), tradingInterface,
                        "Unknown trading interface.");
            }
        }

        #region Private fields

        private readonly IOptProviderAccessor _accessor;
        private IASTIEnablementsProvider _provider;
        private readonly Dictionary<int, Dictionary<TradingInterface, bool>> _enablementsCache;

        #endregion
    }
}
