/*
 * Keeps the color themes as list box items and finds them by Guid. The list box is the only store,
 * so the id list, the lookups and the selection all read it. The caller fills the list with
 * AddColorTheme and changes themes by id. Duplicate, Rename and Delete only raise
 * CommandRequested, and only while a theme is selected; acting on the command, for example through
 * RequestColorThemeName and SetColorThemeName, is left to the handler.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Market.UI.AccessoriesContract.Preferences;

namespace QUAREVIA.Market.UI.Accessories.Preferences
{
    /// <summary>
    /// List of color themes with their base colors; the selected theme is the one the color list
    /// edits. Lives with the monitor preferences, the only panel that shows it.
    /// </summary>
    public sealed class CustomColorThemeEditor : UserControl, IColorThemeEditor
    {
        private sealed class ColorTheme
        {
            public Guid Id;
            public string Name;
            public Color BaseColor;
            public bool IsEditable;

            /// <summary>
            /// The list box shows each item by its ToString text, so the row shows the theme's
            /// name.
            /// </summary>
            public override string ToString()
            {
                return Name;
            }
        }

        private readonly ListBox _themeListBox = new ListBox { Dock = DockStyle.Fill };
        private readonly Button _duplicateButton = new Button { Text = "Duplicate", Dock = DockStyle.Bottom };
        private readonly Button _renameButton = new Button { Text = "Rename", Dock = DockStyle.Bottom };
        private readonly Button _deleteButton = new Button { Text = "Delete", Dock = DockStyle.Bottom };
        /// <summary>
        /// Starts true because the Duplicate and Delete buttons start visible.
        /// </summary>
        private bool _isUserAllowedToAddRemoveColorThemes = true;

        public CustomColorThemeEditor()
        {
            // Raised whether the user or the SelectedColorThemeId setter changes the selected row.
            _themeListBox.SelectedIndexChanged += (sender, e) => SelectedColorThemeChanged?.Invoke(this, EventArgs.Empty);
            _duplicateButton.Click += (sender, e) => requestCommand(ColorThemeEditorCommand.Duplicate);
            _renameButton.Click += (sender, e) => requestCommand(ColorThemeEditorCommand.Rename);
            _deleteButton.Click += (sender, e) => requestCommand(ColorThemeEditorCommand.Delete);
            Controls.AddRange(new Control[] { _themeListBox, _duplicateButton, _renameButton, _deleteButton });
        }

        public event EventHandler<DataEventArgs<ColorThemeEditorCommand>> CommandRequested;

        public event EventHandler<EventArgs> SelectedColorThemeChanged;

        public event EventHandler<EventArgs> SelectedColorThemeRenamed;

        public IEnumerable<Guid> ColorThemeIdList
        {
            // Copied into a new list, so later adds and removes do not change what the caller
            // holds.
            get { return themes.Select(theme => theme.Id).ToList(); }
        }

        public Guid SelectedColorThemeId
        {
            get
            {
                var theme = _themeListBox.SelectedItem as ColorTheme;
                return theme == null ? Guid.Empty : theme.Id;
            }
            // An unknown id makes find return null, which clears the selection rather than
            // throwing.
            set { _themeListBox.SelectedItem = find(value); }
        }

        public bool IsUserAllowedToAddRemoveColorThemes
        {
            get { return _isUserAllowedToAddRemoveColorThemes; }
            set
            {
                // Only Duplicate and Delete are hidden; Rename stays visible either way.
                _isUserAllowedToAddRemoveColorThemes = value;
                _duplicateButton.Visible = value;
                _deleteButton.Visible = value;
            }
        }

        public bool HasSelectedColorTheme
        {
            get { return _themeListBox.SelectedItem != null; }
        }

        private IEnumerable<ColorTheme> themes
        {
            // Cast is safe as long as every item comes from AddColorTheme.
            get { return _themeListBox.Items.Cast<ColorTheme>(); }
        }

        /// <summary>
        /// This getter and the others that take an id go through get, so an unknown id throws
        /// ArgumentException.
        /// </summary>
        public Color GetColorThemeBaseColor(Guid colorThemeId)
        {
            return get(colorThemeId).BaseColor;
        }

        public string GetColorThemeName(Guid colorThemeId)
        {
            return get(colorThemeId).Name;
        }

        public bool IsEditable(Guid colorThemeId)
        {
            return get(colorThemeId).IsEditable;
        }

        public void AddColorTheme(Guid colorThemeId, string colorThemeName, Color colorThemeColor, bool isEditable)
        {
            // Duplicate ids are not checked; find then returns the first match in list order.
            _themeListBox.Items.Add(new ColorTheme { Id = colorThemeId, Name = colorThemeName, BaseColor = colorThemeColor, IsEditable = isEditable });
        }

        public void SetColorThemeBaseColor(Guid colorThemeId, Color colorThemeColor)
        {
            get(colorThemeId).BaseColor = colorThemeColor;
            _themeListBox.Invalidate();
        }

        public void SetColorThemeName(Guid colorThemeId, string colorThemeName)
        {
            var theme = get(colorThemeId);
            theme.Name = colorThemeName;
            // Writing the same item back at its index makes the list box read its text again;
            // changing the field alone would leave the old name on screen.
            _themeListBox.Items[_themeListBox.Items.IndexOf(theme)] = theme;
            // Renaming a theme that is not selected raises no event.
            if (colorThemeId == SelectedColorThemeId)
                SelectedColorThemeRenamed?.Invoke(this, EventArgs.Empty);
        }

        public void RemoveColorTheme(Guid colorThemeId)
        {
            _themeListBox.Items.Remove(get(colorThemeId));
        }

        public void RemoveAllColorThemes()
        {
            _themeListBox.Items.Clear();
        }

        /// <summary>
        /// Asks the user for a theme name, starting from the given one; false when the user cancels.
        /// </summary>
        public bool RequestColorThemeName(ColorThemeEditorCommand command, ref string colorThemeName)
        {
            // The dialog is modal over this control and disposed when it closes; its title is the
            // command's enum name.
            using (var form = new Form { Text = command.ToString(), Width = 260, Height = 110, FormBorderStyle = FormBorderStyle.FixedDialog, StartPosition = FormStartPosition.CenterParent })
            {
                var textBox = new TextBox { Text = colorThemeName, Dock = DockStyle.Top };
                var okButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
                form.Controls.AddRange(new Control[] { textBox, okButton });
                form.AcceptButton = okButton;
                // Closing without OK, or with an empty box, returns false and leaves
                // colorThemeName unchanged. A name of only spaces is accepted.
                if (form.ShowDialog(this) != DialogResult.OK || string.IsNullOrEmpty(textBox.Text))
                    return false;
                colorThemeName = textBox.Text;
                return true;
            }
        }

        private void requestCommand(ColorThemeEditorCommand command)
        {
            // Without a selection a click does nothing, so a handler can rely on
            // SelectedColorThemeId naming a theme.
            if (HasSelectedColorTheme)
                CommandRequested?.Invoke(this, new DataEventArgs<ColorThemeEditorCommand>(command));
        }

        private ColorTheme find(Guid colorThemeId)
        {
            return themes.FirstOrDefault(theme => theme.Id == colorThemeId);
        }

        private ColorTheme get(Guid colorThemeId)
        {
            // Throws here, so a call with an unknown id fails with the id in the message.
            var theme = find(colorThemeId);
            if (theme == null)
                throw new ArgumentException("Unknown color theme " + colorThemeId, "colorThemeId");
            return theme;
        }
    }
}
