/*
 * Column window wrapper: the constructor creates and starts a column enablement provider and
 * registers it with the column manager. Storage provider, dialog attach and window name calls are
 * forwarded to the manager. Dispose only disposes the enablement provider.
 */
using QUAREVIA.Framework.Service.EnablementsContract;
using QUAREVIA.Market.Service.ColumnManagerContract;

namespace QUAREVIA.Trading.AlgoOrderMonitor.OBVONIA.ApplicationWrapper
{
	internal sealed class AlgoOrderMonitorColumnWindow
	{
		public AlgoOrderMonitorColumnWindow(IEnablementProvider enablementProvider, IOrderColumnManager columnManager)
		{
			_columnManager = columnManager;

			EnablementProvider = new AlgoOrderMonitorColumnEnablementProvider(enablementProvider);
			EnablementProvider.Start();

			_columnManager.SetEnablementProvider(EnablementProvider);
		}

		public AlgoOrderMonitorColumnEnablementProvider EnablementProvider { get; }

		public void SetColumnStorageProvider(IColumnStorageProvider columnStorageProvider)
		{
			_columnManager.SetColumnStorageProvider(columnStorageProvider);
		}

		public void AttachToDialog()
		{
			_columnManager.AttachToDialog();
		}

		public void SetWindowName(string name)
		{
			_columnManager.SetWindowName(name);
		}

		public void Dispose()
		{
			EnablementProvider.Dispose();
		}

		private readonly IOrderColumnManager _columnManager;
	}
}
