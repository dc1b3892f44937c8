/*
 * Keeps the latest list of TCA metric definitions, each a name and a type, pushed by an
 * ITCAMetricsListProvider. It exposes that list together with an observer state. Create registers
 * this instance asynchronously through the accessor; the provider later arrives via
 * SetProviderAsync and data via Update, which converts and stores the list. The first successful
 * update moves the state from Unavailable to Available and raises only StateChanged; later updates
 * raise LastChanged. Release only calls the owner's callback, and that callback decides when
 * Unsubscribe runs.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.OptProviderAccessorContract;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using ORILib;

namespace QUAREVIA.Market.Service.OrdPosTrkAdapter
{
	using QUAREVIA.Framework.Domain.DataContract.Observers;
	internal sealed class TcaMetricListObserver : IObserver<IEnumerable<TcaMetric>>, IReleasable, ITCAMetricsListConsumer, IUnsubscribable
	{
		/// <summary>
		/// Assigned by the provider callback and cleared in Unsubscribe.
		/// </summary>
		private ITCAMetricsListProvider _provider;
		private readonly IOptProviderAccessor _accessor;
		private ObserverState _state;
		/// <summary>
		/// Starts empty, so GetLast never returns null before the first update. Each update
		/// replaces it with a new list instead of mutating it, so a list handed out earlier keeps
		/// its old contents.
		/// </summary>
		private List<TcaMetric> _last;
		/// <summary>
		/// Owner callback invoked by Release; it decides whether this shared instance really
		/// unsubscribes.
		/// </summary>
		private readonly Action<TcaMetricListObserver> _releaseMethod;

		public event DataEventHandler<ObserverState> StateChanged;

		public event DataEventHandler<IEnumerable<TcaMetric>> LastChanged;

		private TcaMetricListObserver(IOptProviderAccessor accessor, Action<TcaMetricListObserver> releaseMethod)
		{
			_accessor = accessor;
			_releaseMethod = releaseMethod;
			// The state stays Unavailable with an empty reason until the first update arrives.
			_state = new ObserverState(ObserverStatus.Unavailable, string.Empty);
			_last = new List<TcaMetric>();
		}

		public static TcaMetricListObserver Create(IOptProviderAccessor accessor, Action<TcaMetricListObserver> releaseMethod)
		{
			try
			{
				TcaMetricListObserver tcaMetricListObserver = new TcaMetricListObserver(accessor, releaseMethod);
				tcaMetricListObserver.initialize();
				return tcaMetricListObserver;
			}
			catch (Exception ex)
			{
				Log.Error(ex, "[TcaMetricListObserver.Create] Failed to create an instance of TCA metric list observer.");
				throw new OrdPosTrkException("[TcaMetricListObserver.Create] Error happened during a TCA metric list observer instance creation.", ex);
			}
		}

		public IEnumerable<TcaMetric> GetLast()
		{
			return _last;
		}

		public ObserverState GetState()
		{
			return _state;
		}

		void ITCAMetricsListConsumer.SetProviderAsync(ITCAMetricsListProvider provider, ITCAMetricsListConsumer consumer)
		{
			_provider = provider;
		}

		void ITCAMetricsListConsumer.Update(ITCAMetricInfoCollection tcaMetrics)
		{
			try
			{
				_last = convert(tcaMetrics);
				// Example: the first update sets Available and fires only StateChanged, even
				// though data came in. The second and later updates fire LastChanged with the new
				// list.
				if (_state.Status != ObserverStatus.Available)
				{
					_state = new ObserverState(ObserverStatus.Available, "Data is ready to be observed.");
					EventsHelper.SafeInvoke(this.StateChanged, this, new DataEventArgs<ObserverState>(_state));
				}
				else
				{
					EventsHelper.SafeInvoke(this.LastChanged, this, new DataEventArgs<IEnumerable<TcaMetric>>(_last));
				}
			}
			catch (Exception ex)
			{
				Log.Error(ex, "[TcaMetricListObserver.Update] Failed to update TCA metrics list.");
			}
		}

		public void Unsubscribe()
		{
			try
			{
				// A failure here is logged, not thrown, and the state is left unchanged. The
				// provider reference is cleared in finally either way.
				_accessor.Unsubscribe<ITCAMetricsListConsumer>(this);
				Log.Info("[TcaMetricListObserver.Unsubscribe] Instance with HashCode:{0} destroyed.", GetHashCode());
			}
			catch (Exception ex)
			{
				Log.Error(ex, "[TcaMetricListObserver] Release failed.");
			}
			finally
			{
				_provider = null;
			}
		}

		public void Release()
		{
			// Releasing does not unsubscribe by itself. With TcaMetricListProvider as owner, only
			// the last release does.
			_releaseMethod(this);
		}

		private void initialize()
		{
			try
			{
				_accessor.GetProviderAsync<ITCAMetricsListProvider, ITCAMetricsListConsumer>(this);
				Log.Info("[TcaMetricListObserver.initialize] Instance with HashCode:{0} created.", GetHashCode());
			}
			catch (Exception ex)
			{
				// On a failed registration the instance is unsubscribed and marked Failed with the
				// error message. It then rethrows, so Create can wrap the error.
				Unsubscribe();
				_state = new ObserverState(ObserverStatus.Failed, ex.Message);
				throw;
			}
		}

		private List<TcaMetric> convert(ITCAMetricInfoCollection tcaMetrics)
		{
			// Capacity comes from Count, but entries of an unknown type are logged and skipped.
			// Example: three entries with one unknown type yield a list of two metrics.
			List<TcaMetric> list = new List<TcaMetric>((int)tcaMetrics.Count);
			for (uint index = 0u; index < tcaMetrics.Count; index++)
			{
				sTCAMetricInfo tcaMetricInfo = tcaMetrics[index];
				TcaMetricType type;
				switch (tcaMetricInfo.Type)
				{
				case ETCAMetricType.ETCAMetricTypeInt64:
					type = TcaMetricType.Integer;
					break;
				case ETCAMetricType.ETCAMetricTypeDouble:
					type = TcaMetricType.Double;
					break;
				case ETCAMetricType.ETCAMetricTypeString:
					type = TcaMetricType.String;
					break;
				case ETCAMetricType.ETCAMetricTypeBool:
					type = TcaMetricType.Bool;
					break;
				default:
					Log.Error("[TcaMetricListObserver.convert] Failed to convert TCA metric type: {0}.", tcaMetricInfo.Type);
					continue;
				}
				list.Add(new TcaMetric(tcaMetricInfo.Name, type));
			}
			return list;
		}
	}
}
