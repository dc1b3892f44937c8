namespace QUAREVIA.Framework.Domain.DataContract
{
    /// <summary>
    /// Named text parameters that steer how messages are serialized.
    /// </summary>
    public interface ISerializationContext
    {
        /// <summary>
        /// Gets the value of a parameter.
        /// </summary>
        string this[string parameter] { get; }

        /// <summary>
        /// Gets whether the parameter is given.
        /// </summary>
        bool Contains(string parameter);

        /// <summary>
        /// Gets a bool parameter, or the default when it is not given.
        /// </summary>
        bool GetOptionalBoolArgument(string parameter, bool defaultValue);
    }
}
