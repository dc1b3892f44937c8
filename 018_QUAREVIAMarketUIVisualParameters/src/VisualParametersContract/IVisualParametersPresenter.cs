using System;
using System.Windows.Forms;

using QUAREVIA.Framework.Core.PreferencesContract.SystemWide;
using QUAREVIA.Framework.UI.Controls.HelpersContract;
using QUAREVIA.Market.Service.VisualParametersContract;

namespace QUAREVIA.Market.UI.VisualParametersContract
{
    /// <summary>
    /// Presenter that the visual parameters dialog hosts: a view with an editor of the parameters.
    /// </summary>
    public interface IVisualParametersPresenter : IContextHelpProvider, IDisposable
    {
        /// <summary>
        /// Control placed into the dialog.
        /// </summary>
        Control View { get; }

        /// <summary>
        /// Editor of the parameters shown by the view.
        /// </summary>
        IVisualParametersEditor Editor { get; }

        /// <summary>
        /// Model of the view's help (Agneta) overlay.
        /// </summary>
        IAgnetaModel AgnetaModel { get; }

        /// <summary>
        /// Applies the system wide button style to the buttons of the view.
        /// </summary>
        void SetAppearanceStyle(QUAREVIAButtonStyle appearanceStyle);
    }
}
