/*
 * A Windows Forms control for searching symbols against a data source. It first fetches search
 * conditions in the background, then enables the search box, the filter drop-down and the category
 * browser, and runs each search off the UI thread. Background work starts through delegate
 * BeginInvoke, and the callbacks marshal back to the UI thread through the captured
 * SynchronizationContext before they touch any control. Shared flags such as _searching,
 * _lastSearchCriteria and _isRetrievingSearchConditions let stale results be dropped and keep at
 * most one condition fetch running at a time. Initialize must be called to start the fetch; a
 * search requested before the fetch finishes is held and replayed once it completes.
 */
namespace QUAREVIA.SymbolSearch.Client
{
	using System;
	using System.Collections.Generic;
	using System.Runtime.Remoting.Messaging;
	using System.Threading;
	using System.Windows.Forms;

	using QUAREVIA.Framework.Core.UnicasterContract;
	using QUAREVIA.Framework.Core.Utility;
	using QUAREVIA.Framework.Domain.Data;
	using QUAREVIA.Market.Client.ImsConnection;
	using QUAREVIA.Market.Domain.Metadata.Protocol;
	using QUAREVIA.Market.Domain.Metadata.Protocol.Enums;
	using QUAREVIA.SymbolSearch.Client.Layout;
	using QUAREVIA.SymbolSearch.Client.Properties;
	using QUAREVIA.SymbolSearch.Client.Tokening;

	public class SymbolSearchControl : UserControl
	{
		/// <summary>
		/// Tick period in milliseconds for the timer that refreshes the Clear button state.
		/// </summary>
		internal const int UI_UPDATE_TIMER_INTERVAL = 300;
		/// <summary>
		/// Property names read from each filter object bound to the "search in" drop-down: the id
		/// becomes the selected value, the name is what is shown.
		/// </summary>
		private const string FILTER_ID_FIELD = "FilterId";
		private const string FILTER_NAME_FIELD = "Name";
		private const int LEFT_PANEL_MIN_SIZE = 280;
		private const int RIGHT_PANEL_MIN_SIZE = 200;
		private const string WINDOW_TITLE_STATUS_FORMAT = "[{0}]";
		/// <summary>
		/// Matched case-insensitively against filter names to choose the filter used in EnabledOnly
		/// view mode.
		/// </summary>
		private const string ENABLED_FILTER_NAME = "Enabled";

		private bool _disposed;
		private bool _searching;
		private LayoutManager _layoutManager;
		/// <summary>
		/// The criteria of the most recently started search. Callbacks compare their own criteria
		/// with it, so a result that belongs to an older search is dropped.
		/// </summary>
		private SearchCriteria _lastSearchCriteria;
		/// <summary>
		/// Cached result of updateSearchAllowedState; it also mirrors the Search button's Enabled
		/// state.
		/// </summary>
		private bool _isSearchAllowed;
		/// <summary>
		/// Set once a search completes and cleared by clearSearch. While it is set, changing the
		/// checked categories re-runs the search even when a term is typed.
		/// </summary>
		private bool _isInSearchRefiningMode;
		/// <summary>
		/// Text shown in the title while connected; null means the plain connected status is shown
		/// instead.
		/// </summary>
		private string _actionInProgress;
		/// <summary>
		/// Null until first read; the connectionStatus getter then fills it from the data source,
		/// and connectionStatusChanged keeps it up to date afterwards.
		/// </summary>
		private ConnectionStatus? _connectionStatus;
		/// <summary>
		/// Becomes true on the first successful condition fetch and is never reset; it gates Search
		/// and the retry logic.
		/// </summary>
		private bool _searchConditionsRetrieved;
		private readonly SymbolSearchDataSource _dataSource;

		/// <summary>
		/// If value is 0 then the refetch search conditions operation is not in progress.
		/// If value is 1 then the refetch search conditions operation is in progress.
		/// </summary>
		private int _isRetrievingSearchConditions;

		private System.Windows.Forms.Timer _uiUpdateTimer;
		/// <summary>
		/// Set when a search is requested while another one is running. Several such requests
		/// collapse into a single follow-up search.
		/// </summary>
		private bool _doDeferredSearch;
		/// <summary>
		/// The term passed to Search before conditions were retrieved. It is replayed when the
		/// fetch completes. An empty string still counts as pending and only clears the search.
		/// </summary>
		private string _pendingSearchTerm;
		/// <summary>
		/// Captured in the constructor. If it is null, safeSyncContextSend ignores every callback,
		/// so background results and connection changes never reach the UI.
		/// </summary>
		private readonly SynchronizationContext _syncContext;

		private System.ComponentModel.IContainer components;
		private DevExpress.LookAndFeel.DefaultLookAndFeel defaultLookAndFeel;
		private SymbolBrowserControl symbolBrowserControl;
		private QUAREVIA.Framework.UI.Controls.ComboBox.DropDownList searchInDropDownList;
		private QUAREVIA.Framework.UI.Controls.TextBox.TextEntryFieldClearMark searchQueryTextBox;
		private QUAREVIA.Framework.UI.Controls.InformationBar.InformationBar mainInformationBar;
		private QUAREVIA.Framework.UI.Controls.Splitter.SplitContainer innerSplitContainer;
		private SearchResultControl searchResultControl;
		private QUAREVIA.Framework.UI.Controls.Button.Button clearSearchButton;
		private System.Windows.Forms.Label syntaxHintLeftLabel;
		private QUAREVIA.Framework.UI.Controls.Button.Button searchButton;
		private System.Windows.Forms.Panel mainPanel;
		private System.Windows.Forms.Label searchInLabel;

		/// <summary>
		/// Forwards subscriptions directly to the result control's event; this control never raises
		/// it itself.
		/// </summary>
		public event EventHandler<SymbolListUserCommandEventArgs> UserCommand
		{
			add
			{
				SearchResultControl.UserCommand += value;
			}
			remove
			{
				SearchResultControl.UserCommand -= value;
			}
		}

		public event EventHandler<TitleChangedEventArgs> TitleChanged;
		internal event EventHandler<OperationStateChangedEventArgs> RetrieveSearchConditionsStateChanged;
		internal event EventHandler<SearchStateChangedEventArgs> SearchStateChanged;

		public SymbolSearchControl()
			: this(new SymbolSearchDataSource())
		{
		}

		public SymbolSearchControl(SymbolSearchDataSource dataSource)
		{
			// The data source is required because every search and status query goes through it.
			QUAREVIAUtils.VerifyArgumentNotNull(dataSource, "dataSource");
			this.InitializeComponent();
			customizeLook();

			// Clears the information bar and the grid before any data exists, so the control opens
			// empty.
			clearSearchResult();

			// This must run on the UI thread, because this context is later used to post
			// background results back to it.
			_syncContext = SynchronizationContext.Current;
			_dataSource = dataSource;
			// Both handlers are removed in Dispose. Left attached, the data source would keep
			// calling into a disposed control.
			_dataSource.ConnectionStatusChanged += this.connectionStatusChanged;
			_dataSource.SystemWidePreferencesUpdated += this.systemWidePreferencesUpdated;
		}

