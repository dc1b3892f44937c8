namespace QUAREVIA.Framework.Service.Queuing
{
    using System;

    /// <summary>
    /// Flags of a whole serialized message.
    /// </summary>
    [Flags]
    public enum EntireMessageFlags
    {
        /// <summary>No flag.</summary>
        None = 0
    }
}
