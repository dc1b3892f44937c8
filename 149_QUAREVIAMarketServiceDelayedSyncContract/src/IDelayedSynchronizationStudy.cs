using QUAREVIA.Market.Service.StudyEngineContract;

namespace QUAREVIA.Market.Service.DelayedSynchronizationStudyEngineContract
{
    /// <summary>
    /// A study of an <see cref="IDelayedSynchronizationStudyManager"/>: it wraps a local study until the
    /// synchronized one is set.
    /// </summary>
    public interface IDelayedSynchronizationStudy : IStudy
    {
        /// <summary>
        /// The wrapped study: the local one while set, else the synchronized one.
        /// </summary>
        IStudy GetStudy();

        /// <summary>
        /// Binds the study to another local study.
        /// </summary>
        void SetSuperjacentStudy(IStudy superjacentStudy, bool needToSetConditions);

        /// <summary>
        /// Takes the outputs of the synchronized study's curves.
        /// </summary>
        void UpdateOutputs();
    }
}
