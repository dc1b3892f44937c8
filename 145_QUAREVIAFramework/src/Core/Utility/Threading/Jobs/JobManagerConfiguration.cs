using System;

namespace QUAREVIA.Framework.Core.Utility.Threading.Jobs
{
    /// <summary>Base of the configurations of services that run scheduled jobs.</summary>
    [Serializable]
    public class JobManagerConfiguration
    {
    }
}
