using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Framework.Domain.Data.TitleManager
{
    /// <summary>
    /// The titles of a window: the long and the short view titles (window caption), the title of
    /// its tab and the text of its tooltip. Immutable, with value equality.
    /// </summary>
    public sealed class TitleData
    {
        /// <summary>
        /// Titles that are all empty.
        /// </summary>
        public static readonly TitleData Empty = new TitleData();

        private readonly string _longViewTitle;
        private readonly string _shortViewTitle;
        private readonly string _tabTitle;
        private readonly string _tooltip;

        /// <summary>
        /// Creates empty titles.
        /// </summary>
        public TitleData()
            : this(string.Empty, string.Empty, string.Empty, string.Empty)
        {
        }

        /// <summary>
        /// Creates the titles; null is taken as empty.
        /// </summary>
        /// <param name="longViewTitle">Long view title.</param>
        /// <param name="shortViewTitle">Short view title.</param>
        /// <param name="tabTitle">Title of the tab.</param>
        /// <param name="tooltip">Text of the tooltip.</param>
        public TitleData(string longViewTitle, string shortViewTitle, string tabTitle, string tooltip)
        {
            _longViewTitle = longViewTitle ?? string.Empty;
            _shortViewTitle = shortViewTitle ?? string.Empty;
            _tabTitle = tabTitle ?? string.Empty;
            _tooltip = tooltip ?? string.Empty;
        }

        /// <summary>
        /// Gets the long view title.
        /// </summary>
        public string LongViewTitle
        {
            get { return _longViewTitle; }
        }

        /// <summary>
        /// Gets the short view title.
        /// </summary>
        public string ShortViewTitle
        {
            get { return _shortViewTitle; }
        }

        /// <summary>
        /// Gets the title of the tab.
        /// </summary>
        public string TabTitle
        {
            get { return _tabTitle; }
        }

        /// <summary>
        /// Gets the text of the tooltip.
        /// </summary>
        internal string Tooltip
        {
            get { return _tooltip; }
        }

        /// <summary>
        /// Titles are equal when all four texts are.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as TitleData;
            return other != null && other._longViewTitle == _longViewTitle && other._shortViewTitle == _shortViewTitle
                   && other._tabTitle == _tabTitle && other._tooltip == _tooltip;
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            int hash = HashCodeUtility.hash(HashCodeUtility.SEED, _longViewTitle);
            hash = HashCodeUtility.hash(hash, _shortViewTitle);
            hash = HashCodeUtility.hash(hash, _tabTitle);
            return HashCodeUtility.hash(hash, _tooltip);
        }
    }
}
