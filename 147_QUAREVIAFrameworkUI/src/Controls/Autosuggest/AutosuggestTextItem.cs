using System.Collections.Generic;
using System.Linq;

namespace QUAREVIA.Framework.UI.Controls.Autosuggest
{
    /// <summary>
    /// A suggestion: the value that goes into the text box when it is chosen, and the text shown,
    /// made of fragments with their markup.
    /// </summary>
    public class AutosuggestTextItem
    {
        private readonly List<AutosuggestItemFragment> _fragments = new List<AutosuggestItemFragment>();

        /// <summary>Creates a suggestion of <paramref name="value"/> whose shown text is added as fragments.</summary>
        public AutosuggestTextItem(string value)
        {
            Value = value ?? string.Empty;
        }

        /// <summary>Creates a suggestion of <paramref name="value"/> shown as <paramref name="displayText"/> in one fragment.</summary>
        public AutosuggestTextItem(string value, string displayText, AutosuggestItemMarkup markup)
            : this(value)
        {
            AddFragment(new AutosuggestItemFragment(displayText, markup));
        }

        /// <summary>Gets the value that goes into the text box.</summary>
        public string Value { get; private set; }

        /// <summary>Gets the shown text (the fragments, or the value when there are none).</summary>
        public string DisplayText
        {
            get { return _fragments.Count == 0 ? Value : string.Concat(_fragments.Select(fragment => fragment.Text)); }
        }

        /// <summary>Gets the fragments of the shown text.</summary>
        public IList<AutosuggestItemFragment> Fragments
        {
            get { return _fragments.AsReadOnly(); }
        }

        /// <summary>Appends a fragment to the shown text.</summary>
        public void AddFragment(AutosuggestItemFragment fragment)
        {
            if (fragment != null)
            {
                _fragments.Add(fragment);
            }
        }

        /// <summary>Returns the shown text.</summary>
        public override string ToString()
        {
            return DisplayText;
        }
    }
}
