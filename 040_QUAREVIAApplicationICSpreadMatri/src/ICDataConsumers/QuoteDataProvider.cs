/*
 * Turns contract or formula subscriptions into requests on a quote provider and forwards the
 * provider's ticks to each subscriber's handler. Subscribe only enqueues. When the resolution
 * queue raises ResolveContract, placeRequest cancels any existing request for the same contract,
 * places a new one and records it by request ID. Synchronous results get format parameters and a
 * current snapshot at once; asynchronous ones stay pending until RequestCompleted or
 * RequestFailed. Update unpacks native tick arrays, merges ticks per request and notifies each
 * subscriber once per batch.
 */
using SpreadMatrixLib;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Market.Model.SpreadMatrixContract;
using QUAREVIA.Market.UI.Widget.SpreadMatrix.Utility;

namespace QUAREVIA.Application.IC.SpreadMatrixWrapper.ICDataConsumers
{
	internal class QuoteDataProvider : IQuoteDataProvider, IMCQuoteConsumer, IDisposable
	{
		private enum QuoteDataProviderMetrics
		{
			MCQuotePlaceRequestCall,
			UpdateCall
		}

		/// <summary>
		/// Returned by the provider for a failed synchronous request; findRequestID also uses it to
		/// mean not found.
		/// </summary>
		private const int BAD_DATA_REQUEST_ID = -1;
		private const int MCQP_UPDATE_INTERVAL = 50;

		private IMCQuoteProvider _mcQuoteProvider;

		private readonly ResolutionQueue<SubscriptionData> _subscriptionQueue;

		/// <summary>
		/// IDs placed asynchronously and still awaiting RequestCompleted or RequestFailed; together
		/// with the queue count they drive IsDataInRequest.
		/// </summary>
		private readonly List<int> _pendingRequests;

		private bool _isDisposed;

		public QuoteDataProvider(IMCQuoteProvider mcQuoteProvider)
			: this(mcQuoteProvider, new ResolutionQueue<SubscriptionData>())
		{
		}

		/// <summary>
		/// One entry per active provider request; findRequestID searches it by contract text,
		/// ignoring case.
		/// </summary>
		private readonly IDictionary<int, SubscriptionInfo> _requestIDToSubscribtionInfoMap = new Dictionary<int, SubscriptionInfo>();

		private readonly static Type _tickType = typeof(STick);
		/// <summary>
		/// Unmanaged size of one STick, the stride used to walk the tick array in Update.
		/// </summary>
		private readonly static int _tickMarshalingSize = Marshal.SizeOf(_tickType);
		/// <summary>
		/// Scratch map that merges the ticks of one Update batch per request ID; it is emptied at
		/// the end of each batch.
		/// </summary>
		private readonly IDictionary<int, QuoteData> _dataRequestIDbyQuote = new Dictionary<int, QuoteData>();

		/// <summary>
		/// The queue's handler is attached before subscribing to the provider, so queued contracts
		/// can be placed as soon as the queue resolves them.
		/// </summary>
		protected QuoteDataProvider(IMCQuoteProvider mcQuoteProvider, ResolutionQueue<SubscriptionData> queue)
		{
			_subscriptionQueue = QUAREVIAUtils.EnsureArgumentNotNull(queue);
			_subscriptionQueue.ResolveContract += resolutionQueue_ResolveContract;

			ICProvidersUtils.InitializeComReference(ref _mcQuoteProvider, mcQuoteProvider);

			mcQuoteProvider.Subscribe(this);
			mcQuoteProvider.UpdatesTimeInterval = MCQP_UPDATE_INTERVAL;

			_pendingRequests = new List<int>();
		}

		#region IQuoteDataProvider

		public bool IsDataInRequest { get; private set; }

		public event EventHandler<EventArgs> IsDataInRequestChanged;

		/// <summary>
		/// Invalid requests are asserted and dropped. A valid one is only queued; the provider
		/// request is placed later when the queue raises ResolveContract.
		/// </summary>
		void IQuoteDataProvider.Subscribe(string contractOrFormula, SubscriptionData subscriptionData)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(subscriptionData, "subscriptionData");

