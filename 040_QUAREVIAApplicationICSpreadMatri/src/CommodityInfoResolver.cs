/*
 * Resolves a commodity's tradable contracts asynchronously through a provider.
 * ResolveCommoditySeries places a request by row name and stores the caller's info and callback
 * under the returned request ID. The provider later answers through Update or RequestFailed on
 * this object, its subscribed consumer. That answer removes both entries and invokes the callback
 * after the lock is released. TryCancelResolution forgets every pending entry for a callback, so
 * any later reply for those IDs is logged and dropped. One lock guards both dictionaries, which
 * are added to and removed from together.
 */
using System.Collections.Generic;

using SpreadMatrixLib;
using QUAREVIA.Application.IC.SpreadMatrixWrapper.ICDataConsumers;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.UI.Widget.SpreadMatrix.Utility;

namespace QUAREVIA.Application.IC.SpreadMatrixWrapper
{
	internal sealed class CommodityInfoResolver : ICommodityInfoResolver, ICommodityInfoConsumer, System.IDisposable
	{
		/// <summary>
		/// Pending requests keyed by provider request ID; every ID here also has an entry in
		/// _callbacks.
		/// </summary>
		private readonly IDictionary<int, CommodityInfo> _commodityInfos = new Dictionary<int, CommodityInfo>();
		private readonly IDictionary<int, System.EventHandler<AsyncResolveEventArgs<CommodityInfo>>> _callbacks =
			new Dictionary<int, System.EventHandler<AsyncResolveEventArgs<CommodityInfo>>>();

		private ICommodityInfoProvider _commodityInfoProvider;
		private bool _isDisposed;
		/// <summary>
		/// Guards both pending-request maps; the consumer callbacks may arrive on another thread.
		/// </summary>
		private readonly object _accessToMapsOfPendingRequestsSynch = new object();

		/// <summary>
		/// Subscribing here routes the provider's replies into the ICommodityInfoConsumer methods;
		/// Dispose undoes it.
		/// </summary>
		public CommodityInfoResolver(ICommodityInfoProvider commodityInfoProvider)
		{
			ICProvidersUtils.InitializeComReference(ref _commodityInfoProvider, commodityInfoProvider);
			_commodityInfoProvider.Subscribe(this);
		}

		#region ICommodityInfoResolver

		/// <summary>
		/// Invalid input is reported and the method returns without ever invoking the callback. The
		/// provider is asked by CommodityRowName, while logs and the callback's proposed value use
		/// CommoditySymbol.
		/// </summary>
		void ICommodityInfoResolver.ResolveCommoditySeries(CommodityInfo commodityInfo, System.EventHandler<AsyncResolveEventArgs<CommodityInfo>> callback)
		{
			checkDisposed();

			if (string.IsNullOrEmpty(commodityInfo.CommoditySymbol) || callback == null)
			{
				ErrorHandlingUtils.HandleError(this, "Bad input ICommodityInfoResolver.ResolveCommoditySeries.");
				return;
			}

			Log.Info("[CommodityInfoResolver] Begin contracts for commodity resolution: {0}.", commodityInfo.CommoditySymbol);
			int requestID;

			// Placing and storing under the lock keeps a reply from another thread from being handled
			// before its entry is stored.
			lock (_accessToMapsOfPendingRequestsSynch)
			{
				try
				{
					_commodityInfoProvider.PlaceRequest(commodityInfo.CommodityRowName, out requestID);
					Log.Info("[CommodityInfoResolver] Contracts for commodity resolution: {0} with ID {1}.", commodityInfo.CommoditySymbol, requestID);
				}
				catch (System.Exception ex)
				{
					// Nothing has been stored yet, so a throwing provider leaves no pending entry
					// and the callback is never called.
					ErrorHandlingUtils.HandleError(ex, "ICommodityInfoProvider cause an exception on PlaceRequest call.");
					return;
				}

				// Dictionary.Add throws if the provider hands back an ID that is still pending.
				_callbacks.Add(requestID, callback);
				_commodityInfos.Add(requestID, commodityInfo);
			}
		}

		/// <summary>
		/// Matches by delegate equality and drops every pending request registered with that
		/// callback; returns false when there are none. The provider is not told, so its later
		/// replies fall through verifyID and are ignored.
		/// </summary>
		bool ICommodityInfoResolver.TryCancelResolution(System.EventHandler<AsyncResolveEventArgs<CommodityInfo>> callback)
		{
			checkDisposed();

			lock (_accessToMapsOfPendingRequestsSynch)
			{
				// IDs are copied out first because extracting entries while enumerating _callbacks
				// would modify it mid-loop.
				int[] IDs;
				if (!getRequestIDs(callback, out IDs))
					return false;

				foreach (int requestID in IDs)
				{
					CommodityInfo info;
					System.EventHandler<AsyncResolveEventArgs<CommodityInfo>> callb;

					extractCommodityInfoAndCallback(requestID, out info, out callb);

					Log.Info("[CommodityInfoResolver] Resolution request for '{0}' was canceled.", info.CommoditySymbol);
				}
			}

			return true;
		}

