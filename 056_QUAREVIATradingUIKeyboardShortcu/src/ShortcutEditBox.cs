/*
 * Text field that captures a key combination instead of text. ProcessCmdKey intercepts keystrokes,
 * turns them into a Keys value and shows that value as formatted text. While only modifiers are
 * held, the box shows those modifiers; once a non-modifier key arrives, the whole combination
 * becomes the shortcut and ShortcutChanged fires. Delete or Backspace without modifiers clears the
 * shortcut, while Tab, Ctrl+F4, Alt+F4 and Alt+Space keep their normal handling. The caret is
 * hidden while a shortcut is set, and the context menu is suppressed.
 */
using System;
using System.ComponentModel;
using System.Security.Permissions;
using System.Windows.Forms;
using QUAREVIA.Framework.UI.Controls.TextBox;
using QUAREVIA.Framework.UI.Controls.Utility;

namespace QUAREVIA.Trading.UI.KeyboardShortcuts
{
    #region Types.ShortcutEditBox

    public class ShortcutEditBox : TextEntryField
    {
        #region Types.ShortcutEditBox
        /// <summary>
        /// The state is Unknown until the box gains focus, and safeShowCaret does nothing in that
        /// state.
        /// </summary>
        private enum CaretState
        {
            Unknown,
            Visible,
            Invisible,
        }
        #endregion
        #region Constants.ShortcutEditBox

        private const int WM_CONTEXTMENU = 0x007B;

        #endregion
        #region Events.ShortcutEditBox

        public event EventHandler ShortcutChanged;

        #endregion
        #region Properties.ShortcutEditBox

        [Browsable(true)]
        [DefaultValue(Keys.None)]
        public Keys Shortcut
        {
            get => _shortcut;
            set
            {
                if (Shortcut == value) return;

                // A non-None value needs a key code that is not a bare modifier key. For example,
                // Control plus ShiftKey is rejected, because removeUnsafeHotkeys drops its key
                // code and the result differs.
                if (value != Keys.None && ((value & Keys.KeyCode) == Keys.None || removeUnsafeHotkeys(value) != value))
                {
                    throw new ArgumentException($"You can't set {KeysUtility.FormatShortcut(value)} as a shortcut.");
                }

                _shortcut = value;
                // Clears pending modifiers and text suppression so the new shortcut is displayed.
                _suppressUpdate = false;
                _keyModifiers = Keys.None;
                fireShortcutChanged();
                update(_shortcut);
                safeShowCaret(_shortcut == Keys.None);
            }
        }

        [Localizable(false)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override bool Multiline
        {
            get => false;
            set
            {
                if (value)
                {
                    throw new NotSupportedException("Multiline mode is not supported by this control.");
                }
            }
        }

        [Localizable(false)]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public override string Text
        {
            get => base.Text;
            set
            {
                // A direct Text assignment stops update from overwriting that text until a
                // shortcut is set, the shortcut is reset, or a key is processed.
                _suppressUpdate = true;
                base.Text = value;
            }
        }

        #endregion
        #region Methods.ShortcutEditBox

        public void ResetShortcut()
        {
            if (_shortcut == Keys.None)
            {
                return;
            }

            _suppressUpdate = false;
            _shortcut = Keys.None;
            fireShortcutChanged();
            update(_shortcut);
            safeShowCaret(_shortcut == Keys.None);
        }

        #region Overrides.ShortcutEditBox

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            // The caret state becomes known only here; the caret is hidden at once if a shortcut
            // is already set.
            _caretState = CaretState.Visible;
            safeShowCaret(_shortcut == Keys.None);
            SelectAll();
        }

