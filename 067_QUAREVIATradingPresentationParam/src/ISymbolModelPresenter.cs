using System;
using System.Windows.Forms;


namespace QUAREVIA.Trading.Presentation.ParametersContract
    {
    public interface ISymbolModelPresenter : IContextHelpRequestor
        {
        /// <summary>
        /// Control the dialog embeds to show this instrument's settings.
        /// </summary>
        Control View { get; }
        ulong HelpContext { get ; }
        /// <summary>
        /// Raised when the panel has pending changes for the dialog to act on.
        /// </summary>
        event EventHandler ChangesAvailable;
        }
    }
