using System;
using System.Drawing;

using QUAREVIA.Framework.Core.PreferencesContract.SystemWide;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Market.Service.VisualParametersContract;

namespace QUAREVIA.Market.UI.VisualParametersContract
{
    using VisualParameters = QUAREVIA.Market.Service.VisualParametersContract.VisualParameters;

    /// <summary>
    /// Dialog that edits the visual parameters of the selected context through a presenter.
    /// </summary>
    public interface IVisualParametersDialog
    {
        /// <summary>
        /// Occurs when the dialog window is destroyed.
        /// </summary>
        event EventHandler<EventArgs> Destroyed;

        /// <summary>
        /// Occurs when context help with the given identifier is requested.
        /// </summary>
        event EventHandler<DataEventArgs<int>> ContextHelpRequested;

        /// <summary>
        /// Occurs when the user has changed the parameters.
        /// </summary>
        event EventHandler<EventArgs> ParametersChanged;

        /// <summary>
        /// Occurs when the changed parameters are to be applied to the context.
        /// </summary>
        event EventHandler<EventArgs> ParametersApplied;

        /// <summary>
        /// Occurs when the preview mode is switched.
        /// </summary>
        event EventHandler<EventArgs> PreviewModeChanged;

        /// <summary>
        /// Occurs when the user asks to copy the given parameters.
        /// </summary>
        event EventHandler<DataEventArgs<VisualParameters>> CopyParametersRequested;

        /// <summary>
        /// Occurs when the user asks to merge the copied parameters into the given ones.
        /// </summary>
        event EventHandler<DataEventArgs<VisualParameters>> MergeCopiedParametersRequested;

        string Title { get; set; }

        /// <summary>
        /// Message shown while no context is attached.
        /// </summary>
        string NoneContextMessage { get; set; }

        bool IsPreviewModeOn { get; }

        int FontSize { get; set; }

        int ClientHeight { get; set; }

        bool IsContextHeaderVisible { get; set; }

        bool AreCopyPasteButtonsVisible { get; set; }

        /// <summary>
        /// Parameters being edited.
        /// </summary>
        VisualParameters Parameters { get; }

        /// <summary>
        /// Parameters as last applied.
        /// </summary>
        VisualParameters InitialParameters { get; }

        Point Location { get; set; }

        /// <summary>
        /// Shows the dialog owned by the window with the given handle.
        /// </summary>
        void Show(IntPtr owner);

        void Close();

        void Activate();

        void SetAppearanceStyle(QUAREVIAButtonStyle appearanceStyle);

        /// <summary>
        /// Attaches the context to edit; null detaches the current one.
        /// </summary>
        void SetContext(IVisualParametersContext context);

        /// <summary>
        /// Takes the new state of the attached context.
        /// </summary>
        void UpdateContext(IVisualParametersContext context);

        void SetVisualParametersPresenter(IVisualParametersPresenter visualParametersPresenter);

        void SetCopyButtonEnabled(bool enabled);

        void SetPasteButtonEnabled(bool enabled);
    }
}
