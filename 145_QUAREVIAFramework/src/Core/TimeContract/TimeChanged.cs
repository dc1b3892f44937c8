namespace QUAREVIA.Framework.Core.TimeContract
{
    using System;

    /// <summary>
    /// Handler of a change of the (server) time.
    /// </summary>
    public delegate void TimeChanged(object sender, DateTime newTime);
}
