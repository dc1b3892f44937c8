namespace QUAREVIA.Monitor.Service.MonitorController.SymbolResolver
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.Threading;

	using QUAREVIA.Framework.Core.Components.Diagnostics.DataflowTracker;
	using QUAREVIA.Framework.Core.ComponentsContract.Diagnostics.DataflowTracker;
	using QUAREVIA.Framework.Core.Utility;
	using QUAREVIA.Framework.Core.Utility.SymbolManager;
	using QUAREVIA.Framework.Domain.DataContract.Observers;
	using QUAREVIA.Framework.Service.ExpressionResolutionManagerContract;
	using QUAREVIA.Monitor.Domain.Data.Identifiers;

	/// <summary>
	/// Encapsulates work with <see cref="IExpressionResolutionManager.PlaceRequest"/> method.
	/// It allows to fire <see cref="ExpressionResolved"/> event for every single expression (symbol) resolved by <see cref="IExpressionResolutionManager"/>
	/// without dependence on its internals. For example, get rid of the fact that <see cref="IExpressionResolutionManager"/> can invoke event
	/// not for every symbol resolved but using some timers.
	/// </summary>
	internal sealed class SymbolResolver : IDisposable
	{
		/// <summary>
		/// Delay before the first queued resolution is announced, so several results arriving close
		/// together go out in one batch.
		/// </summary>
		private const int SHORT_RESOLUTION_DELAY = 100; // ms
		private const int LONG_RESOLUTION_DELAY = 5000; // ms
		/// <summary>
		/// Upper bound on one notification pass; whatever remains after 700 ms is left for a later
		/// timer tick so the invoking thread is not held longer.
		/// </summary>
		private const int SYMBOLS_APPLY_TIMEOUT = 700; // ms

		private readonly IExpressionResolutionManager _resolutionManager;
		private readonly ISynchronizeInvoke _synchronizeInvoke;
		private readonly Timer _timer;
		private readonly Stopwatch _stopwatch;
		private readonly IDataflowTracker _dataflowTracker;
		private volatile bool _disposed;

		/// <summary>
		/// Keyed by request id from the resolution manager; a symbol id appears in at most one of
		/// these three maps, because every new request first cancels the old one.
		/// </summary>
		private readonly Dictionary<uint, SymbolId> _symbolsPendingForResolve = new Dictionary<uint, SymbolId>();
		private readonly Dictionary<uint, SymbolId> _symbolCollectionsPendingForResolve = new Dictionary<uint, SymbolId>();
		/// <summary>
		/// Not readonly: cancellation rebuilds it without the removed symbol rather than editing it
		/// in place.
		/// </summary>
		private Queue<SymbolResolvedEventArgs> _resolvedSymbolsPendingForNotification = new Queue<SymbolResolvedEventArgs>();

		/// <summary>
		/// Requests already resolved stay here so their subscription can still be released on
		/// cancel, removal or dispose.
		/// </summary>
		private readonly Dictionary<uint, SymbolId> _resolvedSymbols = new Dictionary<uint, SymbolId>();

		private int _resolutionDelay = SHORT_RESOLUTION_DELAY; // ms

		/// <summary>
		/// Initializes a new instance of the <see cref="SymbolResolver"/> class using expression resolution manager and synchronization invoker.
		/// </summary>
		/// <param name="resolutionManager">Expression resolution manager.</param>
		/// <param name="synchronizeInvoke">Synchronization invoker for timer callbacks.</param>
		/// <param name="dataflowTracker">Dataflow tracker.</param>
		public SymbolResolver(IExpressionResolutionManager resolutionManager, ISynchronizeInvoke synchronizeInvoke, IDataflowTracker dataflowTracker)
		{
			_resolutionManager = resolutionManager.EnsureArgumentNotNull(nameof(resolutionManager));
			_synchronizeInvoke = synchronizeInvoke.EnsureArgumentNotNull(nameof(synchronizeInvoke));
			_dataflowTracker = dataflowTracker.EnsureArgumentNotNull(nameof(dataflowTracker));
			_resolutionManager.ExpressionResolved += onExpressionResolved;
			_resolutionManager.SymbolCollectionReceived += onSymbolCollectionReceived;
			_resolutionManager.ExpressionRemoved += onExpressionRemoved;

			_timer = new Timer(onTimer);
			_stopwatch = new Stopwatch();
		}

		/// <summary>
		/// Occurs when symbol been resolved.
		/// </summary>
		public event EventHandler<SymbolResolvedEventArgs> ExpressionResolved;

		/// <summary>
		/// Occurs when symbol collection been received.
		/// </summary>
		public event EventHandler<SymbolCollectionReceivedEventArgs> SymbolCollectionReceived;

		/// <summary>
		/// Occurs when a batch of <see cref="ExpressionResolved"/> notifications been completed.
		/// </summary>
		public event EventHandler<EventArgs> ResolvedExpressionsProcessingCompleted;

		/// <summary>
		/// Occurs when <see cref="IExpressionResolutionManager.ExpressionRemoved"/> is invoked and request is canceled.
		/// </summary>
		public event EventHandler<DataEventArgs<SymbolId>> ExpressionRemoved;

		/// <summary>
		/// Resolves symbol using <see cref="IExpressionResolutionManager"/> and waits until symbol is resolved for <see cref="ExpressionResolved"/> event.
		/// </summary>
		/// <param name="symbolId">Id of the symbol which resolving.</param>
		/// <param name="symbolToResolve">Value to resolve.</param>
		public void Resolve(SymbolId symbolId, string symbolToResolve)
		{
			if (_disposed)
			{
				Log.Warn("[SymbolResolver.Resolve] Instance has been already disposed.");
				return;
			}

			_dataflowTracker.ReportCheckpoint(getSymbolDataflowId(symbolId), DataflowCheckpoint.SymbolResolverResolveCalled);
			// Drops any earlier request for the same symbol id, so repeated calls keep only the
			// newest request and the Add below does not meet a stale entry.
			CancelResolve(symbolId);

			var requestId = _resolutionManager.PlaceRequest(symbolToResolve);
			_symbolsPendingForResolve.Add(requestId, symbolId);
		}

		/// <summary>
		/// Resolves symbol collection using <see cref="IExpressionResolutionManager"/> and waits until it is received for <see cref="SymbolCollectionReceived"/> event.
		/// </summary>
		/// <param name="symbolId">Id of the expression which is being resolved.</param>
		/// <param name="symbolToResolve">Expression which has to be resolved.</param>
		/// <param name="symbolCollectionType">Type of the requested symbol collection.</param>
		public void ResolveCollection(SymbolId symbolId, string symbolToResolve, SymbolCollectionType symbolCollectionType)
		{
			if (_disposed)
			{
				Log.Warn("[ResolveCollection.ResolveCollection] Instance has been already disposed.");
				return;
			}

			_dataflowTracker.ReportCheckpoint(getSymbolDataflowId(symbolId), DataflowCheckpoint.SymbolResolverResolveCalled);
			CancelResolve(symbolId);

			var requestId = _resolutionManager.PlaceCollectionRequest(symbolToResolve, symbolCollectionType);
			_symbolCollectionsPendingForResolve.Add(requestId, symbolId);
		}

		/// <summary>
		/// Releases request if it is pending and removes <paramref name="symbolId"/> from pending. Doesn't release any other resolved requests.
		/// All resolved symbols should be unsubscribed separately.
		/// </summary>
		/// <param name="symbolId">Id of the symbol which should be canceled.</param>
		public void CancelResolve(SymbolId symbolId)
		{
			if (_disposed)
			{
				Log.Warn("[ResolveCollection.CancelResolve] Instance has been already disposed.");
				return;
			}

			// Only the first matching stage is released; a symbol still pending has no queued
			// notification or resolved entry to clear.
			if (tryGetPendingRequestId(_symbolCollectionsPendingForResolve, symbolId, out var requestId))
			{
				_resolutionManager.ReleaseRequest(requestId);
				_symbolCollectionsPendingForResolve.Remove(requestId);

				return;
			}

			if (tryGetPendingRequestId(_symbolsPendingForResolve, symbolId, out requestId))
			{
				_resolutionManager.ReleaseRequest(requestId);
				_symbolsPendingForResolve.Remove(requestId);

				return;
			}

			// Queue has no remove-by-predicate, so it is copied, filtered and rebuilt; this keeps
			// an already-cancelled symbol from being announced later.
			var resolvedSymbolsPendingForNotification = new List<SymbolResolvedEventArgs>(_resolvedSymbolsPendingForNotification);
			resolvedSymbolsPendingForNotification.RemoveAll(args => args.SymbolId == symbolId);
			_resolvedSymbolsPendingForNotification = new Queue<SymbolResolvedEventArgs>(resolvedSymbolsPendingForNotification);

			if (tryGetPendingRequestId(_resolvedSymbols, symbolId, out requestId))
			{
				_resolutionManager.ReleaseRequest(requestId);
				_resolvedSymbols.Remove(requestId);
			}
		}

		/// <summary>
		/// Changes the delay before resolved symbols are notified.
		/// </summary>
		/// <param name="toIncrease">
		/// Specifies how time interval should be changed.
		/// If <c>true</c> — interval is long (5s)
		/// else — interval is short (100ms)
		/// </param>
		public void ChangeResolutionDelay(bool toIncrease)
		{
			if (_disposed)
			{
				Log.Warn("[ResolveCollection.ChangeResolutionDelay] Instance has been already disposed.");
				return;
			}

			_resolutionDelay = toIncrease ? LONG_RESOLUTION_DELAY : SHORT_RESOLUTION_DELAY;
			// Flushes whatever is queued at once, instead of waiting out the old delay, whenever
			// the delay mode changes.
			onTimer(null);
		}

		/// <summary>
		/// Performs application-defined tasks associated with disposing, releasing, or resetting unmanaged resources.
		/// </summary>
		public void Dispose()
		{
			Log.Info("[SymbolResolver.Dispose] Start");

			try
			{
				// The timer is stopped before the queue is cleared so no tick can post another
				// flush against a half-torn-down instance.
				_timer.Dispose();
				_resolvedSymbolsPendingForNotification.Clear();

				_resolutionManager.ExpressionResolved -= onExpressionResolved;
				_resolutionManager.SymbolCollectionReceived -= onSymbolCollectionReceived;
				_resolutionManager.ExpressionRemoved -= onExpressionRemoved;

				cancelAllRequests();
			}
			finally
			{
				// Set in finally so later calls are refused even if unsubscribing or releasing
				// throws.
				_disposed = true;
			}

			Log.Info("[SymbolResolver.Dispose] Finish");
		}

		/// <summary>
		/// Linear search by value; returns the first match and 0 when none is found, so callers
		/// must check the result rather than the id.
		/// </summary>
		private static bool tryGetPendingRequestId(IEnumerable<KeyValuePair<uint, SymbolId>> requestsMap, SymbolId symbolId, out uint requestId)
		{
			foreach (var desideredRequest in requestsMap)
			{
				if (desideredRequest.Value.Equals(symbolId))
				{
					requestId = desideredRequest.Key;
					return true;
				}
			}

			requestId = 0;
			return false;
		}

		private void onExpressionResolved(object sender, ResolvedExpressionArgs e)
		{
			if (_symbolsPendingForResolve.TryGetValue(e.RequestId, out var symbolId))
			{
				var resolvedArgs = new SymbolResolvedEventArgs(symbolId, e.ResolvedExpressionData);
				_symbolsPendingForResolve.Remove(e.RequestId);
				// The request id moves from pending to resolved before the notification is queued,
				// so a cancel issued meanwhile finds it and drops the queued args.
				_resolvedSymbols.Add(e.RequestId, symbolId);
				addResolved(resolvedArgs);
				_dataflowTracker.ReportCheckpoint(getSymbolDataflowId(resolvedArgs.SymbolId), DataflowCheckpoint.SymbolSupervisorInputSupervisorProcessed);
			}
		}

		private void onSymbolCollectionReceived(object sender, SymbolCollectionEventArgs e)
		{
			if (_symbolCollectionsPendingForResolve.TryGetValue(e.RequestId, out var symbolId))
			{
				var args = new SymbolCollectionReceivedEventArgs(symbolId, e.SymbolCollection);

				_symbolCollectionsPendingForResolve.Remove(e.RequestId);

				_dataflowTracker.ReportCheckpoint(getSymbolDataflowId(args.SymbolId), DataflowCheckpoint.SymbolSupervisorInputSupervisorProcessed);

				_dataflowTracker.ReportCheckpoint(getSymbolDataflowId(args.SymbolId), DataflowCheckpoint.BodySymbolResolvedInvokeStart);
				// Collections skip the batching queue and are raised at once.
				SymbolCollectionReceived.SafeInvoke(this, args);
				_dataflowTracker.ReportCheckpoint(getSymbolDataflowId(args.SymbolId), DataflowCheckpoint.BodySymbolResolvedInvokeFinish);
			}
		}

		private void onExpressionRemoved(object sender, ExpressionRemovedEventArgs e)
		{
			if (_symbolCollectionsPendingForResolve.TryGetValue(e.RequestId, out var symbolId))
			{
				_symbolCollectionsPendingForResolve.Remove(e.RequestId);
				ExpressionRemoved.InvokeEventHandler(this, new DataEventArgs<SymbolId>(symbolId));
			}
			else if (_symbolsPendingForResolve.TryGetValue(e.RequestId, out symbolId))
			{
				_symbolsPendingForResolve.Remove(e.RequestId);
				ExpressionRemoved.InvokeEventHandler(this, new DataEventArgs<SymbolId>(symbolId));
			}
			else if (_resolvedSymbols.TryGetValue(e.RequestId, out symbolId))
			{
				var resolvedSymbolsPendingForNotification = new List<SymbolResolvedEventArgs>(_resolvedSymbolsPendingForNotification);
				resolvedSymbolsPendingForNotification.RemoveAll(args => args.SymbolId == symbolId);
				_resolvedSymbolsPendingForNotification = new Queue<SymbolResolvedEventArgs>(resolvedSymbolsPendingForNotification);
				_resolvedSymbols.Remove(e.RequestId);

				ExpressionRemoved.InvokeEventHandler(this, new DataEventArgs<SymbolId>(symbolId));
			}
		}

		private void addResolved(SymbolResolvedEventArgs args)
		{
			_resolvedSymbolsPendingForNotification.Enqueue(args);

			// The timer is armed only by the first item of an empty queue; later items ride on the
			// same tick, so one delay covers the whole batch.
			if (_resolvedSymbolsPendingForNotification.Count == 1)
			{
				_timer.Change(_resolutionDelay, Timeout.Infinite);
			}
		}

		private void onTimer(object state)
		{
			// The timer callback runs on a pool thread; the work is marshalled to the invoker's
			// thread, where all the dictionaries and the queue are touched.
			_synchronizeInvoke.BeginInvoke(new SendOrPostCallback(sendResolved), new object[1]);
		}

		private void sendResolved(object state)
		{
			if (_disposed)
			{
				Log.Warn("[ResolveCollection.sendResolved] Instance has been already disposed.");
				return;
			}

			if (_resolvedSymbolsPendingForNotification.Count == 0)
			{
				return;
			}

			var reporter = new DataflowReporter(_dataflowTracker, DataflowCheckpoint.BodyResolvedExpressionsProcessingStart, DataflowCheckpoint.BodyResolvedExpressionsProcessingFinish);
			reporter.BeginReport();
			_stopwatch.Start();

			// do-while: at least one item is always sent, even if the stopwatch limit were already
			// passed.
			do
			{
				var args = _resolvedSymbolsPendingForNotification.Dequeue();

				_dataflowTracker.ReportCheckpoint(getSymbolDataflowId(args.SymbolId), DataflowCheckpoint.BodySymbolResolvedInvokeStart);
				ExpressionResolved.InvokeEventHandler(this, args);
				_dataflowTracker.ReportCheckpoint(getSymbolDataflowId(args.SymbolId), DataflowCheckpoint.BodySymbolResolvedInvokeFinish);
			} while (_resolvedSymbolsPendingForNotification.Count > 0 && _stopwatch.ElapsedMilliseconds < SYMBOLS_APPLY_TIMEOUT);

			// Raised once per pass, including a pass cut short by the time limit.
			ResolvedExpressionsProcessingCompleted.InvokeEventHandler(this, EventArgs.Empty);
			_stopwatch.Reset();

			if (_resolvedSymbolsPendingForNotification.Count != 0)
			{
				// Leftovers after the 700 ms limit are rescheduled after another full delay, e.g.
				// 100 ms, or 5 s in long mode.
				_timer.Change(_resolutionDelay, Timeout.Infinite);
			}

			reporter.EndReport();
		}

		private object getSymbolDataflowId(SymbolId symbolId)
		{
			// Includes this instance's hash code so checkpoints of different resolvers for the
			// same symbol id stay apart.
			return new Tuple<int, SymbolId>(GetHashCode(), symbolId);
		}

		private void cancelAllRequests()
		{
			foreach (var requestId in _symbolsPendingForResolve.Keys)
			{
				_resolutionManager.ReleaseRequest(requestId);
			}

			foreach (var requestId in _symbolCollectionsPendingForResolve.Keys)
			{
				_resolutionManager.ReleaseRequest(requestId);
			}

			foreach (var requestId in _resolvedSymbols.Keys)
			{
				_resolutionManager.ReleaseRequest(requestId);
			}

			_symbolCollectionsPendingForResolve.Clear();
			_symbolsPendingForResolve.Clear();
			_resolvedSymbols.Clear();
		}
	}
}
