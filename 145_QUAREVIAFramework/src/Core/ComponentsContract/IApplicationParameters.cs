namespace QUAREVIA.Framework.Core.ComponentsContract
{
    /// <summary>
    /// Start-up parameters of an application.
    /// </summary>
    public interface IApplicationParameters
    {
        /// <summary>
        /// Protocol serialization version.
        /// </summary>
        byte SerializationVersion { get; }

        /// <summary>
        /// System identifier, unique within the application domain.
        /// </summary>
        int SystemId { get; }

        /// <summary>
        /// System ROM.
        /// </summary>
        int SystemRom { get; }

        /// <summary>
        /// Type of the system.
        /// </summary>
        SystemTypeCode SystemType { get; }

        /// <summary>
        /// Whether the serialization version of an input message is used for the output message.
        /// </summary>
        bool UseInputSerializationVersionForOutput { get; }

        /// <summary>
        /// Base URL of the "further information" page of messages.
        /// </summary>
        string BaseHelpURL { get; }

        /// <summary>
        /// Configuration parameter by key; null when absent.
        /// </summary>
        string this[string index] { get; }
    }
}
