using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace QUAREVIA.Framework.Service.CdpClient.Observers
{
	using QUAREVIA.Framework.Service.CdpClient.CdpManager;
    using QUAREVIA.Framework.Service.CdpClientContract;
    using QUAREVIA.Framework.Core.Cache.ReferenceCache;
    using QUAREVIA.Framework.Core.Utility;
    using QUAREVIA.Framework.Domain.Data;
    using QUAREVIA.Framework.Domain.DataContract.Observers;

    /// <summary>
    /// Caches one shared recordset observer per query and data mapper, so identical subscriptions
    /// share a single CDP request and recordset.
    /// </summary>
    internal sealed class RecordsetObserverCache
    {
		#region Construction and destruction

		public RecordsetObserverCache()
		{
			m_cache = new ValueReferenceCache<TypedPair<String, Object>, IUnsubscribable>();
			m_cache.ValueRemoved += onCacheValueRemoved;
			m_syncRoot = new Object();
		}

		#endregion Construction and destruction

		#region Client interface

		/// <exception cref = "CdpException">When CDP query is invalid.</exception>
		public IObserver<TValueBuilder> GetOrCreateItem<TDataMapper, TValueBuilder>(String cdpQuery, ICdpRequestManager cdpRequestManager,
			IDataMapper<TDataMapper> dataMapper, IObserverValueBuilder<TValueBuilder> observerValueBuilder)
		{
			// The key pairs the query text with the mapper instance, so the same query used with a
			// different mapper gets its own observer.
			TypedPair<String, Object> key = new TypedPair<String, Object>(cdpQuery, dataMapper);
			// GetReference both looks up and counts a new reference; a null result means no live
			// observer exists for this key.
			IUnsubscribable recordsetObserver;
			lock (m_syncRoot)
			{
			recordsetObserver = m_cache.GetReference(key);
			if (recordsetObserver == null)
			{
				// The release delegate sends each client Release back to this cache, which drops
				// one reference instead of unsubscribing at once.
				recordsetObserver = RecordsetObserver<TValueBuilder>.Create(cdpQuery, cdpRequestManager, observerValueBuilder, new ReleaseDelegate((p) => onObserverReleased(p)));
				m_cache.Add(key, recordsetObserver);
			}
			}
			// The cast assumes every observer stored under this key was built with the same
			// TValueBuilder type.
			return (IObserver<TValueBuilder>)recordsetObserver;
		}

		#endregion Client interface

		#region Private

		/// <summary>
		/// Runs when the reference count reaches zero and the entry is evicted; unsubscribing here
		/// closes the recordset or cancels the pending request.
		/// </summary>
		private static void onCacheValueRemoved(Object sender, CachedValueRemovedEventArgs<IUnsubscribable> e)
		{
			// Item might be removed from cache and disposed, but remain in memory.
			e.RemovedValue.Unsubscribe();
		}

		/// <summary>
		/// This event handler is called 'when CDP referrence subscriber is no more needed'.
		/// In such situation we can perform some clean up action.
		/// </summary>
		/// <param name="recordsetObserver">Observable CDP data holder.</param>
		private void onObserverReleased(IUnsubscribable recordsetObserver)
		{
			// Releases can come from client threads at any time, so reference releases are
			// serialized on one lock.
			lock (m_syncRoot)
			{
				m_cache.ReleaseReference(recordsetObserver);
			}
		}

		#endregion Private

		#region Fields

		private readonly ValueReferenceCache<TypedPair<String, Object>, IUnsubscribable> m_cache;

		private readonly Object m_syncRoot;

		#endregion Fields
	}

    /// <summary>
    /// Keeps only the mapped value of the recordset's last row, or the mapper's Empty value when
    /// there are no rows.
    /// </summary>
    internal sealed class LatestValueBuilder<TData> : IObserverValueBuilder<TData>
    {
		#region Construction and destruction

		public LatestValueBuilder(IDataMapper<TData> dataMapper)
		{
			m_dataMapper = QUAREVIAUtils.EnsureArgumentNotNull(dataMapper);

			Reset();
		}

		#endregion Construction and destruction

		#region IObserverValueBuilder<TData>

		public TData BuiltValue
		{
			get { return m_builtValue; }
		}

		public void Reset()
		{
			m_builtValue = m_dataMapper.Empty;
		}

		/// <exception cref="CdpException">Thrown if an error occurs during the data update.</exception>
		public void Update(Object[,] data, Boolean isCompleted)
		{
			// The recordset array is indexed [column, row], so dimension 1 counts rows; for 5
			// rows, lastRow is 4.
			Int32 lastRow = data.GetLength(DATA_ROWS_DIMENSION) - 1;
			if (lastRow >= 0)
			{
				m_builtValue = m_dataMapper.Create(new CdpDataRow(data, lastRow, isCompleted));
			}
			else
			{
				Reset(); // Empty recordset.
			}
		}

		#endregion IObserverValueBuilder<TData>

		#region Constants

		private const Int32 DATA_ROWS_DIMENSION = 1;

		#endregion Constants

		#region Private

		private readonly IDataMapper<TData> m_dataMapper;

		private TData m_builtValue;

		#endregion Private
	}

	/// <summary>
	/// Binary search over a series sorted so that compareMethod is negative for elements before the
	/// value and positive for elements after it.
	/// </summary>
	internal static class BinarySearcher
	{
		#region Static interface

		/// <summary>
		/// Returns the index of element, <para> -1 - otherwise.</para>
		/// </summary>
		/// <typeparam name="TElement">Type of series element.</typeparam>
		/// <typeparam name="TValue">Type of a value to search index in series.</typeparam>
		/// <param name="series">Sorted array where to search for a <paramref name="value"/>.</param>
		/// <param name="compareMethod">Compare method. Negative if the element precedes the value, positive if it follows it, zero if they match.</param>
		/// <param name="value">Value, for which index in sorted <paramref name="series"/> is to be fount.</param>
		public static Int32 SearchIndex<TElement, TValue>(ISeries<TElement> series, CompareDelegate<TElement, TValue> compareMethod, TValue value)
		{
			Int32 left = 0;
			Int32 right = series.Length - 1;

			while (left <= right)
			{
				// Written as left + half the gap so the sum cannot overflow when indexes are
				// large.
				Int32 middle = left + (right - left) / 2;

				TElement middleElement = series[middle];

				if (compareMethod(middleElement, value) < 0)
				{
					left = middle + 1;
				}
				else if (compareMethod(middleElement, value) > 0)
				{
					right = middle - 1;
				}
				else
				{
					return middle;
				}
			}

			// An empty series (Length 0) skips the loop and returns -1.
			return NOT_FOUND;
		}
		#endregion Static interface

		#region Constants

		private const Int32 NOT_FOUND = -1;

		#endregion Constants
	}

	/// <summary>
	/// Immutable array of values, built lazily on demand.
	/// </summary>
	/// <typeparam name="TData">Type of series element.</typeparam>
	internal sealed class LazySeries<TData> : ISeries<TData>
	{
		#region Construction and destruction

		/// <summary>
		/// Series over the recordset data.
		/// </summary>
		public LazySeries(IDataMapper<TData> dataMapper, Object[,] recordsetData, Boolean isCompleted)
		{
			m_dataMapper = dataMapper;
			m_recordsetData = recordsetData;
			m_isCompleted = isCompleted;
			// Both arrays are sized from the row count (dimension 1 of the data), so a row index
			// maps directly to a slot.
			m_instantiationFlags = new Boolean[Length];
			m_seriesItems = new TData[Length];
		}

		/// <summary>
		/// Private prohibits instantiation of an empty series with an external mapper.
		/// </summary>
		private LazySeries()
		{
			// With a 0x0 array Length is 0, so the null mapper and null arrays are never touched.
			m_recordsetData = new Object[0, 0];
			m_isCompleted = true;
		}

		#endregion Construction and destruction


		#region ISeries<TData>

		/// <summary>
		/// Returns length of the series.
		/// </summary>
		public Int32 Length
		{
			get { return m_recordsetData.GetLength(DATA_ROWS_DIMENSION); }
		}

		/// <summary>
		/// Returns the time series entry located at index.
		/// </summary>
		/// <param name="index">0-based index of the time series entry.</param>
		/// <exception cref="CdpMappingException">Thrown if recordset rows are not mapped to series elements correctly
		/// - row contains less columns than needed by series element.</exception>
		/// <exception cref="CdpException">Thrown if recordset data become corrupted.</exception>
		public TData this[Int32 index]
		{
			get
			{
				// Each row is mapped at most once and then reused; concurrent readers are not
				// locked and may map the same row twice.
				if (!m_instantiationFlags[index])
				{
					IDataRow sdata = new CdpDataRow(m_recordsetData, index, m_isCompleted);
					// Build item on demand.
					m_seriesItems[index] = m_dataMapper.Create(sdata);
					m_instantiationFlags[index] = true;
				}
				return m_seriesItems[index];
			}
		}

		public Int32 BinarySearch<TValue>(CompareDelegate<TData, TValue> compareMethod, TValue value)
		{
			return BinarySearcher.SearchIndex(this, compareMethod, value);
		}

		#endregion ISeries<TData>


		#region IEnumerable<TimeSeriesEntry<TData>>

		public IEnumerator<TData> GetEnumerator()
		{
			for (Int32 i = 0; i < Length; ++i)
			{
				yield return this[i];
			}
		}

		#endregion IEnumerable<TimeSeriesEntry<TData>>


		#region IEnumerable

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		#endregion IEnumerable


		#region Overrides

		/// <summary>
		/// Returns the series as a string.
		/// </summary>
		public override String ToString()
		{
			ToStringUtility result = new ToStringUtility(typeof(LazySeries<TData>));
			result.Append(nameof(LazySeries<TData>), this);
			return result.ToString();
		}

		#endregion Overrides


		#region Familiar

		/// <summary>
		/// A shared empty instance lets builders reset without allocating; it has no mapper, so it
		/// can only ever report length 0.
		/// </summary>
		public static readonly ISeries<TData> EMPTY = new LazySeries<TData>();

		#endregion Familiar


		#region Constants

		private const Int32 DATA_ROWS_DIMENSION = 1;

		#endregion Constants


		#region Private

		private readonly IDataMapper<TData> m_dataMapper;
		private readonly Object[,] m_recordsetData;
		// Entry instantiation flags. There is such a time, when all entries are not instantiated.
		private readonly Boolean[] m_instantiationFlags;
		private readonly TData[] m_seriesItems;
		private readonly Boolean m_isCompleted;

		#endregion Private
	}

	/// <summary>
	/// Process-wide count of observers created but not yet unsubscribed; Interlocked keeps it
	/// correct across threads.
	/// </summary>
	internal static class UnreleasedObserversCounter
	{
		#region Public interface

		public static Int32 UnreleasedObserversCount
		{
			[DebuggerStepThrough]
			get { return m_unreleasedObserversCount; }
		}

		public static void Increment()
		{
			Interlocked.Increment(ref m_unreleasedObserversCount);
		}

		public static void Decrement()
		{
			Interlocked.Decrement(ref m_unreleasedObserversCount);
		}

		#endregion Public interface

		#region Fields

		private static Int32 m_unreleasedObserversCount;

		#endregion Fields
	}

    /// <summary>
    /// Replaces the whole series on each update; the previous LazySeries keeps its own array, so
    /// readers holding it are not affected.
    /// </summary>
    internal sealed class SeriesValueBuilder<TData> : IObserverValueBuilder<ISeries<TData>>
    {
		#region Construction and destruction

		public SeriesValueBuilder(IDataMapper<TData> dataMapper)
		{
			m_dataMapper = QUAREVIAUtils.EnsureArgumentNotNull(dataMapper);

			m_series = LazySeries<TData>.EMPTY;
		}

		#endregion Construction and destruction


		#region IObserverValueBuilder<ISeries<TData>>

		public ISeries<TData> BuiltValue
		{
			get { return m_series; }
		}

		public void Reset()
		{
			m_series = LazySeries<TData>.EMPTY;
		}

		/// <exception cref="CdpException">Thrown if an error occurs during the data update.</exception>
		public void Update(Object[,] data, Boolean isCompleted)
		{
			// Rows are mapped only when indexed, so a large recordset costs nothing until it is
			// read.
			m_series = new LazySeries<TData>(m_dataMapper, data, isCompleted);
		}

		#endregion IObserverValueBuilder<TData>

		#region Private

		private readonly IDataMapper<TData> m_dataMapper;

		private ISeries<TData> m_series;

		#endregion Private
	}

	/// <summary>
	/// Implements weak references logic for observable CDP data holders.
	/// </summary>
	internal sealed class RecordsetObserver<TData> : IObserver<TData>, IReleasable, IUnsubscribable
	{
		#region Construction and destruction


		/// <summary>
		/// Make sure that we are opening CDP recordsets only after a new subscription request.
		/// </summary>
		/// <param name="observerValueBuilder">Last observation value builder.</param>
		/// <param name="cdpRequestManager">CDP data provider.</param>
		/// <param name="releaseMethod">Called when instance is ready to be removed from cache.</param>
		private RecordsetObserver(IObserverValueBuilder<TData> observerValueBuilder,
			ICdpRequestManager cdpRequestManager, ReleaseDelegate releaseMethod)
		{
			// Observers created without a cache release themselves by unsubscribing directly.
			m_releaseMethod = releaseMethod ?? defaultReleaseMethod;

			m_instanceId = Guid.NewGuid();
			m_unsubscribed = false;

			m_observerValueBuilder = observerValueBuilder;
			m_cdpRequestManager = cdpRequestManager;
			m_state = new ObserverState(ObserverStatus.Pending,
				"CDP data request in progress.");

			// Paired with the Decrement in Unsubscribe, which the m_unsubscribed flag lets run
			// only once.
			UnreleasedObserversCounter.Increment();

			Log.Debug("[RecordsetObserver.RecordsetObserver] RecordsetObserver was created - '{0}'.", m_instanceId);
		}

		#endregion Construction and destruction


		#region Public interface

		/// <exception cref="CdpException">When CDP query is invalid.</exception>
		public static RecordsetObserver<TData> Create(String cdpQuery, ICdpRequestManager cdpRequestManager,
			IObserverValueBuilder<TData> observerValueBuilder, ReleaseDelegate releaseDelegate)
		{
			/* Subscribe observable object to receive notification AFTER constructor call!
			/  Mandatory for correct work of StateChanged, LastChanged event handlers. */
			RecordsetObserver<TData> recordsetObserver = new RecordsetObserver<TData>(observerValueBuilder, cdpRequestManager, releaseDelegate);
			// The request is started only after the constructor finishes, so a response arriving
			// early finds every field initialized.
			recordsetObserver.subscribeForCdpData(cdpQuery);
			return recordsetObserver;
		}

		/// <exception cref="CdpException">When CDP query is invalid.</exception>
		public static RecordsetObserver<TData> Create(String cdpQuery, ICdpRequestManager cdpRequestManager,
			IObserverValueBuilder<TData> observerValueBuilder)
		{
			return Create(cdpQuery, cdpRequestManager, observerValueBuilder, null);
		}

		#endregion Public interface


		#region IObserver<TData>

		/// <summary>
		/// A raise of this event indicates, that subscription state is changed.
		/// </summary>
		public event DataEventHandler<ObserverState> StateChanged;

		/// <summary>
		/// A raise of this event indicates that new data are available.
		/// </summary>
		public event DataEventHandler<TData> LastChanged;

		/// <exception cref="InvalidOperationException">Thrown if the instance is already released. </exception>
		public ObserverState GetState()
		{
			lock (m_syncRoot)
			{
				throwIfUnsubscribed();
				return m_state;
			}
		}

		/// <exception cref="InvalidOperationException">Thrown if the instance is already released. </exception>
		public TData GetLast()
		{
			lock (m_syncRoot)
			{
				throwIfUnsubscribed();
				return m_observerValueBuilder.BuiltValue;
			}
		}

		#endregion IObserver<TData>


		#region IReleasable

		/// <summary>
		/// This method is expected to be called by a 'data client' as soon as the referenced object is no more needed.
		/// </summary>
		public void Release()
		{
			lock (m_syncRoot)
			{
				if (m_unsubscribed)
				{
					return; // It's fully released.
				}

				// Under the cache this only drops a reference; the observer stays subscribed while
				// other clients still hold it.
				m_releaseMethod(this);
				Log.Debug("[RecordsetObserver.Release] |{0}| RecordsetObserver was released.", m_instanceId);
			}
		}

		#endregion IReleasable


		#region IUnsubscribable

		/// <summary>
		/// This method is expected to be called by a RecordsetObserverCache as soon as 
		/// the item is removed from the cache and there is no needs in holding the instance.
		/// </summary>
		public void Unsubscribe()
		{
			lock (m_syncRoot)
			{
				if (m_unsubscribed)
				{
					return;
				}

				m_unsubscribed = true;
				UnreleasedObserversCounter.Decrement();

				// While the status is still Pending no recordset has been set yet, so only the
				// async request needs cancelling.
				if (m_state.Status == ObserverStatus.Pending)
				{
					// Cancel CDP data request
					m_cdpRequestManager.Cancel(m_cdpAsyncRequest);
				}

				if (m_recordset != null)
				{
					// Recordset is available, close it
					m_cdpRequestManager.CloseRecordset(m_recordset, onRecordsetChanged);
					m_recordset = null;
				}

				Log.Debug("[RecordsetObserver.Unsubscribe] |{0}| RecordsetObserver was unsubscribed.", m_instanceId);
			}
		}

		#endregion IUnsubscribable


		#region Private

		private void subscribeForCdpData(String cdpQuery)
		{
			Log.Debug("[RecordsetObserver.subscribeForCdpData] |{0}| RecordsetObserver was subscribed for query: {1}.", m_instanceId, cdpQuery);
			m_cdpAsyncRequest = m_cdpRequestManager.Execute(cdpQuery, handleRecordsetResponse);
		}

		private void handleRecordsetResponse(Object sender, CdpRecordsetResponseEventArgs args)
		{
			lock (m_syncRoot)
			{
				// Only the first successful response is applied; any later one is logged and
				// ignored.
				if (m_recordset != null)
				{
					Log.Error("[RecordsetObserver.handleRecordsetResponse] |{0}| An unexpected second response, CdpQuery: {1}", m_instanceId, m_cdpAsyncRequest.CdpQuery);
					return;
				}

				if (m_unsubscribed)
				{
					// CDP recordset must be closed if CDP response arrived after observer was released.
					if (args.Recordset != null)
					{
						// Nothing else holds this recordset, so it would stay open if it were not
						// closed here.
						args.Recordset.Close();
					}

					return;
				}

				applyResponseRecordset(args);
			}

			// Raised outside the lock so that handlers calling back into GetState cannot deadlock
			// against a response thread.
			raiseEvent(StateChanged, m_state);
		}

		private void applyResponseRecordset(CdpRecordsetResponseEventArgs args)
		{
			if (args.Exception != null)
			{
				// Error during the request.
				if (args.Exception is TimeoutException)
				{
					Log.Warn("[RecordsetObserver.applyResponseRecordset] |{0}| {1}", m_instanceId, args.Exception.Message);
				}
				else
				{
					// Unexpected error is arosed.
					Log.Error(args.Exception, "[RecordsetObserver.applyResponseRecordset] |{0}| {1}",
						m_instanceId, REQUEST_FAILED);
				}
				// Timeouts are logged as warnings and other errors as errors, but both leave the
				// observer Failed, and it is never retried.
				m_state = new ObserverState(ObserverStatus.Failed, REQUEST_FAILED);
			}
			else
			{
				Log.Info("[RecordsetObserver.applyResponseRecordset] |{0}| Recordset becomes available.", m_instanceId);
				// Recordset is available.
				m_recordset = args.Recordset;
				// The change handler is attached before the first read, so changes that arrive
				// after it are not lost.
				m_recordset.RecordsetChanged += onRecordsetChanged;
				m_state = new ObserverState(ObserverStatus.Available, DATA_AVAILABLE);
				updateLastWhileRecordsetCanBeEmpty();
			}
		}

		private void onRecordsetChanged(Object sender, RecordsetChangedEventArgs args)
		{
			lock (m_syncRoot)
			{
				if (m_unsubscribed)
				{
					return; // Observer was unsubscribed while this event was waiting for synchronization
				}

				if (args.IsSucceeded)
				{
					updateLast(args.ChangeReason);
				}
				else
				{
					Log.Error("[RecordsetObserver.onRecordChangeComplete] |{0}| An error occurred during CDP record change. {1}", m_instanceId, args.ErrorMessage);
					// Reset to prevent outdated data on error
					resetLast();
				}
			}
			// Raised outside the lock; BuiltValue is read here without it, so a later change can
			// slip in before the event fires.
			raiseEvent(LastChanged, m_observerValueBuilder.BuiltValue);
		}

		private void updateLast(RecordsetChangeReason adReason)
		{
			// Any other change reason leaves the built value as it is.
			switch (adReason)
			{
				// Recordset will not be empty
				case RecordsetChangeReason.RowInserted:
				case RecordsetChangeReason.RowUpdated:
					updateLastWhileRecordsetIsNotEmpty();
					break;
				// Recordset can be empty
				case RecordsetChangeReason.RowDeleted:
					updateLastWhileRecordsetCanBeEmpty();
					break;
			}
		}

		/// <exception cref="CdpException">Thrown if an error occurs during the data update.</exception>
		private void updateLastWhileRecordsetIsNotEmpty()
		{
			try
			{
				m_observerValueBuilder.Update(m_recordset.GetData(), m_recordset.IsCompleted());
			}
			catch (Exception e)
			{
				Log.Error(e, "[RecordsetObserver.updateLastWhileRecordsetIsNotEmpty] |{0}| An error occurred during observer value update.",
					m_instanceId);
				// Rethrown after logging so the caller sees the failure; the value keeps its
				// previous contents.
				throw;
			}
		}

		/// <exception cref="CdpException">Thrown if an error occurs during the data update.</exception>
		private void updateLastWhileRecordsetCanBeEmpty()
		{
			if (m_recordset.IsEmpty())
			{
				resetLast();
			}
			else
			{
				updateLastWhileRecordsetIsNotEmpty();
			}
		}

		private void resetLast()
		{
			m_observerValueBuilder.Reset();
		}

		private void raiseEvent<TArgs>(DataEventHandler<TArgs> eventHandler, TArgs args)
		{
			if (eventHandler == null)
			{
				return;
			}

			// Handler exceptions are swallowed so that one subscriber cannot break the
			// notification thread.
			try
			{
				eventHandler(this, new DataEventArgs<TArgs>(args));
			}
			catch (Exception e)
			{
				Log.Error(e, "[RecordsetObserver.raiseEvent<TArgs>] Unexpected exception during event processing.");
			}
		}

		private void throwIfUnsubscribed()
		{
			QUAREVIAUtils.Verify(!m_unsubscribed, "The instance is unsubscribed.");
		}

		private void defaultReleaseMethod(IUnsubscribable item)
		{
			Unsubscribe();
		}

		#endregion Private


		#region Constants

		/// <summary>
		/// Not used by the shown code.
		/// </summary>
		public const Int32 ROW_SUBSCRIPT = 1;

		private const String REQUEST_FAILED = "CDP request failed.";
		private const String DATA_AVAILABLE = "CDP data available.";

		#endregion Constants


		#region Fields

		private readonly IObserverValueBuilder<TData> m_observerValueBuilder;
		private ICdpRecordset m_recordset;
		private ICdpAsyncRequest m_cdpAsyncRequest;
		private readonly ICdpRequestManager m_cdpRequestManager;
		private ObserverState m_state;
		private Boolean m_unsubscribed;
		private readonly Guid m_instanceId; // This id is used for the logging purposes.
		private readonly ReleaseDelegate m_releaseMethod;
		private readonly Object m_syncRoot = new Object();
		#endregion Fields
	}
}
