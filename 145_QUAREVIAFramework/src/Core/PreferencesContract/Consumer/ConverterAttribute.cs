namespace QUAREVIA.Framework.Core.PreferencesContract.Consumer
{
    using System;

    /// <summary>
    /// Names the <see cref="Converters.IPreferenceValueConverter"/> that turns a preference
    /// property's value into the stored text and back.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public sealed class ConverterAttribute : Attribute
    {
        /// <summary>
        /// Creates the attribute.
        /// </summary>
        public ConverterAttribute(Type converterType)
        {
            ConverterType = converterType;
        }

        /// <summary>
        /// Type of the converter; it needs a constructor without parameters.
        /// </summary>
        public Type ConverterType { get; private set; }
    }
}