		#endregion

		#region ICommodityInfoConsumer

		/// <summary>
		/// handleResolutionFailed takes the lock itself, so no locking is needed here.
		/// </summary>
		void ICommodityInfoConsumer.RequestFailed(int requestID, string reason)
		{
			Log.Info("[CommodityInfoResolver] ICommodityInfoConsumer.RequestFailed. ID {0}. Reason: {1}", requestID, reason);
			handleResolutionFailed(requestID, reason);
		}

		/// <summary>
		/// Unknown IDs are ignored. A malformed reply is turned into a failure callback;
		/// handleResolutionFailed re-enters the same lock, which Monitor allows on the same thread.
		/// Otherwise the entries are removed, the info is filled in place, and success args are
		/// built.
		/// </summary>
		void ICommodityInfoConsumer.Update(int requestID, string[] tradableContracts, string[] displayContracts, string[] allContractsSuffixes, string[] allNativeStrategiesSuffixes)
		{
			Log.Info("[CommodityInfoResolver] ICommodityInfoConsumer.Update received for ID: {0}.", requestID);
			CommodityInfo info;
			System.EventHandler<AsyncResolveEventArgs<CommodityInfo>> callback;
			AsyncResolveEventArgs<CommodityInfo> asyncResolveEventArgs;

			lock (_accessToMapsOfPendingRequestsSynch)
			{
				if (!verifyID(requestID))
					return;

				string reason;
				if (!verifyContractsAsynchResolutionResult(tradableContracts, displayContracts, out reason))
				{
					handleResolutionFailed(requestID, reason);
					return;
				}

				extractCommodityInfoAndCallback(requestID, out info, out callback);

				Log.Info("[CommodityInfoResolver] Contrast for commodity '{0}' resolved: {1} contracts.", info.CommoditySymbol, tradableContracts.Length);
				// Runs even when storeContracts adds nothing, so the callback can receive success
				// with an empty contract list.
				storeContracts(info, tradableContracts, displayContracts, allContractsSuffixes);

				// Clearing first makes the suffix list reflect only this reply rather than
				// appending to earlier contents.
				info.AllNativeStrategiesSuffixes.Clear();
				if (!CollectionsUtil.IsEmpty(allNativeStrategiesSuffixes))
				{
					info.AllNativeStrategiesSuffixes.AddRange(allNativeStrategiesSuffixes);
				}

				asyncResolveEventArgs =
					new AsyncResolveEventArgs<CommodityInfo>
					(
						info.CommoditySymbol,
						info
					);
			}

			// Invoked after the lock is released, so the callback can call back into this resolver
			// without holding the maps locked.
			EventsHelper.SafeInvoke(callback, this, asyncResolveEventArgs);
		}

		#endregion

		/// <summary>
		/// The finalizer path only releases the provider reference; managed maps are left alone.
		/// </summary>
		~CommodityInfoResolver()
		{
			dispose(false);
		}

		/// <summary>
		/// On explicit disposal, checkDisposed makes a second Dispose throw. That path
		/// unsubscribes, warns about requests still pending and clears both maps. The provider
		/// reference is then released at most once, guarded by _isDisposed.
		/// </summary>
		private void dispose(bool disposing)
		{
			if (disposing)
			{
				checkDisposed();

				ICProvidersUtils.UnsubscribeConsumer(_commodityInfoProvider, this);

				if (_callbacks.Count > 0)
					Log.Warn("[CommodityInfoResolver] not all requests have been canceled before disposing.");

				_commodityInfos.Clear();
				_callbacks.Clear();
			}

			if (_isDisposed)
				return;

			ICProvidersUtils.ReleaseCOMObject(ref _commodityInfoProvider);

			_isDisposed = true;
		}

		void System.IDisposable.Dispose()
		{
			dispose(true);
			System.GC.SuppressFinalize(this);
		}

		private void checkDisposed()
		{
			if (_isDisposed)
				throw new System.ObjectDisposedException("CommodityInfoResolver");
		}

		/// <summary>
		/// An ID missing from either map means it was cancelled or already answered.
		/// </summary>
		private bool verifyID(int requestID)
		{
			if (!_commodityInfos.ContainsKey(requestID) || !_callbacks.ContainsKey(requestID))
			{
				Log.Info("ICommodityInfoConsumer receive notification for unknown  ID: {0}. Probably the resolution was canceled.", requestID);
				return false;
			}

			return true;
		}

