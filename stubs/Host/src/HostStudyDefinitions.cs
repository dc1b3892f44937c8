// Stand-in for the native host application (not part of this code and not rebuilt): the host's
// definitions of its studies (AutomationLib's study definition manager). The stand-in has no study
// engine, so it defines no study.

using System;

using AutomationLib;

namespace QUAREVIA.HostStandIn
{
    /// <summary>
    /// The host's study definitions by id: none in the stand-in; asking for one fails, naming it.
    /// </summary>
    public sealed class HostStudyDefinitions : ICQGStudyDefinitionManager
    {
        /// <inheritdoc />
        public object GetStudyDefinitionByGUID(string guid)
        {
            throw new ArgumentException(string.Format("The host stand-in defines no study {0}.", guid), "guid");
        }
    }
}
