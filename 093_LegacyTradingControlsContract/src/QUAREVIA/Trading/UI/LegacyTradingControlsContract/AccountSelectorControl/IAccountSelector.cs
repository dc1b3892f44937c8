/*
 * Defines the contract for an account picking control. A factory creates the control inside a
 * Windows Forms parent. Callers then read or set the selected accounts, lay it out, toggle it, and
 * listen for SelectedAccountsChanged.
 */
using System;
using System.Drawing;

using QUAREVIA.Market.Domain.Data;

namespace QUAREVIA.Trading.UI.LegacyTradingControlsContract.AccountSelectorControl
{
  public interface IAccountSelector
  {
    AccountCollection GetSelectedAccounts();
    void SetSelectedAccounts( AccountCollection selectedAccounts );
  
    // position and sizes
    void SetBounds( Rectangle bounds );

    void SetEnabled( bool enabled );
    void SetTabIndex( int tabIndex );

    event EventHandler<EventArgs> SelectedAccountsChanged;
  }

  public interface IAccountSelectorFactory
  {
    IAccountSelector Create( System.Windows.Forms.Control parentControl );
  }
}
