using System;

namespace QUAREVIA.Framework.Core.Utility
{
    /// <summary>Marks a parameter, field, property or return value that is never null (a contract for readers and analysers).</summary>
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Field | AttributeTargets.Property
        | AttributeTargets.Method | AttributeTargets.ReturnValue | AttributeTargets.Delegate)]
    public sealed class NotNullAttribute : Attribute
    {
    }
}
