// Stand-in for the native host application (not part of this code and not rebuilt): the host's side
// of the keyboard shortcut editor (IAxEditorControl and its events).

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Trading.UI.KeyboardShortcuts;

namespace QUAREVIA.HostStandIn
{
    /// <summary>
    /// The host's side of the keyboard shortcut editor. It connects its sink to the editor's events
    /// and sets the editor's layout; it answers the editor from its shortcuts file: the shortcuts
    /// and the defaults it asks for, whether a changed shortcut is taken, and what is wrong with
    /// the shortcuts shown.
    /// </summary>
    /// <remarks>
    /// A changed shortcut is taken, and written to the file at once, unless another command
    /// already has those keys or the command is read-only. A refused change leaves the file as it
    /// is: the host gives the editor the command's stored shortcut back and tells the reason through
    /// the validation data until the command is changed again. Resetting to the defaults (which
    /// the user confirms in the editor) makes the file a copy of the defaults file.
    /// </remarks>
    public sealed class ShortcutEditorHostSide : IAxEditorControlEvents, IDisposable
    {
        private readonly IAxEditorControl _editor;
        private readonly ShortcutsFile _shortcuts;
        private readonly ShortcutsFile _defaults;
        private readonly Dictionary<string, string> _refusals = new Dictionary<string, string>();
        private ConnectionPoint _connection;

        /// <summary>
        /// Connects to <paramref name="editor"/> and shows <paramref name="layout"/> in it; the user's
        /// <paramref name="shortcuts"/> start as a copy of <paramref name="defaults"/>.
        /// </summary>
        public ShortcutEditorHostSide(IAxEditorControl editor, ShortcutsFile shortcuts, ShortcutsFile defaults, LayoutType layout)
        {
            _editor = QUAREVIAUtils.EnsureArgumentNotNull(editor, "editor");
            _shortcuts = QUAREVIAUtils.EnsureArgumentNotNull(shortcuts, "shortcuts");
            _defaults = QUAREVIAUtils.EnsureArgumentNotNull(defaults, "defaults");

            if (!_shortcuts.Exists)
            {
                _shortcuts.CopyFrom(_defaults);
            }

            _connection = ConnectionPoint.Advise(editor, this);
            Log.Info("[ShortcutEditorHostSide] Layout {0}, shortcuts '{1}'.", layout, _shortcuts.FileName);
            _editor.SetLayout(layout);
        }

        #region IAxEditorControlEvents

        /// <inheritdoc />
        public void ShortcutsInfoRequested(ref ShortcutInfo[] shortcutInfos)
        {
            shortcutInfos = _shortcuts.Read();
        }

        /// <inheritdoc />
        public void DefaultShortcutsInfoRequested(ref ShortcutInfo[] shortcutInfos)
        {
            _shortcuts.CopyFrom(_defaults);
            _refusals.Clear();
            shortcutInfos = _shortcuts.Read();
            Log.Info("[ShortcutEditorHostSide.DefaultShortcutsInfoRequested] Shortcuts reset to the defaults.");
        }

        /// <inheritdoc />
        public bool ShortcutChanged(string commandName, uint shortcut)
        {
            ShortcutInfo[] stored = _shortcuts.Read();
            int index = Array.FindIndex(stored, info => info.CommandName_ == commandName);
            if (index < 0)
            {
                Log.Warn("[ShortcutEditorHostSide.ShortcutChanged] Command '{0}' is not in '{1}'.", commandName, _shortcuts.FileName);
                return false;
            }

            ShortcutInfo current = stored[index];
            string refusal = null;
            if (current.ReadOnly)
            {
                refusal = "The keys of this command can't be changed.";
            }
            else if (shortcut != 0)
            {
                string[] holders = stored.Where(info => info.CommandName_ != commandName && info.Shortcut_ == shortcut)
                    .Select(info => "{" + info.CommandName_ + "}").ToArray();
                if (holders.Length > 0)
                {
                    refusal = string.Format("{0} is already assigned to {1}.", ShortcutsFile.FormatKeys(shortcut), string.Join(", ", holders));
                }
            }

            if (refusal == null)
            {
                _refusals.Remove(commandName);
                if (current.Shortcut_ != shortcut)
                {
                    _shortcuts.Write(commandName, shortcut);
                }

                Log.Info("[ShortcutEditorHostSide.ShortcutChanged] {0} = {1}.", commandName, ShortcutsFile.FormatKeys(shortcut));
                return true;
            }

            _refusals[commandName] = refusal;
            Log.Info("[ShortcutEditorHostSide.ShortcutChanged] {0} = {1} refused: {2}", commandName, ShortcutsFile.FormatKeys(shortcut), refusal);

            // The stored shortcut goes back to the editor once it has handled the key press.
            post(() => _editor.UpdateShortcuts(new[] { current }));
            return false;
        }

        /// <inheritdoc />
        public void ValidationInfoRequested(ref ValidationInfo[] validationData)
        {
            ShortcutInfo[] stored = _shortcuts.Read();
            var result = new List<ValidationInfo>();
            foreach (ShortcutInfo info in stored.Where(info => !info.ReadOnly))
            {
                string errorText;
                if (!_refusals.TryGetValue(info.CommandName_, out errorText) && info.Shortcut_ != 0)
                {
                    // Two commands may share keys in a file edited by hand.
                    string[] others = stored.Where(other => other.CommandName_ != info.CommandName_ && other.Shortcut_ == info.Shortcut_)
                        .Select(other => "{" + other.CommandName_ + "}").ToArray();
                    if (others.Length > 0)
                    {
                        errorText = string.Format("{0} is also assigned to {1}.", ShortcutsFile.FormatKeys(info.Shortcut_), string.Join(", ", others));
                    }
                }

                if (errorText != null)
                {
                    result.Add(new ValidationInfo(info.CommandName_, errorText));
                }
            }

            validationData = result.ToArray();
        }

        #endregion

        /// <summary>
        /// Disconnects from the editor.
        /// </summary>
        public void Dispose()
        {
            if (_connection != null)
            {
                _connection.Dispose();
                _connection = null;
            }
        }

        /// <summary>
        /// Runs <paramref name="action"/> after the editor's current message, or at once when the
        /// editor has no window yet.
        /// </summary>
        private void post(MethodInvoker action)
        {
            var control = _editor as Control;
            if (control != null && control.IsHandleCreated)
            {
                control.BeginInvoke(action);
            }
            else
            {
                action();
            }
        }
    }
}
