using QUAREVIA.Market.Service.StudyEngineContract;

namespace QUAREVIA.Market.Service.DelayedSynchronizationStudyEngineContract
{
    /// <summary>
    /// A condition of an <see cref="IDelayedSynchronizationStudy"/>'s curve: it wraps a local condition
    /// until the synchronized one is set.
    /// </summary>
    public interface IDelayedSynchronizationCondition : ICondition
    {
        /// <summary>
        /// The wrapped condition.
        /// </summary>
        ICondition GetCondition();
    }
}
