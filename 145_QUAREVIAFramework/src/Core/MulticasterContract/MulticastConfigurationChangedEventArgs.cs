namespace QUAREVIA.Framework.Core.MulticasterContract
{
    using System;

    /// <summary>
    /// Arguments of a change of the multicast configuration.
    /// </summary>
    public class MulticastConfigurationChangedEventArgs : EventArgs
    {
    }
}
