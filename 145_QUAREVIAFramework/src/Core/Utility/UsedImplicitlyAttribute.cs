using System;

namespace QUAREVIA.Framework.Core.Utility
{
    /// <summary>Marks a member that is used without a call a reader can see, such as by reflection or by
    /// a serializer or designer that looks it up by name (a contract for readers and analysers).</summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class UsedImplicitlyAttribute : Attribute
    {
    }
}