			checkDisposed();

			bool wasRequestValid = !string.IsNullOrEmpty(contractOrFormula);
			ErrorHandlingUtils.Assert(wasRequestValid, "Null/Empty contract of formula! Request ignored!");

			wasRequestValid &= subscriptionData.DataReceivedHandler != null;
			ErrorHandlingUtils.Assert(wasRequestValid, "Null receivedDataHandler! Subscribe Request ignored!");

			wasRequestValid &= subscriptionData.Level != ETickFilter.tfNone;
			ErrorHandlingUtils.Assert(wasRequestValid, "Level of subscription cannot be None.");

			if (!wasRequestValid)
				return;

			_subscriptionQueue.Enqueue(contractOrFormula, subscriptionData);

			updateIsDataInRequestAndNotify();
		}

		/// <summary>
		/// Keeps at most one provider request per contract text, ignoring case. An earlier request
		/// for the same contract is cancelled and forgotten before the new one is placed.
		/// </summary>
		private void placeRequest(string contractOrFormula, SubscriptionData subscriptionData)
		{
			//unsubscribe already registered contract
			int requestID;
			if (findRequestID(contractOrFormula, out requestID))
			{
				_mcQuoteProvider.CancelRequest(requestID);

				_requestIDToSubscribtionInfoMap.Remove(requestID);
				_pendingRequests.Remove(requestID);

				Log.Info("[QuoteDataProvider] Request for {0} with ID {1} canceled.", contractOrFormula, requestID);
			}

			int subscribedRequestID;
			bool resolutionSynchronous;
			string synchronousReason;

			STickRequest mcRequest = new STickRequest
			{
				contractStr = contractOrFormula,
				filter = (int)subscriptionData.Level
			};

			try
			{
				_mcQuoteProvider.PlaceRequest(
					ref mcRequest,
					out resolutionSynchronous,
					out synchronousReason,
					out subscribedRequestID);
			}
			catch (Exception e)
			{
				ErrorHandlingUtils.HandleError(e, "_mcQuoteProvider.PlaceRequest cause an exception!");
				return;
			}

			if (resolutionSynchronous)
			{
				Log.Info("[QuoteDataProvider] Subscribe. Contract '{0}' resolved synchronously.", contractOrFormula);

				// A synchronous -1 means the request failed outright; nothing is recorded for it.
				if (subscribedRequestID == BAD_DATA_REQUEST_ID)
				{
					Log.Error("[QuoteDataProvider] Request for '{0}' failed. IMCQuoteProvider.PlaceRequest returned with '- 1'. Reason: {1}", contractOrFormula, synchronousReason);
					return;
				}
			}

			// The existing subscriber keeps the ID and the new request is not recorded.
			if (_requestIDToSubscribtionInfoMap.ContainsKey(subscribedRequestID))
			{
				SubscriptionInfo info =	_requestIDToSubscribtionInfoMap[subscribedRequestID];
				ErrorHandlingUtils.HandleError
				(
					"Data request ID {0} already assigned to another subscriber: {1}",
					subscribedRequestID,
					info.ContractOrFormula
				);

				return;
			}

			_requestIDToSubscribtionInfoMap[subscribedRequestID] = new SubscriptionInfo(contractOrFormula, subscriptionData);

			// A synchronous answer is delivered at once. An asynchronous one waits in
			// _pendingRequests until RequestCompleted.
			if (resolutionSynchronous)
			{
				notifyFormatPriceParametersReceived(subscribedRequestID);
				setCurrentQuoteDataValues(subscribedRequestID, subscriptionData.Level);
			}
			else
				_pendingRequests.Add(subscribedRequestID);

			updateIsDataInRequestAndNotify();

			Log.Info("[QuoteDataProvider] Contract '{0}' subscribed with ID '{1}'", contractOrFormula, subscribedRequestID);
		}

