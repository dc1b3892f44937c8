#region Using Directives

using System;
using System.Diagnostics.CodeAnalysis;

using AutomationLib;

using QUAREVIA.Framework.Domain.Data.TimeSeries;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Domain.DataContract.Exceptions;
using QUAREVIA.Framework.Domain.DataContract.Observers;

#endregion

namespace QUAREVIA.Market.Service.StudyEngineContract
{
	/// <summary>
	/// Study factory. Can be used to create studies or chart specifications.
	/// </summary>
	public interface IStudyFactory
	{
		/// <summary>
		/// Creates study manager as a copy of the specified study manager.
		/// </summary>
		/// <param name="quareviaStudyManager">The QUAREVIA2 study manager.</param>
		/// <returns>Study manager and all she studies.</returns>
		IStudyManager CreateStudyManager(ICQGStudyManager quareviaStudyManager);

		/// <summary>
		/// Creates study manager as a copy of the specified study manager.
		/// </summary>
		/// <param name="quareviaStudy">The QUAREVIA2 study.</param>
		/// <param name="quareviaBarBuildSpec">The quarevia bar build spec.</param>
		/// <returns>Study manager and all she studies.</returns>
		/// <exception cref="StudyEngineException">Is thrown if there is some problems in study path 
		/// (or consists of allowed studies).</exception>
		IStudyManager CreateStudyManagerFromPath(ICQGStudy quareviaStudy, ICQGBarBuildSpec quareviaBarBuildSpec);
			
		/// <summary>
		/// Creates an instance of the <c>StudyManager</c> with the specified underlying study manager and chart specification.
		/// </summary>
		/// <param name="chartSpecification">Chart specification.</param>
		/// <param name="symbol">The underlying study manager symbol.</param>
		/// <param name="studyCurveObserverRegister">The study curve update observer register.</param>
		/// <remarks>For best performance specify the same TimeSeries specification in underlying study manager 
		/// TimeSeries settings and chart specification.</remarks>
		/// <returns>a brand new study manager.</returns>
		/// <exception cref="StudyEngineException">Exception that indicates that something went wrong 
		/// during creation of the study manager (for example, unsupported study type ids) occured.</exception>
		IStudyManager CreateStudyManager(
			IChartSpecification chartSpecification, 
			string symbol,
			IStudyEngineObjectObserverRegister<IStudyCurve> studyCurveObserverRegister);

		/// <summary>
		/// Creates study chart specification.
		/// </summary>
		/// <param name="chartType">Type of the chart study. For example <c>StudyTypeId.BarStudyTypeId</c>.</param>
		/// <param name="barBuildSpecification">Bar build specification.</param>
		/// <param name="symbol">chart symbol.</param>
		/// <returns>new chart specification.</returns>
		/// <remarks>Symbol is required for commodity specific bar build.</remarks>
		IChartSpecification CreateChartSpecification(Guid chartType, IBarBuildSpecification barBuildSpecification, string symbol);

		/// <summary>
		/// Creates bar build specification.
		/// </summary>
		/// <param name="timeSeriesSpecification">The time series specification.</param>
		/// <returns>New bar build specification.</returns>
		IBarBuildSpecification CreateBarBuildSpecification(TimeSeriesSpecification timeSeriesSpecification);

		/// <summary>
		/// Creates default bar build specification.
		/// </summary>
		/// <returns>New bar build specification.</returns>
		IBarBuildSpecification CreateDefaultBarBuildSpecification();

		/// <summary>
		/// Serializes the study manager into the specifited bit archive.
		/// </summary>
		/// <param name="archive">Archive to serialize to.</param>
		/// <param name="studyManager">Study manager to serialize.</param>
		/// <exception cref="QUAREVIAException">A predecessor of the QUAREVIAException is thrown if there occurs some problems during serialization.</exception>
		void SerializeStudyManager(IBitWriter archive, IStudyManager studyManager);

		/// <summary>
		/// Deserializes the study manager from specified bit archive.
		/// </summary>
		/// <param name="archive">Archive to deserialize from.</param>
		/// <returns>Deserialized StydyManager.</returns>
		/// <exception cref="QUAREVIAException">A predecessor of the QUAREVIAException is thrown if there occurs some problems during deserialization.</exception>
		IStudyManager DeserializeStudyManager(IBitReader archive);

		/// <summary>
		/// Serializes the study manager into the specifited bit archive.
		/// </summary>
		/// <param name="archive">Archive to serialize to.</param>
		/// <param name="studyManager">Study manager to serialize.</param>
		/// <param name="studyTagSerializer">The study tag serializer.</param>
		/// <exception cref="QUAREVIAException">A predecessor of the QUAREVIAException is thrown if there occurs some problems during serialization.</exception>
		void SerializeStudyManager(IBitWriter archive, IStudyManager studyManager, IArchiveSerializer<object> studyTagSerializer);

		/// <summary>
		/// Deserializes the study manager from specified bit archive.
		/// </summary>
		/// <param name="archive">The bit archive with serialization data.</param>
		/// <param name="studyTagSerializer">The study tag serializer.</param>
		/// <param name="studyCurveObserverRegister">The study curve update observer register.</param>
		/// <returns>Deserialized StydyManager.</returns>
		/// <exception cref="QUAREVIAException">A predecessor of the QUAREVIAException is thrown if there occurs some problems during deserialization.</exception>
		[SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "uint", Justification = "Reflects QUAREVIA2 protocol independence.")]
		IStudyManager DeserializeStudyManager(IBitReader archive, IArchiveSerializer<object> studyTagSerializer, IStudyEngineObjectObserverRegister<IStudyCurve> studyCurveObserverRegister);

