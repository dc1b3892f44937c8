/*
 * Exposes a CdpAdapter through the ICdpAdapter contract, with every provider wrapped in a
 * Refreshable decorator. The constructor builds the inner adapter from the configuration and
 * connection factory, then wraps each of its eleven providers once. Every wrapper is handed the
 * same IRefreshableItemsRepository. The wrappers stay fixed for the life of the object. Start and
 * Stop only drive the inner adapter, so its lifecycle is the only lifecycle this component has.
 */
using QUAREVIA.Framework.Core.ComponentsContract;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Service.CdpClient.Bar;
using QUAREVIA.Framework.Service.CdpClient.CdpManager;
using QUAREVIA.Framework.Service.CdpClient.Dom;
using QUAREVIA.Framework.Service.CdpClient.Enablement;
using QUAREVIA.Framework.Service.CdpClient.Expression;
using QUAREVIA.Framework.Service.CdpClient.InstrumentGroup;
using QUAREVIA.Framework.Service.CdpClient.Label;
using QUAREVIA.Framework.Service.CdpClient.LabelList;
using QUAREVIA.Framework.Service.CdpClient.Scale;
using QUAREVIA.Framework.Service.CdpClient.SysInfo;
using QUAREVIA.Framework.Service.CdpClient.Tick;
using QUAREVIA.Framework.Service.CdpClient.TickSizeInfo;

namespace QUAREVIA.Framework.Service.CdpClient
{
	internal sealed class RefreshableCdpAdapter : CdpClientContract.ICdpAdapter, IRunnableComponent
	{
		private readonly CdpAdapter _cdpAdapter;
		private readonly CdpClientContract.Expression.IExpressionProvider _expressionProvider;
		private readonly CdpClientContract.Bar.IBarProvider _barProvider;
		private readonly CdpClientContract.Label.ILabelProvider _labelProvider;
		private readonly CdpClientContract.Scale.IScaleProvider _scaleProvider;
		private readonly CdpClientContract.Enablement.IEnablementProvider _enablementProvider;
		private readonly CdpClientContract.LabelList.ILabelListProvider _labelListProvider;
		private readonly CdpClientContract.Dom.IDomDataProvider _domDataProvider;
		private readonly CdpClientContract.TickSizeInfo.ITickSizeInfoProvider _tickSizeInfoProvider;
		private readonly CdpClientContract.Tick.ITickProvider _tickProvider;
		private readonly CdpClientContract.InstrumentGroup.IInstrumentGroupProvider _instrumentGroupProvider;

		public RefreshableCdpAdapter(IInstanceConfiguration instanceConfiguration, IRefreshableItemsRepository refreshableRepository, ICdpConnectionFactory cdpConnectionFactory)
		{
			// Only the repository and the configuration are checked here; the connection factory
			// is passed to CdpAdapter as it is.
			QUAREVIA.Framework.Core.Utility.QUAREVIAUtils.VerifyArgumentNotNull(refreshableRepository, "refreshableRepository");
			QUAREVIA.Framework.Core.Utility.QUAREVIAUtils.VerifyArgumentNotNull(instanceConfiguration, "instanceConfiguration");
			_cdpAdapter = new CdpAdapter(instanceConfiguration, cdpConnectionFactory);
			// The inner providers are read through the ICdpAdapter interface. Each is read once
			// here and afterwards is held only inside its wrapper, so callers of this class never
			// receive an unwrapped provider.
			CdpClientContract.ICdpAdapter cdpAdapter = _cdpAdapter;
			_expressionProvider = new RefreshableExpressionProvider(cdpAdapter.ExpressionProvider, refreshableRepository);
			_barProvider = new RefreshableBarProvider(cdpAdapter.BarProvider, refreshableRepository);
			_labelProvider = new RefreshableLabelProvider(cdpAdapter.LabelProvider, refreshableRepository);
			_scaleProvider = new RefreshableScaleProvider(cdpAdapter.ScaleProvider, refreshableRepository);
			_enablementProvider = new RefreshableEnablementProvider(cdpAdapter.EnablementProvider, refreshableRepository);
			_labelListProvider = new RefreshableLabelListProvider(cdpAdapter.LabelListProvider, refreshableRepository);
			_domDataProvider = new Dom.RefreshableDomDataProvider(cdpAdapter.DomDataProvider, refreshableRepository);
			_tickSizeInfoProvider = new RefreshableTickSizeInfoProvider(cdpAdapter.TickSizeInfoProvider, refreshableRepository);
			_tickProvider = new RefreshableTickProvider(cdpAdapter.TickProvider, refreshableRepository);
			_instrumentGroupProvider = new RefreshableInstrumentGroupProvider(cdpAdapter.InstrumentGroupProvider, refreshableRepository);
			// SysInfoProvider is stored through its private setter instead of a readonly field,
			// but it follows the same pattern: the inner provider is wrapped with the shared
			// repository.
			SysInfoProvider = new RefreshableSysInfoProvider(_cdpAdapter.SysInfoProvider, refreshableRepository);
		}