		/// <summary>
		/// Cancels the contract whether it is still queued or already placed; the warning is logged
		/// only when it was in neither.
		/// </summary>
		public void Unsubscribe(string contractOrFormula)
		{
			checkDisposed();

			bool wasSubscriptionPending = _subscriptionQueue.TryCancel(contractOrFormula);
			if (wasSubscriptionPending)
				Log.Info("[QuoteDataProvider] Pending request for {0} canceled. {1} request(s) remain(s) in the queue.", contractOrFormula, _subscriptionQueue.Count);

			int requestID;
			if (findRequestID(contractOrFormula, out requestID))
			{
				_mcQuoteProvider.CancelRequest(requestID);

				_requestIDToSubscribtionInfoMap.Remove(requestID);
				_pendingRequests.Remove(requestID);

				Log.Info("[QuoteDataProvider] Contract '{0}' unsubscribed.", contractOrFormula);
			}
			else if (!wasSubscriptionPending)
			{
				Log.Warn("[QuoteDataProvider] Received unsubscribtion request for not registered contract: '{0}'.", contractOrFormula);
			}

			updateIsDataInRequestAndNotify();
		}

		#endregion

		#region IMCQuoteConsumer

		/// <summary>
		/// An unknown ID still recalculates IsDataInRequest. For a known ID, the format parameters
		/// and the snapshot are sent before the ID leaves the pending list.
		/// </summary>
		void IMCQuoteConsumer.RequestCompleted(int requestId)
		{
			if (!_requestIDToSubscribtionInfoMap.ContainsKey(requestId))
			{
				Log.Warn("[QuoteDataProvider] Received RequestCompleted notification for unknown ID: {0}", requestId);
				updateIsDataInRequestAndNotify();
				return;
			}

			notifyFormatPriceParametersReceived(requestId);
			setCurrentQuoteDataValues(requestId, _requestIDToSubscribtionInfoMap[requestId].SubscriptionData.Level);
			_pendingRequests.Remove(requestId);

			updateIsDataInRequestAndNotify();
		}

		/// <summary>
		/// The subscription is forgotten and only logged; the subscriber's handlers are not called.
		/// </summary>
		void IMCQuoteConsumer.RequestFailed(int requestID, string reason)
		{
			if (!_requestIDToSubscribtionInfoMap.ContainsKey(requestID))
			{
				Log.Warn("[QuoteDataProvider] Received RequestFailed notification for unknown ID: {0}, with reason: {1}", requestID, reason);
				return;
			}

			SubscriptionInfo subscriptionInfo = _requestIDToSubscribtionInfoMap[requestID];
			_requestIDToSubscribtionInfoMap.Remove(requestID);
			_pendingRequests.Remove(requestID);

			updateIsDataInRequestAndNotify();
			Log.Warn("[QuoteDataProvider] Request for '{0}' failed. Request ID: {1}. Reason: {2}", subscriptionInfo.ContractOrFormula, requestID, reason);
		}

		/// <summary>
		/// ticks points at nSize consecutive STick records. With nSize 3 and stride S, reads happen
		/// at ticks, ticks+S and ticks+2S. Ticks sharing a request ID merge into one QuoteData,
		/// starting from Uninitialized, so a later ask overwrites an earlier ask in the same batch.
		/// Each request ID is then notified once.
		/// </summary>
		void IMCQuoteConsumer.Update(int nSize, IntPtr ticks)
		{
			if (nSize <= 0 || ticks == IntPtr.Zero)
				return;

			long pointer = ticks.ToInt64();
			long endPointer = pointer + _tickMarshalingSize * nSize;

			while (pointer < endPointer)
			{
				STick tick = ((STick)Marshal.PtrToStructure(new IntPtr(pointer), _tickType));

				QuoteData quoteData;
				if (!_dataRequestIDbyQuote.TryGetValue(tick.requestID, out quoteData))
				{
					quoteData = QuoteData.Uninitialized;
				}
				setQuoteData(ref quoteData, tick);

				_dataRequestIDbyQuote[tick.requestID] = quoteData;

				//moving to the next tick
				pointer += _tickMarshalingSize;
			}	

			foreach (KeyValuePair<int, QuoteData> pair in _dataRequestIDbyQuote)
			{
				notifyNewDataAvailable(pair.Key, pair.Value);
			}

			// Clearing means quote data is never carried from one batch into the next.
			_dataRequestIDbyQuote.Clear();
		}