		/// <summary>
		/// Created lazily on first use, so building the control costs nothing if layout is never
		/// loaded or saved.
		/// </summary>
		private LayoutManager layoutManager
		{
			get
			{
				if (_layoutManager == null)
				{
					_layoutManager = new LayoutManager(this);
				}

				return _layoutManager;
			}
		}

		internal SymbolSearchDataSource DataSource
		{
			get
			{
				return _dataSource;
			}
		}

		private ConnectionStatus connectionStatus
		{
			get
			{
				if (!_connectionStatus.HasValue)
				{
					_connectionStatus = _dataSource.ConnectionStatus;
				}

				return _connectionStatus.Value;
			}
			set
			{
				_connectionStatus = value;
			}
		}

		internal SearchResultControl SearchResultControl
		{
			get
			{
				return searchResultControl;
			}
		}

		internal SymbolBrowserControl SymbolBrowserControl
		{
			get
			{
				return symbolBrowserControl;
			}
		}

		internal QUAREVIA.Framework.UI.Controls.Splitter.SplitContainer InnerSplitContainer
		{
			get
			{
				return innerSplitContainer;
			}
		}

		internal TextBox SearchQueryTextBox
		{
			get
			{
				return searchQueryTextBox;
			}
		}

		internal Button SearchButton
		{
			get
			{
				return searchButton;
			}
		}

		internal QUAREVIA.Framework.UI.Controls.InformationBar.InformationBar MainInformationBar
		{
			get
			{
				return mainInformationBar;
			}
		}

		internal Button ClearSearchButton
		{
			get
			{
				return clearSearchButton;
			}
		}

		internal QUAREVIA.Framework.UI.Controls.ComboBox.DropDownList SearchInDropDownList
		{
			get
			{
				return searchInDropDownList;
			}
		}

		public string SelectedQuareviaSymbolName
		{
			get
			{
				return searchResultControl.SelectedQuareviaSymbolName;
			}
		}

		/// <summary>
		/// Selecting an empty term only resets the inputs and starts no search.
		/// </summary>
		public void Search(string searchTerm)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(searchTerm, "searchTerm");

			// Before conditions arrive, the controls have no filters or categories, so the term is
			// stored instead. Only the last term passed in is kept.
			if (_searchConditionsRetrieved)
			{
				// The text, the filter and the categories are reset first, so the new search uses
				// only the given term.
				clearSearch();
				if (!string.IsNullOrEmpty(searchTerm))
				{
					this.searchQueryTextBox.Text = searchTerm;
					onSearchRequested();
				}
			}
			else
			{
				_pendingSearchTerm = searchTerm;
			}
		}

		public void Initialize()
		{
			// Starts the background fetch. The panel stays disabled until it completes, after
			// which populateControls fills the inputs.
			retrieveSearchConditionsAsync();

			// EnabledOnly hides the filter choice; getFiltersForSearch then always searches with
			// the filter named "Enabled".
			switch (this.DataSource.GetSymbolSearchViewMode())
			{
				case SymbolSearchViewMode.Normal:
					this.searchInDropDownList.Visible = true;
					this.searchInLabel.Visible = true;
					break;
				case SymbolSearchViewMode.EnabledOnly:
					this.searchInDropDownList.Visible = false;
					this.searchInLabel.Visible = false;
					break;
			}

			this.searchResultControl.SetSymbolSearchDataSource(this.DataSource);
		}

		public void FlushCategoryCache()
		{
			this.DataSource.FlushCategoryCache();
		}

		public void ShowPrintPreview(SimplePrintSettings settings)
		{
			PrintBiz.Default.ShowPrintPreview(this.SearchResultControl.SymbolsGridView.GridControl, settings);
		}

		public void Print(SimplePrintSettings settings)
		{
			PrintBiz.Default.Print(this.SearchResultControl.SymbolsGridView.GridControl, settings);
		}

		/// <summary>
		/// Initializes the control with previously remembered layout.
		/// </summary>
		/// <param name="layout">User's preferred layout in string format.</param>
		/// <remarks>
		/// The method should be called before any search was performed to achieve expected results.
		/// </remarks>
		public void InitializeLayout(string layout)
		{
			// Layout errors are logged and swallowed, so a damaged saved layout leaves the default
			// layout in place; fatal exceptions still propagate.
			try
			{
				this.layoutManager.SetLayoutFromString(layout);
				initializeLayout();
			}
			catch (Exception ex)
			{
				QUAREVIAUtils.RethrowIfFatal(ex);
				Log.Error(ex, "Failed to load layout configuration.");
			}
		}

		/// <summary>
		/// Initializes the control with previously remembered layout from file.
		/// </summary>
		/// <remarks>
		/// The method should be called before any search was performed to achieve expected results.
		/// </remarks>
		public void InitializeLayout()
		{
			try
			{
				this.layoutManager.LoadLayoutFromFile(this.DataSource.GetPreferencesFilePath());
				initializeLayout();
			}
			catch (Exception ex)
			{
				QUAREVIAUtils.RethrowIfFatal(ex);
				Log.Error(ex, "Failed to load layout configuration from file.");
			}
		}

		/// <summary>
		/// Saves current layout and serializes it into string.
		/// </summary>
		/// <returns>String holding serialized layout.</returns>
		public string GetLayoutAsString()
		{
			try
			{
				// Control and grid state is pushed into the layout manager first, so the string
				// reflects what is on screen now.
				saveLayout();

				return this.layoutManager.GetLayoutAsString();
			}
			catch (Exception ex)
			{
				QUAREVIAUtils.RethrowIfFatal(ex);
				Log.Error(ex, "Failed to get layout as string.");
			}

			// Reached only after a logged failure. Callers get an empty string, not an exception.
			return string.Empty;
		}

		/// <summary>
		/// Saves current layout in file.
		/// </summary>
		public void SaveLayout()
		{
			try
			{
				saveLayout();

				// Uses the same preferences path as the parameterless InitializeLayout, so a save
				// followed by a load round-trips.
				this.layoutManager.SaveLayoutToFile(this.DataSource.GetPreferencesFilePath());
			}
			catch (Exception ex)
			{
				QUAREVIAUtils.RethrowIfFatal(ex);
				Log.Error(ex, "Failed to save layout configuration.");
			}
		}

		private void customizeLook()
		{
			this.InnerSplitContainer.Panel1MinSize = LEFT_PANEL_MIN_SIZE;
			this.InnerSplitContainer.Panel2MinSize = RIGHT_PANEL_MIN_SIZE;

			// Replaces the skin name set in InitializeComponent, so the skin name used at run time
			// is the one from this call.
			this.defaultLookAndFeel.LookAndFeel.SkinName = DevExpressSkinUtility.BlackSkin;
		}

		private void populateControls()
		{
			// With a minimum length of 3, the hint is built from SyntaxHintFormatMin with 3 and
			// the basic hint text. A minimum of 0 shows only the basic hint.
			if (this.DataSource.GetMinSearchStringLength() > 0)
			{
				this.syntaxHintLeftLabel.Text = string.Format(Resources.SyntaxHintFormatMin, this.DataSource.GetMinSearchStringLength(), Resources.SyntaxHint);
			}
			else
			{
				this.syntaxHintLeftLabel.Text = Resources.SyntaxHint;
			}

			this.searchInDropDownList.ValueMember = FILTER_ID_FIELD;
			this.searchInDropDownList.DisplayMember = FILTER_NAME_FIELD;
			// Binding happens only here, after conditions are retrieved, because the filter list
			// comes from them.
			this.searchInDropDownList.DataSource = _dataSource.GetServerSideFilters();

			this.symbolBrowserControl.Populate(this.DataSource);
		}

