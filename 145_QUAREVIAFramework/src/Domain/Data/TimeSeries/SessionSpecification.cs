using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Framework.Domain.Data.TimeSeries
{
    /// <summary>
    /// The sessions a time series is built from: a session group, a restriction and flags.
    /// </summary>
    public sealed class SessionSpecification
    {
        private readonly SessionGroup _sessionGroup;
        private readonly SessionFilter _sessionFilter;
        private readonly SessionFlags _sessionFlags;

        /// <summary>
        /// Creates the specification of the standard sessions without restriction.
        /// </summary>
        public SessionSpecification()
            : this(new SessionGroup(), new SessionFilter(string.Empty), SessionFlags.None)
        {
        }

        /// <summary>
        /// Creates a specification.
        /// </summary>
        public SessionSpecification(SessionGroup sessionGroup, SessionFilter sessionFilter, SessionFlags sessionFlags)
        {
            _sessionGroup = sessionGroup.EnsureArgumentNotNull("sessionGroup");
            _sessionFilter = sessionFilter.EnsureArgumentNotNull("sessionFilter");
            _sessionFlags = sessionFlags;
        }

        /// <summary>
        /// Gets the session group.
        /// </summary>
        public SessionGroup SessionGroup
        {
            get { return _sessionGroup; }
        }

        /// <summary>
        /// Gets the restriction of the sessions.
        /// </summary>
        public SessionFilter SessionFilter
        {
            get { return _sessionFilter; }
        }

        /// <summary>
        /// Gets the session flags.
        /// </summary>
        public SessionFlags SessionFlags
        {
            get { return _sessionFlags; }
        }

        /// <summary>
        /// Specifications are equal when their groups, filters and flags are.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as SessionSpecification;
            return other != null && other._sessionGroup.Equals(_sessionGroup) && other._sessionFilter.Equals(_sessionFilter)
                   && other._sessionFlags == _sessionFlags;
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            return HashCodeUtility.hash(HashCodeUtility.hash(HashCodeUtility.hash(HashCodeUtility.SEED, _sessionGroup), _sessionFilter), _sessionFlags);
        }
    }
}