		#endregion

		/// <summary>
		/// A second call throws through checkDisposed. The map is cloned because Unsubscribe
		/// removes entries while the loop runs.
		/// </summary>
		public void Dispose()
		{
			checkDisposed();

			_subscriptionQueue.Clear();

			Dictionary<int, SubscriptionInfo> requestIDToSubscribtionInfoMapClone =
				new Dictionary<int, SubscriptionInfo>(_requestIDToSubscribtionInfoMap);

			foreach (SubscriptionInfo subscriptionInfo in requestIDToSubscribtionInfoMapClone.Values)
			{
				Unsubscribe(subscriptionInfo.ContractOrFormula);
			}

			ICProvidersUtils.UnsubscribeConsumer(_mcQuoteProvider, this);
			ICProvidersUtils.ReleaseCOMObject(ref _mcQuoteProvider);

			_subscriptionQueue.Dispose();
			_requestIDToSubscribtionInfoMap.Clear();
			_pendingRequests.Clear();

			// Set directly, so IsDataInRequestChanged is not raised here.
			IsDataInRequest = false;

			Log.Info("[QuoteDataProvider] QuoteDataProvider is disposed.");

			_isDisposed = true;
		}

		private void checkDisposed()
		{
			if (_isDisposed)
				throw new ObjectDisposedException("QuoteDataProvider");
		}

		private void resolutionQueue_ResolveContract(object sender, ContractResolvedEventArgs<SubscriptionData> e)
		{
			placeRequest(e.Contract, e.ResolutionData);
		}

		/// <summary>
		/// Builds a snapshot from the provider's current values. At last-trade level, only the last
		/// price is put into the bid slot and ask stays uninitialized. Other levels copy bid and
		/// ask, and the traded-volume level also adds total traded volume.
		/// </summary>
		private void setCurrentQuoteDataValues(int contractRequestID, ETickFilter level)
		{
			STick ask, bid, lastTrade, quoteProps;
			_mcQuoteProvider.GetValue(contractRequestID, out ask, out bid, out lastTrade, out quoteProps);

			PriceVolumePair askPair = PriceVolumePair.Uninitialized, bidPair = PriceVolumePair.Uninitialized;
			if (level == ETickFilter.tfLastTrade)
				bidPair.ApplyPrice(lastTrade.price);
			else
			{
				bidPair.ApplyPair(bid.price, bid.combinedDOM, bid.explicitDOM, bid.impliedDOM);
				askPair.ApplyPair(ask.price, ask.combinedDOM, ask.explicitDOM, ask.impliedDOM);
			}

			QuoteData data = new QuoteData(bidPair, askPair);
			if (level == ETickFilter.tfTradedVolume)
				data.ApplyTradedVolume(quoteProps.totalTradedVolume);

			notifyNewDataAvailable(contractRequestID, data);
		}

		/// <summary>
		/// Returns the first match, comparing with invariant culture and ignoring case.
		/// </summary>
		private bool findRequestID(string contractOrFormula, out int requestID)
		{
			requestID = BAD_DATA_REQUEST_ID;
			foreach (KeyValuePair<int, SubscriptionInfo> pair in _requestIDToSubscribtionInfoMap)
			{
				if (String.Compare(pair.Value.ContractOrFormula, contractOrFormula, StringComparison.InvariantCultureIgnoreCase) == 0)
				{
					requestID = pair.Key;
					break;
				}
			}

			return (requestID != BAD_DATA_REQUEST_ID);
		}

