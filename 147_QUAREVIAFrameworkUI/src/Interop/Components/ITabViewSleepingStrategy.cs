namespace QUAREVIA.Framework.Interop.Components
{
    /// <summary>
    /// How a tab of a tabbed window sleeps: it gives up its resources when it was not in front for
    /// the sleeping timeout, and takes them back when it is brought to the front.
    /// </summary>
    public interface ITabViewSleepingStrategy
    {
        /// <summary>Puts the tab to sleep; returns whether it sleeps now.</summary>
        bool Sleep();

        /// <summary>Wakes the tab up; returns whether it is awake now.</summary>
        bool WakeUp();
    }
}
