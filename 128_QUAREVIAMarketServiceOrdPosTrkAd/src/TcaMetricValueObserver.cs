/*
 * Tracks the value of one TCA metric for one order, typed as T. Create requests a provider
 * asynchronously. When SetProviderAsync delivers it, a filter is set from the order's gateway
 * account ID, client order ID and the metric name. Update keeps only the newest value, or
 * default(T) when there is none, and updateValue moves the state to Available on the first value
 * and afterwards raises LastChanged only when the value differs. Unsubscribing or a failed
 * provider setup sets the state to Failed and resets the value. Release hands off to the owner's
 * callback, which decides when Unsubscribe runs.
 */
using System;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.OptProviderAccessorContract;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using ORILib;

namespace QUAREVIA.Market.Service.OrdPosTrkAdapter
{
	using QUAREVIA.Framework.Domain.DataContract.Observers;
	internal sealed class TcaMetricValueObserver<T> : IObserver<T>, IReleasable, ITCAMetricValueConsumer, IUnsubscribable
	{
		private readonly IOptProviderAccessor _accessor;
		private ITCAMetricValueProvider _provider;
		/// <summary>
		/// Supplies the account and order IDs for the provider filter.
		/// </summary>
		private readonly UniqueOrderId _uniqueOrderId;
		private readonly string _metricName;
		private ObserverState _state;
		private T _lastValue;
		/// <summary>
		/// Owner callback run by Release; with TcaMetricValueObserverCache as owner, it releases a
		/// cache reference.
		/// </summary>
		private readonly Action<TcaMetricValueObserver<T>> _releaseMethod;

		public event DataEventHandler<ObserverState> StateChanged;

		public event DataEventHandler<T> LastChanged;

		private TcaMetricValueObserver(IOptProviderAccessor accessor, UniqueOrderId uniqueOrderId, string metricName, Action<TcaMetricValueObserver<T>> releaseMethod)
		{
			_accessor = accessor;
			_uniqueOrderId = uniqueOrderId;
			_metricName = metricName;
			_releaseMethod = releaseMethod;
			_state = new ObserverState(ObserverStatus.Unavailable, string.Empty);
			_lastValue = default(T);
		}

		public static TcaMetricValueObserver<T> Create(IOptProviderAccessor accessor, UniqueOrderId uniqueOrderId, string metricName, Action<TcaMetricValueObserver<T>> releaseMethod)
		{
			try
			{
				TcaMetricValueObserver<T> tcaMetricValueObserver = new TcaMetricValueObserver<T>(accessor, uniqueOrderId, metricName, releaseMethod);
				tcaMetricValueObserver.initialize();
				return tcaMetricValueObserver;
			}
			catch (Exception ex)
			{
				Log.Error(ex, "[TcaMetricValueObserver.Create] Failed to create an instance of TCA metric value observer.");
				throw new OrdPosTrkException("[TcaMetricValueObserver.Create] Error happened during a TCA metric value observer instance creation.", ex);
			}
		}

		public T GetLast()
		{
			return _lastValue;
		}

		public ObserverState GetState()
		{
			return _state;
		}

		public void Release()
		{
			_releaseMethod(this);
		}

		public void Unsubscribe()
		{
			try
			{
				_accessor.Unsubscribe<ITCAMetricValueConsumer>(this);
				// Even a successful unsubscribe leaves the state Failed with this reason, and the
				// last value reset to default.
				setUnavailableStatus("The instance was released.");
				Log.Info("[TcaMetricValueConsumer.Unsubscribe] Instance with HashCode:{0} destroyed.", GetHashCode());
			}
			catch (Exception ex)
			{
				setUnavailableStatus("Release failed.");
				Log.Error(ex, "[TcaMetricValueConsumer] Release failed.");
			}
			finally
			{
				_provider = null;
			}
		}

