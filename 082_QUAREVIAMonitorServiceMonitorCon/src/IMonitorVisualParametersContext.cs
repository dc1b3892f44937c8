/*
 * Visual-parameters context that can also be archived and compared with other contexts; parameters
 * are applied and read with a flag that separates preview mode from normal mode.
 */
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Market.Service.VisualParametersContract;
using System;

namespace QUAREVIA.Monitor.Service.MonitorControllerContract
{
    public interface IMonitorVisualParametersContext : IVisualParametersContext, IEquatable<IVisualParametersContext>, IArchiveSerializable
    {
        void Apply(VisualParameters sourceParameters, bool isPreviewMode);

        VisualParameters GetParameters(bool isPreviewMode);
    }
}
