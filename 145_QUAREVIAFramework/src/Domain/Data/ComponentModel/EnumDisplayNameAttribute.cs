using System;

namespace QUAREVIA.Framework.Domain.Data.ComponentModel
{
    /// <summary>
    /// Gives an enum member the name shown to the user.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public sealed class EnumDisplayNameAttribute : Attribute
    {
        private readonly string _displayName;

        /// <summary>
        /// Creates the attribute.
        /// </summary>
        /// <param name="displayName">Name shown to the user.</param>
        public EnumDisplayNameAttribute(string displayName)
        {
            _displayName = displayName;
        }

        /// <summary>
        /// Gets the name shown to the user.
        /// </summary>
        public string DisplayName
        {
            get { return _displayName; }
        }
    }
}
