namespace QUAREVIA.Trading.FxQuoteboard.Controller {

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Domain.Data.TitleManager;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Trading.FxQuoteboard.ModelContract;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using QUAREVIA.Market.Service.TradingComponentsContract.TradingStateProvider;

/// <summary>
/// The title provider.
/// </summary>
///
internal sealed class TitleProvider {
    /// <summary>
    /// Number of symbols shown before a title is cut short with an ellipsis; used by the toolbar,
    /// window title and description.
    /// </summary>
    private const int LONG_CAPTION_SYMBOLS_COUNT = 3;
    /// <summary>
    /// The tab shows only the first symbol, so any second symbol makes the tab text end with an
    /// ellipsis.
    /// </summary>
    private const int SHORT_CAPTION_SYMBOLS_COUNT = 1;
    /// <summary>
    /// Placeholders are FCM account id, account name, FCM name and a trailing separator, in the
    /// order getAccountInfo passes them.
    /// </summary>
    private const string LONG_ACCOUNT_INFO_PATTERN = "{0} ({1}: {2}){3}";
    /// <summary>
    /// Keeps only the account id and the trailing separator, skipping the two middle arguments.
    /// </summary>
    private const string SHORT_ACCOUNT_INFO_PATTERN = "{0}{3}";
    private const string CAPTION_TRUNCATED_PATTERN = "{0}…";

    /// <summary>
    /// The IFxQuoteboardSupervisor to use.
    /// </summary>
    private readonly IFxQuoteboardSupervisor _supervisor;
    /// <summary>
    /// The data source.
    /// </summary>
    private readonly FxQuoteboardDataSource _dataSource;
    /// <summary>
    /// The service used to retrieve important data from TradingComponents service
    /// that has currently been chosen to work with.
    /// In our case - an account data.
    /// </summary>
    private readonly ITradingStateProvider _tradingStateProvider;

    /// <summary>
    /// Constructor.
    /// </summary>
    ///
    /// <param name="supervisor">Supervisor instance.</param>
    /// <param name="dataSource">Data source.</param>
    /// <param name="tradingStateProvider">The service used to retrieve important data from TradingComponents service.</param>
    public TitleProvider(
        IFxQuoteboardSupervisor supervisor,
        FxQuoteboardDataSource dataSource,
        ITradingStateProvider tradingStateProvider) {

        _supervisor = supervisor;
        _dataSource = dataSource;
        _tradingStateProvider = tradingStateProvider;
    }

    /// <summary>
    /// The TitleDataChanged event.
    /// </summary>
    ///
    public event EventHandler<DataEventArgs<TitleData>> TitleDataChanged;

    /// <summary>
    /// Get the title data.
    /// </summary>
    ///
    /// <value>This is the TitleData.</value>
    public TitleData TitleData { get; private set; }

    /// <summary>
    /// Refresh the title data, i.e. re-create it basing on account we use in TradingComponents service and
    /// current symbols. If updated data differs from the previous one then raise the 'TitleDataChanged' event.
    /// </summary>
    ///
    public void Refresh() {
        TitleData updatedData = createTitleData();

        // TitleData is null on the first call, so the first refresh always stores the data and
        // raises the event, provided Equals handles a null argument.
        if (updatedData.Equals(TitleData)) {
            return;
        }

        // The property is assigned before raising the event so handlers that read TitleData see
        // the new value.
        TitleData = updatedData;
        EventsHelper.InvokeEventHandler(TitleDataChanged, this, new DataEventArgs<TitleData>(TitleData));
    }