		void ITCAMetricValueConsumer.SetProviderAsync(ITCAMetricValueProvider provider, ITCAMetricValueConsumer consumer)
		{
			try
			{
				_provider = provider;
				// With a null provider no filter is set, and the observer keeps waiting in its
				// current state.
				if (!(_provider == null))
				{
					COMOrderUID orderGuid = default(COMOrderUID);
					orderGuid.AccountID = _uniqueOrderId.GatewayAccountId;
					orderGuid.OrderID = _uniqueOrderId.ClientOrderId;
					_provider.SetFilter(orderGuid, _metricName, 0);
				}
			}
			catch (Exception ex)
			{
				// Errors here are not rethrown. Unsubscribe first moves the state to Failed and
				// raises StateChanged; the next call only replaces the reason, because the status
				// is already Failed and so no second event fires.
				Unsubscribe();
				setUnavailableStatus("Failed to set provider.");
				Log.Error(ex, "[TcaMetricValueObserver] Method failed (Unique order id: {0},  metric name: {1}).", _uniqueOrderId, _metricName);
			}
		}

		void ITCAMetricValueConsumer.Update(ITCAMetricValueCollection metricValues, int vintage)
		{
			// An empty collection resets the value to default(T). If this is the first update, it
			// still makes the state Available.
			if (metricValues.Count == 0)
			{
				updateValue(default(T));
				return;
			}
			// Only the last entry counts. Example: with three values in one batch, index 2 is used
			// and the other two are ignored.
			sTCAMetricValue tcaMetricValue = metricValues[metricValues.Count - 1u];
			// Each case passes a boxed value that must match T exactly when updateValue casts it.
			// Example: T double with an Int64 metric gives an InvalidCastException, which is
			// logged, and value and state stay unchanged.
			switch (tcaMetricValue.Type)
			{
			case ETCAMetricType.ETCAMetricTypeBool:
				updateValue(Convert.ToBoolean(tcaMetricValue.bValue));
				break;
			case ETCAMetricType.ETCAMetricTypeDouble:
				updateValue(tcaMetricValue.dValue);
				break;
			case ETCAMetricType.ETCAMetricTypeInt64:
				updateValue(tcaMetricValue.llValue);
				break;
			case ETCAMetricType.ETCAMetricTypeString:
				updateValue(tcaMetricValue.sValue);
				break;
			default:
				// Unsupported types change neither value nor state.
				Log.Error("[TcaMetricValueObserver.Update] Unsupported metric type: {0}.", tcaMetricValue.Type);
				break;
			}
		}

		void ITCAMetricValueConsumer.Clear(int vintage)
		{
			// Clear behaves like an empty update: the value goes to default(T) and the state to
			// Available if it was not already.
			updateValue(default(T));
		}

		private void initialize()
		{
			try
			{
				_accessor.GetProviderAsync<ITCAMetricValueProvider, ITCAMetricValueConsumer>(this);
				Log.Info("[TcaMetricValueObserver.initialize] Instance with HashCode:{0} created.", GetHashCode());
			}
			catch (Exception)
			{
				// Unsubscribe marks the state Failed and raises StateChanged before the error is
				// rethrown to Create.
				Unsubscribe();
				throw;
			}
		}

		private void setUnavailableStatus(string reason)
		{
			// StateChanged fires only on the transition into Failed. The value is reset to default
			// every time.
			ObserverStatus status = _state.Status;
			_state = new ObserverState(ObserverStatus.Failed, reason);
			_lastValue = default(T);
			if (status != _state.Status)
			{
				EventsHelper.SafeInvoke(this.StateChanged, this, new DataEventArgs<ObserverState>(_state));
			}
		}

		private void updateValue(object value)
		{
			try
			{
				T newValue = (T)value;
				// object.Equals compares boxed numbers, booleans and strings by value, so
				// re-sending the same value raises no LastChanged.
				bool changed = !object.Equals(newValue, _lastValue);
				_lastValue = newValue;
				// The first value after Unavailable or Failed switches to Available and raises
				// only StateChanged, even if the value changed. From then on only changes raise
				// LastChanged.
				if (_state.Status != ObserverStatus.Available)
				{
					_state = new ObserverState(ObserverStatus.Available, "Data is ready to be observed.");
					EventsHelper.SafeInvoke(this.StateChanged, this, new DataEventArgs<ObserverState>(_state));
				}
				else if (changed)
				{
					EventsHelper.SafeInvoke(this.LastChanged, this, new DataEventArgs<T>(_lastValue));
				}
			}
			catch (Exception ex)
			{
				Log.Error(ex, "[TcaMetricValueObserver.updateValue] Failed to update value.");
			}
		}
	}
}
