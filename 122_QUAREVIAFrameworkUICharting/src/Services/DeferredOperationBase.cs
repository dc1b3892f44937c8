/*
 * Base for queued operations using a self-typed pattern: T must be the sealed concrete class
 * itself, and both constructors check this. Each operation holds an optional callback that Execute
 * invokes with the operation. Merge lets an operation already queued absorb a newly arriving one
 * of the same type by adopting its callbacks, so the pending work runs once with every callback.
 */
using System;
namespace QUAREVIA.Framework.UI.Charting.Services
{
	public abstract class DeferredOperationBase<T> : IDeferredOperation where T : class, IDeferredOperation
	{
		public delegate void OperationCallback(T source);

		private DeferredOperationBase<T>.OperationCallback _operationCallback;

		public abstract OperationPriority OperationPriority
		{
			get;
		}

		protected DeferredOperationBase() : this(null)
		{
			// For example, a sealed Foo deriving from DeferredOperationBase<Foo> passes, while Bar
			// deriving from DeferredOperationBase<Foo> throws "declared incorrectly". These checks
			// repeat those of the chained constructor.
			if (typeof(T) != base.GetType())
			{
				throw new InvalidOperationException(string.Format("Type {0} declared incorrectly", base.GetType().FullName));
			}
			if (!typeof(T).IsSealed)
			{
				throw new InvalidOperationException(string.Format("Type {0} should be sealed", typeof(T).FullName));
			}
		}

		protected DeferredOperationBase(DeferredOperationBase<T>.OperationCallback callback)
		{
			if (typeof(T) != base.GetType())
			{
				throw new InvalidOperationException(string.Format("Type {0} declared incorrectly", base.GetType().FullName));
			}
			if (!typeof(T).IsSealed)
			{
				throw new InvalidOperationException(string.Format("Type {0} should be sealed", typeof(T).FullName));
			}
			this._operationCallback = callback;
		}

		public virtual void Execute()
		{
			if (this._operationCallback != null)
			{
				this._operationCallback(this as T);
			}
		}

		/// <summary>
		/// Called on the queued operation with the incoming one. On success the incoming
		/// operation's callbacks are copied into this one, and true tells the caller not to queue
		/// the incoming operation.
		/// </summary>
		public bool Merge(IDeferredOperation oper)
		{
			T t = oper as T;
			if (t != null && this.CanMerge(t))
			{
				(t as DeferredOperationBase<T>).CopyTo(this as T);
				return true;
			}
			return false;
		}

		/// <summary>
		/// By default any operation of the same runtime type merges; overrides can add conditions.
		/// </summary>
		protected virtual bool CanMerge(T source)
		{
			return base.GetType() == source.GetType();
		}

		/// <summary>
		/// When both sides have callbacks, each source delegate not already in the target's
		/// invocation list is appended; equality compares the target object and the method. For
		/// example, target A+B and source B+C give A+B+C. Otherwise Delegate.Combine with a null
		/// side returns the other side unchanged.
		/// </summary>
		protected virtual void CopyTo(T target)
		{
			DeferredOperationBase<T> targetOperation = target as DeferredOperationBase<T>;
			if (targetOperation._operationCallback != null && this._operationCallback != null)
			{
				Delegate[] targetInvocationList = targetOperation._operationCallback.GetInvocationList();
				Delegate[] sourceInvocationList = this._operationCallback.GetInvocationList();
				for (int i = 0; i < sourceInvocationList.Length; i++)
				{
					Delegate sourceDelegate = sourceInvocationList[i];
					bool alreadyCombined = false;
					for (int j = 0; j < targetInvocationList.Length; j++)
					{
						Delegate targetDelegate = targetInvocationList[j];
						if (targetDelegate == sourceDelegate)
						{
							alreadyCombined = true;
							break;
						}
					}
					if (!alreadyCombined)
					{
						targetOperation._operationCallback = (DeferredOperationBase<T>.OperationCallback)Delegate.Combine(targetOperation._operationCallback, sourceDelegate);
					}
				}
			}
			else
			{
				targetOperation._operationCallback = (DeferredOperationBase<T>.OperationCallback)Delegate.Combine(targetOperation._operationCallback, this._operationCallback);
			}
		}
	}
}
