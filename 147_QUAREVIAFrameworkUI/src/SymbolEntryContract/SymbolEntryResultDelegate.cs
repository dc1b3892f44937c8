using System.Windows.Forms;

namespace QUAREVIA.Framework.UI.SymbolEntryContract
{
    /// <summary>
    /// Receives the outcome of a symbol entry: how the entry window closed (OK or Cancel), the
    /// entered text and the modifier keys held on the last key press.
    /// </summary>
    public delegate void SymbolEntryResultDelegate(DialogResult dialogResult, string symbol, Keys modifierKeys);
}
