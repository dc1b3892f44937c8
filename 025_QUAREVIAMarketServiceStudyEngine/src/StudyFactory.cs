using System;
using System.Runtime.InteropServices;
using AutomationLib;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data.TimeSeries;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Service.AoObjectsFactory;
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Framework.Service.CdpClientContract.Expression;
using QUAREVIA.Framework.Service.CdpClientContract.Scale;
using System.Collections.Generic;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Service.StudyEngine.CustomObjects;
using QUAREVIA.Market.Service.StudyEngineContract;

namespace QUAREVIA.Market.Service.StudyEngine
{
	/// <summary>
	/// Factory to create study objects:
	/// IStudyManager - contains base study and all calculation studies
	/// IChartSpecification - description of base study
	/// IBarBuildSpecification - specifies time scale and bar build rules for a chart
	/// </summary>
	public sealed class StudyFactory : IStudyFactory
	{
		#region Private read-only fields and properties

		readonly IScaleProvider _scaleProvider;
		readonly IExpressionProvider _expressionProvider;

		readonly StudyManagerSerializationFactory _studyManagerSerializationFactory;
		readonly ChartSpecificationSerializationFactory _chartSpecificationSerializationFactory;

		readonly IAoObjectsFactory _aoObjectsFactory;
		readonly IStudyOutputDefinitionCache _studyOutputDefinitionCache;
		#endregion

		#region Constructors

		/// <summary>
		/// Creates instance of StudyFactory.
		/// </summary>
		public StudyFactory(ICdpAdapter cdpAdapter, IAoObjectsFactory factory)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(cdpAdapter, "cdpAdapter");
			// The factory is stored before the definition cache is built, because the cache needs
			// its study definition manager.
			_aoObjectsFactory = QUAREVIAUtils.EnsureArgumentNotNull(factory, "factory");
			_studyOutputDefinitionCache = new StudyOutputDefinitionCache(_aoObjectsFactory.GetQuareviaStudyDefenitionManager());
			_scaleProvider = cdpAdapter.ScaleProvider;
			_expressionProvider = cdpAdapter.ExpressionProvider;

			_studyManagerSerializationFactory = new StudyManagerSerializationFactory(_scaleProvider, _expressionProvider, _aoObjectsFactory, _studyOutputDefinitionCache);
			_chartSpecificationSerializationFactory = new ChartSpecificationSerializationFactory(_aoObjectsFactory);
		}
		#endregion

		#region IStudyFactory members

		/// <summary>
		/// This creates new study manager.
		/// </summary>
		public IStudyManager CreateStudyManager(ICQGStudyManager quareviaStudyManager)
		{
			return createStudyManager(quareviaStudyManager, null);
		}

