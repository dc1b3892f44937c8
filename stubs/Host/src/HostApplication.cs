// Stand-in for the native host application (not part of this code and not rebuilt): what the host
// sets up before it creates a .NET component, and the creation itself.

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using AutomationLib;

using QUAREVIA.Framework.Core.DIOContract;
using QUAREVIA.Framework.Core.PortfolioContract;
using QUAREVIA.Framework.Core.PreferencesContract;
using QUAREVIA.Framework.Core.SystemMessageSenderContract;
using QUAREVIA.Framework.Core.TextEncryptorContract;
using QUAREVIA.Framework.Core.TimeContract;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Interop.Components;
using QUAREVIA.Framework.Interop.Components.LaunchInfo;
using QUAREVIA.Framework.Interop.ComponentsContract;
using QUAREVIA.Framework.Interop.ComponentsContract.Preferences;
using QUAREVIA.Framework.Interop.ComponentsContract.TradingContextManager;
using QUAREVIA.Framework.Interop.DotNetFrameworkContract;
using QUAREVIA.Framework.Service.AoObjectsFactory;
using QUAREVIA.Framework.Service.ComponentsFactoryContract;
using QUAREVIA.Framework.Service.EnablementsContract;
using QUAREVIA.Framework.Service.ExpressionResolutionManagerContract;
using QUAREVIA.Framework.Service.ApplicationControllerContract;
using QUAREVIA.Framework.Service.IniFileContract;
using QUAREVIA.Framework.Service.MailManagerContract;
using QUAREVIA.Framework.Service.MetricsContract;
using QUAREVIA.Framework.Service.OptProviderAccessorContract;
using QUAREVIA.Framework.UI.Branding;
using QUAREVIA.Framework.UI.BrandingContract;
using QUAREVIA.Framework.UI.Controls.COM.ColorPicker;
using QUAREVIA.Market.UI.ActiveRfq;
using QUAREVIA.Market.UI.SymbolGroup.COMContract;
using QUAREVIA.Market.UI.SymbolGroupTS.COMContract;
using QUAREVIA.Market.UI.Widget.CurveBase.Com;
using QUAREVIA.IM.Service.ControllerContract;
using QUAREVIA.Messaging.Service.ControllerContract;
using QUAREVIA.Monitor.OBVONIA.ApplicationWrapperContract;
using QUAREVIA.Options.OptionWindow.OBVONIA.ApplicationWrapperContract;
using QUAREVIA.Options.OptionWindow.OBVONIA.ApplicationWrapperContract.OptionPricingContextHolderManager;
using QUAREVIA.SymbolSearch.OBVONIA.ApplicationWrapperContract;
using QUAREVIA.Trading.AlgoOrderMonitor.OBVONIA.ApplicationWrapperContract;
using QUAREVIA.Trading.FxQuoteboard.OBVONIA.ApplicationWrapperContract;
using QUAREVIA.Trading.Parameters.COMInterop;
using QUAREVIA.Trading.UI.KeyboardShortcuts;
using QUAREVIA.Trading.UI.LegacyTradingControlsContract.AccountSelectorControl;
using QUAREVIA.Trading.UI.LegacyTradingControlsContract.BuySellButton;

namespace QUAREVIA.HostStandIn
{
    /// <summary>
    /// The host's process: its folders (Config, Log, Private, Public, Temp under one data folder),
    /// the log, the brand, the services it provides to the components, the component manager, and
    /// the creation of the .NET components it lists in Config/Components.ini.
    /// </summary>
    /// <remarks>
    /// The data folder starts as a copy of the files shipped in bin/HostStandIn (from stubs/Host);
    /// files already there are kept, so the user's settings, shortcuts and window archives stay
    /// from one start to the next.
    /// </remarks>
    public sealed class HostApplication : IDisposable
    {
        /// <summary>Name of the folder of the shipped data files beside the stand-in's assembly.</summary>
        public const string DATA_FOLDER_NAME = "HostStandIn";

