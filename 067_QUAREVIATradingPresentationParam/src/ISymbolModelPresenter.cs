using System;
using System.Windows.Forms;
using QUAREVIA.Framework.UI.Controls.Types;
using QUAREVIA.Trading.ParametersContract;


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
        /// Model whose parameters the panel edits; null when it has none.
        /// </summary>
        ISymbolModel SymbolModel { get; }
        /// <summary>
        /// Colours the panel in the dialog's appearance style.
        /// </summary>
        void ApplyAppearanceStyle(AppearanceStyle appearanceStyle);
        /// <summary>
        /// Raised when the panel has pending changes for the dialog to act on.
        /// </summary>
        event EventHandler ChangesAvailable;
        }
    }