		private void handleResolutionFailed(int requestID, string reason)
		{
			CommodityInfo info;
			System.EventHandler<AsyncResolveEventArgs<CommodityInfo>> callback;
			AsyncResolveEventArgs<CommodityInfo> asyncResolveEventArgs;

			lock (_accessToMapsOfPendingRequestsSynch)
			{
				if (!verifyID(requestID))
					return;

				extractCommodityInfoAndCallback(requestID, out info, out callback);

				// The failure constructor rejects an empty reason, so a default text is
				// substituted.
				asyncResolveEventArgs =
					new AsyncResolveEventArgs<CommodityInfo>
						(
							info.CommoditySymbol,
							string.IsNullOrEmpty(reason) ? "No reason was given." : reason
						);
			}

			EventsHelper.SafeInvoke(callback, this, asyncResolveEventArgs);
		}

		/// <summary>
		/// Fails when there are no tradable contracts or their count differs from the display list,
		/// e.g. 3 tradable against 2 display names.
		/// </summary>
		private bool verifyContractsAsynchResolutionResult(ICollection<string> contracts, ICollection<string> displayContracts, out string reason)
		{
			reason = string.Empty;

			if (contracts == null || contracts.Count == 0 || contracts.Count != displayContracts.Count)
			{
				reason = "Unable to resolve series. Received bad response for commodity.";
				ErrorHandlingUtils.HandleError(this, reason);

				return false;
			}

			return true;
		}

		/// <summary>
		/// Without suffixes, only calendar spreads proceed and each contract's index is its list
		/// position. With suffixes, the index is where month plus year text sits in
		/// allContractsSuffixes. For example, a first contract whose suffix is the third entry gets
		/// index 2. One unmatched suffix clears the whole list and stops. Unparseable contracts are
		/// reported and skipped.
		/// </summary>
		private static void storeContracts(CommodityInfo commodityInfo, string[] contracts, string[] displayContracts, string[] allContractsSuffixes)
		{
			bool containsSuffixies = allContractsSuffixes != null && allContractsSuffixes.Length != 0;
			if (!containsSuffixies && commodityInfo.ContractType != Market.Model.SpreadMatrixContract.ContractTypes.CalendarSpread)
			{
				Log.Error("[CommodityInfoResolver.storeContracts] Contract suffixes were not provided.");
				return;
			}

			for (int i = 0; i < contracts.Length; i++)
			{
				InstrumentDescription.NativeContractData contractData;
				if (InstrumentDescription.NativeContractData.Parse(contracts[i], displayContracts[i], commodityInfo, out contractData))
				{
					string contractSuffix = contractData.MonthAsText + contractData.YearAsText;
					int index = i;
					if (containsSuffixies)
					{
						index = System.Array.IndexOf(allContractsSuffixes, contractSuffix);
						if (-1 == index)
						{
							Log.Error(string.Format("[CommodityInfoResolver.storeContracts] Cannot find contract index for suffix: {0}", contractSuffix));
							commodityInfo.TradableContractsInfo.Clear();
							return;
						}
					}

					commodityInfo.TradableContractsInfo.Add(new ContractResolutionInfo(contractData, index));

				}
				else
					ErrorHandlingUtils.HandleError(contracts[i] + ": contract name could not be parsed!");
			}
		}

		/// <summary>
		/// The indexers throw if the ID is absent; callers first check with verifyID or take IDs
		/// from the map itself.
		/// </summary>
		private void extractCommodityInfoAndCallback(int requestID, out CommodityInfo info, out System.EventHandler<AsyncResolveEventArgs<CommodityInfo>> callback)
		{
			callback = this._callbacks[requestID];
			info = this._commodityInfos[requestID];

			this._callbacks.Remove(requestID);
			this._commodityInfos.Remove(requestID);
		}

		/// <summary>
		/// Delegate == compares targets and invocation lists, so a delegate built separately from
		/// the same method and target also matches.
		/// </summary>
		private bool getRequestIDs(System.EventHandler<AsyncResolveEventArgs<CommodityInfo>> callback, out int[] requestIDs)
		{
			List<int> inputRequestIDs = new List<int>();
			foreach (KeyValuePair<int, System.EventHandler<AsyncResolveEventArgs<CommodityInfo>>> request in _callbacks)
			{
				if (request.Value == callback)
				{
					inputRequestIDs.Add(request.Key);
				}
			}

			requestIDs = inputRequestIDs.ToArray();

			return inputRequestIDs.Count != 0;
		}
	}
}
