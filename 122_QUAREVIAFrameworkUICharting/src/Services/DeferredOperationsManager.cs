using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
namespace QUAREVIA.Framework.UI.Charting.Services
{
	/// <summary>
	/// Queues deferred operations in one bucket per priority and runs them on the synchronization
	/// context captured at construction. Enqueue checks the priority against the level being
	/// processed, merges the operation into an equal queued one or appends it, and then schedules a
	/// run. ProcessQueue executes and clears the buckets from the highest priority to the lowest
	/// while holding the queue lock.
	/// </summary>
	public class DeferredOperationsManager : ChartServiceBase, IDeferredOperationsManager
	{
		private class ReverseComparer<T> : Comparer<T>
		{
			private static Comparer<T> _defaultComparer;

			public static Comparer<T> Default
			{
				get
				{
					Comparer<T> comparer = DeferredOperationsManager.ReverseComparer<T>._defaultComparer;
					if (comparer == null)
					{
						comparer = new DeferredOperationsManager.ReverseComparer<T>();
						DeferredOperationsManager.ReverseComparer<T>._defaultComparer = comparer;
					}
					return comparer;
				}
			}

			protected ReverseComparer()
			{
			}

			/// <summary>
			/// Negates the default comparison, so the sorted list iterates the highest priority
			/// first; for example, a value of 2 comes before 0.
			/// </summary>
			public override int Compare(T x, T y)
			{
				return -Comparer<T>.Default.Compare(x, y);
			}
		}

		/// <summary>
		/// Non-null only while ProcessQueue runs, holding the priority of the bucket currently
		/// executing.
		/// </summary>
		private OperationPriority? _processingLevel;

		private SortedList<OperationPriority, IList<IDeferredOperation>> _operationsQueue;

		private AsyncOperation _asyncOperation;

		private bool _isAsyncRequestSent;

		public event EventHandler<EventArgs> OperationAdded;

		public DeferredOperationsManager()
		{
			this._isAsyncRequestSent = false;
			// Captures the SynchronizationContext current at construction; later posts run through
			// it.
			this._asyncOperation = AsyncOperationManager.CreateOperation(this);
			this.initializeQueue();
		}

		private void initializeQueue()
		{
			this._operationsQueue = new SortedList<OperationPriority, IList<IDeferredOperation>>(DeferredOperationsManager.ReverseComparer<OperationPriority>.Default);
			// Enum.GetValues can repeat a value when members share it, so the key is checked
			// before adding.
			Array values = Enum.GetValues(typeof(OperationPriority));
			foreach (OperationPriority operationPriority in values)
			{
				if (!this._operationsQueue.ContainsKey(operationPriority))
				{
					this._operationsQueue.Add(operationPriority, new List<IDeferredOperation>());
				}
			}
		}

		public void Enqueue(IDeferredOperation oper)
		{
			lock (this._operationsQueue)
			{
				QUAREVIA.Framework.Core.Utility.QUAREVIAUtils.VerifyArgumentNotNull(oper, "oper");
				// While processing, only operations at or below the current level are accepted.
				// Those at the same level are appended to the bucket being run, and lower ones go
				// to buckets not yet reached, so the running pass still executes them.
				QUAREVIA.Framework.Core.Utility.QUAREVIAUtils.VerifyArgument(!this._processingLevel.HasValue || this._processingLevel >= oper.OperationPriority, "Operation priority {0} is higher or equal than current processing level {1}", new object[]
				{
					oper.OperationPriority,
					this._processingLevel
				});
				if (!this.mergeOperation(oper))
				{
					this._operationsQueue[oper.OperationPriority].Add(oper);
				}
			}
			// Raised outside the lock, after the operation is merged or stored.
			this.OnOperationAdded(EventArgs.Empty);
		}

		private bool mergeOperation(IDeferredOperation oper)
		{
			// Merging only looks in the bucket of the same priority, and the first queued
			// operation that accepts wins.
			IList<IDeferredOperation> list = this._operationsQueue[oper.OperationPriority];
			foreach (IDeferredOperation current in list)
			{
				if (current.Merge(oper))
				{
					return true;
				}
			}
			return false;
		}

		public void ProcessQueue()
		{
			// A call made while processing, including from inside an Execute, returns at once.
			if (this._processingLevel.HasValue)
			{
				return;
			}
			lock (this._operationsQueue)
			{
				try
				{
					foreach (KeyValuePair<OperationPriority, IList<IDeferredOperation>> current in this._operationsQueue)
					{
						this._processingLevel = new OperationPriority?(current.Key);
						IList<IDeferredOperation> value = current.Value;
						if (value != null)
						{
							// Count is re-read on each iteration, so operations added to this
							// bucket by an executing operation run in the same pass. If an Execute
							// throws, the bucket is not cleared and its operations stay queued.
							for (int i = 0; i < value.Count; i++)
							{
								value[i].Execute();
							}
							value.Clear();
						}
					}
				}
				finally
				{
					this._processingLevel = null;
				}
			}
		}

		protected virtual void OnOperationAdded(EventArgs e)
		{
			// At most one posted run is pending. The flag resets after ProcessQueue returns
			// or throws.
			if (!this._isAsyncRequestSent && !this._processingLevel.HasValue)
			{
				this._isAsyncRequestSent = true;
				SendOrPostCallback d = delegate(object state)
				{
					try
					{
						this.ProcessQueue();
					}
					finally
					{
						this._isAsyncRequestSent = false;
					}
				};
				this._asyncOperation.Post(d, null);
			}
			if (this.OperationAdded != null)
			{
				this.OperationAdded(this, e);
			}
		}
	}
}
