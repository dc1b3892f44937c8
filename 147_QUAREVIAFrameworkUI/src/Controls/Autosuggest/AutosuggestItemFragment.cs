namespace QUAREVIA.Framework.UI.Controls.Autosuggest
{
    /// <summary>
    /// A piece of the text of a suggestion with its markup.
    /// </summary>
    public class AutosuggestItemFragment
    {
        /// <summary>Creates the fragment <paramref name="text"/> shown as <paramref name="markup"/> says.</summary>
        public AutosuggestItemFragment(string text, AutosuggestItemMarkup markup)
        {
            Text = text ?? string.Empty;
            Markup = markup;
        }

        /// <summary>Gets the text.</summary>
        public string Text { get; private set; }

        /// <summary>Gets the markup.</summary>
        public AutosuggestItemMarkup Markup { get; private set; }
    }
}
