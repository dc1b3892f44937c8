namespace QUAREVIA.Framework.Core.Components
{
    /// <summary>
    /// State of a <see cref="ComponentManager"/>.
    /// </summary>
    public enum StateEnum
    {
        /// <summary>Not started, or shut down.</summary>
        Stopped,

        /// <summary>Creating, loading and starting the components.</summary>
        Starting,

        /// <summary>All components are started.</summary>
        Running,

        /// <summary>The components are being suspended.</summary>
        Suspending,

        /// <summary>The components are suspended.</summary>
        Suspended,

        /// <summary>Stopping, unloading and releasing the components.</summary>
        Stopping
    }
}
