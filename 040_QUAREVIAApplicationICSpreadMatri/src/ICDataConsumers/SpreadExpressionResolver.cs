/*
 * Resolves spread expression text into ISpreadExpressionInfo through a native expressions
 * provider, which it subscribes to as a consumer on construction. Each request is placed under a
 * lock. It is either answered at once, so the callback runs immediately, or given an ID stored
 * with its text and callback in two dictionaries. A RequestCompleted or RequestFailed notification
 * removes that pair under the same lock, then invokes the callback outside it. Cancellation finds
 * the ID by callback, removes the pair and asks the provider to cancel. After Dispose, resolving,
 * cancelling with a callback, or a second Dispose throws ObjectDisposedException.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Market.Model.SpreadMatrixContract;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.UI.Widget.SpreadMatrix.Utility;
using SpreadMatrixLib;

namespace QUAREVIA.Application.IC.SpreadMatrixWrapper.ICDataConsumers
{
    internal sealed class SpreadExpressionResolver : ISpreadExpressionResolver, ISpreadExpressionsConsumer, IDisposable
    {
        private enum SpreadExpressionResolverPerformance
        {
            // ReSharper disable UnusedMember.Local
            // ReSharper disable InconsistentNaming
            SpreadExpressionPlaceRequestCall,
        }

        #region Private members

        /// <summary>
        /// Maps a request ID to the text the caller proposed. Entries are added and removed
        /// together with _pendingCallbacks, so each pending ID appears in both maps.
        /// </summary>
        private readonly IDictionary<int, string> _pendingExpressions = new Dictionary<int, string>();
        private readonly IDictionary<int, EventHandler<AsyncResolveEventArgs<ISpreadExpressionInfo>>> _pendingCallbacks
            = new Dictionary<int, EventHandler<AsyncResolveEventArgs<ISpreadExpressionInfo>>>();
        private readonly object _accessToMapsOfPendingRequestsSynch = new object();
        private ISpreadExpressionsProvider _spreadExpressionProvider;
        private bool _isDisposed;

        #endregion Private members

        #region C'tor

        public SpreadExpressionResolver(ISpreadExpressionsProvider spreadExpressionProvider)
        {
            // The helper stores the reference in the field before the subscription call uses it.
            ICProvidersUtils.InitializeComReference(ref _spreadExpressionProvider, spreadExpressionProvider);
            _spreadExpressionProvider.Subscribe(this);
        }

        #endregion C'tor

        #region Implementation of ISpreadExpressionResolver
        
        void ISpreadExpressionResolver.ResolveExpression(string proposedExpression,
                                                         EventHandler<AsyncResolveEventArgs<ISpreadExpressionInfo>> callback)
        {
            checkDisposed();

            // Rejects empty text or a missing callback without contacting the provider; no
            // callback is invoked.
            if (string.IsNullOrEmpty(proposedExpression) || callback == null)
            {
                ErrorHandlingUtils.HandleError(this, "ISpreadExpressionResolver.ResolveExpression bad input.");
                return;
            }

            bool isSynchronous;
            ISpreadExpression spreadExpression;
            string closeReason;
            int requestID;

            // Placing and storing under the lock keeps a completion from another thread from being
            // handled before its entry is stored.
            lock (_accessToMapsOfPendingRequestsSynch)
            {
                try
                {
                    // The provider either answers at once through isSynchronous and
                    // spreadExpression, or returns an ID that a later consumer notification will
                    // carry.
                    requestID = _spreadExpressionProvider.PlaceRequest(proposedExpression, out isSynchronous, out spreadExpression,
                                                                       out closeReason);
                }
                catch (Exception ex)
                {
                    // For example, if the requested expression is invalid.
                    ErrorHandlingUtils.HandleError(ex, "_spreadExpressionProvider.PlaceRequest cause an exception!");
                    // After an exception no callback is invoked and nothing is stored.
                    return;
                }

                // A synchronous answer invokes the callback here, while the lock is still held,
                // and never enters the pending maps. A null expression counts as a failure, with
                // closeReason as the reason.
                if (isSynchronous)
                {
                    Log.Info("[SpreadExpressionResolver] Spread expression '{0}' was resolved synchronously.", proposedExpression);
                    if (spreadExpression == null)
                    {
                        handleExpressionResolutionFailed(proposedExpression, closeReason, callback);
                        return;
                    }
                    handleExpressionResolutionSucceeded(proposedExpression, spreadExpression, callback);
                    return;
                }

                // Dictionary.Add throws on an ID that is already pending, so the provider's IDs
                // must be unique among outstanding requests.
                _pendingCallbacks.Add(requestID, callback);
                _pendingExpressions.Add(requestID, proposedExpression);
            }
            Log.Info("[SpreadExpressionResolver] Resolution request for '{0}' was posted asynchronously with {1} ID.",
                     proposedExpression, requestID);
        }

        /// <summary>
        /// Returns false for a null callback or for one with no pending request, such as one
        /// already completed. Otherwise it removes the pair first, so a late notification for that
        /// ID is treated as unknown, and then asks the provider to cancel outside the lock.
        /// </summary>
        bool ISpreadExpressionResolver.TryCancelResolution(EventHandler<AsyncResolveEventArgs<ISpreadExpressionInfo>> callback)
        {
            if (callback == null)
            {
                ErrorHandlingUtils.HandleError(this, "TryCancelResolution request: passed ExpressionRequestDelegate is null");
                return false;
            }
            checkDisposed();
            string expression;
            int requestID;
            lock (_accessToMapsOfPendingRequestsSynch)
            {
                // Only the first matching pending entry is cancelled on each call.
                if(!getRequestID(callback, out requestID))
                    return false;
                
                EventHandler<AsyncResolveEventArgs<ISpreadExpressionInfo>> unusedCallback;
                extractExpressionAndCallback(requestID, out expression, out unusedCallback);
            }

            _spreadExpressionProvider.CancelRequest(requestID);
            Log.Info("[SpreadExpressionResolver] Resolution request for '{0}' was canceled.", expression);
            return true;
        }

        #endregion Implementation of ISpreadExpressionResolver

        #region Implementation of ISpreadExpressionsConsumer

        /// <summary>
        /// A failure for an ID that is no longer pending, for example after cancellation or
        /// Dispose, is reported by extractExpressionAndCallback and dropped without invoking a
        /// callback.
        /// </summary>
        void ISpreadExpressionsConsumer.RequestFailed(int requestID, string reason)
        {
            string expression;
            EventHandler<AsyncResolveEventArgs<ISpreadExpressionInfo>> callback;
            lock(_accessToMapsOfPendingRequestsSynch)
            {
                if(!extractExpressionAndCallback(requestID, out expression, out callback))
                    return;
            }
            handleExpressionResolutionFailed(expression, reason, callback);
        }

        /// <summary>
        /// The result is validated before it is wrapped, so a null or empty expression still
        /// reaches the callback as a failure reason.
        /// </summary>
        void ISpreadExpressionsConsumer.RequestCompleted(int requestID, ISpreadExpression expression)
        {
            Log.Info("ISpreadExpressionsConsumer.RequestCompleted for ID {0}", requestID);
            string proposedExpression;

            EventHandler<AsyncResolveEventArgs<ISpreadExpressionInfo>> callback;
            lock(_accessToMapsOfPendingRequestsSynch)
            {
                if (!extractExpressionAndCallback(requestID, out proposedExpression, out callback))
                    return;
            }
            
            handleExpressionResolutionSucceeded(proposedExpression, expression, callback);
        }

        #endregion Implementation of ISpreadExpressionsConsumer

        #region Implementation of IDisposable

        /// <summary>
        /// A second call throws, because checkDisposed runs first. Pending callbacks are dropped
        /// without being invoked.
        /// </summary>
        public void Dispose()
        {
            checkDisposed();

            ICProvidersUtils.UnsubscribeConsumer(_spreadExpressionProvider, this);
            ICProvidersUtils.ReleaseCOMObject(ref _spreadExpressionProvider);
            if (_pendingCallbacks.Count > 0)
                Log.Warn("[SpreadExpressionResolver] not all requests have been canceled before disposing.");
            _pendingCallbacks.Clear();
            _pendingExpressions.Clear();

            _isDisposed = true;
            // Enough to clean all members - the object is disposed for ever.
        }

        #endregion Implementation of IDisposable

        #region Utilities

        private void checkDisposed()
        {
            if (_isDisposed)
                throw new ObjectDisposedException("SpreadExpressionResolver");
        }

        /// <summary>
        /// Removes both entries for an ID and returns them. It returns false, with both outputs
        /// null, when either map lacks the ID.
        /// </summary>
        private bool extractExpressionAndCallback(int requestID, out string expression,
                                                  out EventHandler<AsyncResolveEventArgs<ISpreadExpressionInfo>> callback)
        {
            callback = null;
            expression = null;
            if (!_pendingExpressions.ContainsKey(requestID) || !_pendingCallbacks.ContainsKey(requestID))
            {
                ErrorHandlingUtils.HandleError(this,
                                               string.Format("ISpreadExpressionsConsumer notification received for unknown ID: {0}.",
                                                             requestID));
                return false;
            }
            callback = _pendingCallbacks[requestID];
            expression = _pendingExpressions[requestID];
            _pendingCallbacks.Remove(requestID);
            _pendingExpressions.Remove(requestID);
            return true;
        }

        /// <summary>
        /// Both outcomes go through the same callback: either the reason from validation, or a
        /// SpreadExpressionData built from the native object.
        /// </summary>
        private void handleExpressionResolutionSucceeded(string proposedExpression, ISpreadExpression expression, Delegate callback)
        {
            string reason;
            if(!verifySpreadExpressionResolutionResult(expression, proposedExpression, out reason))
            {
                EventsHelper.SafeInvoke(callback, this, new AsyncResolveEventArgs<ISpreadExpressionInfo>(proposedExpression, reason));
                return;
            }
            ISpreadExpressionInfo spreadExpressionInfo = new SpreadExpressionData(proposedExpression, expression);
            EventsHelper.SafeInvoke(callback, this, new AsyncResolveEventArgs<ISpreadExpressionInfo>(proposedExpression, spreadExpressionInfo));
        }

        /// <summary>
        /// Logs the failure and passes the reason on, using "No reason was given." when the
        /// provider supplied none.
        /// </summary>
        private void handleExpressionResolutionFailed(string proposedExpression, string reason, Delegate callback)
        {
            string message = "[SpreadExpressionResolver] Resolution request for '" + proposedExpression + "' failed.";
            if(!string.IsNullOrEmpty(reason))
                message += string.Format(" With reason :'{0}'.", reason);
            Log.Info(message);
            EventsHelper.SafeInvoke(callback, this, new AsyncResolveEventArgs<ISpreadExpressionInfo>(proposedExpression, string.IsNullOrEmpty(reason) ? "No reason was given." : reason));
        }

        /// <summary>
        /// Checks what SpreadExpressionData relies on: a non-null object, non-empty text for
        /// building the template, and at least one leg. The first failing check sets the reason,
        /// reports it and returns false.
        /// </summary>
        private static bool verifySpreadExpressionResolutionResult(ISpreadExpression expression, string proposedExpression, out string reason)
        {
            reason = string.Empty;
            if (expression == null)
            {
                reason = string.Format("Received bad response for formula {0} (input ISpreadExpression is null).", proposedExpression);
                ErrorHandlingUtils.HandleError(reason);
                return false;
            }

            string formulaText = expression.AsText;
            if (string.IsNullOrEmpty(formulaText))
            {
                reason = string.Format("Received bad response for formula {0} (null/empty expression string).", proposedExpression);
                ErrorHandlingUtils.HandleError(reason);
                return false;
            }

            if (expression.LegsCount <= 0)
            {
                reason = string.Format("Received bad response for formula {0} (<=0 number of legs). Received formula: '{1}'.",
                                       proposedExpression, formulaText);
                ErrorHandlingUtils.HandleError(reason);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Scans the pending callbacks in order and matches by delegate equality, so a different
        /// delegate instance for the same method and target also matches. int.MinValue is the
        /// not-found value.
        /// </summary>
        private bool getRequestID(EventHandler<AsyncResolveEventArgs<ISpreadExpressionInfo>> callback, out int requestID)
        {
            requestID = int.MinValue;
            foreach (KeyValuePair<int, EventHandler<AsyncResolveEventArgs<ISpreadExpressionInfo>>> item in _pendingCallbacks)
            {
                if (item.Value != callback)
                    continue;
                requestID = item.Key;
                return true;
            }
            return false;
        }

        #endregion
    }
}