        private const string COMPONENTS_FILE_NAME = "Components.ini";
        private const string COMPONENTS_SECTION = "Components";
        private const string COMPONENT_CONFIGURATION_FILE_NAME = "ComponentConfiguration.xml";
        private const string INI_FILE_NAME = "quarevia.ini";
        private const string PREFERENCES_FILE_NAME = "Preferences.xml";
        private const string SHORTCUTS_FILE_NAME = "KeyboardShortcuts.txt";
        private const string ARCHIVES_FOLDER_NAME = "Archives";
        private const string HOST_SECTION = "HostStandIn";
        private const string SHARED_DOMAIN_SECTION = "SharedDomain";
        private const string HEAT_MAP_URL_KEY = "HeatMap_Url";
        private const string PAGES_FOLDER_NAME = "Pages";
        private const string HEAT_MAP_PAGE_FILE_NAME = "HeatMap.html";
        private const string FORWARD_CURVE_FILE_NAME = "ForwardCurve.csv";
        private const string TRADING_PARAMETERS_FILE_NAME = "TradingParameters.ini";
        private const string CDP_DATA_FILE_NAME = "CdpData.ini";
        private const string MARKET_DATA_FILE_NAME = "MarketData.csv";
        private const string ENTITLEMENTS_FILE_NAME = "Entitlements.ini";
        private const string WORKSPACE_FILE_NAME = "Workspace.ini";
        private const string OUTBOX_FOLDER_NAME = "Outbox";
        private const string IMS_ADDRESS_PROVIDER_NAME = "ImsAddressProviderAx";
        private const string METADATA_PROVIDER_INTERFACE = "DotNetComponentsLib.IMetadataProvider";
        private const string ORDER_MANAGER_FILE_NAME = "OrderManager.ini";
        private const string PORTFOLIOS_FILE_NAME = "Portfolios.ini";
        private const string TRADING_LOG_FILE_NAME = "Trading.log";
        private const string METRICS_FILE_NAME = "Metrics.log";
        private const string OPTION_PRICING_CONTEXT_HOLDER_MANAGER_NAME = "OptionPricingContextHolderManagerAx";
        private const string OPTION_PREFERENCES_NAME = "OptionViewPreferencePage";

        private readonly string _dataDirectory;
        private ComponentManagerAx _componentManager;
        private HostIniFile _iniFile;
        private HostDataProvider _dataProvider;
        private HostMarketData _marketData;
        private HostAutomationApplication _automationApplication;
        private string _applicationKey;
        private Control _applicationThread;
        private HostDIOFacade _dioFacade;
        private ImsAddressProviderHostSide _imsAddressProvider;
        private HostOrderManager _orderManager;
        private HostExpressionResolutionManager _expressionResolutionManager;
        private HostTradingContextManager _tradingContextManager;
        private HostOptionPricingContexts _optionPricingContexts;
        private HostOptionPricingContextHolder _optionPricingContextHolder;
        private IOptionPricingContextHolderManagerAx _optionPricingContextHolderManager;
        private readonly List<object> _hostedComponents = new List<object>();
        private InterTaskHostSide _interTaskHostSide;

        /// <summary>
        /// Creates the host over a data folder; nothing is set up before <see cref="Start"/>.
        /// </summary>
        public HostApplication(string dataDirectory)
        {
            _dataDirectory = Path.GetFullPath(QUAREVIAUtils.EnsureArgumentNotNullOrEmpty(dataDirectory, "dataDirectory"));
        }

        /// <summary>
        /// The shipped data folder, bin/HostStandIn.
        /// </summary>
        public static string DefaultDataDirectory
        {
            get { return Path.Combine(Path.GetDirectoryName(typeof(HostApplication).Assembly.Location), DATA_FOLDER_NAME); }
        }

        /// <summary>Folder of the host's configuration files.</summary>
        public string ConfigDirectory
        {
            get { return Path.Combine(_dataDirectory, "Config"); }
        }

        /// <summary>Folder of the log files.</summary>
        public string LogDirectory
        {
            get { return Path.Combine(_dataDirectory, "Log"); }
        }

        /// <summary>The user's folder: quarevia.ini, preferences, shortcuts, window archives.</summary>
        public string PrivateDirectory
        {
            get { return Path.Combine(_dataDirectory, "Private"); }
        }

