namespace QUAREVIA.Framework.Core.MulticasterContract
{
    using System;

    /// <summary>
    /// Arguments of a failed multicast receive.
    /// </summary>
    public class MulticasterUnsuccessfulReceiveEventArgs : EventArgs
    {
    }
}
