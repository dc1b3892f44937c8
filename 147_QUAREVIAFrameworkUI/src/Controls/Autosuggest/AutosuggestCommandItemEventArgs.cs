using System;

namespace QUAREVIA.Framework.UI.Controls.Autosuggest
{
    /// <summary>
    /// Passed to the callbacks of an <see cref="AutosuggestCommandItem"/>.
    /// </summary>
    public class AutosuggestCommandItemEventArgs : EventArgs
    {
        /// <summary>Creates the arguments.</summary>
        public AutosuggestCommandItemEventArgs(AutosuggestCommandItem commandItem, string editText)
        {
            CommandItem = commandItem;
            EditText = editText;
        }

        /// <summary>Gets the command.</summary>
        public AutosuggestCommandItem CommandItem { get; private set; }

        /// <summary>Gets the text of the text box.</summary>
        public string EditText { get; private set; }

        /// <summary>Gets or sets whether the command has been carried out; the suggestion list then closes.</summary>
        public bool Handled { get; set; }
    }
}