        /// <summary>The host's ini settings (quarevia.ini), once started.</summary>
        public HostIniFile IniFile
        {
            get { return _iniFile; }
        }

        /// <summary>The host's application object (AutomationLib), once started.</summary>
        public HostAutomationApplication AutomationApplication
        {
            get { return _automationApplication; }
        }

        /// <summary>The host's market data (Config/MarketData.csv), moving once started.</summary>
        public HostMarketData MarketData
        {
            get { return _marketData; }
        }

        /// <summary>The host's order manager (Config/OrderManager.ini), once started.</summary>
        public HostOrderManager OrderManager
        {
            get { return _orderManager; }
        }

        /// <summary>The host's expression resolution over its market data, once started.</summary>
        public HostExpressionResolutionManager ExpressionResolutionManager
        {
            get { return _expressionResolutionManager; }
        }

        /// <summary>The trading context the host hands its trading windows, once started.</summary>
        public HostTradingContextManager TradingContextManager
        {
            get { return _tradingContextManager; }
        }

        /// <summary>The host's store of the user's pages and components, once started.</summary>
        public HostDIOFacade DIOFacade
        {
            get { return _dioFacade; }
        }

        /// <summary>
        /// Sets up the folders, the log, the brand, the host's services and the component manager.
        /// </summary>
        public void Start()
        {
            QUAREVIAUtils.Verify(_componentManager == null, "The host is already started.");

            copyShippedFiles(DefaultDataDirectory, _dataDirectory);
            string publicDirectory = Path.Combine(_dataDirectory, "Public");
            string tempDirectory = Path.Combine(_dataDirectory, "Temp");
            foreach (string directory in new[] { ConfigDirectory, LogDirectory, PrivateDirectory, publicDirectory, tempDirectory })
            {
                Directory.CreateDirectory(directory);
            }

            DomainEnvironment.ConfigDirectory = ConfigDirectory;
            DomainEnvironment.LogDirectory = LogDirectory;
            DomainEnvironment.PrivateDirectory = PrivateDirectory;
            DomainEnvironment.PublicDirectory = publicDirectory;
            DomainEnvironment.TempDirectory = tempDirectory;

            Log.Configure(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Log.DEFAULT_CONFIG_FILE), LogDirectory);
            Log.Info("[HostApplication.Start] Data folder '{0}'.", _dataDirectory);

            BrandingHelper.Instance.Initialize(new OBVONIABrandInfo(), new BrandingIniFileAccessor());

            // The services the host provides itself are registered before the start, so the
            // configured components get them too.
            _iniFile = new HostIniFile(Path.Combine(PrivateDirectory, INI_FILE_NAME));
            ComponentManagerAx.RegisterExternalComponent(typeof(IIniFile), _iniFile);
            ComponentManagerAx.RegisterExternalComponent(typeof(IPreferenceManager), new HostPreferenceManager(Path.Combine(PrivateDirectory, PREFERENCES_FILE_NAME)));
            ComponentManagerAx.RegisterExternalComponent(typeof(ITextEncryptor), new HostTextEncryptor(_iniFile.GetValue(HOST_SECTION, "TextEncryptionKey", null)));
            ComponentManagerAx.RegisterExternalComponent(typeof(ISystemMessageSender), new HostSystemMessageSender());

            // The logon gives the session its token, which the IMS connection reads; the host's
            // data provider answers the CDP client; the application object opens the host's views
            // for the components that hold the key it hands them.
            _iniFile.SetValue("Session", "SessionGUID", Guid.NewGuid().ToString());
            _marketData = new HostMarketData(Path.Combine(ConfigDirectory, MARKET_DATA_FILE_NAME));
            _marketData.Start(int.Parse(_iniFile.GetValue(HOST_SECTION, "QuoteIntervalMilliseconds", "1000")));
            _dataProvider = new HostDataProvider(Path.Combine(ConfigDirectory, CDP_DATA_FILE_NAME), _marketData);
            _optionPricingContexts = new HostOptionPricingContexts(_dataProvider.OptionEngine);
            _dataProvider.PricingContexts = _optionPricingContexts;
            _optionPricingContextHolder = new HostOptionPricingContextHolder(_iniFile);
            _applicationKey = Guid.NewGuid().ToString("N");
            _automationApplication = new HostAutomationApplication(_applicationKey);
            QUAREVIAApplicationClass.RegisterRunningApplication(_automationApplication);

