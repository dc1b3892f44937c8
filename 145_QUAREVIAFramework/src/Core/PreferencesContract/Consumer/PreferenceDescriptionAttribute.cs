namespace QUAREVIA.Framework.Core.PreferencesContract.Consumer
{
    using System;

    /// <summary>
    /// Names a preference consumer class and the version of its stored values.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public sealed class PreferenceDescriptionAttribute : Attribute
    {
        /// <summary>
        /// Creates the attribute.
        /// </summary>
        public PreferenceDescriptionAttribute(string consumerName, int version)
        {
            ConsumerName = consumerName;
            Version = version;
        }

        /// <summary>
        /// Name of the consumer.
        /// </summary>
        public string ConsumerName { get; private set; }

        /// <summary>
        /// Version of the stored values.
        /// </summary>
        public int Version { get; private set; }
    }
}
