/*
 * Holds the thirteen services the monitor host uses; AlgoOrderMonitorAx gets an instance from
 * ComponentManagerAx.CreateObject and keeps it for its lifetime. The private setters are assigned
 * only in the constructor. The account selector factory goes to the control. The column manager
 * and enablement provider also serve the column dialog and the column window. The remaining
 * services, plus the column manager's order entity metadata provider, are passed to the
 * controller.
 */
using QUAREVIA.Framework.Service.AoObjectsFactory;
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Framework.Service.EnablementsContract;
using QUAREVIA.Framework.Service.ExpressionResolutionManagerContract;
using QUAREVIA.Framework.Service.IniFileContract;
using QUAREVIA.Market.Service.ColumnManagerContract;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.Service.StudyEngineContract;
using QUAREVIA.Market.Service.TradingComponentsContract.OrderGraphics;
using QUAREVIA.Market.Service.TradingComponentsContract.TradingAccountManager;
using QUAREVIA.Trading.UI.LegacyTradingControlsContract.AccountSelectorControl;

namespace QUAREVIA.Trading.AlgoOrderMonitor.OBVONIA.ApplicationWrapper
{
	internal sealed class AlgoOrderMonitorComponents
	{
		/// <summary>
		/// Each argument is stored unchecked in the property of the same name; no argument is
		/// validated, so a null service shows up only when the host uses it.
		/// </summary>
		public AlgoOrderMonitorComponents(IRefreshingManager refreshingManager, IEnablementProvider enablementProvider,
			IOrdPosTrkAdapter ordPosTrkAdapter, IOrdPosTrkUtility ordPosTrkUtility, IOrderGraphics orderGraphics,
			ITradingAccountManager tradingAccountManager, IAoObjectsFactory aoObjectsFactory, IStudyFactory studyFactory,
			IOrderColumnManager columnManager, IAccountSelectorFactory accountSelectorFactory, ICdpAdapter cdpAdapter,
			IIniFile iniFile, IExpressionResolutionManager expressionResolutionManager)
		{
			RefreshingManager = refreshingManager;
			EnablementProvider = enablementProvider;
			OrdPosTrkAdapter = ordPosTrkAdapter;
			OrdPosTrkUtility = ordPosTrkUtility;
			OrderGraphics = orderGraphics;
			TradingAccountManager = tradingAccountManager;
			AoObjectsFactory = aoObjectsFactory;
			StudyFactory = studyFactory;
			ColumnManager = columnManager;
			AccountSelectorFactory = accountSelectorFactory;
			CdpAdapter = cdpAdapter;
			IniFile = iniFile;
			ExpressionResolutionManager = expressionResolutionManager;
		}
		
		public IRefreshingManager RefreshingManager { get; private set; }
		public IEnablementProvider EnablementProvider { get; private set; }
		public IOrdPosTrkAdapter OrdPosTrkAdapter { get; private set; }
		public IOrdPosTrkUtility OrdPosTrkUtility { get; private set; }
		public IOrderGraphics OrderGraphics { get; private set; }
		public ITradingAccountManager TradingAccountManager { get; private set; }
		public IAoObjectsFactory AoObjectsFactory { get; private set; }
		public IStudyFactory StudyFactory { get; private set; }
		public IOrderColumnManager ColumnManager { get; private set; }
		public IAccountSelectorFactory AccountSelectorFactory { get; private set; }
		public ICdpAdapter CdpAdapter { get; private set; }
		public IIniFile IniFile { get; private set; }
		public IExpressionResolutionManager ExpressionResolutionManager { get; private set; }
	}
}