            // The heat map widget's page is the news provider's; until a setting names it, the
            // stand-in's own page in the data folder stands in for it.
            if (string.IsNullOrEmpty(_iniFile.GetValue(SHARED_DOMAIN_SECTION, HEAT_MAP_URL_KEY, null)))
            {
                _iniFile.SetValue(SHARED_DOMAIN_SECTION, HEAT_MAP_URL_KEY, new Uri(Path.Combine(_dataDirectory, PAGES_FOLDER_NAME, HEAT_MAP_PAGE_FILE_NAME)).AbsoluteUri);
            }

            ComponentManagerAx.RegisterExternalComponent(typeof(IAoObjectsFactory), new HostAoObjectsFactory(_automationApplication, ConfigDirectory));

            // Calls the components post to the application's thread run on the thread that starts the host.
            _applicationThread = new Control();
            _applicationThread.CreateControl();
            ComponentManagerAx.RegisterExternalComponent(typeof(ISynchronizeInvoke), _applicationThread);

            // The user's pages and components, their export to PAC files and import, and the mail
            // the components send through the host.
            _dioFacade = new HostDIOFacade(Path.Combine(PrivateDirectory, WORKSPACE_FILE_NAME));
            ComponentManagerAx.RegisterExternalComponent(typeof(IDIOFacadeProxy), _dioFacade);
            ComponentManagerAx.RegisterExternalComponent(typeof(IDIODialogsUtility), new HostDIODialogsUtility(_dioFacade));
            ComponentManagerAx.RegisterExternalComponent(typeof(IMailManager), new HostMailManager(Path.Combine(PrivateDirectory, OUTBOX_FOLDER_NAME)));

            startImsAddressProvider();

            // The host's order manager behind the ORILib providers, the components it creates for
            // the .NET side, its expression resolution over its market data, its enablements,
            // usage metrics, display time zone, the user's portfolios, the FX quoteboard's buy/sell
            // buttons, the account selector and the trading context.
            _orderManager = new HostOrderManager(Path.Combine(ConfigDirectory, ORDER_MANAGER_FILE_NAME), _marketData, _applicationThread);
            ComponentManagerAx.RegisterExternalComponent(typeof(IOptProviderAccessor), _orderManager);
            ComponentManagerAx.RegisterExternalComponent(typeof(IComponentsFactory), new HostComponentsFactory(_orderManager, _marketData,
                Path.Combine(LogDirectory, TRADING_LOG_FILE_NAME), _iniFile.GetValue(HOST_SECTION, "RtdServerProgId", "OBVONIA.RTD")));
            _expressionResolutionManager = new HostExpressionResolutionManager(_marketData, _applicationThread);
            ComponentManagerAx.RegisterExternalComponent(typeof(IExpressionResolutionManager), new HostSpreadExpressionResolution(_expressionResolutionManager, _marketData));
            ComponentManagerAx.RegisterExternalComponent(typeof(IEnablementProvider), new HostEnablementProvider(Path.Combine(ConfigDirectory, CDP_DATA_FILE_NAME)));
            ComponentManagerAx.RegisterExternalComponent(typeof(IMetricReporter), new HostMetricReporter(Path.Combine(LogDirectory, METRICS_FILE_NAME)));
            ComponentManagerAx.RegisterExternalComponent(typeof(ITimeZoneManager), new HostTimeZoneManager(_iniFile));
            ComponentManagerAx.RegisterExternalComponent(typeof(IPortfolioManager), new HostPortfolioManager(Path.Combine(PrivateDirectory, PORTFOLIOS_FILE_NAME)));
            ComponentManagerAx.RegisterExternalComponent(typeof(IBuySellButtonFactory), new HostBuySellButtonFactory());
            ComponentManagerAx.RegisterExternalComponent(typeof(IAccountSelectorFactory), new HostAccountSelectorFactory(_orderManager));
            _tradingContextManager = new HostTradingContextManager(int.Parse(_iniFile.GetValue(HOST_SECTION, "TradingAccount", "0")));

