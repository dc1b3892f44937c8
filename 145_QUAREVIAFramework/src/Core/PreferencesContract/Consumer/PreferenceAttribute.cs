namespace QUAREVIA.Framework.Core.PreferencesContract.Consumer
{
    using System;

    /// <summary>
    /// Marks a property of a <see cref="PreferenceConsumerBase"/> whose value is stored.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public sealed class PreferenceAttribute : Attribute
    {
        /// <summary>
        /// Name of the stored value; the property's name when not set.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Value loaded when nothing is stored; without it the property keeps its value.
        /// </summary>
        public object DefaultValue { get; set; }
    }
}