		/// <summary>
		/// Creates study manager from study path.
		/// </summary>
		/// <param name="quareviaStudy">Last study in the path.</param>
		/// <param name="quareviaBarBuildSpec">Bar build specification.</param>
		public IStudyManager CreateStudyManagerFromPath(ICQGStudy quareviaStudy, ICQGBarBuildSpec quareviaBarBuildSpec)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(quareviaStudy, "quareviaStudy");
			var studyManager = _aoObjectsFactory.CreateQuareviaStudyManager();
			// Only the studies from the root down to the first incompatible one are cloned, so the
			// path may be shorter than the chain.
			var studyPath = fillStudyManager(quareviaStudy, studyManager);
			studyManager.SetBarBuildSpec(quareviaBarBuildSpec);
			// This must come before conditions are stripped and studies removed, so that the root
			// stays present.
			makeRootStudyUndeleted(studyManager);
			// The root keeps its study but loses its conditions only when there is at least one
			// more study after it.
			if (studyPath.Count > 1)
			{
				removeAllConditions(studyPath[0]);
			}
			// The inner studies are removed and only the root and the last study stay; with one or
			// two studies the loop does not run.
			for (var i = 1; i < studyPath.Count - 1; ++i)
			{
				var study = studyPath[i];
				removeAllConditions(study);
				studyManager.RemoveStudy(study.InstanceID);
			}
			return createStudyManager(studyManager, null);
		}

		/// <summary>
		/// This creates new study manager from specified chart specification.
		/// </summary>
		/// <param name="chartSpecification">Chart specification.</param>
		/// <param name="symbol">Current symbol.</param>
		/// <param name="studyCurveObserverRegister">Defines whether study curve objects should be subscribed and unsubscribed with orders.</param>
		public IStudyManager CreateStudyManager(IChartSpecification chartSpecification, string symbol, IStudyEngineObjectObserverRegister<IStudyCurve> studyCurveObserverRegister)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(chartSpecification, "chartSpecification");
			QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(symbol, "symbol");
			try
			{
				var baseStudy = _aoObjectsFactory.CreateQuareviaStudy(chartSpecification.RootStudyTypeId);
				QUAREVIAUtils.VerifyNotNull(baseStudy, "quareviaRootStudy");
				// Throws an invalid cast if the specification was not built by this library's
				// BarBuildSpec.
				var quareviaBarBuildSpec = ((BarBuildSpec)chartSpecification.BuildBarBuildSpecification()).HostedQuareviaBarBuildSpecification;
				var studyManager = _aoObjectsFactory.CreateQuareviaStudyManager();
				// The base study is added with no parent, which makes it the root of the new
				// manager.
				studyManager.AddStudyCloneAndTuneParameters(baseStudy, null);
				studyManager.SetBaseSymbol(symbol);
				studyManager.SetBarBuildSpec(quareviaBarBuildSpec);
				return createStudyManager(studyManager, studyCurveObserverRegister);
			}
			catch (COMException ex)
			{
				// Only COM failures are wrapped; argument checks and other exceptions pass through
				// unchanged.
				Log.Error(ex, "[StudyFactory.CreateStudyManager] : {0}", "Failed to create a study manager instance.");
				throw new StudyEngineException("Failed to create a study manager instance.", ex);
			}
		}

		/// <summary>
		/// This creates new chart specification from specified chart type, bar build specification and symbol.
		/// </summary>
		public IChartSpecification CreateChartSpecification(Guid chartType, IBarBuildSpecification barBuildSpecification, string symbol)
		{
			// An empty chart type guid is rejected before any COM object is created.
			QUAREVIAUtils.VerifyArgument(chartType != Guid.Empty, "Chart type should not be empty.");
			QUAREVIAUtils.VerifyArgumentNotNull(barBuildSpecification, "barBuildSpecification");
			QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(symbol, "symbol");
			try
			{
				var baseStudy = _aoObjectsFactory.CreateQuareviaStudy(chartType);
				QUAREVIAUtils.VerifyNotNull(baseStudy, "quareviaRootStudy");
				var quareviaBarBuildSpec = ((BarBuildSpec)barBuildSpecification).HostedQuareviaBarBuildSpecification;
				var studyManager = _aoObjectsFactory.CreateQuareviaStudyManager();
				studyManager.AddStudyCloneAndTuneParameters(baseStudy, null);
				studyManager.SetBaseSymbol(symbol);
				studyManager.SetBarBuildSpec(quareviaBarBuildSpec);
				return new ChartSpecification(studyManager);
			}
			catch (COMException ex)
			{
				Log.Error(ex, "[StudyFactory.CreateChartSpecification] : {0}", "Failed to create a chart specification instance.");
				throw new StudyEngineException("Failed to create a chart specification instance.", ex);
			}
		}

		/// <summary>
		/// This creates new bar build specification from time series specification.
		/// </summary>
		public IBarBuildSpecification CreateBarBuildSpecification(TimeSeriesSpecification timeSeriesSpecification)
		{
			return new BarBuildSpec(AOObjectsConverter.ConvertToBarBuildSpecification(_aoObjectsFactory, timeSeriesSpecification));
		}

		/// <summary>
		/// This creates default bar build specification.
		/// </summary>
		public IBarBuildSpecification CreateDefaultBarBuildSpecification()
		{
			var timeSeriesSpecification = new TimeSeriesSpecification();
			// The default is 5-minute bars with no tick filters, no continuation and a default
			// session.
			timeSeriesSpecification.TimeInterval = TimeInterval.Minutely(5);
			timeSeriesSpecification.TickFilters = 0;
			timeSeriesSpecification.Continuation = Continuation.NoContinuation();
			timeSeriesSpecification.SessionSpecification = new SessionSpecification();
			return CreateBarBuildSpecification(timeSeriesSpecification);
		}

		/// <summary>
		/// Serializes study manager.
		/// </summary>
		public void SerializeStudyManager(IBitWriter archive, IStudyManager studyManager)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(archive, "bitWriter");
			QUAREVIAUtils.VerifyArgumentNotNull(studyManager, "studyManager");
			// Only library-built managers can be serialized because the serializer needs the
			// concrete type.
			QUAREVIAUtils.VerifyArgument(studyManager is StudyManager, "The study manager was created outside this library.");
			_studyManagerSerializationFactory.Serialize(archive, (StudyManager) studyManager, null);
		}

		/// <summary>
		/// This deserializes study manager.
		/// </summary>
		IStudyManager IStudyFactory.DeserializeStudyManager(IBitReader archive)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");
			// Without a tag serializer or observer register, tags and curve registration are
			// skipped.
			return _studyManagerSerializationFactory.Deserialize(archive, null, null);
		}

		/// <summary>
		/// Serializes study manager.
		/// </summary>
		void IStudyFactory.SerializeStudyManager(IBitWriter archive, IStudyManager studyManager, IArchiveSerializer<object> studyTagSerializer)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");
			QUAREVIAUtils.VerifyArgumentNotNull(studyManager, "studyManager");
			QUAREVIAUtils.VerifyArgumentNotNull(studyTagSerializer, "studyTagSerializer");
			_studyManagerSerializationFactory.Serialize(archive, (StudyManager) studyManager, studyTagSerializer);
		}

		/// <summary>
		/// This deserializes study manager.
		/// </summary>
		IStudyManager IStudyFactory.DeserializeStudyManager(IBitReader archive, IArchiveSerializer<object> studyTagSerializer, IStudyEngineObjectObserverRegister<IStudyCurve> studyCurveObserverRegister)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");
			QUAREVIAUtils.VerifyArgumentNotNull(studyTagSerializer, "studyTagSerializer");
			return _studyManagerSerializationFactory.Deserialize(archive, studyTagSerializer, studyCurveObserverRegister);
		}

		/// <summary>
		/// Reads study manager data from bits reader.
		/// </summary>
		/// <param name="archive">Bits reader.</param>
		/// <param name="studyTagSerializer">Tag serializer.</param>
		IStudyManagerDeserializationData IStudyFactory.CreateStudyManagerDeserializationData(IBitReader archive, IArchiveSerializer<object> studyTagSerializer)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");
			QUAREVIAUtils.VerifyArgumentNotNull(studyTagSerializer, "studyTagSerializer");
			return _studyManagerSerializationFactory.CreateDeserializationData(archive, studyTagSerializer);
		}

		/// <summary>
		/// Deserializes study manager.
		/// </summary>
		/// <param name="deserializationData">Deserialization data.</param>
		/// <param name="studyCurveObserverRegister">Study curve observer register.</param>
		IStudyManager IStudyFactory.DeserializeStudyManager(IStudyManagerDeserializationData deserializationData, IStudyEngineObjectObserverRegister<IStudyCurve> studyCurveObserverRegister)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(deserializationData, "deserializationData");
			QUAREVIAUtils.VerifyArgumentNotNull(studyCurveObserverRegister, "studyCurveObserverRegister");
			return _studyManagerSerializationFactory.Deserialize(deserializationData, studyCurveObserverRegister);
		}

		/// <summary>
		/// Serializes chart specification.
		/// </summary>
		void IStudyFactory.SerializeChartSpecification(IBitWriter archive, IChartSpecification chartSpecification)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");
			QUAREVIAUtils.VerifyArgumentNotNull(chartSpecification, "chartSpecification");
			QUAREVIAUtils.VerifyArgument(chartSpecification is ChartSpecification, "The chart specification was created outside this library.");
			_chartSpecificationSerializationFactory.Serialize(archive, (ChartSpecification) chartSpecification);
		}

		/// <summary>
		/// Deserializes a chart specification.
		/// </summary>
		IChartSpecification IStudyFactory.DeserializeChartSpecification(IBitReader archive)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");
			return _chartSpecificationSerializationFactory.Deserialize(archive);
		}

		/// <summary>
		/// Serializes bar build specification.
		/// </summary>
		void IStudyFactory.SerializeBarBuildSpecification(IBitWriter archive, IBarBuildSpecification barBuildSpecification)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");
			// Cast, so a specification built outside this library is rejected.
			var barBuildSpec = QUAREVIAUtils.Cast<IBarBuildSpecification, BarBuildSpec>(barBuildSpecification);
			AOUtils.SerializeQuareviaBarBuildSpec(archive, barBuildSpec.HostedQuareviaBarBuildSpecification);
		}

		/// <summary>
		/// Deserializes a bar build specification.
		/// </summary>
		IBarBuildSpecification IStudyFactory.DeserializeBarBuildSpecification(IBitReader archive)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");
			return new BarBuildSpec(AOUtils.DeserializeQuareviaBarBuildSpec(archive, _aoObjectsFactory));
		}

		/// <summary>
		/// This creates a custom studies observer to subscribe and unsubscribe custom studies objects.
		/// </summary>
		/// <returns>Return value can not be null.</returns>
		ICustomObjectsObserver IStudyFactory.CreateCustomStudiesObserver()
		{
			return CustomStudiesObserverDecorator.Create(new CustomStudiesObserver(_aoObjectsFactory), _studyOutputDefinitionCache);
		}

		/// <summary>
		/// This creates a custom conditions observer to subscribe and unsubscribe custom conditions objects.
		/// </summary>
		/// <returns>Return value can not be null.</returns>
		ICustomObjectsObserver IStudyFactory.CreateCustomConditionsObserver()
		{
			return new CustomConditionsObserver(_aoObjectsFactory);
		}

		/// <summary>
		/// This creates a custom sessions observer to subscribe and unsubscribe custom sessions objects.
		/// </summary>
		/// <returns>Return value can not be null.</returns>
		ICustomObjectsObserver IStudyFactory.CreateCustomSessionsObserver()
		{
			return new CustomSessionsObserver(_aoObjectsFactory);
		}

		/// <summary>
		/// This creates a studies observer to subscribe and unsubscribe quantitative studies objects.
		/// </summary>
		/// <returns>Return value can not be null.</returns>
		ICustomObjectsObserver IStudyFactory.CreateQFormulasObserver()
		{
			return new QFormulasObserver(_aoObjectsFactory);
		}

		/// <summary>
		/// This creates a trading systems observer to subscribe and unsubscribe trading system objects.
		/// </summary>
		/// <returns>Return value can not be null.</returns>
		ICustomObjectsObserver IStudyFactory.CreateTradingSystemsObserver()
		{
			return CustomStudiesObserverDecorator.Create(new TradingSystemsObserver(_aoObjectsFactory), _studyOutputDefinitionCache);
		}

		/// <summary>
		/// This creates symbol session association observer to subscribe and unsubscribe symbol session association objects.
		/// </summary>
		/// <returns>Return value can not be null.</returns>
		ICustomObjectsObserver IStudyFactory.CreateSymbolSessionAssociationObserver()
		{
			return new SymbolSessionAssociationObserver(_aoObjectsFactory);
		}

		/// <summary>
		/// This creates symbol session association manager to subscribe and unsubscribe symbol session association objects
		/// as well as enumerate them and get particular one by its tag.
		/// </summary>
		/// <returns>Symbol session association manager.</returns>
		ISymbolSessionAssociationManager IStudyFactory.GetSymbolSessionAssociationManager()
		{
			return new SymbolSessionAssociationManager(_aoObjectsFactory);
		}


		/// <summary>
		/// This creates a StudyEngineObjectObserverRegister which is object to register and unregister study engine objects in AO API.
		/// </summary>
		/// <returns>Return value can not be null.</returns>
		public IStudyEngineObjectObserverRegister<T> CreateStudyEngineObjectObserverRegister<T>()
		{
			return new StudyEngineObjectObserverRegister<T>();
		}

		#endregion

		#region Private methods

		private IStudyManager createStudyManager(ICQGStudyManager quareviaStudyManager, IStudyEngineObjectObserverRegister<IStudyCurve> studyCurveObserverRegister)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(quareviaStudyManager, "quareviaStudyManager");
			// Every manager is wrapped with its root undeleted, whichever path created it.
			makeRootStudyUndeleted(quareviaStudyManager);
			return new StudyManager(quareviaStudyManager, _scaleProvider, _expressionProvider, new List<StudyExtendedData>(), _aoObjectsFactory,studyCurveObserverRegister, _studyOutputDefinitionCache);
		}

		private static List<ICQGStudy> fillStudyManager(ICQGStudy study, ICQGStudyManager quareviaStudyManager)
		{
			var studiesPath = new Stack<ICQGStudy>();
			var addedStudies = new List<ICQGStudy>();
			ICQGStudy addedStudy = null;

			// Walks from the given study up through its base studies; the stack reverses the order
			// so cloning starts at the root.
			for (; study != null; study = study.GetBaseStudy())
			{
				studiesPath.Push(study);
			}
			while (studiesPath.Count != 0)
			{
				study = studiesPath.Pop();
				// Stops at the first study that cannot sit on the previously added one; the
				// studies above it are left out.
				if (!Convert.ToBoolean(quareviaStudyManager.CheckBaseStudyCompatibility(study, addedStudy)))
				{
					break;
				}

				// Each clone is parented to the clone added before it, so the copied chain keeps
				// its order.
				addedStudy = (ICQGStudy) quareviaStudyManager.AddStudyCloneAndTuneParameters(study, addedStudy);
				addedStudies.Add(addedStudy);
			}
			return addedStudies;
		}

		private static void removeAllConditions(ICQGStudy studyToRemoveConditions)
		{
			var curves = studyToRemoveConditions.GetCurves();
			var curvesCount = curves.Count;
			for (var i = 0; i < curvesCount; ++i)
			{
				var curve = (ICQGCurve) curves[i];
				var conditions = curve.Conditions;
				var conditionsCount = conditions.Count;
				for (var j = 0; j < conditionsCount; ++j)
				{
					// Removes by guid while iterating over the count read at the start; the
					// conditions collection is read again for each index.
					curve.RemoveCondition(((ICQGConditionInstance) conditions[j]).GUID);
				}
			}
		}

		private static void makeRootStudyUndeleted(ICQGStudyManager quareviaStudyManager)
		{
			var rootStudy = (ICQGStudy) quareviaStudyManager.GetRootStudy();
			// The COM flag comes back as a variant, so it is converted before it is tested.
			if (Convert.ToBoolean(rootStudy.Deleted))
			{
				quareviaStudyManager.UndeleteStudy(rootStudy.InstanceID);
			}
		}

		#endregion
	}
}