            var componentManager = new ComponentManagerAx();
            componentManager.SetUpConfigurationFileName(COMPONENT_CONFIGURATION_FILE_NAME);
            componentManager.Startup();
            _componentManager = componentManager;
            if (_imsAddressProvider != null)
            {
                _imsAddressProvider.ConnectIms();
            }

            // The support tools' messages: restore of the settings, PAC queue, the PAC updater.
            _interTaskHostSide = new InterTaskHostSide(this);
        }

        /// <summary>
        /// Creates the component of that name as the host does: hands it its callback (the window
        /// it is shown in), initializes it from its archive of the last run or else from a new
        /// launch info, and connects the host's side of its own interface. The window is not shown yet.
        /// </summary>
        public HostWindow OpenComponent(string componentName)
        {
            return openWindow(componentName, createComponent(componentName));
        }

        /// <summary>
        /// Creates the host window of a created window component (see <see cref="OpenComponent"/>):
        /// the component gets its callbacks, init context and trading context before it is
        /// initialized (a tabbed window copies them into each tab), and a new window its name.
        /// </summary>
        private HostWindow openWindow(string componentName, object created)
        {
            var component = created as IComponentAxBase;
            QUAREVIAUtils.Verify(component != null, "Component '{0}' ({1}) is not a window of the host.", componentName, created.GetType());

            string archiveFileName = Path.Combine(PrivateDirectory, ARCHIVES_FOLDER_NAME, componentName + ".archive");
            var window = new HostWindow(componentName, component, archiveFileName,
                _iniFile.GetValue(HOST_SECTION, "UseGlobalColors", "0") == "1");
            component.SetCallback(window);

            // The symbol search window asks its callback for the entitlements as it starts.
            var symbolSearch = component as ISymbolSearchWindowAx;
            window.HostSide = symbolSearch == null ? connectHostSide(component)
                : new SymbolSearchHostSide(symbolSearch, _applicationKey, Path.Combine(ConfigDirectory, ENTITLEMENTS_FILE_NAME));

            var tradingWindow = component as ITradingWindowAx;
            if (tradingWindow != null)
            {
                tradingWindow.SetTradingContextManager(_tradingContextManager);
            }

            var optionWindow = component as IOptionWindowAx;
            if (optionWindow != null)
            {
                connectOptionWindow(optionWindow);
            }

            if (File.Exists(archiveFileName))
            {
                component.LoadFromArchive(false, File.ReadAllBytes(archiveFileName));
            }
            else
            {
                // A new window trades in the account of the host's trading context.
                component.SetCustomName(componentName);
                var launchInfo = new LaunchInfoAx { GatewayAccountId = _tradingContextManager.AccountId };
                string[] monitorSymbols = proposeMonitorSymbols(component, launchInfo);
                component.Initialize(launchInfo);
                addMonitorSymbols(window, component, monitorSymbols);
            }

            return window;
        }

        /// <summary>
        /// Hosts a component that is not a window as the host uses it: a preference page in the
        /// host's preferences window, another control in a frame of its own; a provider or
        /// controller gives no window (null) and stays created while the host runs.
        /// </summary>
        private Form hostComponent(string componentName, object created)
        {
            var preferencePage = created as IPreferencePageAx;
            if (preferencePage != null)
            {
                return new PreferencePageHostWindow(componentName, preferencePage);
            }

            var control = created as Control;
            if (control != null)
            {
                var frame = new Form { Text = string.Format("{0} - {1}", BrandingHelper.Instance.ProductName, componentName), ClientSize = control.Size };
                control.Dock = DockStyle.Fill;
                frame.Controls.Add(control);
                return frame;
            }

            _hostedComponents.Add(created);
            Log.Info("[HostApplication.hostComponent] '{0}' ({1}) is hosted without a window.", componentName, created.GetType());
            return null;
        }