		/// <summary>
		/// Creates the study manager deserialization data.
		/// </summary>
		/// <param name="archive">The deserialization archive.</param>
		/// <param name="studyTagSerializer">The study tag serializer.</param>
		/// <returns>The study manager deserialization data.</returns>
		/// <exception cref="QUAREVIAException">A predecessor of the QUAREVIAException is thrown if there occurs some problems during deserialization.</exception>
		[SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "uint", Justification = "Reflects QUAREVIA2 protocol independence.")]
		IStudyManagerDeserializationData CreateStudyManagerDeserializationData(IBitReader archive, IArchiveSerializer<object> studyTagSerializer);

		/// <summary>
		/// Deserializes the study manager.
		/// Is supposed to be called after <see cref="IStudyFactory.CreateStudyManagerDeserializationData"/>.
		/// </summary>
		/// <param name="deserializationData">The deserialization data.</param>
		/// <param name="studyCurveObserverRegister">The study curve update observer register.</param>
		/// <returns>A deserialized study manager.</returns>
		/// <exception cref="QUAREVIAException">A predecessor of the QUAREVIAException is thrown if there occurs some problems during deserialization.</exception>
		IStudyManager DeserializeStudyManager(IStudyManagerDeserializationData deserializationData, IStudyEngineObjectObserverRegister<IStudyCurve> studyCurveObserverRegister);

		/// <summary>
		/// Serializes chart specification into bit archive.
		/// </summary>
		/// <param name="archive">Archive to serialize into.</param>
		/// <param name="chartSpecification">chart specification to serialize.</param>
		/// <exception cref="QUAREVIAException">A predecessor of the QUAREVIAException is thrown if there occurs some problems during serialization.</exception>
		void SerializeChartSpecification(IBitWriter archive, IChartSpecification chartSpecification);

		/// <summary>
		/// Deserialize chart specification from bit archive.
		/// </summary>
		/// <param name="archive">Archive to deserialize from.</param>
		/// <returns>Deserialized chart specification.</returns>
		/// <exception cref="QUAREVIAException">A predecessor of the QUAREVIAException is thrown if there occurs some problems during deserialization.</exception>
		IChartSpecification DeserializeChartSpecification(IBitReader archive);

		/// <summary>
		/// Serializes bar build specification into bit archive.
		/// </summary>
		/// <param name="archive">Archive to serialize into.</param>
		/// <param name="barBuildSpecification">bar build specification to serialize.</param>
		/// <exception cref="QUAREVIAException">A predecessor of the QUAREVIAException is thrown if there occurs some problems during serialization.</exception>
		void SerializeBarBuildSpecification(IBitWriter archive, IBarBuildSpecification barBuildSpecification);

		/// <summary>
		/// Deserialize bar build specification from bit archive.
		/// </summary>
		/// <param name="archive">Archive to deserialize from.</param>
		/// <returns>Deserialized bar build specification.</returns>
		/// <exception cref="QUAREVIAException">A predecessor of the QUAREVIAException is thrown if there occurs some problems during deserialization.</exception>
		IBarBuildSpecification DeserializeBarBuildSpecification(IBitReader archive);

		/// <summary>
		/// Creates the controls manager.
		/// </summary>
		/// <returns>A new instance of controls manager.</returns>
		ICustomObjectsObserver CreateCustomStudiesObserver();

		/// <summary>
		/// Creates the conditions manager.
		/// </summary>
		/// <returns>A new instance of conditions manager.</returns>
		ICustomObjectsObserver CreateCustomConditionsObserver();

		/// <summary>
		/// Creates the sessions manager.
		/// </summary>
		/// <returns>A new instance of sessions manager.</returns>
		ICustomObjectsObserver CreateCustomSessionsObserver();

		/// <summary>
		/// Creates the formula studies manager.
		/// </summary>
		/// <returns>A new instance of formula studies manager.</returns>
		ICustomObjectsObserver CreateQFormulasObserver();

		/// <summary>
		/// Creates the trading systems manager.
		/// </summary>
		/// <returns>A new instance of trading systems manager.</returns>
		ICustomObjectsObserver CreateTradingSystemsObserver();

		/// <summary>
		/// Creates the symbol session association manager.
		/// </summary>
		/// <returns>A new instance of symbol session association manager.</returns>
		ICustomObjectsObserver CreateSymbolSessionAssociationObserver();

		/// <summary>
		/// Gets the symbol session association manager.
		/// </summary>
		/// <returns>A symbol session association manager.</returns>
		ISymbolSessionAssociationManager GetSymbolSessionAssociationManager();

		/// <summary>
		/// Creates the study engine object observer register.
		/// </summary>
		/// <typeparam name="T">key type, used for update notifications.</typeparam>
		/// <returns>a new instance of the study engine object observer register.</returns>
		IStudyEngineObjectObserverRegister<T> CreateStudyEngineObjectObserverRegister<T>();
	}
}