		private void processEscape()
		{
			// Escape closes only messages the user is allowed to close.
			if (this.mainInformationBar.ClosableByUser)
			{
				this.mainInformationBar.Close();
			}
		}

		private void safeSyncContextSend(SendOrPostCallback @delegate)
		{
			// Send blocks the calling background thread until the UI thread has run the delegate.
			// Once disposed, or without a context, the delegate is dropped.
			if (!_disposed && _syncContext != null)
			{
				_syncContext.Send(@delegate, null);
			}
		}

		/// <summary>
		/// Maps the connection status to a bracketed title. For example, Connected while categories
		/// load gives "[" + LoadingCategories + "]", and Disconnected gives "[" +
		/// StatusDisconnected + "]".
		/// </summary>
		private void updateTitle()
		{
			string actionInProgress = null;

			switch (this.connectionStatus)
			{
				case ConnectionStatus.Connected:
					actionInProgress = string.IsNullOrEmpty(_actionInProgress) ? Resources.StatusConnected : _actionInProgress;
					break;
				case ConnectionStatus.Failed:
				case ConnectionStatus.Disconnected:
					actionInProgress = Resources.StatusDisconnected;
					break;
				case ConnectionStatus.Connecting:
				case ConnectionStatus.AuthenticationInProgress:
				case ConnectionStatus.CommunicationsInitializing:
					actionInProgress = Resources.StatusConnecting;
					break;
			}

			// A status not handled above leaves the title null, and the event is still raised with
			// that null title.
			string title = null;
			if (!string.IsNullOrEmpty(actionInProgress))
			{
				title = string.Format(WINDOW_TITLE_STATUS_FORMAT, actionInProgress);
			}

			onTitleChanged(new TitleChangedEventArgs(title));
		}

		private void initializeAndStartUiUpdateTimer()
		{
			// A Windows Forms timer, so ticks run on the UI thread. It is created in OnLoad and
			// stopped in Dispose.
			this._uiUpdateTimer = new System.Windows.Forms.Timer();
			this._uiUpdateTimer.Interval = UI_UPDATE_TIMER_INTERVAL;
			this._uiUpdateTimer.Tick += this.uiUpdateTimerTick;
			this._uiUpdateTimer.Start();
		}

		/// <summary>
		/// Stops the timer and detaches its handler; the method does nothing if OnLoad never ran.
		/// </summary>
		private void uninitializeAndStartUiUpdateTimer()
		{
			if (this._uiUpdateTimer != null)
			{
				this._uiUpdateTimer.Stop();
				this._uiUpdateTimer.Tick -= this.uiUpdateTimerTick;
			}
		}

		private void initializeLayout()
		{
			// Control positions are restored before the result grid reads its own layout from the
			// same manager.
			this.layoutManager.RestoreControlsLayout();
			this.SearchResultControl.InitializeLayout(this.layoutManager);
		}

		private void saveLayout()
		{
			this.layoutManager.SaveControlsLayout();
			this.layoutManager.SaveGridLayout();
		}

		/// <summary>
		/// Runs RetrieveSearchConditions on a thread-pool thread and reports Started, Completed or
		/// Failed through onRetrieveSearchConditionStateChanged.
		/// </summary>
		private void retrieveSearchConditionsAsync()
		{
			try
			{
				// The exchange to 1 acts as a lock-free guard: a second call while a fetch is
				// running returns here, so reconnects and the retry link never start two fetches
				// at once.
				if (Interlocked.Exchange(ref _isRetrievingSearchConditions, 1) == 1)
				{
					return;
				}

				// Started is reported before the work begins, which disables the main panel and
				// shows the loading text.
				this.onRetrieveSearchConditionStateChanged(OperationState.Started, null);
				new RetrieveSearchConditionsAsync(_dataSource.RetrieveSearchConditions).
					BeginInvoke(this.retrieveSearchConditionsAsyncCallback, null);
			}
			catch (Exception ex)
			{
				// If BeginInvoke itself throws, Failed is reported here on the UI thread, and that
				// also resets the guard flag.
				QUAREVIAUtils.RethrowIfFatal(ex);
				onRetrieveSearchConditionStateChanged(OperationState.Failed, ex);
			}
		}

		/// <summary>
		/// Runs on a thread-pool thread. If the control is disposing or disposed, the result is
		/// ignored.
		/// </summary>
		private void retrieveSearchConditionsAsyncCallback(IAsyncResult asyncResult)
		{
			if (this.Disposing || _disposed) return;

			// EndInvoke rethrows any exception from RetrieveSearchConditions, so a failed fetch
			// lands in the catch below.
			try
			{
				((RetrieveSearchConditionsAsync)((AsyncResult)asyncResult).AsyncDelegate).EndInvoke(asyncResult);
				this.safeSyncContextSend(delegate(object e) { onRetrieveSearchConditionStateChanged(OperationState.Completed, null); });
			}
			catch (Exception ex)
			{
				QUAREVIAUtils.RethrowIfFatal(ex);
				this.safeSyncContextSend(delegate(object e) { onRetrieveSearchConditionStateChanged(OperationState.Failed, ex); });
			}
		}

		private void onRetrieveSearchConditionStateChanged(OperationState newState, Exception exception)
		{
			// Cleared for every state so the title falls back to the connection status unless
			// Started sets the loading text again.
			_actionInProgress = null;

			switch (newState)
			{
				case OperationState.Started:
					// Inputs stay unusable until the fetch completes; a failure does not re-enable
					// them.
					this.mainPanel.Enabled = false;
					_actionInProgress = Resources.LoadingCategories;
					break;
				case OperationState.Completed:
					// The flag is reset on the UI thread as soon as the fetch ends; left set, a
					// later retry (the retry link or a reconnect) would return immediately at the
					// guard.
					Interlocked.Exchange(ref _isRetrievingSearchConditions, 0);
					// Only the first successful fetch sets up the controls, so a later fetch does
					// not reset the user's inputs.
					if (!_searchConditionsRetrieved)
					{
						_searchConditionsRetrieved = true;
						updateSearchAllowedState();
						this.mainPanel.Enabled = true;
						// populateControls runs before the pending term is replayed, so the
						// replayed search sees filled filters and categories.
						populateControls();
						this.searchQueryTextBox.Focus();
						if (_pendingSearchTerm != null)
						{
							// _searchConditionsRetrieved is already true here, so Search takes its
							// immediate path rather than storing the term again.
							Search(_pendingSearchTerm);
							_pendingSearchTerm = null;
						}
					}
					break;
				case OperationState.Failed:
					Interlocked.Exchange(ref _isRetrievingSearchConditions, 0);
					onRetrieveSearchConditionsFailure(exception);
					break;
				default:
					QUAREVIAUtils.Verify(false, "Unknown operation state: {0}", newState);
					break;
			}

			// The title is refreshed before listeners hear of the new state, so they see a title
			// that matches it.
			this.updateTitle();
			EventsHelper.InvokeEventHandler(this.RetrieveSearchConditionsStateChanged, this, new OperationStateChangedEventArgs(newState, exception));
		}