        /// <summary>
        /// Creates the component of that name: a window component as <see cref="OpenComponent"/>
        /// does, or a COM object without a window (the colour picker, the trading parameters dialog
        /// manager) in a host window that uses it; a preload manager preloads and gives no window (null);
        /// another component that is not a window is hosted as the host uses it. The window is not shown yet.
        /// </summary>
        public Form Open(string componentName)
        {
            object component = createComponent(componentName);
            var dialogManager = component as IDialogManager;
            if (dialogManager != null)
            {
                return new TradingParametersHostWindow(componentName, dialogManager, Path.Combine(ConfigDirectory, TRADING_PARAMETERS_FILE_NAME), _iniFile);
            }

            var curveControl = component as ICurveControlAx;
            if (curveControl != null)
            {
                return new CurveControlHostWindow(componentName, curveControl, Path.Combine(ConfigDirectory, FORWARD_CURVE_FILE_NAME));
            }

            // A preload manager has no window: the host has it preload its component.
            var preloadManager = component as IPreloadManagerAx;
            if (preloadManager != null)
            {
                preloadManager.Preload();
                return null;
            }

            // A dialog is shown modally over the host's window.
            var dialog = component as IDialogBaseAx;
            if (dialog != null)
            {
                return new DialogHostWindow(componentName, dialog, () => (IDialogBaseAx)createComponent(componentName), _dioFacade);
            }

            // The metadata provider has no window: the host asks it in a window of its own.
            if (component.GetType().GetInterface(METADATA_PROVIDER_INTERFACE) != null)
            {
                return new MetadataProviderHostWindow(componentName, component);
            }

            // The message center controller (044) starts its own process; the host drives it from a window.
            var messageCenter = component as IMessageCenterController;
            if (messageCenter != null)
            {
                return new MessageCenterHostWindow(componentName, (IExtAppController)component, _iniFile, PrivateDirectory, LogDirectory);
            }

            // The IM controller (057) starts the messenger's process; the host drives it from a window.
            var messenger = component as IIMController;
            if (messenger != null)
            {
                return new IMHostWindow(componentName, (IExtAppController)component, _iniFile, PrivateDirectory, LogDirectory);
            }

            var colorPicker = component as IColorPicker;
            if (colorPicker != null)
            {
                return new ColorPickerHostWindow(componentName, colorPicker);
            }

            Form marketWindow = openMarketWindow(componentName, component);
            if (marketWindow != null)
            {
                return marketWindow;
            }

            Form spreadMatrix = openSpreadMatrix(componentName, component);
            if (spreadMatrix != null)
            {
                return spreadMatrix;
            }

            return component is IComponentAxBase ? openWindow(componentName, component) : hostComponent(componentName, component);
        }

        /// <summary>
        /// The host's windows that use the symbol-group editor, the symbol-group time and sales and
        /// the active RFQ list, over the groups it keeps (Private/SymbolGroups.ini), its market data,
        /// its RFQs (Config/Rfqs.csv) and its display time zone; null for another component.
        /// </summary>
        private Form openMarketWindow(string componentName, object component)
        {
            var symbolGroupEditor = component as ISymbolGroup;
            var timeAndSales = component as ISymbolGroupTSAxControl;
            var rfqList = component as ActiveRfqListControl;
            if (symbolGroupEditor == null && timeAndSales == null && rfqList == null)
            {
                return null;
            }

            var symbolGroups = new HostSymbolGroups(Path.Combine(PrivateDirectory, "SymbolGroups.ini"), _marketData);
            TimeSpan timeZoneOffset = new HostTimeZoneManager(_iniFile).GetTimeZoneOffset();
            var timeResolution = (TimeResolution)Enum.Parse(typeof(TimeResolution), _iniFile.GetValue(HOST_SECTION, "SymbolGroupTSTimeResolution", TimeResolution.Second.ToString()), true);
            return symbolGroupEditor != null ? new SymbolGroupHostWindow(componentName, symbolGroupEditor, symbolGroups)
                : timeAndSales != null ? new SymbolGroupTSHostWindow(componentName, timeAndSales, symbolGroups, _marketData, timeResolution, timeZoneOffset)
                : new ActiveRfqHostWindow(componentName, rfqList, Path.Combine(ConfigDirectory, "Rfqs.csv"), _marketData, timeZoneOffset);
        }