    /// <summary>
    /// Create a new instance of TitleData object.
    /// The properties of the new TitleData object are calculated accordingly to the symbols list we have on screen
    /// and on account we use in TradingComponents serivce.
    /// </summary>
    ///
    /// <returns>The TitleData.</returns>
    private TitleData createTitleData() {
        string symbolsSeparator = Resources.TitleSymbolsSeparator;
        // The same account data is formatted three ways: inline for the toolbar, short for the
        // tab, and line-separated for the description.
        string accountInfo = getAccountInfo(Resources.TitleAccountInfoSeparator, LONG_ACCOUNT_INFO_PATTERN);
        string shortAccountInfo = getAccountInfo(Resources.TitleAccountInfoSeparator, SHORT_ACCOUNT_INFO_PATTERN);
        string accountInfoText = getAccountInfo(Environment.NewLine, LONG_ACCOUNT_INFO_PATTERN);

        SymbolSpecification[] specs = _dataSource.SymbolIds
            .Select(id => _supervisor.GetSymbolSpecification(id))
            .ToArray();
        // Symbols with an empty display name are dropped, so the ellipsis check in getTitle counts
        // only symbols that are actually shown.
        string[] symbols = specs.Select(spec => spec.DisplaySymbol).Where(symbol => !string.IsNullOrEmpty(symbol)).ToArray();
        // Descriptions are filtered apart from symbols, so the two arrays can differ in length and
        // order positions.
        string[] descriptions = specs.Select(spec => spec.Description).Where(symbol => !string.IsNullOrEmpty(symbol)).ToArray();

        // The window title carries no account info, unlike the toolbar and tab.
        string title = getTitle(symbols, LONG_CAPTION_SYMBOLS_COUNT, symbolsSeparator, string.Empty, string.Empty);
        // Description lines are joined by new lines and the ellipsis goes on a line of its own
        // after the account block.
        string description = getTitle(descriptions, LONG_CAPTION_SYMBOLS_COUNT, Environment.NewLine, Environment.NewLine, accountInfoText);
        string toolbar = getTitle(symbols, LONG_CAPTION_SYMBOLS_COUNT, symbolsSeparator, string.Empty, accountInfo);
        string tab = getTitle(symbols, SHORT_CAPTION_SYMBOLS_COUNT, symbolsSeparator, string.Empty, shortAccountInfo);

        return new TitleData(toolbar, tab, title, description);
    }

    /// <summary>
    /// Prepare the account info that consists of 3 strings - account name, account FCM name, FCM server name - with a separator
    /// if the data service is started. Otherwise - return an empty string.
    /// </summary>
    ///
    /// <param name="separatorString">The separator between account info elements.</param>
    /// <param name="accountInfoPattern">The template for formating account info.</param>
    ///
    /// <returns>The account info string.</returns>
    private string getAccountInfo(string separatorString, string accountInfoPattern) {
        AccountData currentAccount = _tradingStateProvider.AccountData;
        // With no account selected every account string is empty, so titles show only the symbols.
        if (!currentAccount.Equals(AccountData.Empty)) {
            return string.Format(
                accountInfoPattern,
                currentAccount.FcmAccountId,
                currentAccount.Name,
                currentAccount.FcmName,
                separatorString);
        }

        return string.Empty;
    }

    private string getTitle(
        IList<string> symbolSpecs,
        int numberOfSymbolsToShow,
        string symbolsSeparator,
        string truncateSeparator,
        string accountInfo) {

        // Account info comes first and the symbols follow it directly; the pattern's trailing
        // separator is what splits the two.
        StringBuilder sb = new StringBuilder(accountInfo);

        var symbolsToShow = symbolSpecs.Take(numberOfSymbolsToShow).ToList();
        sb.Append(string.Join(symbolsSeparator, symbolsToShow));
        // Example: five symbols with a limit of three give "A, B, C…" when the separator is ", "
        // and the truncate separator is empty.
        if (symbolSpecs.Count > numberOfSymbolsToShow) {
            sb.AppendFormat(CAPTION_TRUNCATED_PATTERN, truncateSeparator);
        }

        // The working marker is added to every title while requests are pending, so each Refresh
        // has to be called again once they finish for the marker to clear.
        if (_supervisor.HasRequestsInProgress) {
            sb.AppendFormat(" {0}", Resources.Working);
        }

        return sb.ToString();
    }
}
}
