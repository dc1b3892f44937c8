using System;
using System.Drawing;
using System.Windows.Forms;

namespace QUAREVIA.Framework.UI.SymbolEntryContract
{
    public delegate void SymbolEntryResultDelegate(string symbol);
}
