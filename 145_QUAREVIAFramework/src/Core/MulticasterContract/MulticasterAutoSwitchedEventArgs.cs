namespace QUAREVIA.Framework.Core.MulticasterContract
{
    using System;
    using System.Net;

    /// <summary>
    /// Arguments of the switch of the multicaster to another network interface.
    /// </summary>
    public class MulticasterAutoSwitchedEventArgs : EventArgs
    {
        /// <summary>
        /// Creates the arguments.
        /// </summary>
        public MulticasterAutoSwitchedEventArgs(IPAddress activeInterface)
        {
            ActiveInterface = activeInterface;
        }

        /// <summary>The interface now used.</summary>
        public IPAddress ActiveInterface { get; private set; }
    }
}
