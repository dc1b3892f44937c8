using System;

namespace QUAREVIA.Framework.UI.Charting.Services
{
	/// <summary>
	/// OperationPriority determines the priority of DefferedOperation.
	/// </summary>
	[Serializable]
	public enum OperationPriority : int
	{
		/// <summary>Lowest.</summary>
		Lowest = 0,
		/// <summary>Low.</summary>
		Low = 1,
		/// <summary>Normal.</summary>
		Normal = 2,
		/// <summary>High.</summary>
		High = 3,
		/// <summary>Highest.</summary>
		Highest = 4,
		/// <summary>Priority of painting.</summary>
		Paint = 0,
		/// <summary>Priority of time series processing.</summary>
		TimeSeries = 4,
		/// <summary>Priority of horizontal scale processing.</summary>
		HorizontalScale = 3,
		/// <summary>Priority of vertical scale processing.</summary>
		VerticalScale = 2,
		/// <summary>Priority of data cursor processing.</summary>
		DataCursor = 1,
	};

	/// <summary>
	/// Defines a process of deferred invalidation.
	/// </summary>
	public interface IDeferredOperation
	{
		/// <summary>
		/// Gets the DeferredOperation priority.
		/// </summary>
		OperationPriority OperationPriority { get; }

		/// <summary>
		/// Executes the specified DeferredOperation.
		/// </summary>
		void Execute();

		/// <summary>
		/// Merges current operations, this operations and all operations with lower prioriry and deletes them.
		/// </summary>
		/// <remarks>
		/// 1) current operations - operations, placed at the same time in queue of operations, have the same priority and have the type, which is specific for the current type.
		/// 2) this operations - operations, placed at the same time in queue of operations, have the same priority and have the type, which is specific for the invokee type.
		/// </remarks>
		/// <param name="oper">Operation to merge with.</param>
		/// <returns>true if merging is executed correctly (if operations have the same type, priority and the operation is placed at the same time in queue of operations) otherwise returns false.</returns>
		bool Merge(IDeferredOperation oper);
	}


	/// <summary>
	/// Provides a chart control invalidation service.
	/// </summary>
	public interface IDeferredOperationsManager
	{
		/// <summary>
		/// Triggered when a new operation in added to the queue.
		/// </summary>
		event EventHandler<EventArgs> OperationAdded;

		/// <summary>
		/// Adds an operation to the queue.
		/// </summary>
		/// <param name="operation">Operation to be enqueued.</param>
		void Enqueue(IDeferredOperation operation);

		/// <summary>
		/// Executes the queued operations and clears the queue.
		/// </summary>
		void ProcessQueue();
	}
}
