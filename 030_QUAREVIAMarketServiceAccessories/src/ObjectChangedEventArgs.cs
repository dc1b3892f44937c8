/*
 * Packages an object-change notification as event arguments: the integer event type, plus the
 * object type id string parsed into a Guid.
 */
using System;

namespace QUAREVIA.Market.Service.Accessories
{
    public delegate void ObejctChangedEventHandler(object sender, ObjectChangedEventArgs eventArgs);

    public sealed class ObjectChangedEventArgs : EventArgs
    {
        public ObjectChangedEventArgs(int eventType, string objectTypeId)
        {
            // A null or empty id becomes Guid.Empty; any other string must parse as a Guid, or the
            // constructor throws.
            ObjectTypeId = string.IsNullOrEmpty(objectTypeId) ? Guid.Empty : new Guid(objectTypeId);
            EventType = eventType;
        }

        public readonly Guid ObjectTypeId;
        public readonly int EventType;
    }
}
