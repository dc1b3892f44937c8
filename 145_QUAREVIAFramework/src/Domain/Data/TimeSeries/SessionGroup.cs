using System;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Framework.Domain.Data.TimeSeries
{
    /// <summary>
    /// Group of trading sessions a time series is built from: the standard sessions of the
    /// instrument, or a custom session group given by name and type id.
    /// </summary>
    public sealed class SessionGroup
    {
        private readonly string _groupName;
        private readonly Guid _groupTypeId;

        /// <summary>
        /// Creates the standard session group.
        /// </summary>
        public SessionGroup()
            : this(string.Empty, Guid.Empty)
        {
        }

        /// <summary>
        /// Creates a session group; an empty name means the standard sessions.
        /// </summary>
        /// <param name="groupName">Name of a custom session group, or empty.</param>
        /// <param name="groupTypeId">Type id of the custom session group.</param>
        public SessionGroup(string groupName, Guid groupTypeId)
        {
            _groupName = groupName ?? string.Empty;
            _groupTypeId = groupTypeId;
        }

        /// <summary>
        /// Gets the name of the custom session group; empty for the standard sessions.
        /// </summary>
        public string GroupName
        {
            get { return _groupName; }
        }

        /// <summary>
        /// Gets the type id of the custom session group.
        /// </summary>
        public Guid GroupTypeId
        {
            get { return _groupTypeId; }
        }

        /// <summary>
        /// Gets whether these are the standard sessions of the instrument.
        /// </summary>
        public bool IsQuareviaStandard
        {
            get { return _groupName.Length == 0; }
        }

        /// <summary>
        /// Groups are equal when their names and type ids are.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as SessionGroup;
            return other != null && other._groupName == _groupName && other._groupTypeId == _groupTypeId;
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            return HashCodeUtility.hash(HashCodeUtility.hash(HashCodeUtility.SEED, _groupName), _groupTypeId);
        }
    }
}
