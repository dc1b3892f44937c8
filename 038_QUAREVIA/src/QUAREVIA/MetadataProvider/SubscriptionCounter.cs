/*
 * Keeps a reference count for each pair of symbol and request parameters, so callers can tell when
 * the first subscription for a key is made and when its last one is dropped. Every method holds
 * the same lock while it reads or changes the dictionary.
 */
using QUAREVIA.Framework.Core.Utility;
using System;
using System.Collections.Generic;
using DotNetComponentsLib;

namespace QUAREVIA.MetadataProvider
{
    /// <summary>
    /// Thread safe object that counts the count of symbols that have been subscribed.
    /// </summary>
    internal sealed class SubscriptionCounter
    {
        /// <summary>
        /// Increments the count for the key, or creates it at 1 when absent. For example, two calls
        /// for the same symbol and parameters leave a count of 2.
        /// </summary>
        public void AddSubscription(string symbol, InstrumentInfoRequestParams requestParams)
        {
            lock (_syncObject)
            {
                var symbolKey = makeSubscriptionKey(symbol, requestParams);
                int counter;
                if (_subscribedSymbols.TryGetValue(symbolKey, out counter))
                {
                    Log.Debug($"[{nameof(SubscriptionCounter)}.{nameof(AddSubscription)}] '{symbol}'={counter + 1}.");
                    _subscribedSymbols[symbolKey] = counter + 1;
                }
                else
                {
                    Log.Info($"[{nameof(SubscriptionCounter)}.{nameof(AddSubscription)}] First subscription added for '{symbol}'.");
                    _subscribedSymbols.Add(symbolKey, 1);
                }
            }
        }

        /// <returns>Returns true if the counter has already contained the subscription.</returns>
        public bool AddSubscriptionIfExists(string symbol, InstrumentInfoRequestParams requestParams)
        {
            // An absent key is left absent and false is returned; only existing keys are
            // incremented.
            lock (_syncObject)
            {
                var symbolKey = makeSubscriptionKey(symbol, requestParams);
                int counter;
                if (!_subscribedSymbols.TryGetValue(symbolKey, out counter))
                {
                    return false;
                }

                Log.Debug($"[{nameof(SubscriptionCounter)}.AddIfSubscriptionExists] '{symbol}'={counter + 1}.");
                _subscribedSymbols[symbolKey] = counter + 1;
                return true;
            }
        }

        /// <returns>Returns 'true' if subscription for <paramref name="symbol"/> has not been found. 
        /// This means the caller needs send unsubscribe request for this symbol.</returns>
        public bool RemoveSubscription(string symbol, InstrumentInfoRequestParams requestParams)
        {
            // Returns true only when the count was exactly 1 and the key is removed. A missing key
            // logs a warning and returns false. Example: after two adds, the first remove leaves 1
            // and returns false, the second removes the key and returns true, and a third returns
            // false.
            lock (_syncObject)
            {
                var symbolKey = makeSubscriptionKey(symbol, requestParams);
                int counter;
                if (!_subscribedSymbols.TryGetValue(symbolKey, out counter))
                {
                    Log.Warn($"[{nameof(SubscriptionCounter)}.{nameof(RemoveSubscription)}] Subscription not found for '{symbol}'.");
                    return false;
                }

                if (counter == 1)
                {
                    Log.Info($"[{nameof(SubscriptionCounter)}.{nameof(RemoveSubscription)}] Last subscription removed for '{symbol}'.");
                    _subscribedSymbols.Remove(symbolKey);
                    return true;
                }

                Log.Debug($"[{nameof(SubscriptionCounter)}.{nameof(RemoveSubscription)}] '{symbol}'={counter - 1}.");
                _subscribedSymbols[symbolKey] = counter - 1;
                return false;
            }
        }

        /// <summary>
        /// Drops all counts at once, so the next add for any key starts again at 1.
        /// </summary>
        public void Reset()
        {
            lock (_syncObject)
            {
                Log.Debug($"[{nameof(SubscriptionCounter)}.{nameof(Reset)}]");
                _subscribedSymbols.Clear();
            }
        }

        /// <summary>
        /// A null symbol, PreferredCountries or PreferredTypes is replaced by an empty string
        /// before the tuple is built, so null and empty give the same key values. Tuple compares
        /// its items by value, so key equality also depends on how InstrumentInfoRequestParams
        /// implements Equals.
        /// </summary>
        private static Tuple<string, InstrumentInfoRequestParams> makeSubscriptionKey(string proposedSymbol,
            InstrumentInfoRequestParams requestParams)
        {
            requestParams.PreferredCountries = requestParams.PreferredCountries ?? "";
            requestParams.PreferredTypes = requestParams.PreferredTypes ?? "";

            return Tuple.Create(proposedSymbol ?? "", requestParams);
        }


        private readonly Dictionary<Tuple<string, InstrumentInfoRequestParams>, int> _subscribedSymbols = new Dictionary<Tuple<string, InstrumentInfoRequestParams>, int>();
        private readonly object _syncObject = new object();
    }
}
