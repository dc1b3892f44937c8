namespace QUAREVIA.Framework.Service.Queuing
{
    /// <summary>
    /// Priority of the processing of a message type.
    /// </summary>
    public enum TaskPriority
    {
        /// <summary>Normal priority.</summary>
        Normal
    }
}
