using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Market.Service.StudyEngineContract;

namespace QUAREVIA.Market.Service.DelayedSynchronizationStudyEngineContract
{
    /// <summary>
    /// Creates, saves and loads <see cref="IDelayedSynchronizationStudyManager"/>s.
    /// </summary>
    public interface IDelayedSynchronizationStudyManagerFactory
    {
        /// <summary>
        /// Creates a manager that shows the local manager's studies until the one on
        /// <paramref name="chartSpecification"/> and <paramref name="symbol"/> is built.
        /// </summary>
        IStudyManager CreateStudyManager(IStudyManager superjacentStudyManager, IChartSpecification chartSpecification, string symbol);

        /// <summary>
        /// Writes a manager this factory created.
        /// </summary>
        void SerializeStudyManager(IBitWriter archive, IStudyManager studyManager, IArchiveSerializer<object> studyTagSerializer);

        /// <summary>
        /// Reads a manager; its subjacent manager is built later from the data read.
        /// </summary>
        IStudyManager DeserializeStudyManager(IBitReader archive, IArchiveSerializer<object> studyTagSerializer,
            IStudyManager superjacentStudyManager, IChartSpecification superjacentChartSpecification);

        /// <summary>
        /// Builds the subjacent manager from data read earlier.
        /// </summary>
        IStudyManager DeserializeSubjacentStudyManager(IStudyManagerDeserializationData deserializationData);

        /// <summary>
        /// Reads the data a subjacent manager is built from.
        /// </summary>
        IStudyManagerDeserializationData CreateStudyManagerDeserializationData(IBitReader archive, IArchiveSerializer<object> studyTagSerializer);
    }
}