		#region ICdpAdapter Implementation

		/// <summary>
		/// Six providers are implemented explicitly and can be reached only through an ICdpAdapter
		/// reference. The other five are public members of the class.
		/// </summary>
		CdpClientContract.Expression.IExpressionProvider CdpClientContract.ICdpAdapter.ExpressionProvider
		{
			get
			{
				return _expressionProvider;
			}
		}

		CdpClientContract.Label.ILabelProvider CdpClientContract.ICdpAdapter.LabelProvider
		{
			get
			{
				return _labelProvider;
			}
		}

		CdpClientContract.Bar.IBarProvider CdpClientContract.ICdpAdapter.BarProvider
		{
			get
			{
				return _barProvider;
			}
		}

		CdpClientContract.Scale.IScaleProvider CdpClientContract.ICdpAdapter.ScaleProvider
		{
			get
			{
				return _scaleProvider;
			}
		}

		CdpClientContract.Enablement.IEnablementProvider CdpClientContract.ICdpAdapter.EnablementProvider
		{
			get
			{
				return _enablementProvider;
			}
		}

		CdpClientContract.LabelList.ILabelListProvider CdpClientContract.ICdpAdapter.LabelListProvider
		{
			get
			{
				return _labelListProvider;
			}
		}

		public CdpClientContract.Dom.IDomDataProvider DomDataProvider
		{
			get
			{
				return _domDataProvider;
			}
		}

		public CdpClientContract.TickSizeInfo.ITickSizeInfoProvider TickSizeInfoProvider
		{
			get
			{
				return _tickSizeInfoProvider;
			}
		}

		public CdpClientContract.Tick.ITickProvider TickProvider
		{
			get
			{
				return _tickProvider;
			}
		}

		public CdpClientContract.InstrumentGroup.IInstrumentGroupProvider InstrumentGroupProvider
		{
			get
			{
				return _instrumentGroupProvider;
			}
		}

		public CdpClientContract.SysInfo.ISysInfoProvider SysInfoProvider { get; private set; }

		#endregion

		#region IRunnableComponent Implementation

		/// <summary>
		/// The wrappers have nothing to start, so starting this component means starting the inner
		/// adapter. The cast needs CdpAdapter to implement IRunnableComponent, otherwise it throws
		/// InvalidCastException at run time.
		/// </summary>
		void IRunnableComponent.Start()
		{
			((IRunnableComponent)_cdpAdapter).Start();
		}

		void IRunnableComponent.Stop()
		{
			((IRunnableComponent)_cdpAdapter).Stop();
		}

		#endregion

		#region Properties For Unit Testing

		/// <summary>
		/// Reports the inner adapter's state, because this class keeps no initialization flag of
		/// its own.
		/// </summary>
		internal bool Initialized
		{
			get
			{
				return _cdpAdapter.Initialized;
			}
		}

		/// <summary>
		/// Gives tests the unwrapped adapter, which bypasses every Refreshable wrapper.
		/// </summary>
		internal CdpAdapter CdpAdapter
		{
			get
			{
				return _cdpAdapter;
			}
		}

		#endregion
	}
}
