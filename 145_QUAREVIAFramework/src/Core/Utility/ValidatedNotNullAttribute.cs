using System;

namespace QUAREVIA.Framework.Core.Utility
{
    /// <summary>Marks a parameter whose null check the method has made (a contract for analysers); used by 143's DetailedDomManager.</summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class ValidatedNotNullAttribute : Attribute
    {
    }
}
