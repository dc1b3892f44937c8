using QUAREVIA.Market.Service.StudyEngineContract;

namespace QUAREVIA.Market.Service.DelayedSynchronizationStudyEngineContract
{
    /// <summary>
    /// A study manager that shows the studies of a local (superjacent) study manager until the
    /// manager computed on its own chart specification and symbol (the subjacent one) is built; then
    /// it switches to the subjacent one.
    /// </summary>
    public interface IDelayedSynchronizationStudyManager : IStudyManager
    {
        /// <summary>
        /// The manager computed on this manager's own chart specification and symbol, or null until it is built.
        /// </summary>
        IStudyManager SubjacentStudyManager { get; set; }

        /// <summary>
        /// The local manager whose studies are shown until the switch.
        /// </summary>
        IStudyManager SuperjacentStudyManager { get; }

        /// <summary>
        /// The data the subjacent manager is to be deserialized from, or null when it is built anew.
        /// </summary>
        IStudyManagerDeserializationData DeserializationData { get; }

        /// <summary>
        /// Binds the root study to another local root study.
        /// </summary>
        void SetSuperjacentRootStudy(IStudy superjacentStudy, bool needToSetConditions);

        /// <summary>
        /// Switches the studies to the subjacent manager, which must have been set.
        /// </summary>
        void SwitchToSubjacentStudyManager();
    }
}
