using System;

namespace QUAREVIA.Framework.UI.Controls.Autosuggest
{
    /// <summary>
    /// How a fragment of a suggestion is shown.
    /// </summary>
    [Flags]
    public enum AutosuggestItemMarkup
    {
        /// <summary>Plain text.</summary>
        None = 0,

        /// <summary>The fragment matches a searched word (shown in bold).</summary>
        Highlighted = 1,

        /// <summary>The suggestion matched because it starts with the searched words, as recently used entries do (shown in italics).</summary>
        StartsWithSearchWord = 2
    }
}
