// Stand-in for the native host application (not part of this code and not rebuilt): the account
// selector that the host's factory (088's CAccountSelectorFactory) puts into a .NET control, listing
// the accounts of the host's order manager.

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using ORILib;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Trading.UI.LegacyTradingControlsContract.AccountSelectorControl;

namespace QUAREVIA.HostStandIn
{
    /// <summary>
    /// The host's factory of account selectors over the accounts of its account provider.
    /// </summary>
    public sealed class HostAccountSelectorFactory : IAccountSelectorFactory
    {
        private readonly ORILib.IAccountProvider _accountProvider;

        /// <summary>Creates the factory of selectors listing the accounts of <paramref name="accountProvider"/>.</summary>
        public HostAccountSelectorFactory(ORILib.IAccountProvider accountProvider)
        {
            _accountProvider = QUAREVIAUtils.EnsureArgumentNotNull(accountProvider, "accountProvider");
        }

        /// <summary>Creates a selector in <paramref name="parentControl"/>.</summary>
        public IAccountSelector Create(Control parentControl)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(parentControl, "parentControl");
            IAccountStructCollection accounts = _accountProvider.GetAccountCollection(true);
            var items = new List<HostAccountSelector.Item>();
            for (uint i = 0; i < accounts.GetCount(); i++)
            {
                var gatewayAccount = new GWAccountStruct();
                accounts.GetItem(i, ref gatewayAccount);
                items.Add(new HostAccountSelector.Item(new AccountId(gatewayAccount.AccountID), gatewayAccount.Name));
            }

            return new HostAccountSelector(parentControl, items);
        }
    }

    /// <summary>
    /// An account selector: a drop-down list of "All accounts" and each of the host's accounts in the
    /// parent control. A choice of the user raises <see cref="SelectedAccountsChanged"/>.
    /// </summary>
    public sealed class HostAccountSelector : IAccountSelector
    {
        private const string ALL_ACCOUNTS_TEXT = "All accounts";

        private readonly ComboBox _comboBox;
        private bool _isUpdating;

        /// <summary>Adds the selector of <paramref name="accounts"/> to <paramref name="parentControl"/>, all accounts selected.</summary>
        public HostAccountSelector(Control parentControl, IEnumerable<Item> accounts)
        {
            _comboBox = new ComboBox { Name = "AccountSelector", DropDownStyle = ComboBoxStyle.DropDownList };
            _comboBox.Items.Add(ALL_ACCOUNTS_TEXT);
            foreach (Item account in accounts)
            {
                _comboBox.Items.Add(account);
            }

            _comboBox.SelectedIndex = 0;
            _comboBox.SelectedIndexChanged += onSelectedIndexChanged;
            parentControl.Controls.Add(_comboBox);
        }

        /// <inheritdoc />
        public event EventHandler<EventArgs> SelectedAccountsChanged;

        /// <summary>The drop-down list of the selector.</summary>
        public ComboBox ComboBox
        {
            get { return _comboBox; }
        }

        /// <summary>All accounts, or the account chosen.</summary>
        public AccountCollection GetSelectedAccounts()
        {
            var item = _comboBox.SelectedItem as Item;
            return item == null ? AccountCollection.FromAllAccounts() : AccountCollection.FromAccount(item.AccountId);
        }

        /// <summary>Selects the one account of the collection; all accounts for another collection.</summary>
        public void SetSelectedAccounts(AccountCollection selectedAccounts)
        {
            List<AccountId> ids = selectedAccounts == null || selectedAccounts.AreAllAccounts ? new List<AccountId>() : selectedAccounts.AccountIds.ToList();
            object selected = ids.Count == 1 ? _comboBox.Items.OfType<Item>().FirstOrDefault(i => i.AccountId.Equals(ids[0])) : null;
            _isUpdating = true;
            try
            {
                _comboBox.SelectedItem = selected ?? ALL_ACCOUNTS_TEXT;
            }
            finally
            {
                _isUpdating = false;
            }
        }

        /// <inheritdoc />
        public void SetBounds(Rectangle bounds)
        {
            _comboBox.Bounds = bounds;
        }

        /// <inheritdoc />
        public void SetEnabled(bool enabled)
        {
            _comboBox.Enabled = enabled;
        }

        /// <inheritdoc />
        public void SetTabIndex(int tabIndex)
        {
            _comboBox.TabIndex = tabIndex;
        }

        private void onSelectedIndexChanged(object sender, EventArgs e)
        {
            if (_isUpdating)
            {
                return;
            }

            EventHandler<EventArgs> handler = SelectedAccountsChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>One account of the list.</summary>
        public sealed class Item
        {
            public Item(AccountId accountId, string name)
            {
                AccountId = accountId;
                Name = name;
            }

            public AccountId AccountId { get; private set; }
            public string Name { get; private set; }

            public override string ToString()
            {
                return string.Format("{0} ({1})", Name, AccountId.GatewayAccountId);
            }
        }
    }
}
