using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;

using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Framework.UI.Controls.Autosuggest
{
    /// <summary>
    /// A text editor that lists suggestions for the typed text under itself, with commands below
    /// them. The suggestions come from the <see cref="RepositoryItemAutosuggestTextEdit.AutosuggestManager"/>
    /// of its settings and are looked up in the background. Up and Down move through the list;
    /// Enter or a click takes the highlighted suggestion and closes the list normally, Escape
    /// closes it as cancelled; <see cref="Closed"/> reports how it closed.
    /// </summary>
    public class AutosuggestTextEdit : ButtonEdit
    {
        private AutosuggestPopup _popup;
        private CancellationTokenSource _lookup;
        private AutosuggestTextItem[] _suggestions = new AutosuggestTextItem[0];
        private bool _isSettingChosenText;

        static AutosuggestTextEdit()
        {
            RepositoryItemAutosuggestTextEdit.RegisterAutosuggestTextEdit();
        }

        /// <summary>
        /// Occurs when the suggestion list has closed.
        /// </summary>
        public event ClosedEventHandler Closed;

        /// <inheritdoc/>
        public override string EditorTypeName
        {
            get { return RepositoryItemAutosuggestTextEdit.AutosuggestTextEditName; }
        }

        /// <summary>Gets the editor's settings.</summary>
        public new RepositoryItemAutosuggestTextEdit Properties
        {
            get { return (RepositoryItemAutosuggestTextEdit)base.Properties; }
        }

        /// <summary>Gets whether the suggestion list is open.</summary>
        public bool IsPopupOpen
        {
            get { return _popup != null && !_popup.IsDisposed && _popup.Visible; }
        }

        /// <summary>Opens the suggestion list for the current text.</summary>
        public void ShowPopup()
        {
            if (IsDisposed)
            {
                return;
            }
            openPopup();
            startLookup();
        }

        /// <summary>Copies the selected text to the clipboard.</summary>
        public void Copy()
        {
            MaskBox.Copy();
        }

        /// <summary>Replaces the selected text by the clipboard's text.</summary>
        public void Paste()
        {
            MaskBox.Paste();
        }

        /// <summary>Selects <paramref name="length"/> characters from <paramref name="start"/>.</summary>
        public void Select(int start, int length)
        {
            MaskBox.Select(start, length);
        }

        /// <summary>
        /// Takes a suggestion, or carries out a command.
        /// </summary>
        internal void ChooseEntry(object entry)
        {
            var item = entry as AutosuggestTextItem;
            if (item != null)
            {
                _isSettingChosenText = true;
                try
                {
                    Text = item.Value;
                    MaskBox.Select(Text.Length, 0);
                }
                finally
                {
                    _isSettingChosenText = false;
                }
                closePopup(PopupCloseMode.Normal);
                return;
            }

            var command = entry as AutosuggestCommandItem;
            if (command != null && command.Enabled && command.CommandCallback != null)
            {
                var args = new AutosuggestCommandItemEventArgs(command, Text);
                command.CommandCallback(args);
                if (args.Handled)
                {
                    closePopup(PopupCloseMode.Cancel);
                }
            }
        }

        #region Overrides

        /// <summary>
        /// Moves through the list, takes the highlighted entry on Enter and cancels on Escape.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Down && !IsPopupOpen)
            {
                ShowPopup();
                e.Handled = true;
                return;
            }

            if (IsPopupOpen)
            {
                switch (e.KeyCode)
                {
                    case Keys.Down:
                    case Keys.Up:
                        _popup.MoveSelection(e.KeyCode == Keys.Down ? 1 : -1);
                        e.Handled = true;
                        e.SuppressKeyPress = true;
                        return;
                    case Keys.Enter:
                        e.Handled = true;
                        e.SuppressKeyPress = true;
                        if (_popup.SelectedEntry != null)
                        {
                            ChooseEntry(_popup.SelectedEntry);
                        }
                        else
                        {
                            closePopup(PopupCloseMode.Normal);
                        }
                        return;
                    case Keys.Escape:
                        e.Handled = true;
                        e.SuppressKeyPress = true;
                        closePopup(PopupCloseMode.Cancel);
                        return;
                }
            }
            base.OnKeyDown(e);
        }

        /// <summary>
        /// With <see cref="RepositoryItemAutosuggestTextEdit.InvertCharacterCasing"/>, a typed letter takes the opposite case.
        /// </summary>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
#pragma warning disable 618
            bool invert = Properties.InvertCharacterCasing;
#pragma warning restore 618
            if (invert && char.IsLetter(e.KeyChar) && Properties.CharacterCasing == CharacterCasing.Normal)
            {
                e.KeyChar = char.IsUpper(e.KeyChar) ? char.ToLowerInvariant(e.KeyChar) : char.ToUpperInvariant(e.KeyChar);
            }
            base.OnKeyPress(e);
        }

        /// <summary>
        /// Looks the suggestions up again for typed text.
        /// </summary>
        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            if (_isSettingChosenText || !Focused && !MaskBox.Focused)
            {
                return;
            }

            IAutosuggestManager manager = Properties.AutosuggestManager;
            if (manager != null && manager.Available && Text.Length > 0)
            {
                ShowPopup();
            }
        }

        /// <summary>
        /// The list closes when the focus leaves the editor.
        /// </summary>
        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            // Checked once the focus has moved: Mono reports the loss before the editor's text box
            // (or the list, which it activates when shown) has the focus.
            if (IsPopupOpen && IsHandleCreated)
            {
                BeginInvoke(new MethodInvoker(() =>
                {
                    if (IsPopupOpen && !ContainsFocus)
                    {
                        closePopup(PopupCloseMode.Immediate);
                    }
                }));
            }
        }

        /// <inheritdoc/>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                cancelLookup();
                if (_popup != null)
                {
                    _popup.Dispose();
                    _popup = null;
                }
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Private methods

        private void openPopup()
        {
            if (_popup == null || _popup.IsDisposed)
            {
                _popup = new AutosuggestPopup(this);
            }
            updatePopup();
            // Placed each time: the editor's window may have moved since the list was first shown.
            _popup.Location = PointToScreen(new Point(0, Height));
            if (!_popup.Visible)
            {
                _popup.Show(FindForm());
                // The list is not for typing in: the editor keeps the focus (see OnLostFocus).
                Focus();
            }
        }

        private void updatePopup()
        {
            if (_popup == null || _popup.IsDisposed)
            {
                return;
            }

            var commands = new List<AutosuggestCommandItem>();
            foreach (AutosuggestCommandItem command in Properties.CommandItems)
            {
                if (command.InitializeCallback != null)
                {
                    command.InitializeCallback(new AutosuggestCommandItemEventArgs(command, Text));
                }
                commands.Add(command);
            }
            _popup.SetEntries(_suggestions, commands, Font);
        }

        private void startLookup()
        {
            cancelLookup();
            IAutosuggestManager manager = Properties.AutosuggestManager;
            if (manager == null || !manager.Available)
            {
                _suggestions = new AutosuggestTextItem[0];
                updatePopup();
                return;
            }

            var lookup = new CancellationTokenSource();
            _lookup = lookup;
            Task<AutosuggestTextItem[]> task = manager.GetAutosuggestItemsAsync(Text, lookup.Token);
            task.ContinueWith(finished =>
            {
                if (finished.Status != TaskStatus.RanToCompletion || lookup.IsCancellationRequested || IsDisposed || !IsHandleCreated)
                {
                    if (finished.IsFaulted)
                    {
                        Log.Warn(finished.Exception, "[AutosuggestTextEdit.startLookup] Suggestions could not be found.");
                    }
                    return;
                }
                BeginInvoke(new MethodInvoker(() =>
                {
                    if (!lookup.IsCancellationRequested)
                    {
                        _suggestions = finished.Result ?? new AutosuggestTextItem[0];
                        updatePopup();
                    }
                }));
            }, TaskScheduler.Default);
            if (task.Status == TaskStatus.Created)
            {
                task.Start();
            }
        }

        private void cancelLookup()
        {
            if (_lookup != null)
            {
                _lookup.Cancel();
                _lookup = null;
            }
        }

        private void closePopup(PopupCloseMode closeMode)
        {
            cancelLookup();
            if (!IsPopupOpen)
            {
                return;
            }

            _popup.Hide();
            var args = new ClosedEventArgs(closeMode);
            ClosedEventHandler handler = Closed;
            if (handler != null)
            {
                handler(this, args);
            }
            Properties.RaiseClosed(this, args);
        }

        #endregion
    }
}
