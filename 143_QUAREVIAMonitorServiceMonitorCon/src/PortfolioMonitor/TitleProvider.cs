/*
 * Builds the portfolio monitor's window title texts from the grid's visible rows and the current
 * trading account. CreateRawTitleData produces four caption variants, the account text and a
 * format string that marks active filters and pending data. Account text is included only when
 * trading is enabled, an account is set and the trading controller reports at least one trading
 * entity. UpdateTradingAccountId and SetTradingEnablement change that state and call
 * UpdateCurrentTitleAndNotify only when the value really changes.
 */
using System.Collections.Generic;
using System.Text;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Monitor.Service.MonitorControllerContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View;
using QUAREVIA.Monitor.Service.Resources;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using System;
using QUAREVIA.Framework.Domain.Data.TitleManager;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor
{
    internal sealed class TitleProvider : TitleProviderBase
   {
      #region Const
      /// <summary>
      /// Every caption except the alternative memo lists up to this many symbols; the alternative
      /// memo uses the single-symbol count.
      /// </summary>
      private const int LONG_CAPTION_SYMBOLS_COUNT = 3;
      private const int SHORT_CAPTION_SYMBOLS_COUNT = 1;
      
      //For Short symbol Description no space should be placed between symbol description and separator string
      private const string LONG_ACCOUNT_INFO_PATTERN = "{0} ({1}: {2}){3}";
      /// <summary>
      /// Uses only the account id and the separator. The long pattern also puts name and FCM name
      /// in parentheses, so id "A1", name "N" and FCM "F" give "A1 (N: F)" followed by the
      /// separator.
      /// </summary>
      private const string SHORT_ACCOUNT_INFO_PATTERN = "{0}{3}";
      #endregion

      #region Declarations
      /// <summary>
      /// Picks the text shown for one row, either its display symbol or its description.
      /// </summary>
      private delegate string GetRowTextDelegate(IPortfolioMonitorRow row);
      private readonly IPortfolioMonitorControl _portfolioMonitorControl;
      private readonly IPortfolioMonitorDataSource _dataSource;
      private readonly PortfolioMonitorAnalyticsController _analyticsController;
      private readonly ITradingController _tradingController;
      #endregion

      #region Fields
      private bool _isTradingEnabled;
      /// <summary>
      /// Starts as Empty, so no account text appears until an account is supplied.
      /// </summary>
      private AccountData _accountData = AccountData.Empty;
      #endregion

      #region Constructor
      /// <summary>
      ///    Initializes an instance of <see cref="TitleProvider" /> class.
      /// </summary>
      /// <param name="analyticsController"><see cref="PortfolioMonitorAnalyticsController" /> instance.</param>
      /// <param name="tradingController"><see cref="ITradingController" /> instance.</param>
      /// <param name="dataSource"><see cref="IPortfolioMonitorDataSource" /> instance.</param>
      /// <param name="portfolioMonitorControl"><see cref="IPortfolioMonitorControl" /> instance.</param>
      public TitleProvider(PortfolioMonitorAnalyticsController analyticsController, ITradingController tradingController, IPortfolioMonitorDataSource dataSource, IPortfolioMonitorControl portfolioMonitorControl)
      {
         _analyticsController = analyticsController.EnsureArgumentNotNull("analyticsController");
         _tradingController = tradingController.EnsureArgumentNotNull("tradingController");
         _dataSource = dataSource.EnsureArgumentNotNull("dataSource");
         _portfolioMonitorControl = portfolioMonitorControl.EnsureArgumentNotNull("portfolioMonitorControl");
      }
      #endregion
      #region Overrides of TitleProviderBase

      /// <summary>
      ///    Creates raw title data (short and long captions, memo and permanent format string).
      /// </summary>
      /// <returns>Raw title data.</returns>
      protected override RawTitleData CreateRawTitleData()
      {
         string symbolsSeparator = Resources.PortfolioMonitor.SymbolsSeparator;
         // Three account strings are built: the regular one with the resource separator and the
         // long pattern, a short one with only the id, and a multi-line one for the long caption.
         string accountInfoInRegTitle = getAccountInfo(Resources.PortfolioMonitor.AccountInfoTitleSeparator, LONG_ACCOUNT_INFO_PATTERN);
         string accountInfoToShow = getAccountInfo(Resources.PortfolioMonitor.AccountInfoTitleSeparator, SHORT_ACCOUNT_INFO_PATTERN);
         string accountInfoInLongTitle = getAccountInfo(Environment.NewLine, LONG_ACCOUNT_INFO_PATTERN);

         IList<IPortfolioMonitorRow> visibleRows = _portfolioMonitorControl.GridControl.GetVisibleRows();

         // The short caption carries no account text and uses no separator before the truncation
         // part.
         string shortCaption = getTitle(visibleRows, LONG_CAPTION_SYMBOLS_COUNT, getShortSymbolDescription, symbolsSeparator, string.Empty,
                                        string.Empty);

         // The long caption puts the account text and each symbol description on separate lines.
         string longCaption = getTitle(visibleRows, LONG_CAPTION_SYMBOLS_COUNT, getLongSymbolDescription, Environment.NewLine, Environment.NewLine,
                                       accountInfoInLongTitle);

         string memo = getTitle(visibleRows, LONG_CAPTION_SYMBOLS_COUNT, getShortSymbolDescription, symbolsSeparator,
                                string.Empty, accountInfoInRegTitle);

         // The alternative memo shows a single symbol, prefixed by the short id-only account text.
         string alternativeMemo = getTitle(visibleRows, SHORT_CAPTION_SYMBOLS_COUNT, getShortSymbolDescription, symbolsSeparator,
                                           string.Empty, accountInfoToShow);

         var titleData = new TitleData(memo, alternativeMemo, shortCaption, longCaption);
         // The regular account text is also passed separately, alongside the caption set and the
         // format string.
         return new RawTitleData(titleData, accountInfoInRegTitle, createFormatString());
      }

      /// <summary>
      /// Starts as "{0}" and is swapped for the watch-list template when filters are active; that
      /// result is then wrapped in the data-in-request template while data is pending or analytics
      /// changes are unprocessed.
      /// </summary>
      private string createFormatString()
      {
         string result = "{0}";
         if (_dataSource.HasActiveFilters)
         {
            result = Resources.PortfolioMonitor.CaptionWatchListActiveTemplate;
         }
         if (_dataSource.IsDataInRequest || _analyticsController.HasNonProcessedChanges)
         {
            result = string.Format(Resources.Resource.CaptionDataInRequestTemplate, result);
         }
         return result;
      }

      #endregion

      #region Helpers

      /// <summary>
      /// Starts with the account text and adds up to numberOfSymbolsToShow non-empty row texts.
      /// Each empty text raises the limit by one so it does not use up a slot. Rows [A, "", B, C,
      /// D] with limit 3 give A, B and C with the limit raised to 4, and 5 rows exceed it, so the
      /// truncated template is used.
      /// </summary>
      private static string getTitle(IList<IPortfolioMonitorRow> visibleRows, int numberOfSymbolsToShow, GetRowTextDelegate getRowTextDelegate, string symbolsSeparator, string truncateSeparator, string accountInfo)
      {
         var result = new StringBuilder();
         result.Append(accountInfo);
         var symbols = new List<string>();
         for (int i = 0; i < visibleRows.Count && i < numberOfSymbolsToShow; ++i)
         {
            string symbol = getRowTextDelegate(visibleRows[i]);
            if (string.IsNullOrEmpty(symbol))
            {
               ++numberOfSymbolsToShow;
               continue;
            }
            symbols.Add(symbol);
         }
         // Separators go only between symbols, never after the last one.
         result.Append(string.Join(symbolsSeparator, new List<string>(symbols).ToArray()));
         // The comparison uses the limit after the empty-row increases, so rows [A, "", B] with
         // limit 3 do not count as truncated.
         if (visibleRows.Count > numberOfSymbolsToShow)
         {
            // The template is the shown symbols ({1}), the separator ({0}) and the count of rows ({2}).
            return string.Format(Resources.PortfolioMonitor.CaptionTruncatedTemplate, truncateSeparator, result, visibleRows.Count);
         }
         return result.ToString();
      }

      private string getAccountInfo(string separatorString, string accountInfoPattern)
      {
         // If at least one trading entity fails to start, trading is not enabled, so account will not be displayed. 
         if (_isTradingEnabled && !_accountData.Equals(AccountData.Empty))
         {
            // Both account conditions can hold while no trading entity exists yet, and the account
            // text still stays empty then.
            if (_tradingController.GetTradingEntityIds().Count > 0)
            {
               // The arguments line up with the patterns: {0} account id, {1} name, {2} FCM name,
               // {3} separator.
               return string.Format(accountInfoPattern, _accountData.FcmAccountId, _accountData.Name, _accountData.FcmName, separatorString);
            }
         }
         return string.Empty;
      }

      private static string getShortSymbolDescription(IPortfolioMonitorRow row)
      {
         return row.SymbolSpecification.DisplaySymbol;
      }

      private static string getLongSymbolDescription(IPortfolioMonitorRow row)
      {
         return row.SymbolSpecification.Description;
      }

      #endregion

      #region IConfigurationAdapter
      /// <summary>
      ///    Updates current grid title.
      /// </summary>
      /// <param name="newAccountData">New Account information.</param>
      public void UpdateTradingAccountId(AccountData newAccountData)
      {
         // An equal account leaves the title alone and sends no notification.
         if (_accountData.Equals(newAccountData))
         {
            return;
         }
         _accountData = newAccountData;
         UpdateCurrentTitleAndNotify();
      }

      /// <summary>
      ///    Sets fact if trading is enabled.
      /// </summary>
      /// <param name="isTradingEnabled">Fact if trading is enabled.</param>
      public void SetTradingEnablement(bool isTradingEnabled)
      {
         // Setting the same enablement again triggers no title rebuild.
         if (_isTradingEnabled == isTradingEnabled)
         {
            return;
         }
         _isTradingEnabled = isTradingEnabled;
         UpdateCurrentTitleAndNotify();
      }
      #endregion
   }
}
