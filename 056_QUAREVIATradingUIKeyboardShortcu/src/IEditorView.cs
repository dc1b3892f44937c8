/*
 * Abstracts the shortcuts editor view: exposes its vertical grid control and accepts proposed
 * shortcut changes per command.
 */
using System.Windows.Forms;
using QUAREVIA.Framework.UI.Controls.VerticalLayout;

namespace QUAREVIA.Trading.UI.KeyboardShortcuts
{
    public interface IEditorView
    {
        VerticalGridControl Control { get; }

        void OnShortcutChanged(string commandName, Keys proposedShortcut);
    }
}