		private void onRetrieveSearchConditionsFailure(Exception exception)
		{
			// Timeouts are logged as warnings and every other failure as an error; in both cases
			// the retry message depends on the connection state.
			if (exception is TimeoutException)
			{
				Log.Warn(exception, "Retrieving search conditions failed");
			}
			else
			{
				Log.Error(exception, "Retrieving search conditions failed");
			}

			// A failure while the connection reports Connected and conditions are still missing
			// offers the retry link, so the next attempt waits for the user; on disconnect the
			// reconnect event starts the next attempt instead.
			if (this.shouldRetrieveSearchConditions())
			{
				// ParseLinks turns the link in the message into a clickable link.
				// mainInformationBarLinkClicked handles the link named "retry".
				this.mainInformationBar.ShowMessage(Resources.FailedToRetrieveSearchConditionsRetry, Framework.UI.Controls.InformationBar.InformationBarShowOptions.ParseLinks | Framework.UI.Controls.InformationBar.InformationBarShowOptions.CanCloseByNextMessage);
			}
		}

		/// <summary>
		/// True only while connected and still without conditions; both a reconnect and a failed
		/// fetch use it to decide on another attempt.
		/// </summary>
		private bool shouldRetrieveSearchConditions()
		{
			return !_searchConditionsRetrieved && this.connectionStatus == ConnectionStatus.Connected;
		}

		/// <summary>
		/// Used when the connection drops before conditions arrive, so the user is told the fetch
		/// could not happen.
		/// </summary>
		private bool shouldShowRetrieveSearchConditionsFailedMessage()
		{
			return !_searchConditionsRetrieved && (this.connectionStatus == ConnectionStatus.Disconnected || this.connectionStatus == ConnectionStatus.Failed);
		}

		private bool shouldShowSearchTermIsTooShortMessage()
		{
			// The too-short message appears only while connected and with no checked category,
			// because checked categories allow a search with any term length.
			return this.connectionStatus == ConnectionStatus.Connected
				&& !this.symbolBrowserControl.HasCheckedCategories
				&& Tokenizer.CalculateTermLength(getSearchTerm()) < this.DataSource.GetMinSearchStringLength();
		}

		private string getSearchTerm()
		{
			// Appending string.Empty turns a null Text into "", so Trim never runs on null.
			return (this.searchQueryTextBox.Text + string.Empty).Trim();
		}

		private bool shouldPerformSearch(bool showMessage)
		{
			// The user gets a message only on explicit requests (showMessage true); internal
			// re-checks stay silent.
			if (!_isSearchAllowed)
			{
				if (showMessage && this.shouldShowSearchTermIsTooShortMessage())
				{
					this.mainInformationBar.ShowMessage(Resources.SearchTermIsTooShort);
				}

				return false;
			}

			return true;
		}

		/// <summary>
		/// Builds criteria from the term, the checked categories, the filter and the exchange lists
		/// from the data source, then runs FindSymbols on a thread-pool thread.
		/// </summary>
		private void performSearchAsync()
		{
			if (!this.shouldPerformSearch(false))
			{
				return;
			}

			SearchCriteria searchCriteria = null;

			try
			{
				// Messages from the previous search are closed before the new one starts.
				this.mainInformationBar.CloseAll();

				string searchTerm = this.getSearchTerm();
				List<int> categoryIds =
					new List<int>(this.symbolBrowserControl.GetCheckedCategoriesForSearch());
				// The List constructor enumerates the lazy iterator here, so filter lookup errors
				// surface inside this try.
				List<int> filters = new List<int>(this.getFiltersForSearch());

				// The same object is stored as the latest criteria and passed as the async state,
				// so the callback can tell whether its result is still current.
				_lastSearchCriteria = searchCriteria = new SearchCriteria(
					searchTerm,
					categoryIds,
					filters,
					this.DataSource.GetPrimaryServiceEnabledExchanges(),
					this.DataSource.GetDelayedQuotesEnabledExchanges(),
					this.DataSource.GetEndOfDayDataEnabledExchanges());

				// Started sets _searching before the work is queued, so a result cannot arrive
				// while the flag is still false.
				onSearchStateChanged(OperationState.Started, searchCriteria, null, null);
				new FindSymbolsAsync(_dataSource.FindSymbols).BeginInvoke(searchCriteria,
					this.findSymbolsAsyncCallback, searchCriteria);
			}
			catch (Exception ex)
			{
				QUAREVIAUtils.RethrowIfFatal(ex);
				onSearchStateChanged(OperationState.Failed, searchCriteria, null, ex);
			}
		}

		/// <summary>
		/// Yields at most one filter id. Normal mode uses the drop-down selection, and EnabledOnly
		/// uses the filter named "Enabled". Either mode yields nothing if no match exists.
		/// </summary>
		private IEnumerable<int> getFiltersForSearch()
		{
			var viewMode = this.DataSource.GetSymbolSearchViewMode();
			switch (viewMode)
			{
				case SymbolSearchViewMode.Normal:
					{
						if (this.searchInDropDownList.SelectedItem == null)
						{
							yield break;
						}

						// SelectedValue is the FilterId member bound in populateControls, unboxed
						// to int here.
						yield return (int)this.searchInDropDownList.SelectedValue;
					}

					yield break;
				case SymbolSearchViewMode.EnabledOnly:
					{
						var enabledFilter = this.getEnabledFilter();
						if (enabledFilter == null)
						{
							yield break;
						}

						yield return enabledFilter.FilterId;
					}

					yield break;
			}

			// Reached only for a view mode other than the two handled above, since each handled
			// case ends with yield break.
			QUAREVIAUtils.Verify(false, "Unknown symbol search view mode {0}.", viewMode);
		}

		private Market.Domain.Metadata.SymbolSearch.FilterMetadata getEnabledFilter()
		{
			foreach (Market.Domain.Metadata.SymbolSearch.FilterMetadata metadata in this.DataSource.GetServerSideFilters())
			{
				// The first case-insensitive name match wins, so "ENABLED" and "enabled" both
				// match.
				if (metadata.Name.Equals(ENABLED_FILTER_NAME, StringComparison.OrdinalIgnoreCase))
				{
					return metadata;
				}
			}

			return null;
		}

		/// <summary>
		/// Runs on a thread-pool thread. The results are handed to the UI thread only if this
		/// search is still the current one.
		/// </summary>
		private void findSymbolsAsyncCallback(IAsyncResult asyncResult)
		{
			if (_disposed || this.Disposing) return;

			SearchCriteria searchCriteria = null;
			try
			{
				searchCriteria = asyncResult.AsyncState as SearchCriteria;
				// The result is dropped if the search was cancelled (_searching false) or a newer
				// search replaced _lastSearchCriteria.
				if (_searching && object.Equals(searchCriteria, _lastSearchCriteria))
				{
					SymbolSearchResponse response =
						((FindSymbolsAsync)((AsyncResult)asyncResult).AsyncDelegate).EndInvoke(asyncResult);

					// Re-checked after EndInvoke, so a cancel that happened in the meantime also
					// drops the result.
					if (_searching)
					{
						QUAREVIAUtils.Verify(response != null, "No symbol search response received");
						// The response is checked for null on this thread, so a missing response
						// becomes a Failed state through the catch below.
						this.safeSyncContextSend(delegate(object e) { onSearchStateChanged(OperationState.Completed, searchCriteria, response, null); });
					}
				}
			}
			catch (Exception ex)
			{
				QUAREVIAUtils.RethrowIfFatal(ex);
				this.safeSyncContextSend(delegate(object e) { onSearchStateChanged(OperationState.Failed, searchCriteria, null, ex); });
			}
		}

