/*
 * Adapts the shared enablement provider for the column manager. A column counts as enabled when
 * the OrderEntityType key of its type id is enabled according to AlgoOrderMonitorUtility, and
 * readiness is always reported as true. Changes from the shared provider are forwarded as
 * EnablementChanged from Start until Dispose.
 */
using System;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.EnablementsContract;
using QUAREVIA.Market.Service.ColumnManagerContract;
using QUAREVIA.Market.Service.ColumnManagerContract.Column;
using QUAREVIA.Trading.AlgoOrderMonitor.Domain;

namespace QUAREVIA.Trading.AlgoOrderMonitor.OBVONIA.ApplicationWrapper
{
	/// <summary>
	///     Implementation of <see cref="IColumnEnablementProvider"/> interface for Algo Order Monitor.
	/// </summary>
	internal sealed class AlgoOrderMonitorColumnEnablementProvider : IColumnEnablementProvider, IDisposable
	{
		public AlgoOrderMonitorColumnEnablementProvider(IEnablementProvider enablementProvider)
		{
			_enablementProvider = enablementProvider;
		}

		/// <inheritdoc />
		public event EventHandler<EventArgs> EnablementChanged;

		/// <inheritdoc/>
		bool IColumnEnablementProvider.IsEnablementReady => true;

		/// <inheritdoc/>
		bool IColumnEnablementProvider.IsEnabled(ColumnTypeId typeId)
		{
			var orderEntityType = typeId.GetColumnKey<OrderEntityType>();
			return AlgoOrderMonitorUtility.IsOrderEntityTypeEnabled(_enablementProvider, orderEntityType);
		}
		public void Dispose()
		{
			_enablementProvider.EnablementChanged -= onEnablementChanged;
		}

		public void Start()
		{
			_enablementProvider.EnablementChanged += onEnablementChanged;
		}
		/// <summary>
		/// The event is raised again with this provider as sender and empty args, so column-manager
		/// listeners see this provider and not the shared one.
		/// </summary>
		private void onEnablementChanged(object sender, EventArgs eventArgs)
		{
			EnablementChanged.InvokeEventHandler(this, EventArgs.Empty);
		}

		private readonly IEnablementProvider _enablementProvider;
	}
}
