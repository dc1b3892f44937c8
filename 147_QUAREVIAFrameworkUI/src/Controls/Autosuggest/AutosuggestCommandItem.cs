using System;

namespace QUAREVIA.Framework.UI.Controls.Autosuggest
{
    /// <summary>
    /// A command listed under the suggestions (e.g. "open symbol search"): clicking it calls
    /// <see cref="CommandCallback"/>; before the list shows, <see cref="InitializeCallback"/> may
    /// update its text.
    /// </summary>
    public class AutosuggestCommandItem
    {
        /// <summary>Creates the command <paramref name="value"/> shown as <paramref name="displayText"/>.</summary>
        public AutosuggestCommandItem(object value, string displayText)
        {
            Value = value;
            DisplayText = displayText ?? string.Empty;
            Enabled = true;
        }

        /// <summary>Gets the command's value (its identity).</summary>
        public object Value { get; private set; }

        /// <summary>Gets the shown text.</summary>
        public string DisplayText { get; private set; }

        /// <summary>Gets or sets whether the command can be clicked.</summary>
        public bool Enabled { get; set; }

        /// <summary>Gets or sets what clicking the command does.</summary>
        public Action<AutosuggestCommandItemEventArgs> CommandCallback { get; set; }

        /// <summary>Gets or sets what updates the command before the list shows.</summary>
        public Action<AutosuggestCommandItemEventArgs> InitializeCallback { get; set; }

        /// <summary>Changes the shown text.</summary>
        public void SetDisplayText(string displayText)
        {
            DisplayText = displayText ?? string.Empty;
        }

        /// <summary>Returns the shown text.</summary>
        public override string ToString()
        {
            return DisplayText;
        }
    }
}