		/// <summary>
		/// The single place where search state changes. It updates the result control, _searching
		/// and focus, then raises SearchStateChanged.
		/// </summary>
		private void onSearchStateChanged(OperationState newSearchState, SearchCriteria searchCriteria,
			SymbolSearchResponse symbolSearchResponse, Exception exception)
		{
			bool searchIsGoingOn = false;
			switch (newSearchState)
			{
				case OperationState.Started:
					searchIsGoingOn = true;
					break;
				case OperationState.Completed:
					// A search requested during the last one replaces this result. The return
					// skips the UI reset because performSearchAsync has already reported Started.
					if (_doDeferredSearch)
					{
						_doDeferredSearch = false;
						// If the deferred search is no longer allowed, for example after a
						// disconnect, the finished result is shown instead.
						if (this.shouldPerformSearch(false))
						{
							performSearchAsync();
							return;
						}
					}

					onSearchCompleted(searchCriteria, symbolSearchResponse);
					break;
				// Cancelled changes no results; it only ends the searching state below.
				case OperationState.Cancelled:
					break;
				case OperationState.Failed:
					onSearchFailed(exception);
					break;
				default:
					QUAREVIAUtils.Verify(false, "Unknown search state: {0}", newSearchState);
					break;
			}

			this.SuspendLayout();
			try
			{
				this.SearchResultControl.SetControlSearchState(newSearchState);
				this.searchResultControl.SearchInProgress = searchIsGoingOn;

				// _searching stays true only for Started; every other state ends the search.
				_searching = searchIsGoingOn;
				if (!searchIsGoingOn)
				{
					this.searchQueryTextBox.Focus();
				}
			}
			finally
			{
				this.ResumeLayout();
			}

			// The event is raised after the UI is updated, so listeners see the final control
			// state.
			EventsHelper.InvokeEventHandler(this.SearchStateChanged, this, new SearchStateChangedEventArgs(newSearchState, searchCriteria, symbolSearchResponse, exception));
		}

		private void onSearchFailed(Exception exception)
		{
			// Only timeouts get a user message; other failures are only logged.
			if (exception is TimeoutException)
			{
				Log.Warn(exception, "Symbol search failed");
				this.mainInformationBar.ShowMessage(Resources.RequestTimedOut);
				return;
			}

			Log.Error(exception, "Symbol search failed");
		}

		private void onSearchCompleted(SearchCriteria searchCriteria, SymbolSearchResponse symbolSearchResponse)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(symbolSearchResponse, "symbolSearchResponse");

			// From now on, checking or unchecking categories re-runs the search automatically.
			_isInSearchRefiningMode = true;

