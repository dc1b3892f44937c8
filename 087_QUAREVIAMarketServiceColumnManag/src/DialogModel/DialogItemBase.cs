/*
 * Gives dialog items one shared State of flags that any caller can read and overwrite, so
 * subclasses implement IDialogItem without declaring State themselves.
 */
using QUAREVIA.Market.UI.ColumnManagerDialogContract.DialogItem;

namespace QUAREVIA.Market.Service.ColumnManager.DialogModel
{
  public abstract class DialogItemBase : IDialogItem
  {
    /// <inheritdoc />
    public DialogItemStateFlags State
    {
      get;
      set;
    }
  }
}