        /// <summary>
        /// Stops the component manager.
        /// </summary>
        public void Dispose()
        {
            if (_interTaskHostSide != null)
            {
                _interTaskHostSide.Dispose();
                _interTaskHostSide = null;
            }
            if (_componentManager != null)
            {
                _componentManager.Shutdown();
                _componentManager = null;
            }

            if (_imsAddressProvider != null)
            {
                _imsAddressProvider.Dispose();
                _imsAddressProvider = null;
            }

            if (_marketData != null)
            {
                _marketData.Dispose();
                _marketData = null;
            }

            if (_orderManager != null)
            {
                _orderManager.Dispose();
                _orderManager = null;
            }

            if (_dataProvider != null)
            {
                _dataProvider.Dispose();
                _dataProvider = null;
            }

            if (_applicationThread != null)
            {
                _applicationThread.Dispose();
                _applicationThread = null;
            }

            if (_automationApplication != null)
            {
                QUAREVIAApplicationClass.RegisterRunningApplication(null);
                _automationApplication = null;
            }
        }

        /// <summary>
        /// The host's spread matrix window of a spread matrix's .NET side: the host's controller
        /// over its market data and order manager, and the expression of
        /// <c>[HostStandIn] SpreadMatrixExpression</c> (EP); null for another component.
        /// </summary>
        private Form openSpreadMatrix(string componentName, object component)
        {
            return SpreadMatrixHostWindow.Open(componentName, component, () => new HostSpreadMatrixController(_marketData, _orderManager, _tradingContextManager, _applicationThread),
                _tradingContextManager, _orderManager, _iniFile.GetValue(HOST_SECTION, "SpreadMatrixExpression", "EP"));
        }

        /// <summary>
        /// Creates the component that Config/Components.ini lists under that name.
        /// </summary>
        internal object createComponent(string componentName)
        {
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(componentName, "componentName");
            QUAREVIAUtils.Verify(_componentManager != null, "The host is not started.");

            string typeName = new IniFile(Path.Combine(ConfigDirectory, COMPONENTS_FILE_NAME)).ReadValue(COMPONENTS_SECTION, componentName);
            QUAREVIAUtils.Verify(!string.IsNullOrEmpty(typeName), "Component '{0}' is not listed in {1}.", componentName, COMPONENTS_FILE_NAME);

            Type type = Type.GetType(typeName, true);
            object component = Activator.CreateInstance(type, true);
            Log.Info("[HostApplication.createComponent] '{0}' created ({1}).", componentName, type);
            return component;
        }

        /// <summary>
        /// Creates the IMS address provider that Config/Components.ini lists, if it lists one: it
        /// registers itself as the components' IImsAddressProvider, so this comes before the start.
        /// </summary>
        private void startImsAddressProvider()
        {
            string typeName = new IniFile(Path.Combine(ConfigDirectory, COMPONENTS_FILE_NAME)).ReadValue(COMPONENTS_SECTION, IMS_ADDRESS_PROVIDER_NAME);
            if (!string.IsNullOrEmpty(typeName))
            {
                _imsAddressProvider = new ImsAddressProviderHostSide(Type.GetType(typeName, true), _iniFile);
            }
        }

        /// <summary>
        /// The host's side of the component's own interface, for the components that have one.
        /// </summary>
        private IDisposable connectHostSide(IComponentAxBase component)
        {
            var shortcutEditor = component as IAxEditorControl;
            if (shortcutEditor != null)
            {
                var layout = (LayoutType)Enum.Parse(typeof(LayoutType), _iniFile.GetValue(HOST_SECTION, "ShortcutEditorLayout", LayoutType.DOMTrader.ToString()), true);
                var shortcuts = new ShortcutsFile(Path.Combine(PrivateDirectory, SHORTCUTS_FILE_NAME));
                var defaults = new ShortcutsFile(Path.Combine(ConfigDirectory, SHORTCUTS_FILE_NAME));
                return new ShortcutEditorHostSide(shortcutEditor, shortcuts, defaults, layout);
            }

            var portfolioMonitor = component as IPortfolioMonitorAx;
            if (portfolioMonitor != null)
            {
                var monitorLayout = (PortfolioMonitorLayoutAx)Enum.Parse(typeof(PortfolioMonitorLayoutAx), _iniFile.GetValue(HOST_SECTION, "PortfolioMonitorLayout", PortfolioMonitorLayoutAx.Analytics.ToString()), true);
                return new PortfolioMonitorHostSide(portfolioMonitor, monitorLayout);
            }

            var monitor = component as IMonitorAx;
            if (monitor != null && component is IInstrumentMonitorAx)
            {
                return new InstrumentMonitorHostSide(monitor);
            }

            var fxQuoteboard = component as IFxQuoteboardAx;
            if (fxQuoteboard != null)
            {
                return new FxQuoteboardHostSide(fxQuoteboard);
            }

            var algoOrderMonitor = component as IAlgoOrderMonitorAx;
            return algoOrderMonitor == null ? null : new AlgoOrderMonitorHostSide(algoOrderMonitor);
        }

