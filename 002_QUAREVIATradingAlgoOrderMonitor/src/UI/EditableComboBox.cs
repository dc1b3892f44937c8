/*
 * A combo box that lets typed text be committed as an item. Enter trims and upper-cases the text,
 * then selects a case-insensitive match or appends a new item. Escape or losing focus restores the
 * last selected index and its item's text. _lastSelectedIndex is updated on every selection
 * change, so a restore returns to the most recent selection.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using QUAREVIA.Framework.UI.Controls.ComboBox;
using ComboBox = QUAREVIA.Framework.UI.Controls.ComboBox.ComboBox;

namespace QUAREVIA.Trading.AlgoOrderMonitor.UI
{
    public class EditableComboBox : ComboBox
    {
        /// <summary>
        /// Tracks the selection that Escape and focus loss restore. It starts from SelectedIndex at
        /// construction.
        /// </summary>
        private int _lastSelectedIndex;

        public EditableComboBox()
        {
            InitializeComponent();
            _lastSelectedIndex = SelectedIndex;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            switch (e.KeyCode)
            {
                case Keys.Enter:
                    commitText();
                    break;
                case Keys.Escape:
                    restoreSelectedItem();
                    break;
            }
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            restoreSelectedItem();
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            _lastSelectedIndex = SelectedIndex;
            base.OnSelectedIndexChanged(e);
        }

        private void commitText()
        {
            // For example, " ibm " becomes "IBM", which selects an existing "Ibm" item if there is
            // one or else appends "IBM". Blank or whitespace-only text changes nothing.
            string text = Text.Trim().ToUpper();
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            ComboBoxItem existingItem = Items.OfType<ComboBoxItem>().
                FirstOrDefault(item => string.Equals(text, item.Text, StringComparison.InvariantCultureIgnoreCase));
            if (existingItem == null)
            {
                existingItem = new ComboBoxItem(text);
                Items.Add(existingItem);
            }
            SelectedItem = existingItem;
            // Selecting all text makes the next keystroke replace the committed text.
            SelectAll();
        }

        /// <summary>
        /// Typed but uncommitted text is replaced with the selected item's text. If no ComboBoxItem
        /// is selected, the typed text stays.
        /// </summary>
        private void restoreSelectedItem()
        {
            SelectedIndex = _lastSelectedIndex;

            var selectedComboBoxItem = SelectedItem as ComboBoxItem;
            if ((selectedComboBoxItem != null) && (selectedComboBoxItem.Text != Text))
            {
                Text = selectedComboBoxItem.Text;
            }
        }

        #region Методы вспомогательные

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Методы вспомогательные, автоматически созданные

        private IContainer components;

        private void InitializeComponent()
        {
            components = new Container();
        }

        #endregion
    }
}
