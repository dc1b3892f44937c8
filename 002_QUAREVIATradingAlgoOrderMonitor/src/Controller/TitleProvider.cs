/*
 * Builds the window title and raises TitleDataChanged only when the title actually changes. The
 * title comes from whether the order collection can be requested, the account collection in the
 * supervisor's filter, and the data source's in-progress flag. createTitleData keeps the last
 * value of those three inputs and returns the current TitleData unchanged while none of them has
 * moved. The progress flag is the one set by the data source's most recent Refresh.
 */
using System;
using System.Linq;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data.TitleManager;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Market.Service.TradingComponentsContract.TradingAccountManager;

namespace QUAREVIA.Trading.AlgoOrderMonitor.Controller
{
    internal sealed class TitleProvider
    {
        #region Constructors

        public TitleProvider(AlgoOrderMonitorDataSource dataSource, ModelContract.IOrderSupervisor orderSupervisor, ITradingAccountManager tradingAccountManager)
        {
            _dataSource = dataSource;
            _orderSupervisor = orderSupervisor;
            _tradingAccountManager = tradingAccountManager;
            // The title starts as TitleData.Empty, so the first Refresh compares against it.
            TitleData = TitleData.Empty;
        }

        #endregion

        #region Events

        public event EventHandler<DataEventArgs<TitleData>> TitleDataChanged;

        #endregion

        #region Methods

        public TitleData TitleData { get; private set; }

        public void Refresh()
        {
            var titleData = createTitleData();
            // When createTitleData returns the cached instance, this comparison is true and no
            // event is raised.
            if (TitleData == titleData)
            {
                return;
            }
            TitleData = titleData;
            TitleDataChanged.InvokeEventHandler(this, new DataEventArgs<TitleData>(TitleData));
        }

        #endregion

        #region Private methods

        private TitleData createTitleData()
        {
            var canRequestOrderCollection = _orderSupervisor.CanRequestOrderCollection;
            var accountCollection = _orderSupervisor.GetOrderFilterData().AccountCollection;
            // _lastCanRequestOrderCollection starts as null, so the first call can never match and
            // always builds a title.
            if (_lastHasDataRequestsInProgress == _dataSource.HasDataRequestsInProgress &&
                accountCollection.Equals(_lastAccountCollection) &&
                _lastCanRequestOrderCollection == canRequestOrderCollection)
            {
                return TitleData;
            }
            // While the order collection cannot be requested, Resources.Offline replaces the
            // account text. While requests are pending, a space and Resources.TitleWorkingNote are
            // appended.
            var title = canRequestOrderCollection ? formatAccounts(accountCollection) : Resources.Offline;
            if (_dataSource.HasDataRequestsInProgress)
            {
                title += " " + Resources.TitleWorkingNote;
            }
            // Trim removes the leading space left when the account text is empty and the working
            // note is added.
            title = title.Trim();
            _lastHasDataRequestsInProgress = _dataSource.HasDataRequestsInProgress;
            _lastAccountCollection = accountCollection;
            _lastCanRequestOrderCollection = canRequestOrderCollection;
            // The same text fills both title fields, and the remaining two fields are left empty.
            return new TitleData(title, title, string.Empty, string.Empty);
        }

        private string formatAccounts(Market.Domain.Data.AccountCollection accountCollection)
        {
            // The all-accounts setting takes priority over the id list. Several ids give a count:
            // for 3 ids, SelectedAccountsTemplate is formatted with 3. A single id shows that
            // account's name. An empty list, or a single id that resolves to AccountData.Empty,
            // logs an error and returns an empty string.
            if (accountCollection.AreAllAccounts)
            {
                return Resources.AllAccounts;
            }
            var accountsCount = accountCollection.AccountIds.Count();
            if (accountsCount > 1)
            {
                return string.Format(Resources.SelectedAccountsTemplate, accountsCount);
            }
            if (accountsCount == 1)
            {
                var account = _tradingAccountManager.GetAccount(accountCollection.AccountIds.ElementAt(0));
                if (account.Equals(Market.Service.OrdPosTrkAdapterContract.AccountData.Empty))
                {
                    Log.Error("[TitleProvider.formatAccounts] Default account is selected.");
                    return string.Empty;
                }
                return account.Name;
            }
            Log.Error("[TitleProvider.formatAccounts] There are no accounts to format.");
            return string.Empty;
        }

        #endregion

        #region Data declarations

        private readonly AlgoOrderMonitorDataSource _dataSource;
        private readonly ModelContract.IOrderSupervisor _orderSupervisor;
        private readonly ITradingAccountManager _tradingAccountManager;

        /// <summary>
        /// These are the inputs of the last title built, compared on each call to skip rebuilding.
        /// </summary>
        private bool _lastHasDataRequestsInProgress;
        private Market.Domain.Data.AccountCollection _lastAccountCollection;
        private bool? _lastCanRequestOrderCollection;

        #endregion
    }
}