		/// <summary>
		/// Traded-volume ticks update only the volume. Ask and offer ticks both go to the ask side.
		/// Other tick types are reported and leave quoteData unchanged.
		/// </summary>
		private static void setQuoteData(ref QuoteData quoteData, STick tick)
		{
			if (tick.type == ETickType.ttTradedVolume)
			{
				quoteData.ApplyTradedVolume(tick.totalTradedVolume);
				return;
			}

			PriceVolumePair pair = new PriceVolumePair(tick.price, tick.combinedDOM, tick.explicitDOM, tick.impliedDOM);

			switch (tick.type)
			{
				case ETickType.ttAsk:
					quoteData.ApplyAsk(pair);
					break;

				case ETickType.ttBid:
					quoteData.ApplyBid(pair);
					break;

				case ETickType.ttOffer:
					quoteData.ApplyAsk(pair);
					break;

				default:
					ErrorHandlingUtils.HandleError("Unexpected tick type: {0}", tick.type);
					return;
			}
		}

		private void notifyNewDataAvailable(int contractRequestID, QuoteData quoteData)
		{
			SubscriptionInfo subscriptionInfo;
			if (!_requestIDToSubscribtionInfoMap.TryGetValue(contractRequestID, out subscriptionInfo))
			{
				Log.Warn("[QuoteDataProvider] Tick received for unknown requestID. RequestID: {0}", contractRequestID);
				return;
			}

			// Subscribe has already rejected a null DataReceivedHandler, so it is called without a
			// null check.
			subscriptionInfo.SubscriptionData.DataReceivedHandler(this, new DataEventArgs<QuoteData>(quoteData));
		}

		/// <summary>
		/// The provider is asked for format parameters only when the subscriber supplied a handler
		/// for them.
		/// </summary>
		private void notifyFormatPriceParametersReceived(int contractRequestId)
		{
			SubscriptionInfo subscriptionInfo;
			if (!_requestIDToSubscribtionInfoMap.TryGetValue(contractRequestId, out subscriptionInfo))
			{
				Log.Warn(
					"[QuoteDataProvider] Notification about format price parameters are received for unknown request ID: {0}",
					contractRequestId);
				return;
			}

			DataEventHandler<FormatInfoParamsCOM> changedHandler = subscriptionInfo.SubscriptionData.FormatParametersReceived;
			if (changedHandler == null)
				return;

			FormatInfoParamsCOM fparams;
			_mcQuoteProvider.GetFormatPriceParams(contractRequestId, out fparams);

			DataEventArgs<FormatInfoParamsCOM> ea = new DataEventArgs<FormatInfoParamsCOM>(fparams);
			changedHandler(this, ea);
		}

		/// <summary>
		/// The event is raised on every call, even when the value has not changed.
		/// </summary>
		private void updateIsDataInRequestAndNotify()
		{
			IsDataInRequest = _subscriptionQueue.Count > 0 || _pendingRequests.Count > 0;

			if (IsDataInRequestChanged != null)
				IsDataInRequestChanged(this, EventArgs.Empty);
		}

		#region Test support

		/// <summary>
		/// Counts recorded provider requests, including ones still pending; queued subscriptions
		/// are not included.
		/// </summary>
		internal int NumberOfSubscriptions
		{
			[DebuggerStepThrough]
			get { return _requestIDToSubscribtionInfoMap.Count; }
		}

		#endregion

		#region Nested type: SubscriptionInfo

		/// <summary>
		/// Pairs the subscribed contract text with its handlers and level; the contract text must
		/// be non-empty.
		/// </summary>
		private class SubscriptionInfo
		{
			public readonly string ContractOrFormula = string.Empty;
			public readonly SubscriptionData SubscriptionData;

			public SubscriptionInfo(string contractOrFormula, SubscriptionData subscriptionData)
			{
				QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(contractOrFormula, "contractOrFormula");
				QUAREVIAUtils.VerifyArgumentNotNull(subscriptionData, "subscriptionData");

				ContractOrFormula = contractOrFormula;
				SubscriptionData = subscriptionData;
			}
		}

		#endregion
	}
}
