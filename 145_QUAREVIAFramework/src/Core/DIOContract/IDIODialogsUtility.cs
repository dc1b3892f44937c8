namespace QUAREVIA.Framework.Core.DIOContract
{
    using System;

    /// <summary>
    /// The application's dialogs of the components' export/import information.
    /// </summary>
    public interface IDIODialogsUtility
    {
        /// <summary>
        /// Shows the dialog changing the information of all components.
        /// </summary>
        void ShowChangeInfoDialog(bool isModal);

        /// <summary>
        /// Shows the dialog changing the information of a component.
        /// </summary>
        void ShowChangeInfoDialogForComponent(Guid componentId, bool isModal);
    }
}
