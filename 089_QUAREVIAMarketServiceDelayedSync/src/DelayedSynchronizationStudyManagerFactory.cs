/*
 * Builds delayed-synchronization study managers and forwards their serialization to the wrapped
 * study factory. Serializing writes only the subjacent manager. Deserializing reads the archive
 * into deserialization data and wraps the given superjacent manager together with that data.
 * DeserializeSubjacentStudyManager later turns the same data into the manager that is assigned as
 * the subjacent one.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Market.Service.DelayedSynchronizationStudyEngineContract;
using QUAREVIA.Market.Service.StudyEngineContract;
#nullable enable
namespace QUAREVIA.Market.Service.DelayedSynchronizationStudyEngine {
  public sealed class DelayedSynchronizationStudyManagerFactory : IDelayedSynchronizationStudyManagerFactory {
    private readonly IStudyFactory _studyFactory;
    private readonly IStudyEngineObjectObserverRegister<IStudyCurve>? _studyCurveObserverRegister;

    public DelayedSynchronizationStudyManagerFactory(IStudyFactory studyFactory, IStudyEngineObjectObserverRegister<IStudyCurve>? studyCurveObserverRegister) {
      // A null study factory is rejected at construction; the observer register may be null and is
      // passed on to every manager and study built here.
      _studyFactory = QUAREVIAUtils.EnsureArgumentNotNull(studyFactory, nameof (studyFactory));
      _studyCurveObserverRegister = studyCurveObserverRegister;
    }

    IStudyManager IDelayedSynchronizationStudyManagerFactory.CreateStudyManager(IStudyManager superjacentStudyManager, IChartSpecification chartSpecification, string symbol) {
      return new DelayedSynchronizationStudyManager(superjacentStudyManager, chartSpecification, symbol, _studyCurveObserverRegister);
    }

    void IDelayedSynchronizationStudyManagerFactory.SerializeStudyManager(IBitWriter archive, IStudyManager studyManager, IArchiveSerializer<object> studyTagSerializer) {
      QUAREVIAUtils.VerifyArgumentNotNull(studyManager, nameof (studyManager));
      // Managers that do not implement the delayed-synchronization interface are rejected.
      IDelayedSynchronizationStudyManager delayedSynchronizationStudyManager = QUAREVIAUtils.EnsureValueNotNull(studyManager as IDelayedSynchronizationStudyManager, "The study manager was created outside this library.");
      // Only the subjacent manager is written, so it must be assigned before serializing, and
      // superjacent state is never stored.
      _studyFactory.SerializeStudyManager(archive, delayedSynchronizationStudyManager.SubjacentStudyManager!, studyTagSerializer);
    }

    IStudyManager IDelayedSynchronizationStudyManagerFactory.DeserializeStudyManager(IBitReader archive, IArchiveSerializer<object> studyTagSerializer, IStudyManager superjacentStudyManager, IChartSpecification superjacentChartSpecification) {
      QUAREVIAUtils.VerifyArgumentNotNull(archive, nameof (archive));
      QUAREVIAUtils.VerifyArgumentNotNull(studyTagSerializer, nameof (studyTagSerializer));
      // Returns data that has been read but not yet built; the wrapper keeps it and exposes it
      // through DeserializationData.
      IStudyManagerDeserializationData deserializationData = _studyFactory.CreateStudyManagerDeserializationData(archive, studyTagSerializer);
      // The symbol comes from the deserialization data through the chained constructor.
      return new DelayedSynchronizationStudyManager(superjacentStudyManager, superjacentChartSpecification, deserializationData, _studyCurveObserverRegister);
    }

    IStudyManager IDelayedSynchronizationStudyManagerFactory.DeserializeSubjacentStudyManager(IStudyManagerDeserializationData deserializationData) {
      // The shared observer register is passed along, so curves of the built manager can be
      // observed by wrapper curves.
      return _studyFactory.DeserializeStudyManager(deserializationData, _studyCurveObserverRegister);
    }

    IStudyManagerDeserializationData IDelayedSynchronizationStudyManagerFactory.CreateStudyManagerDeserializationData(IBitReader archive, IArchiveSerializer<object> studyTagSerializer) {
      return _studyFactory.CreateStudyManagerDeserializationData(archive, studyTagSerializer);
    }
  }
}
