namespace QUAREVIA.Framework.Domain.Data.TimeSeries
{
    /// <summary>
    /// Restriction of the sessions a time series is built from, in the text form of the host and
    /// the data queries; empty means no restriction.
    /// </summary>
    public sealed class SessionFilter
    {
        private readonly string _restriction;

        /// <summary>
        /// Creates a filter from the restriction text.
        /// </summary>
        public SessionFilter(string restriction)
        {
            _restriction = restriction ?? string.Empty;
        }

        /// <summary>
        /// Filters are equal when their texts are.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as SessionFilter;
            return other != null && other._restriction == _restriction;
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            return _restriction.GetHashCode();
        }

        /// <summary>
        /// Returns the restriction text.
        /// </summary>
        public override string ToString()
        {
            return _restriction;
        }
    }
}