        /// <summary>
        /// Hands an option window the host's callback, the pricing context holder manager the option
        /// windows share (created at the first, called back by the host's pricing contexts) and the
        /// host's pricing context holder.
        /// </summary>
        private void connectOptionWindow(IOptionWindowAx optionWindow)
        {
            if (_optionPricingContextHolderManager == null)
            {
                var manager = (IOptionPricingContextHolderManagerAx)createComponent(OPTION_PRICING_CONTEXT_HOLDER_MANAGER_NAME);
                manager.SetCallback(_optionPricingContexts);
                _optionPricingContexts.Manager = manager;
                _optionPricingContextHolderManager = manager;
            }

            optionWindow.SetCallback(new HostOptionWindowCallback(_optionPricingContexts, () =>
            {
                Form preferences = Open(OPTION_PREFERENCES_NAME);
                if (preferences != null)
                {
                    preferences.Show();
                }
            }));
            optionWindow.SetOptionPricingContextHolderManager(_optionPricingContextHolderManager);
            optionWindow.SetOptionPricingContextHolder(_optionPricingContextHolder);
        }

        /// <summary>
        /// The symbols a new monitor starts with ([HostStandIn] MonitorSymbols of the ini, symbols of
        /// the host's market data): the first is proposed in the launch info.
        /// </summary>
        private string[] proposeMonitorSymbols(IComponentAxBase component, LaunchInfoAx launchInfo)
        {
            if (!(component is IPortfolioMonitorAx) && !(component is IInstrumentMonitorAx))
            {
                return new string[0];
            }

            string[] symbols = _iniFile.GetValue(HOST_SECTION, "MonitorSymbols", string.Empty)
                .Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            if (symbols.Length > 0)
            {
                launchInfo.SetSymbolInLaunchInfo(symbols[0].Trim());
            }

            return symbols;
        }

        /// <summary>
        /// Hands a new portfolio monitor the symbols after the proposed one, once its window is
        /// shown and its initialization completed.
        /// </summary>
        private static void addMonitorSymbols(HostWindow window, IComponentAxBase component, string[] symbols)
        {
            var portfolioMonitor = component as IPortfolioMonitorAx;
            if (portfolioMonitor != null && symbols.Length > 1)
            {
                string[] added = symbols.Skip(1).Select(symbol => symbol.Trim()).ToArray();
                window.Shown += (sender, e) => window.BeginInvoke(() => portfolioMonitor.AddSymbols(added));
            }
        }

        /// <summary>
        /// Copies the shipped files that the data folder does not hold yet.
        /// </summary>
        private static void copyShippedFiles(string sourceDirectory, string targetDirectory)
        {
            if (!Directory.Exists(sourceDirectory) || string.Equals(Path.GetFullPath(sourceDirectory), targetDirectory, StringComparison.Ordinal))
            {
                return;
            }

            foreach (string source in Directory.GetFiles(sourceDirectory, "*", SearchOption.AllDirectories))
            {
                string target = Path.Combine(targetDirectory, source.Substring(sourceDirectory.Length).TrimStart(Path.DirectorySeparatorChar));
                if (!File.Exists(target))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    File.Copy(source, target);
                }
            }
        }
    }
}