        protected override void OnLostFocus(EventArgs e)
        {
            // Redisplays the committed shortcut, so modifiers shown mid-press are dropped when
            // focus leaves.
            update(_shortcut);
            base.OnLostFocus(e);
            _caretState = CaretState.Unknown;
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (ReadOnly)
            {
                return base.ProcessCmdKey(ref msg, keyData);
            }

            var k = keyData & Keys.KeyCode;
            _keyModifiers = keyData & Keys.Modifiers;

            // These keys keep their usual meaning: moving focus, closing the window, and opening
            // the system menu. The pending modifiers are discarded first.
            if (k == Keys.Tab ||
                ((_keyModifiers == Keys.Control || _keyModifiers == Keys.Alt) && k == Keys.F4) ||
                (_keyModifiers == Keys.Alt && k == Keys.Space)) // system menu
            {
                _keyModifiers = Keys.None;
                update(_shortcut);
                return base.ProcessCmdKey(ref msg, keyData);
            }

            if (_keyModifiers == Keys.None && (k == Keys.Delete || k == Keys.Back))
            {
                ResetShortcut();
                return true;
            }

            _suppressUpdate = false;
            var displayedKeys = _keyModifiers;

            // Only a non-modifier key commits. For Ctrl+Shift+K, k is K and keyData becomes the
            // shortcut. For Ctrl alone, k is ControlKey, the masked result lacks the key code, and
            // only the modifiers are displayed.
            if (k == removeUnsafeHotkeys(k))
            {
                _keyModifiers = Keys.None;
                displayedKeys = keyData;

                if (_shortcut != keyData)
                {
                    _shortcut = keyData;
                    fireShortcutChanged();
                }
            }

            safeShowCaret(Shortcut == Keys.None);
            update(displayedKeys);

            // Returning true swallows the key, so it never reaches the field as text.
            return true;
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            
            if (ReadOnly)
            {
                return;
            }

            // e.Modifiers holds the modifiers still down after the release. If they are among the
            // pending ones, the box shows them, or shows the committed shortcut once none remain.
            if ((_keyModifiers & e.Modifiers) == e.Modifiers)
            {
                if (e.Modifiers != Keys.None)
                {
                    update(e.Modifiers);
                }
                else
                {
                    update(_shortcut);
                }
            }

            // After a commit _keyModifiers is None and stays None; otherwise it follows the
            // modifiers still held.
            if (_keyModifiers != Keys.None)
            {
                _keyModifiers = e.Modifiers;
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // The mouse handlers keep the whole text selected, so no partial selection is
            // possible.
            SelectAll();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            SelectAll();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            
            if (Capture)
            {
                SelectAll();
            }
        }

        [SecurityPermission(SecurityAction.InheritanceDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        protected override void WndProc(ref Message msg)
        {
            if (msg.Msg == WM_CONTEXTMENU)
            {
                // Swallowing this message keeps any context menu from appearing.
                return;
            }
            base.WndProc(ref msg);
        }

        #endregion
        #region Helpers.ShortcutEditBox

        private void fireShortcutChanged()
        {
            ShortcutChanged?.Invoke(this, EventArgs.Empty);
        }

        private void safeShowCaret(bool show)
        {
            // The Win32 caret calls need a window handle and a known caret state.
            if (!IsHandleCreated || _caretState == CaretState.Unknown)
            {
                return;
            }

            if (_caretState == CaretState.Visible && !show)
            {
                // The state changes only when the Win32 call reports success.
                if (Win32.HideCaret(Handle))
                {
                    _caretState = CaretState.Invisible;
                }
            }
            else if (_caretState == CaretState.Invisible & show)
            {
                if (Win32.ShowCaret(Handle))
                {
                    _caretState = CaretState.Visible;
                }
            }
        }

        private void update(Keys keys)
        {
            if (_suppressUpdate)
            {
                return;
            }

            // Writes base.Text so the suppression flag set by the Text override is left untouched.
            base.Text = KeysUtility.FormatShortcut(keys);
            
            if (Focused)
            {
                SelectAll();
            }
        }

        /// <summary>
        /// For bare modifier key codes, returns only the modifier flags held right now, which drops
        /// the key code. Any other key is returned unchanged.
        /// </summary>
        private static Keys removeUnsafeHotkeys(Keys shortcut)
        {
            Keys key = shortcut & Keys.KeyCode;

            if (key == Keys.Menu || key == Keys.ShiftKey || key == Keys.ControlKey)
            {
                return shortcut & Control.ModifierKeys;
            }

            return shortcut;
        }

        #endregion

        #endregion
        #region Fields.ShortcutEditBox

        private CaretState _caretState;
        private Keys _shortcut;
        private Keys _keyModifiers;
        /// <summary>
        /// Set by an external Text assignment; cleared when a shortcut is set or reset, or when a
        /// key is processed.
        /// </summary>
        private bool _suppressUpdate;

        #endregion
    }

    #endregion
}
