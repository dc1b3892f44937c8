/*
 * EntityId subtype for user values: a new Guid, one read from an archive, or a copy of another
 * UserValueEntityId, with no constructor that takes a raw Guid.
 */
using System.Diagnostics;
using QUAREVIA.Framework.Domain.DataContract;

namespace QUAREVIA.Monitor.Domain.Data.Identifiers
{
    [DebuggerStepThrough]
    public sealed class UserValueEntityId : EntityId
    {
        public UserValueEntityId()
        {
        }

        public UserValueEntityId(IBitReader archive)
            : base(archive)
        {
        }

        public UserValueEntityId(UserValueEntityId userValueEntityId) : base(userValueEntityId)
        {
        }
    }
}