			switch (symbolSearchResponse.Status)
			{
				case SymbolSearchStatus.Success:
					updateCategoriesAndPopulateResultControl(searchCriteria, symbolSearchResponse);
					break;

				// Overflow still fills the grid with whatever the server returned, after warning
				// that the list was cut off.
				case SymbolSearchStatus.Overflow:
					this.mainInformationBar.ShowMessage(Resources.SymbolOverflow);
					updateCategoriesAndPopulateResultControl(searchCriteria, symbolSearchResponse);
					break;

				// Internal errors show a fixed text. User and database-timeout errors show the
				// server's own message.
				case SymbolSearchStatus.ErrorInternal:
					{
						Log.Warn("Internal server error: {0}.", symbolSearchResponse.ErrorMessage);
						displaySearchErrorToUser(Resources.InternalServerError);
						break;
					}

				case SymbolSearchStatus.ErrorUser:
					{
						Log.Warn("User error: {0}.", symbolSearchResponse.ErrorMessage);
						displaySearchErrorToUser(symbolSearchResponse.ErrorMessage);
						break;
					}

				case SymbolSearchStatus.ErrorDbTimeout:
					{
						Log.Warn("Database timeout: {0}.", symbolSearchResponse.ErrorMessage);
						displaySearchErrorToUser(symbolSearchResponse.ErrorMessage);
						break;
					}

				default:
					Log.Error("Unknown Symbol Search response status: {0}.", symbolSearchResponse.Status);
					break;
			}
		}

		private void updateCategoriesAndPopulateResultControl(SearchCriteria searchCriteria,
			SymbolSearchResponse symbolSearchResponse)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(searchCriteria, "searchCriteria");

			// The category tree is updated first, then the grid; an error while filling the grid
			// is logged and does not escape.
			this.symbolBrowserControl.UpdateCategoriesWithSymbolSearchResponse(symbolSearchResponse);
			MethodUtil.TryInvokeAndLogOnError(delegate { this.SearchResultControl.Populate(searchCriteria, symbolSearchResponse); },
				"Failed to populate search result control.");
		}

		private void displaySearchErrorToUser(string message)
		{
			// An empty server message shows nothing, but the result control is still put into the
			// Failed state.
			if (!string.IsNullOrEmpty(message))
			{
				this.mainInformationBar.ShowMessage(message);
			}

			this.SearchResultControl.SetControlSearchState(OperationState.Failed);
		}

		private void cancelSearch()
		{
			if (_searching)
			{
				this.onSearchStateChanged(OperationState.Cancelled, _lastSearchCriteria, null, null);
			}
		}

		private void clearSearch()
		{
			// Resetting the text fires TextChanged, which recomputes whether a search is allowed.
			_isInSearchRefiningMode = false;
			this.searchQueryTextBox.Clear();
			// Index 0 is the default filter; the guard avoids setting an index on an empty list
			// before filters load.
			if (this.searchInDropDownList.Items.Count > 0)
			{
				this.searchInDropDownList.SelectedIndex = 0;
			}

			this.symbolBrowserControl.ClearFilter();
		}

		private void clearSearchResult()
		{
			this.mainInformationBar.CloseAll();
			this.searchResultControl.Clear();
		}

		private void updateClearSearchLinkState()
		{
			// Polled by the timer rather than on events. For example, an empty term, the first
			// filter, no categories and an empty grid leave Clear disabled.
			this.clearSearchButton.Enabled = _isInSearchRefiningMode
				|| !string.IsNullOrEmpty(this.getSearchTerm())
				|| this.searchInDropDownList.SelectedIndex > 0
				|| this.symbolBrowserControl.HasCheckedCategories
				|| !this.SearchResultControl.SymbolsGridView.IsEmpty;
		}

		private void updateSearchAllowedState()
		{
			// With a minimum of 3, a term whose Tokenizer length is 2 is allowed only when a
			// category is checked. Nothing is allowed while disconnected.
			_isSearchAllowed = this.connectionStatus == ConnectionStatus.Connected &&
				(Tokenizer.CalculateTermLength(this.getSearchTerm()) >= this.DataSource.GetMinSearchStringLength() ||
				this.symbolBrowserControl.HasCheckedCategories);
			this.searchButton.Enabled = _isSearchAllowed;
		}

		private void onSearchRequested()
		{
			if (!this.shouldPerformSearch(true))
			{
				return;
			}

			// Only one search runs at a time; later requests set a flag that onSearchStateChanged
			// acts on when the current search completes.
			if (_searching)
			{
				_doDeferredSearch = true;
			}
			else
			{
				this.performSearchAsync();
			}
		}

		private void searchButtonClick(object sender, System.EventArgs e)
		{
			onSearchRequested();
		}

		private void searchCriteriaInputKeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// Enter starts a search from either the text box or the drop-down. Setting Handled
			// stops the key from being processed further.
			if (e.KeyChar == '\r')
			{
				e.Handled = true;
				onSearchRequested();
			}
		}

		private void clearSearchButtonClick(object sender, System.EventArgs e)
		{
			this.clearSearch();
		}

		private void mainInformationBarLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// Only the link named "retry" acts; it closes the message and starts a new condition
			// fetch, which the guard keeps to one at a time.
			if (e != null && e.Link != null && string.Equals(e.Link.Name, "retry"))
			{
				this.mainInformationBar.Close();
				this.retrieveSearchConditionsAsync();
			}
		}

		private void symbolBrowserControlCheckedCategoriesChanged(object sender, System.EventArgs e)
		{
			this.updateSearchAllowedState();
			// Categories re-run the search only in refining mode or when no term is typed.
			// Otherwise the user must press Search.
			var termLength = Tokenizer.CalculateTermLength(this.getSearchTerm());
			if (_isInSearchRefiningMode || termLength == 0)
			{
				// For example, with no term and the last category unchecked, results are cleared
				// and categories ungrayed; a search still running is left alone.
				if (termLength > 0 || this.symbolBrowserControl.HasCheckedCategories)
				{
					this.onSearchRequested();
				}
				else
				{
					if (!_searching)
					{
						this.clearSearchResult();
					}

					this.symbolBrowserControl.UngrayCategories();
				}
			}
		}

		private void searchQueryTextBoxTextChanged(object sender, System.EventArgs e)
		{
			this.updateSearchAllowedState();
		}

		private void onTitleChanged(TitleChangedEventArgs args)
		{
			EventsHelper.InvokeEventHandler(this.TitleChanged, this, args);
		}

		private void connectionStatusChanged(object sender, ConnectionStatusEventArgs e)
		{
			// The data source may raise this on another thread, so all handling is sent to the UI
			// thread.
			safeSyncContextSend(delegate(object m)
			{
				this.connectionStatus = e.ConnectionStatus;
				// A reconnect without conditions starts a new fetch. A disconnect without
				// conditions shows a message that offers no retry.
				if (shouldRetrieveSearchConditions())
				{
					retrieveSearchConditionsAsync();
				}
				else if (shouldShowRetrieveSearchConditionsFailedMessage())
				{
					this.mainInformationBar.ShowMessage(Resources.FailedToRetrieveSearchConditions, Framework.UI.Controls.InformationBar.InformationBarShowOptions.CanCloseByNextMessage);
				}

				// Both calls read the cached status just set above, so the button state and the
				// title follow the new connection state.
				updateSearchAllowedState();
				updateTitle();
			});
		}

		private void uiUpdateTimerTick(object sender, EventArgs e)
		{
			updateClearSearchLinkState();
		}

		private void systemWidePreferencesUpdated(object sender, EventArgs e)
		{
			// Colours in the result grid are refreshed whenever preferences change elsewhere in
			// the application.
			this.SearchResultControl.UpdateSymbolColors(true);
		}

		protected override void Dispose(bool disposing)
		{
			// Repeat calls return at once. _disposed is also checked by the background callbacks
			// before they touch the UI.
			if (_disposed)
			{
				return;
			}

			Log.Debug("[{0}] Dispose started", this.GetType().Name);
			try
			{
				if (disposing)
				{
					// Dispose managed resources.
					_dataSource.ConnectionStatusChanged -= this.connectionStatusChanged;
					_dataSource.SystemWidePreferencesUpdated -= this.systemWidePreferencesUpdated;
					if (components != null)
					{
						components.Dispose();
					}

					// The timer is not part of components, so it is stopped here separately.
					uninitializeAndStartUiUpdateTimer();
				}
			}
			finally
			{
				base.Dispose(disposing);
				Log.Debug("[{0}] Dispose finished", this.GetType().Name);
			}

			// Set after base.Dispose, which runs in the finally block even if the managed cleanup
			// throws.
			_disposed = true;
		}

		protected override bool ProcessKeyPreview(ref Message m)
		{
			const int WM_KEYDOWN = 0x0100;
			const int VK_ESCAPE = 27;
			const int ESCAPE_KEY_DOWN_LPARAM = 0x00010001;

			// Only an exact match with this lParam counts, so Escape messages with other flag bits
			// set, such as an auto-repeat, are ignored.
			if (m.Msg == WM_KEYDOWN && m.WParam.ToInt32() == VK_ESCAPE && m.LParam.ToInt32() == ESCAPE_KEY_DOWN_LPARAM)
			{
				this.processEscape();
			}

			// The key is always passed on, so Escape still reaches the focused child after the bar
			// closes.
			return base.ProcessKeyPreview(ref m);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// The timer starts only once the control loads, so the Clear button is not polled
			// before the control is shown.
			initializeAndStartUiUpdateTimer();
		}

		/// <summary>
		/// Builds the child controls and their layout. customizeLook runs after this and replaces
		/// the skin name set here.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.searchInLabel = new System.Windows.Forms.Label();
			this.syntaxHintLeftLabel = new System.Windows.Forms.Label();
			this.clearSearchButton = new QUAREVIA.Framework.UI.Controls.Button.Button();
			this.mainPanel = new System.Windows.Forms.Panel();
			this.innerSplitContainer = new QUAREVIA.Framework.UI.Controls.Splitter.SplitContainer();
			this.searchButton = new QUAREVIA.Framework.UI.Controls.Button.Button();
			this.searchInDropDownList = new QUAREVIA.Framework.UI.Controls.ComboBox.DropDownList();
			this.searchQueryTextBox = new QUAREVIA.Framework.UI.Controls.TextBox.TextEntryFieldClearMark();
			this.defaultLookAndFeel = new DevExpress.LookAndFeel.DefaultLookAndFeel(this.components);
			this.mainInformationBar = new QUAREVIA.Framework.UI.Controls.InformationBar.InformationBar();
			this.symbolBrowserControl = new SymbolBrowserControl();
			this.searchResultControl = new SearchResultControl();
			System.Windows.Forms.TableLayoutPanel searchQueryTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			System.Windows.Forms.TableLayoutPanel searchTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this.mainPanel.SuspendLayout();
			this.innerSplitContainer.Panel1.SuspendLayout();
			this.innerSplitContainer.Panel2.SuspendLayout();
			this.innerSplitContainer.SuspendLayout();
			searchQueryTableLayoutPanel.SuspendLayout();
			searchTableLayoutPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// searchInLabel
			// 
			this.searchInLabel.AutoSize = true;
			this.searchInLabel.Location = new System.Drawing.Point(212, 15);
			this.searchInLabel.Margin = new System.Windows.Forms.Padding(3, 15, 3, 0);
			this.searchInLabel.Name = "searchInLabel";
			this.searchInLabel.Size = new System.Drawing.Size(15, 13);
			this.searchInLabel.TabIndex = 2;
			this.searchInLabel.Text = "in";
			// 
			// clearSearchButton
			// 
			this.clearSearchButton.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.clearSearchButton.Image = null;
			this.clearSearchButton.Location = new System.Drawing.Point(564, 11);
			this.clearSearchButton.Margin = new System.Windows.Forms.Padding(3, 11, 5, 0);
			this.clearSearchButton.Name = "clearSearchButton";
			this.clearSearchButton.Padding = new System.Windows.Forms.Padding(0, 4, 0, 2);
			this.clearSearchButton.Size = new System.Drawing.Size(45, 24);
			this.clearSearchButton.TabIndex = 5;
			this.clearSearchButton.Text = Resources.ClearSearchButtonText;
			this.clearSearchButton.Toggle2 = false;
			this.clearSearchButton.UseVisualStyleBackColor = true;
			this.clearSearchButton.Click += new System.EventHandler(this.clearSearchButtonClick);
			// 
			// syntaxHintLeftLabel
			// 
			this.syntaxHintLeftLabel.AutoSize = true;
			this.syntaxHintLeftLabel.ForeColor = System.Drawing.Color.FromArgb(153, 153, 153);
			this.syntaxHintLeftLabel.Location = new System.Drawing.Point(0, 21);
			this.syntaxHintLeftLabel.Margin = new System.Windows.Forms.Padding(0);
			this.syntaxHintLeftLabel.Name = "syntaxHintLeftLabel";
			this.syntaxHintLeftLabel.Size = new System.Drawing.Size(87, 13);
			this.syntaxHintLeftLabel.TabIndex = 0;
			this.syntaxHintLeftLabel.Text = "e.g. Corn, CBOT";
			// 
			// mainPanel
			// 
			this.mainPanel.Controls.Add(this.innerSplitContainer);
			this.mainPanel.Controls.Add(searchTableLayoutPanel);
			this.mainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.mainPanel.Location = new System.Drawing.Point(0, 0);
			this.mainPanel.Name = "mainPanel";
			this.mainPanel.Size = new System.Drawing.Size(614, 453);
			this.mainPanel.TabIndex = 7;
			// 
			// innerSplitContainer
			// 
			this.innerSplitContainer.BackColor = System.Drawing.Color.Transparent;
			this.innerSplitContainer.SplitterPaint.CenterColor = System.Drawing.Color.FromArgb(172, 172, 172);
			this.innerSplitContainer.Collapsable = QUAREVIA.Framework.UI.Controls.Splitter.SplitContainer.CollapseMode.Panel1;
			this.innerSplitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.innerSplitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
			this.innerSplitContainer.SplitterPaint.GrippyColor = System.Drawing.Color.FromArgb(66, 66, 66);
			this.innerSplitContainer.SplitterPaint.GrippyShadowColor = System.Drawing.Color.FromArgb(200, 200, 200);
			this.innerSplitContainer.Location = new System.Drawing.Point(0, 48);
			this.innerSplitContainer.MinimumSize = new System.Drawing.Size(350, 100);
			this.innerSplitContainer.Name = "innerSplitContainer";
			this.innerSplitContainer.Panel1.BackColor = System.Drawing.Color.Transparent;
			this.innerSplitContainer.Panel1.Controls.Add(this.symbolBrowserControl);
			this.innerSplitContainer.Panel2.BackColor = System.Drawing.Color.Transparent;
			this.innerSplitContainer.Panel2.Controls.Add(this.searchResultControl);
			this.innerSplitContainer.Size = new System.Drawing.Size(614, 405);
			this.innerSplitContainer.SplitterDistance = 202;
			this.innerSplitContainer.SplitterWidth = 5;
			this.innerSplitContainer.TabIndex = 6;
			this.innerSplitContainer.TabStop = false;
			// 
			// searchButton
			// 
			this.searchButton.AutoSize = true;
			this.searchButton.Image = null;
			this.searchButton.Location = new System.Drawing.Point(359, 11);
			this.searchButton.Margin = new System.Windows.Forms.Padding(6, 11, 3, 0);
			this.searchButton.Name = "searchButton";
			this.searchButton.Padding = new System.Windows.Forms.Padding(4, 4, 4, 2);
			this.searchButton.Size = new System.Drawing.Size(45, 24);
			this.searchButton.TabIndex = 4;
			this.searchButton.Text = Resources.SearchButtonText;
			this.searchButton.Toggle2 = false;
			this.searchButton.UseVisualStyleBackColor = true;
			this.searchButton.Click += new System.EventHandler(this.searchButtonClick);
			// 
			// searchInDropDownList
			// 
			this.searchInDropDownList.DropDownWidth = 115;
			this.searchInDropDownList.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.searchInDropDownList.FormattingEnabled = true;
			this.searchInDropDownList.InactiveBackgroundGradient = new QUAREVIA.Framework.UI.Controls.Types.DoubleColor(System.Drawing.Color.FromArgb(186, 186, 186), System.Drawing.Color.FromArgb(176, 176, 176));
			this.searchInDropDownList.InactiveThumbBackgroundGradient = new QUAREVIA.Framework.UI.Controls.Types.DoubleColor(System.Drawing.Color.FromArgb(149, 149, 149), System.Drawing.Color.FromArgb(139, 139, 139));
			this.searchInDropDownList.Location = new System.Drawing.Point(238, 11);
			this.searchInDropDownList.Margin = new System.Windows.Forms.Padding(8, 11, 0, 0);
			this.searchInDropDownList.MouseOverBackgroundGradient = new QUAREVIA.Framework.UI.Controls.Types.DoubleColor(System.Drawing.Color.FromArgb(246, 246, 246), System.Drawing.Color.FromArgb(236, 236, 236));
			this.searchInDropDownList.MouseOverThumbBackgroundGradient = new QUAREVIA.Framework.UI.Controls.Types.DoubleColor(System.Drawing.Color.FromArgb(196, 196, 196), System.Drawing.Color.FromArgb(186, 186, 186));
			this.searchInDropDownList.Name = "searchInDropDownList";
			this.searchInDropDownList.NextFocus = null;
			this.searchInDropDownList.NormalBackgroundGradient = new QUAREVIA.Framework.UI.Controls.Types.DoubleColor(System.Drawing.Color.FromArgb(226, 226, 226), System.Drawing.Color.FromArgb(216, 216, 216));
			this.searchInDropDownList.NormalThumbBackgroundGradient = new QUAREVIA.Framework.UI.Controls.Types.DoubleColor(System.Drawing.Color.FromArgb(180, 180, 180), System.Drawing.Color.FromArgb(170, 170, 170));
			this.searchInDropDownList.Padding = new System.Windows.Forms.Padding(8, 4, 0, 2);
			this.searchInDropDownList.PressedBackgroundGradient = new QUAREVIA.Framework.UI.Controls.Types.DoubleColor(System.Drawing.Color.FromArgb(198, 198, 198), System.Drawing.Color.FromArgb(188, 188, 188));
			this.searchInDropDownList.PressedThumbBackgroundGradient = new QUAREVIA.Framework.UI.Controls.Types.DoubleColor(System.Drawing.Color.FromArgb(158, 158, 158), System.Drawing.Color.FromArgb(148, 148, 148));
			this.searchInDropDownList.Size = new System.Drawing.Size(115, 23);
			this.searchInDropDownList.TabIndex = 3;
			this.searchInDropDownList.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.searchCriteriaInputKeyPress);
			// 
			// searchQueryTextBox
			// 
			this.searchQueryTextBox.BorderColor = System.Drawing.Color.FromArgb(51, 51, 51);
			this.searchQueryTextBox.BorderShadowColor = System.Drawing.Color.FromArgb(186, 187, 184);
			this.searchQueryTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.searchQueryTextBox.Dock = System.Windows.Forms.DockStyle.Top;
			this.searchQueryTextBox.FocusFrameColor = System.Drawing.Color.FromArgb(186, 187, 184);
			this.searchQueryTextBox.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.searchQueryTextBox.HighlightColor = System.Drawing.SystemColors.Highlight;
			this.searchQueryTextBox.HighlightTextColor = System.Drawing.SystemColors.HighlightText;
			this.searchQueryTextBox.InitialText = "Enter a search term...";
			this.searchQueryTextBox.InitialTextFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.searchQueryTextBox.IsTabInputKey = false;
			this.searchQueryTextBox.Location = new System.Drawing.Point(0, 0);
			this.searchQueryTextBox.Margin = new System.Windows.Forms.Padding(2, 0, 0, 0);
			this.searchQueryTextBox.MaxLength = 60;
			this.searchQueryTextBox.Name = "searchQueryTextBox";
			this.searchQueryTextBox.Size = new System.Drawing.Size(200, 21);
			this.searchQueryTextBox.TabIndex = 1;
			this.searchQueryTextBox.TextValidator = null;
			this.searchQueryTextBox.TextChanged += new System.EventHandler(this.searchQueryTextBoxTextChanged);
			this.searchQueryTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.searchCriteriaInputKeyPress);
			// 
			// defaultLookAndFeel
			// 
			this.defaultLookAndFeel.LookAndFeel.SkinName = "QUAREVIABlack";
			// 
			// mainInformationBar
			// 
			this.mainInformationBar.HighlightOnHover = false;
			this.mainInformationBar.Location = new System.Drawing.Point(0, 0);
			this.mainInformationBar.MessageQueueing = false;
			this.mainInformationBar.Name = "mainInformationBar";
			this.mainInformationBar.Padding = new System.Windows.Forms.Padding(2);
			this.mainInformationBar.Size = new System.Drawing.Size(614, 21);
			this.mainInformationBar.TabIndex = 8;
			this.mainInformationBar.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.mainInformationBarLinkClicked);
			// 
			// symbolBrowserControl
			// 
			this.symbolBrowserControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.symbolBrowserControl.Location = new System.Drawing.Point(0, 0);
			this.symbolBrowserControl.Margin = new System.Windows.Forms.Padding(0);
			this.symbolBrowserControl.Name = "symbolBrowserControl";
			this.symbolBrowserControl.Size = new System.Drawing.Size(202, 405);
			this.symbolBrowserControl.TabIndex = 0;
			this.symbolBrowserControl.CheckedCategoriesChanged += new System.EventHandler(this.symbolBrowserControlCheckedCategoriesChanged);
			// 
			// searchResultControl
			// 
			this.searchResultControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.searchResultControl.Location = new System.Drawing.Point(0, 0);
			this.searchResultControl.Name = "searchResultControl";
			this.searchResultControl.Size = new System.Drawing.Size(407, 405);
			this.searchResultControl.TabIndex = 0;
			// 
			// searchTableLayoutPanel
			// 
			searchTableLayoutPanel.AutoSize = true;
			searchTableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			searchTableLayoutPanel.BackColor = System.Drawing.Color.White;
			searchTableLayoutPanel.ColumnCount = 5;
			searchTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			searchTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			searchTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			searchTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			searchTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			searchTableLayoutPanel.Controls.Add(searchQueryTableLayoutPanel, 0, 0);
			searchTableLayoutPanel.Controls.Add(this.searchInDropDownList, 2, 0);
			searchTableLayoutPanel.Controls.Add(this.searchButton, 3, 0);
			searchTableLayoutPanel.Controls.Add(this.clearSearchButton, 4, 0);
			searchTableLayoutPanel.Controls.Add(this.searchInLabel, 1, 0);
			searchTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Top;
			searchTableLayoutPanel.Location = new System.Drawing.Point(0, 0);
			searchTableLayoutPanel.Name = "searchTableLayoutPanel";
			searchTableLayoutPanel.RowCount = 1;
			searchTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			searchTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			searchTableLayoutPanel.Size = new System.Drawing.Size(614, 48);
			searchTableLayoutPanel.TabIndex = 6;
			// 
			// searchQueryTableLayoutPanel
			// 
			searchQueryTableLayoutPanel.AutoSize = true;
			searchQueryTableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			searchQueryTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			searchQueryTableLayoutPanel.Controls.Add(this.searchQueryTextBox, 0, 0);
			searchQueryTableLayoutPanel.Controls.Add(this.syntaxHintLeftLabel, 0, 1);
			searchQueryTableLayoutPanel.Location = new System.Drawing.Point(6, 11);
			searchQueryTableLayoutPanel.Margin = new System.Windows.Forms.Padding(4, 11, 0, 3);
			searchQueryTableLayoutPanel.Name = "searchQueryTableLayoutPanel";
			searchQueryTableLayoutPanel.RowCount = 2;
			searchQueryTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			searchQueryTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			searchQueryTableLayoutPanel.Size = new System.Drawing.Size(200, 34);
			searchQueryTableLayoutPanel.TabIndex = 5;
			// 
			// SymbolSearchControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.mainInformationBar);
			this.Controls.Add(this.mainPanel);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.Name = "SymbolSearchControl";
			this.Size = new System.Drawing.Size(614, 453);
			searchQueryTableLayoutPanel.ResumeLayout(false);
			searchQueryTableLayoutPanel.PerformLayout();
			searchTableLayoutPanel.ResumeLayout(false);
			searchTableLayoutPanel.PerformLayout();
			this.mainPanel.ResumeLayout(false);
			this.innerSplitContainer.Panel1.ResumeLayout(false);
			this.innerSplitContainer.Panel2.ResumeLayout(false);
			this.innerSplitContainer.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>
		/// Wraps the data source's FindSymbols so BeginInvoke can run it on a thread-pool thread.
		/// The callback casts back to this type for EndInvoke.
		/// </summary>
		private delegate SymbolSearchResponse FindSymbolsAsync(SearchCriteria searchCriteria);
		/// <summary>
		/// Wraps RetrieveSearchConditions for the same BeginInvoke and EndInvoke pattern used by
		/// the condition fetch.
		/// </summary>
		private delegate void RetrieveSearchConditionsAsync();
	}
}
