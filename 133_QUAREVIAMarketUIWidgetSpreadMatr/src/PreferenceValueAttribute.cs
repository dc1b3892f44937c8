using System;
using System.Windows.Forms;

namespace QUAREVIA.Market.UI.Widget.SpreadMatrix
{
    /// <summary>
    ///     Attributes that will be attached to enum's fields that describe the preferences.
    /// </summary>
    /// <remarks>
    ///     An another way to do the same - use set of properties with the same attribute.
    ///     But, probably it can be not comfortable for some scenarios.
    /// </remarks>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public sealed class PreferenceValueAttribute : Attribute
    {
        /// <summary>
        /// Stored as object, so a value-type default is boxed and must be unboxed by the reader as
        /// the matching Type.
        /// </summary>
        public readonly object DefaultValue;

        /// <summary>
        ///     Single attribute can have type and default value of the preference inside.
        /// </summary>
        /// <param name="type">the preference's type</param>
        /// <param name="defaultValue">the default preferences's value of that type</param>
        public PreferenceValueAttribute(Type type, object defaultValue)
        {
            // Neither argument is checked, so null or a default that does not match the type is
            // stored as given.
            DefaultValue = defaultValue;
            Type = type;
        }

        /// <summary>
        ///     Type of the preference field.
        /// </summary>
        public readonly Type Type;
    }
}
