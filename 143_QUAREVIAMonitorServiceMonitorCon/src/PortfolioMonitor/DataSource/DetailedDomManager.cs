using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Service.EnablementsContract;
using QUAREVIA.Market.UI.AccessoriesContract;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Model.SymbolSupervisor;
using QUAREVIA.Monitor.Model.TradingSupervisorContract;
using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Service.IniFileContract;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource
{
    /// <summary>
    /// Data source for a button which opens Detailed Dom View.
    /// </summary>
    internal sealed class DetailedDomManager : IArchiveSerializable, IDisposable
    {
        /// <summary>
        /// Leading byte written by Serialize; Deserialize accepts only 0x00, so any change to the
        /// record layout needs a new version and a matching deserialize branch.
        /// </summary>
        private const byte SERIALIZATION_VERSION = 0x00;
        private const string DETAILED_DOM_INI_SECTION_NAME = "DetailedDOM";
        private const string IS_VERTICAL_LAYOUT_INI_PARAMETER_NAME = "IsVerticalLayout";
        private const string VERTICAL_SIZE_INI_PARAMETER_NAME = "VerticalSize";
        private const string HORIZONTAL_SIZE_PARAMETER_NAME = "HorizontalSize";
        // I have not checked detailed DOM behavior when TimeAndSales and DepthOfMarket are in one document, so using symbol id doesn't work well,
        // 'cause TimeAndSales LabelStudy doesn't support restoring SymbolId from a serialized info.
        // Use window id instead of symbol id. Logically this is the right way, 'cause Detailed DOM is a ToolWindow instead of AoService.
        private readonly long _zallaBexDocumentId;
        private readonly IViewLauncher _viewLauncher;
        private readonly IIniFile _iniFile;
        private readonly IGlobalTradingPreferences _globalTradingPreferences;
        private readonly ISymbolSupervisor _symbolSupervisor;
        private readonly ITradingEnablementsHolder _tradingEnablementsHolder;
        private readonly IEnablementProvider _enablementProvider;
        private readonly BestBidAskCellColorProvider _colorProvider;
        /// <summary>
        /// One entry per symbol added through AddSymbol or restored by Deserialize. True means the
        /// view should be open, so RestoreDetailedDomViews and updateDetailedDomView reopen it; the
        /// indexer reads in GetDetailedDomButtonState and updateDetailedDomView throw for a symbol
        /// that was never added.
        /// </summary>
        private readonly IDictionary<SymbolId, bool> _symbolIdToDetailedDomButtonStateMap = new Dictionary<SymbolId, bool>();

        private bool _isDetailedDomViewEnabled;
        /// <summary>
        /// Set only for the duration of the LaunchDetailedDomView call, so
        /// GetDetailedDomViewLaunchHints, called back during the launch, can find the per-symbol
        /// hints; null at all other times.
        /// </summary>
        private SymbolId _openingDetailedDomWindowId;

        /// <summary>
        /// Detailed dom is opened in non-modal child window, so we can't catch the exception in OpenDetailedDomView method.
        /// Therefore, we can't restore detailed dom launch hints into _symbolIdToDetailedDomLaunchInfoHintsMap before Detailed Dom view is opened,
        /// since the opening may be failed and we would restore the old hints from _symbolIdToDetailedDomLaunchInfoHintsMap and save it again
        /// </summary>
        public readonly Dictionary<SymbolId, DetailedDomLaunchHints> _symbolIdToDetailedDomLaunchInfoHintsMap = new Dictionary<SymbolId, DetailedDomLaunchHints>();

        /// <summary>
        /// Non-serialized dictionary.
        /// </summary>
        private readonly Dictionary<SymbolId, IDetailedDomView> _symbolIdToDetailedDomViewMap = new Dictionary<SymbolId, IDetailedDomView>();

        /// <summary>
        /// Initializes a new instance of the DetailedDomManager class.
        /// </summary>
        /// <param name="viewLauncher">The view launcher.</param>
        /// <param name="iniFile">Ini file.</param>
        /// <param name="globalTradingPreferences">Visual and trading preferences.</param>
        /// <param name="symbolSupervisor">Symbol supervisor</param>
        /// <param name="tradingEnablementsHolder">Holds trading enablements.</param>
        /// <param name="enablementProvider">Enablement provider.</param>
        /// <param name="colorProvider">BestBid best ask color provider.</param>
        /// <param name="zallaBexDocumentId">ZallaBex document id.</param>
        public DetailedDomManager(
            [NotNull][ValidatedNotNull] IViewLauncher viewLauncher,
            [NotNull][ValidatedNotNull] IIniFile iniFile,
            [NotNull][ValidatedNotNull] IGlobalTradingPreferences globalTradingPreferences,
            [NotNull][ValidatedNotNull] ISymbolSupervisor symbolSupervisor,
            [NotNull][ValidatedNotNull] ITradingEnablementsHolder tradingEnablementsHolder,
            [NotNull][ValidatedNotNull] IEnablementProvider enablementProvider,
            [NotNull][ValidatedNotNull] BestBidAskCellColorProvider colorProvider,
            long zallaBexDocumentId)
        {
            _viewLauncher = viewLauncher;
            _iniFile = iniFile;
            _globalTradingPreferences = globalTradingPreferences;
            _symbolSupervisor = symbolSupervisor;
            _tradingEnablementsHolder = tradingEnablementsHolder;
            _enablementProvider = enablementProvider;
            _colorProvider = colorProvider;
            _zallaBexDocumentId = zallaBexDocumentId;
        }

        /// <summary>
        /// Occurs when DetailedDomButtonStateManager DomViewAvailabilityChange is changed.
        /// </summary>
        public event EventHandler<EventArgs> DetailedDomViewAvailabilityChanged;

        /// <summary>
        /// Occurs when Detailed dom button sate changes
        /// </summary>
        public event EventHandler<EventArgs> DetailedDomButtonStateChanged;

        /// <summary>
        /// Gets a value indicating whether DomViewAvailability is set.
        /// </summary>
        public bool IsDomViewAvailable { get; private set; }

        /// <summary>
        /// Adds symbol.
        /// </summary>
        /// <param name="symbolId">The symbol id.</param>
        public void AddSymbol(SymbolId symbolId)
        {
            // A repeated add is logged and ignored rather than resetting the stored state to
            // false.
            if (_symbolIdToDetailedDomButtonStateMap.ContainsKey(symbolId))
            {
                Log.Error("[DetailedDomButtonStateManager.AddSymbol] Symbol {0} has been already added.", symbolId);
                return;
            }

            _symbolIdToDetailedDomButtonStateMap.Add(symbolId, false);
        }
        /// <summary>
        /// Replaces symbol.
        /// </summary>
        /// <param name="symbolId">The symbol identifier.</param>
        public void ReplaceSymbol(SymbolId symbolId)
        {
            updateDetailedDomView(symbolId);
        }

        /// <summary>
        /// Removes symbol.
        /// </summary>
        /// <param name="symbolId">The symbol id.</param>
        public void RemoveSymbol(SymbolId symbolId)
        {
            // Close first so the window's layout is captured into the hints map before the button
            // entry disappears; the hints entry itself is kept.
            CloseDetailedDomView(symbolId);
            _symbolIdToDetailedDomButtonStateMap.Remove(symbolId);
        }

        /// <summary>
        /// Gets the state of detailed dom button.
        /// </summary>
        /// <param name="symbolId">The symbol id.</param>
        /// <returns>The value indicates whether detailed dom is opened.</returns>
        public bool GetDetailedDomButtonState(SymbolId symbolId)
        {
            return _symbolIdToDetailedDomButtonStateMap[symbolId];
        }

        /// <summary>
        /// Gets global detailed dom view launch hints. Hints aren't symbol-related.
        /// </summary>
        /// <returns>Global detailed dom view launch hints.</returns>
        public DetailedDomLaunchHints GetDetailedDomViewLaunchHints()
        {
            DetailedDomLaunchHints hints = null;
            // Outside a launch no symbol is known, so only the global INI values apply.
            if (_openingDetailedDomWindowId != null)
            {
                _symbolIdToDetailedDomLaunchInfoHintsMap.TryGetValue(_openingDetailedDomWindowId, out hints);
            }

            if (hints == null)
            {
                // Fallback from the INI file: any value other than "Yes" means horizontal, and a
                // missing or unparsable size leaves 0 (for example "abc" gives width 0).
                var isVerticalLayout = _iniFile.GetValue(DETAILED_DOM_INI_SECTION_NAME, IS_VERTICAL_LAYOUT_INI_PARAMETER_NAME, "No", IniFileIdentifier.None) == "Yes";
                var widthAsString = _iniFile.GetValue(DETAILED_DOM_INI_SECTION_NAME, HORIZONTAL_SIZE_PARAMETER_NAME, "0", IniFileIdentifier.None);
                var width = 0;
                int.TryParse(widthAsString, out width);
                var heightAsString = _iniFile.GetValue(DETAILED_DOM_INI_SECTION_NAME, VERTICAL_SIZE_INI_PARAMETER_NAME, "0", IniFileIdentifier.None);
                var height = 0;
                int.TryParse(heightAsString, out height);

                // Default rectangle and false for the in-page flag, since the INI file stores only
                // layout and sizes.
                hints = new DetailedDomLaunchHints(isVerticalLayout, width, height, default(System.Drawing.Rectangle), false);
            }

            return hints;
        }

        /// <summary>
        /// Sets the selected price.
        /// </summary>
        /// <param name="symbolId">The symbol identifier.</param>
        /// <param name="priceKey">Price key.</param>
        /// <param name="distance">Distance between the existing price and the origin one.</param>
        public void SetSelectedPrice(SymbolId symbolId, PriceKey priceKey, int distance)
        {
            IDetailedDomView detailedDomView;
            if (!_symbolIdToDetailedDomViewMap.TryGetValue(symbolId, out detailedDomView))
            {
                return;
            }

            // A non-custom key with zero distance is the origin price, so the view drops its
            // selection instead of pinning that price.
            if (!priceKey.IsCustom && distance == 0)
            {
                detailedDomView.ResetSelectedPrice();
                return;
            }

            detailedDomView.SetSelectedPrice(priceKey.PriceValue);
        }
        /// <summary>
        /// Opens detailed DOM view.
        /// </summary>
        /// <param name="symbolId">The symbol id.</param>
        public void OpenDetailedDomView(SymbolId symbolId)
        {
            // Such view is already opened for the passed symbol id.
            if (_symbolIdToDetailedDomViewMap.ContainsKey(symbolId))
            {
                return;
            }

            var symbol = _symbolSupervisor.GetSymbolSpecification(symbolId);
            // Unresolved symbols are let through and only a resolved symbol without a detailed
            // book or exchange enablement is refused; updateDetailedDomView later clears or closes
            // the view once resolution completes.
            if (symbol.ResolveState == ResolveState.Resolved &&
                (!symbol.HasDetailedOrderBook || !_enablementProvider.IsExchangeDetailedDomEnabled(symbol.ExchangeId)))
            {
                return;
            }

            IDetailedDomView detailedDomView;
            try
            {
                // Remember the passed symbol id here, 'cause main window will proceed WindowOpened and BEFORE it OpenDetailedDomView method inside called.
                // But we have to restore this dictionary in WindowOpened, since we can't catch exceptions if Detailed DOM is opened in a child window.
                _openingDetailedDomWindowId = symbolId;
                detailedDomView = _viewLauncher.LaunchDetailedDomView(_zallaBexDocumentId);
            }
            finally
            {
                // Cleared in finally so a throwing launch cannot leave later hint lookups tied to
                // this symbol.
                _openingDetailedDomWindowId = null;
            }

            // Update DetailedDomViewState according to the launching result.
            setDetailedDomButtonState(symbolId, detailedDomView != null);
            if (detailedDomView == null)
            {
                return;
            }

            _symbolIdToDetailedDomViewMap[symbolId] = detailedDomView;
            // Subscribed after the map insert so a close reported by the view can find its symbol;
            // removeDetailedDomView unsubscribes.
            detailedDomView.Closing += onDetailedDomViewClosing;
            // With no account selected the view keeps its own account until
            // OnTradingAccountChanged.
            if (_tradingEnablementsHolder.AccountId != null)
            {
                detailedDomView.SetAccount(_tradingEnablementsHolder.AccountId.GatewayAccountId, string.Empty);
            }

            var colors = _colorProvider.GetColors(symbolId);
            detailedDomView.SetColorSettings(colors);

            detailedDomView.SetSymbol(symbol.FullSymbol);

            // detail dom has share scale option, and we have to mark no selected price
            detailedDomView.ResetSelectedPrice();
        }

        /// <summary>
        /// Closes detailed DOM view.
        /// </summary>
        /// <param name="symbolId">The symbol id.</param>
        public void CloseDetailedDomView(SymbolId symbolId)
        {
            closeDetailedDomView(symbolId);
            // Unlike the closing handler, no DetailedDomButtonStateChanged event is raised here.
            setDetailedDomButtonState(symbolId, false);
        }

        /// <summary>
        /// Auto-opens earlier opened detailed DOM views.
        /// </summary>
        public void RestoreDetailedDomViews()
        {
            // Copied because OpenDetailedDomView writes to the button map while it is being
            // enumerated.
            var symbolIdToDetailedDomButtonStateMap = new Dictionary<SymbolId, bool>(_symbolIdToDetailedDomButtonStateMap);
            foreach (var symbolIdToDetailedDomButtonStateEntry in symbolIdToDetailedDomButtonStateMap)
            {
                if (symbolIdToDetailedDomButtonStateEntry.Value)
                {
                    OpenDetailedDomView(symbolIdToDetailedDomButtonStateEntry.Key);
                }
            }
        }
        /// <summary>
        /// Closes all opened DetailedDomView instances.
        /// </summary>
        public void CloseDetailedDomViews()
        {
            // Copied because closeDetailedDomView removes entries from the view map. Button states
            // are left unchanged so the views can be restored later.
            var symbolIds = new List<SymbolId>(_symbolIdToDetailedDomViewMap.Keys);
            foreach (var symbolId in symbolIds)
            {
                closeDetailedDomView(symbolId);
            }
        }

        /// <summary>
        /// Serializes this instance of the DetailedDomManager class.
        /// </summary>
        /// <param name="archive">The archive.</param>
        public void Serialize(IBitWriter archive)
        {
            Log.Debug("[DetailedDomButtonStateManager.Serialize] Started. Version: {0}.", SERIALIZATION_VERSION);

            QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");
            archive.WriteByte(SERIALIZATION_VERSION);
            // Serializing also refreshes the hints map and INI values from every open view.
            serializeRecentVersion(archive);

            Log.Debug("[DetailedDomButtonStateManager.Serialize] Finished.");
        }

        /// <summary>
        /// Deserializes this instance of the DetailedDomManager.
        /// </summary>
        /// <param name="archive">The archive.</param>
        public void Deserialize(IBitReader archive)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");
            var version = archive.ReadByte();
            Log.Info("[DetailedDomButtonStateManager.Deserialize] Started. Version: {0}.", version);

            if (version == 0x00)
            {
                deserializeVersion0(archive);
            }
            else
            {
                QUAREVIAUtils.Verify(
                    false,
                    "Not supported serialization version {0} of type {1}.",
                    version,
                    GetType());
            }

            // Recomputes availability after loading and raises the event only if it changed.
            setDetailedDomViewAvailableAndNotify();

            Log.Info("[DetailedDomButtonStateManager.Deserialize] Finished.");
        }

        /// <summary>
        /// Called when trading account is changed.
        /// </summary>
        public void OnTradingAccountChanged()
        {
            // As in OpenDetailedDomView, with no account selected the views keep their own account.
            if (_tradingEnablementsHolder.AccountId == null)
            {
                return;
            }

            foreach (var view in _symbolIdToDetailedDomViewMap.Values)
            {
                view.SetAccount(_tradingEnablementsHolder.AccountId.GatewayAccountId, string.Empty);
            }
        }

        /// <summary>
        /// Called when trading preferences are changed.
        /// </summary>
        public void OnTradingPreferencesChanged()
        {
            // Closing happens before recoloring, so only views that remain available get new
            // colors.
            closeDetailedDomViewsAndNotify();
            updateDetailedDomViewsColors();
        }

        /// <summary>
        /// Called when grid style is changed.
        /// </summary>
        public void OnGridStyleChanged()
        {
            updateDetailedDomViewsColors();
        }

        /// <summary>
        /// Called when visual parameters are changed.
        /// </summary>
        public void OnVisualParametersChanged()
        {
            updateDetailedDomViewsColors();
        }

        /// <summary>
        /// Called when has trading columns flag is changed.
        /// </summary>
        public void OnHasTradingColumnsChanged()
        {
            closeDetailedDomViewsAndNotify();
        }

        /// <summary>
        /// Called, when enablements are changed.
        /// </summary>
        public void OnEnablementChanged()
        {
            // The cached flag must be refreshed before availability is checked below.
            _isDetailedDomViewEnabled = _enablementProvider.IsDetailedDomViewEnabled();

            // Copied because updateDetailedDomView can open or close views and change button
            // entries.
            var symbolIds = new List<SymbolId>(_symbolIdToDetailedDomButtonStateMap.Keys);
            foreach (var symbolId in symbolIds)
            {
                updateDetailedDomView(symbolId);
            }

            closeDetailedDomViewsAndNotify();
        }

        /// <summary>
        /// Closes the opened detailed DOM.
        /// </summary>
        public void Dispose()
        {
            CloseDetailedDomViews();
        }

        /// <summary>
        /// Deserializes object.
        /// </summary>
        /// <param name="archive">The archive.</param>
        private void deserializeVersion0(IBitReader archive)
        {
            // Replaces the whole state; symbols present before loading but missing from the
            // archive lose their entry. Duplicate ids in the archive make Add throw.
            _symbolIdToDetailedDomButtonStateMap.Clear();
            var recordCount = ArchiveUtils.ReadInt32(archive);
            for (var i = 0; i < recordCount; i++)
            {
                var id = new SymbolId(archive);
                var state = archive.ReadBool();
                _symbolIdToDetailedDomButtonStateMap.Add(id, state);
            }

            _symbolIdToDetailedDomLaunchInfoHintsMap.Clear();
            recordCount = ArchiveUtils.ReadInt32(archive);
            for (var i = 0; i < recordCount; i++)
            {
                var id = new SymbolId(archive);
                var hints = new DetailedDomLaunchHints(archive);
                _symbolIdToDetailedDomLaunchInfoHintsMap.Add(id, hints);
            }
        }

        /// <summary>
        /// Serializes DetailedDomManager of the most recent version.
        /// </summary>
        /// <param name="archive">
        /// The archive to store.
        /// </param>
        private void serializeRecentVersion(IBitWriter archive)
        {
            ArchiveUtils.WriteInt32(archive, _symbolIdToDetailedDomButtonStateMap.Count);
            foreach (var entry in _symbolIdToDetailedDomButtonStateMap)
            {
                entry.Key.Serialize(archive);
                archive.WriteBool(_symbolIdToDetailedDomButtonStateMap[entry.Key]);
            }

            // Writes the current geometry of open views into the hints map before the map is
            // counted, so open windows save their latest layout.
            foreach (var entry in _symbolIdToDetailedDomViewMap)
            {
                updateDetailedDomLaunchInfoHints(entry.Key, entry.Value);
            }

            ArchiveUtils.WriteInt32(archive, _symbolIdToDetailedDomLaunchInfoHintsMap.Count);
            foreach (var entry in _symbolIdToDetailedDomLaunchInfoHintsMap)
            {
                entry.Key.Serialize(archive);
                entry.Value.Serialize(archive);
            }
        }

        /// <summary>
        /// Updates detailed DOM views' colors.
        /// </summary>
        private void updateDetailedDomViewsColors()
        {
            foreach (var symbolIdToDetailedDomViewEntry in _symbolIdToDetailedDomViewMap)
            {
                var colors = _colorProvider.GetColors(symbolIdToDetailedDomViewEntry.Key);
                symbolIdToDetailedDomViewEntry.Value.SetColorSettings(colors);
            }
        }

        /// <summary>
        /// Sets new state for Detailed dom button
        /// </summary>
        /// <param name="symbolId">The symbol id.</param>
        /// <param name="state">New buttonState.</param>
        private void setDetailedDomButtonState(SymbolId symbolId, bool state)
        {
            _symbolIdToDetailedDomButtonStateMap[symbolId] = state;
        }

        /// <summary>
        /// Updates symbol in the detailed dom.
        /// </summary>
        /// <param name="symbolId">The symbol identifier.</param>
        private void updateDetailedDomView(SymbolId symbolId)
        {
            var symbol = _symbolSupervisor.GetSymbolSpecification(symbolId);

            IDetailedDomView detailedDomView;
            if (_symbolIdToDetailedDomViewMap.TryGetValue(symbolId, out detailedDomView))
            {
                // Symbol still resolving: the view stays open but is blanked until resolution.
                if (symbol.ResolveState == ResolveState.NotStarted || symbol.ResolveState == ResolveState.InProgress)
                {
                    detailedDomView.SetSymbol(string.Empty);
                }
                else if (symbol.ResolveState != ResolveState.Resolved || !symbol.HasDetailedOrderBook || !_enablementProvider.IsExchangeDetailedDomEnabled(symbol.ExchangeId))
                {
                    // Resolution failed or detailed DOM is no longer allowed; the button state is
                    // left as is so a later resolve can reopen it.
                    closeDetailedDomView(symbolId);
                }
                else
                {
                    detailedDomView.SetSymbol(symbol.FullSymbol);
                }
            }
            else
            {
                // Reopens only views the user left open, the button state being true.
                if (symbol.ResolveState == ResolveState.Resolved &&
                     symbol.HasDetailedOrderBook &&
                     _enablementProvider.IsExchangeDetailedDomEnabled(symbol.ExchangeId) &&
                     _symbolIdToDetailedDomButtonStateMap[symbolId])
                {
                    OpenDetailedDomView(symbolId);
                }
            }
        }

        /// <summary>
        /// Closes DetailedDomView.
        /// </summary>
        /// <param name="symbolId">The symbol identifier.</param>
        private void closeDetailedDomView(SymbolId symbolId)
        {
            var detailedDomView = removeDetailedDomView(symbolId);
            if (detailedDomView == null)
            {
                return;
            }

            // Removed from the map and unsubscribed before Close, so the Closing handler does not
            // also process this view.
            detailedDomView.Close();
        }

        private void updateDetailedDomLaunchInfoHints(SymbolId symbolId, IDetailedDomView view)
        {
            var hints = new DetailedDomLaunchHints(
                view.IsVerticalLayout,
                view.WidthForHorizontalLayout,
                view.HeightForVerticalLayout,
                view.Rectangle,
                view.IsInPage);
            _symbolIdToDetailedDomLaunchInfoHintsMap[symbolId] = hints;
            // The last saved view also becomes the global default used for symbols without hints.
            _iniFile.SetValue(DETAILED_DOM_INI_SECTION_NAME, IS_VERTICAL_LAYOUT_INI_PARAMETER_NAME, view.IsVerticalLayout ? "Yes" : "No", IniFileIdentifier.None);
            _iniFile.SetValue(DETAILED_DOM_INI_SECTION_NAME, HORIZONTAL_SIZE_PARAMETER_NAME, view.WidthForHorizontalLayout.ToString(), IniFileIdentifier.None);
            _iniFile.SetValue(DETAILED_DOM_INI_SECTION_NAME, VERTICAL_SIZE_INI_PARAMETER_NAME, view.HeightForVerticalLayout.ToString(), IniFileIdentifier.None);
        }

        /// <summary>
        /// Handles detail dom view closing.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The argument.</param>
        private void onDetailedDomViewClosing(object sender, EventArgs e)
        {
            var view = (IDetailedDomView)sender;
            // Returns right after removing, so the map is not enumerated after it has been
            // changed.
            foreach (var symbolIdToDetailedDomViewEntry in _symbolIdToDetailedDomViewMap)
            {
                if (symbolIdToDetailedDomViewEntry.Value.Equals(view))
                {
                    removeDetailedDomView(symbolIdToDetailedDomViewEntry.Key);
                    setDetailedDomButtonState(symbolIdToDetailedDomViewEntry.Key, false);
                    EventsHelper.InvokeEventHandler(DetailedDomButtonStateChanged, this, EventArgs.Empty);
                    return;
                }
            }
        }

        /// <summary>
        /// Removes DetailedDomView from _symbolIdToDetailedDomViewMap and updates hints.
        /// </summary>
        /// <param name="symbolId">The symbol identifier.</param>
        /// <returns>Removed view.</returns>
        private IDetailedDomView removeDetailedDomView(SymbolId symbolId)
        {
            IDetailedDomView view;
            if (_symbolIdToDetailedDomViewMap.TryGetValue(symbolId, out view))
            {
                updateDetailedDomLaunchInfoHints(symbolId, view);
                _symbolIdToDetailedDomViewMap.Remove(symbolId);
                view.Closing -= onDetailedDomViewClosing;
            }

            return view;
        }

        /// <summary>
        /// Closes detailed dom Views and reset button state, when visual or trading preferences are changed.
        /// </summary>
        private void closeDetailedDomViewsAndResetButtonsState()
        {
            // Only when the view is unavailable; otherwise open views and button states are kept.
            // Buttons are reset first so closing does not leave them marked open.
            if (!isDomViewAvailable())
            {
                var symbolIds = new List<SymbolId>(_symbolIdToDetailedDomButtonStateMap.Keys);
                foreach (var symbolId in symbolIds)
                {
                    setDetailedDomButtonState(symbolId, false);
                }

                CloseDetailedDomViews();
            }
        }

        /// <summary>
        /// Returns a value indicating whether detailed DOM view is available according to enablements and visual and trading preferences.
        /// </summary>
        /// <returns>The value indicating whether detailed DOM view is available.</returns>
        private bool isDomViewAvailable()
        {
            return _isDetailedDomViewEnabled &&
                _globalTradingPreferences.ShowDetailedDomView &&
                _tradingEnablementsHolder.HasTradingColumns;
        }

        /// <summary>
        /// Close opened detail dom views and notify detail dome view.
        /// </summary>
        private void closeDetailedDomViewsAndNotify()
        {
            closeDetailedDomViewsAndResetButtonsState();
            setDetailedDomViewAvailableAndNotify();
        }

        /// <summary>
        /// Set detailed dom view availability flag and notify subscribers.
        /// </summary>
        private void setDetailedDomViewAvailableAndNotify()
        {
            // The event fires only on a real change of the computed flag.
            if (IsDomViewAvailable != isDomViewAvailable())
            {
                IsDomViewAvailable = isDomViewAvailable();
                EventsHelper.InvokeEventHandler(DetailedDomViewAvailabilityChanged, this, EventArgs.Empty);
            }
        }
    }
}
