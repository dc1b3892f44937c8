using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data.TimeSeries;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Market.Service.DelayedSynchronizationStudyEngine;
using QUAREVIA.Market.Service.DelayedSynchronizationStudyEngine.Utility;
using QUAREVIA.Market.Service.DelayedSynchronizationStudyEngineContract;
using QUAREVIA.Market.Service.StudyEngineContract;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Model.StudyManagerSupervisorContract;
using QUAREVIA.Monitor.Model.SymbolSupervisor;
using QUAREVIA.Monitor.Service.ComponentsContract.MetricReporter;

namespace QUAREVIA.Monitor.Model.StudyManagerSupervisor
{
	/// <summary>
	///   <para>This class implements the StudyManagerSupervisor business model.</para>
	///   <para>
	/// StudyManager Supervisor is responsible for reflection of changes in an initial
	/// StudyManager, Charts (either central or local), and Instruments in StudyManagers
	/// and Templates (which are also StudyManagers) for the charts.
	/// </para>
	///   <para>
	/// It also coordinates a Synchronization Queue which regulates a level of
	/// StudyManagers synchronization load over cycles.
	/// </para>
	/// </summary>
	public sealed class StudyManagerSupervisor : IStudyManagerSupervisor, IDisposable, IArchiveSerializable
	{
		#region Constants, Fields & Properties

	#region Constants

		private const byte SERIALIZATION_VERSION = 2;
		private const int STUDY_MANAGERS_SYNCHRONIZATION_TIMEOUT = 200;

	#endregion

	#region Fields

		private readonly IStudyManagerMergeStrategy _studyManagerMergeStrategy;
		private readonly StudyManagersMap _studyManagersMap;
		private readonly ChartsMap _chartsMap;
		private readonly IStudyFactory _studyFactory;
		private readonly IDelayedSynchronizationStudyManagerFactory _delayedSynchronizationStudyManagerFactory;
		private readonly bool _isSingleInstrumentMode;
		private readonly ISymbolSessionAssociationManager _symbolSessionAssociationManager;
		private readonly IStudyEngineObjectObserverRegister<IStudyCurve> _studyCurveObserverRegister;
		private readonly ISymbolSupervisor _symbolSupervisor;
		private readonly StudyManagerSynchronizationQueue _synchronizationQueue;
		private readonly IMonitorMetricReporter _metricReporter;

		private bool _changedOnVersionUpgrade;

	#endregion

	#region Properties

		/// <summary>
		/// Gets or sets a value indicating whether the StudyManagerSupervisor has non-processed changes.
		/// </summary>
		/// <value>
		///   <c>true</c> if the StudyManagerSupervisor has non-processed changes; otherwise, <c>false</c>.
		/// </value>
		/// <remarks>
		/// The property shouldn't be used. It was added for testing needs.
		/// </remarks>
		public bool HasNonProcessedChanges => !_synchronizationQueue.IsEmpty;

		/// <summary>
		/// Gets a value indicating whether the merger's own chart specification(s) or symbol(s) was(where) changed.
		/// </summary>
		/// <value><c>True</c> if the merger's own chart specification(s) or symbol(s) was(where) changed, 
		/// and <c>False</c> otherwise.</value>
		/// <remarks>
		/// The property is used only by on load check of ReplayManager to know if its load test should be re-run because of a new symbol license. 
		/// A new symbol license may invoke symbol(s) and chart(s) adding(fixing) in the central chart StudyManagerSupervisor,
		/// and such changing runs load test of ReplayManager.
		/// </remarks>
		public bool ChangedOnVersionUpgrade => _changedOnVersionUpgrade;

		/// <summary>
		/// Gets the count of the StudyManagers currently processed by supervisor.
		/// </summary>
		public int StudyManagersCount => _studyManagersMap.Count;

		/// <summary>
		/// Gets the count of the study managers in the Synchronization Queue.
		/// </summary>
		/// <value>
		/// The count of the StudyManagers in progress.
		/// </value>
		public int StudyManagersInProgressCount => _synchronizationQueue.Count;

	#endregion

	#endregion

	#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="StudyManagerSupervisor"/> class.
		/// </summary>
		/// <param name="studyFactory">The study factory.</param>
		/// <param name="defaultChartSpecification">The default chart specification.</param>
		/// <param name="defaultSymbol">The default symbol.</param>
		/// <param name="singleInstrumentMode">if set to <c>true</c> then supervisor operates in single instrument mode.</param>
		/// <param name="studyCurveObserverRegister">The study curve observer register.</param>
		/// <param name="symbolSupervisor">Symbol supervisor</param>
		/// <param name="metricReporter">Metric reporter.</param>
		/// <exception cref="ArgumentException">Thrown if default chart specification is null or abstract.</exception>
		public StudyManagerSupervisor(
			IStudyFactory studyFactory,
			IChartSpecification defaultChartSpecification,
			string defaultSymbol,
			bool singleInstrumentMode,
			IStudyEngineObjectObserverRegister<IStudyCurve> studyCurveObserverRegister,
			ISymbolSupervisor symbolSupervisor,
			IMonitorMetricReporter metricReporter)
			:
				this(studyFactory,
					new StudyManagerMergeStrategy(metricReporter),
					defaultChartSpecification,
					defaultSymbol,
					singleInstrumentMode,
					STUDY_MANAGERS_SYNCHRONIZATION_TIMEOUT,
					studyCurveObserverRegister,
					symbolSupervisor,
					metricReporter)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="StudyManagerSupervisor"/> class.
		/// </summary>
		/// <param name="studyFactory">The study factory.</param>
		/// <param name="mergeStrategy">The study manager merge strategy.</param>
		/// <param name="defaultChartSpecification">The default chart specification.</param>
		/// <param name="defaultSymbol">The default symbol.</param>
		/// <param name="isSingleInstrumentMode">if set to <c>true</c> then supervisor operates in single instrument mode.</param>
		/// <param name="interval">The interval in milliseconds between dequeues from the synchronization queue.</param>
		/// <param name="studyCurveObserverRegister">The study curve observer register.</param>
		/// <param name="symbolSupervisor">Symbol supervisor</param>
		/// <param name="metricReporter">Metric reporter.</param>
		/// <exception cref="ArgumentNullException">Thrown if one of parameters is null.</exception>
		/// <exception cref="ArgumentException">Thrown if default chart specification is null or abstract.</exception>
		internal StudyManagerSupervisor(IStudyFactory studyFactory,
										IStudyManagerMergeStrategy mergeStrategy,
			IChartSpecification defaultChartSpecification,
										string defaultSymbol,
										bool isSingleInstrumentMode,
										int interval,
			IStudyEngineObjectObserverRegister<IStudyCurve> studyCurveObserverRegister,
										ISymbolSupervisor symbolSupervisor,
										IMonitorMetricReporter metricReporter)
		{
			// The chart specification is checked for null and turned into a bar build before any
			// field is set, so an invalid default fails construction without leaving the object
			// partly built.
			IBarBuildSpecification defaultBarBuildSpecification = defaultChartSpecification.EnsureArgumentNotNull().BuildBarBuildSpecification();

			_studyManagerMergeStrategy = mergeStrategy.EnsureArgumentNotNull("mergeStrategy");
			_studyFactory = studyFactory.EnsureArgumentNotNull("studyFactory");
			// One factory is shared by the managers map and the queue, so both create
			// delayed-synchronization managers the same way.
			_delayedSynchronizationStudyManagerFactory = new DelayedSynchronizationStudyManagerFactory(_studyFactory, studyCurveObserverRegister);
			_symbolSessionAssociationManager = studyFactory.GetSymbolSessionAssociationManager();
			_symbolSupervisor = symbolSupervisor.EnsureArgumentNotNull("symbolSupervisor");
			_metricReporter = metricReporter.EnsureArgumentNotNull("metricReporter");

			_chartsMap = new ChartsMap(_studyFactory, defaultBarBuildSpecification, defaultChartSpecification, defaultSymbol,
			                           studyCurveObserverRegister, metricReporter);
			_studyManagersMap = new StudyManagersMap(_delayedSynchronizationStudyManagerFactory, _chartsMap);
			_synchronizationQueue = new StudyManagerSynchronizationQueue(interval, _delayedSynchronizationStudyManagerFactory);

			_isSingleInstrumentMode = isSingleInstrumentMode;
			_studyCurveObserverRegister = studyCurveObserverRegister;
	}

	#endregion

	#region Public Methods

		/// <summary>
		/// Merges a new study manager(<b>it is from StudyControl of Monitor.Client</b>) to the collection
		/// of existing managers(<b>it is a Template of Central Chart Document</b>).
		/// </summary>
		/// <param name="studyManager">The study manager.</param>
		public void MergeStudyManager(IStudyManager studyManager)
	{
			studyManager.VerifyArgumentNotNull("studyManager");

			// A snapshot of the global template is taken before the merge, so that
			// reportAddedConditions can report only the conditions this call adds. The clone is
			// owned here and disposed afterwards.
			IStudyManager initialTemplate = _chartsMap.GlobalTemplate.Clone();

			_studyManagerMergeStrategy.MergeStudyManager(_chartsMap.GlobalTemplate, studyManager);

			// Managers restored from an archive are still pending in the queue. They are
			// synchronized before the global template's structure is pushed out to every manager,
			// so that each manager is equalized from an up-to-date state.
			if (_synchronizationQueue.HasDeserializationPendingStudyManagers())
		{
				_synchronizationQueue.ProcessAll();
			}

			// The new structure is spread from the global template to every chart template and
			// per-instrument manager, and after that the input parameters are pulled down from
			// each chart template. Running these in the opposite order would copy inputs into
			// studies that do not exist yet.
			StudyManagersEqualizer.EqualizeStructureOnAdding(_chartsMap.GlobalTemplate, getAllStudyManagersExceptGlobalTemplate());
			this.changeInputParametersIfNecessary();

			// Every manager is queued here, so its synchronization work is spread across later
			// cycles rather than done at once.
			addAllStudyManagersToSynchronizationQueue();

			reportAddedConditions(initialTemplate, _chartsMap.GlobalTemplate);
			initialTemplate.Dispose();
		}

		/// <summary>
		/// Merges the symbol.
		/// </summary>
		/// <param name="symbolId">The symbol identifier.</param>
		public void MergeSymbol(SymbolId symbolId)
		{
			updateTemplatesIfNecessary(symbolId, false);
			addStudyManagers(symbolId);
		}

		/// <summary>
		/// Merges the chart.
		/// </summary>
		/// <param name="chartSpecification">The chart specification.</param>
		/// <param name="isGlobalRecalculationModeUsed"><see langword="true"/> if <see cref="IChartSpecification.RecalculationMode"/> from <paramref name="chartSpecification"/> should not use, otherwise - <see langword="false"/>.</param>
		public void MergeChart(IChartSpecification chartSpecification, bool isGlobalRecalculationModeUsed)
		{
			cleanChartSpecificationIfNecessary(chartSpecification);

			// An equal chart is not added twice. With the recalculation flag set, the chart's own
			// recalculation mode is not used for the lookup.
			if (!ContainsChartSpecification(chartSpecification, isGlobalRecalculationModeUsed))
			{
				ChartId chartId = _chartsMap.AddChart(chartSpecification, isGlobalRecalculationModeUsed);
				addStudyManagers(chartId);
			}
		}

		/// <summary>
		/// Verifies if chart exists.
		/// </summary>
		/// <param name="chartSpecification">The chart specification.</param>
		/// <param name="isGlobalRecalculationModeUsed"><see langword="true"/> if <see cref="IChartSpecification.RecalculationMode"/> from <paramref name="chartSpecification"/> should not use, otherwise - <see langword="false"/>.</param>
		/// <returns><c>True</c> if chart exists, and <c>False</c> otherwise.</returns>
		public bool ContainsChartSpecification(IChartSpecification chartSpecification, bool isGlobalRecalculationModeUsed)
		{
			return _chartsMap.ContainsChartSpecification(chartSpecification, isGlobalRecalculationModeUsed);
		}

		/// <summary>
		/// Adds study managers to chart templates and other managers of charts for specified symbol.
		/// </summary>
		/// <param name="symbolId">The symbol identifier.</param>
		public void AddSymbol(SymbolId symbolId)
		{
			Log.Info("[StudyManagerSupervisor.AddSymbol] Started, symbol is |{0}|.", symbolId);
			updateTemplatesIfNecessary(symbolId, false);
			addStudyManagers(symbolId);
			Log.Info("[StudyManagerSupervisor.AddSymbol] Completed.");
	}

		/// <summary>
		/// Removes the study managers from chart templates and other managers of charts for specified symbol.
		/// </summary>
		/// <param name="symbolId">The symbol identifier.</param>
		/// <remarks>
		/// We shouldn't dispose study managers because we don't know how removed study manager will be used. For example, the application should many times dispose
		/// removed StudyManager, but LongGraph.TestTool works only with one instance of removed StudyManager created from one unserialized buffer
		/// (see QUAREVIA.Monitor.LongGraph.TestTool.LongGraphEngine.CreateStudyManager()).
		/// </remarks>
		public void RemoveSymbol(SymbolId symbolId)
		{
			symbolId.VerifyArgumentNotNull("symbolId");

			Log.Info("[StudyManagerSupervisor.RemoveSymbol] Started.");
			removeStudyManagers(symbolId);
			Log.Info("[StudyManagerSupervisor.RemoveSymbol] Completed.");
		}

		/// <summary>
		/// Replaces the chart specification of chart on a new one.
		/// </summary>
		/// <param name="chartId">The chart identifier.</param>
		/// <param name="newChartSpecification">The new chart specification.</param>
		/// <param name="isGlobalRecalculationModeUsed"><see langword="true"/> if <see cref="IChartSpecification.RecalculationMode"/> from <paramref name="newChartSpecification"/> should not use, otherwise - <see langword="false"/>.</param>
		/// <exception cref="ArgumentNullException">Thrown if one of parameters is null.</exception>
		public void ReplaceChartSpecification(ChartId chartId, IChartSpecification newChartSpecification, bool isGlobalRecalculationModeUsed)
		{
			chartId.VerifyArgumentNotNull("chartId");
			newChartSpecification.VerifyArgumentNotNull("newChartSpecification");

			Log.Info("[StudyManagerSupervisor.ReplaceChart] Started.");

			cleanChartSpecificationIfNecessary(newChartSpecification);

			if (_chartsMap.ReplaceChart(chartId, newChartSpecification, isGlobalRecalculationModeUsed))
			{
				replaceChartSpecification(chartId, newChartSpecification);
			}

			Log.Info("[StudyManagerSupervisor.ReplaceChart] Completed.");
		}

		/// <summary>
		/// Replaces the bar build specification of all study managers associated with the symbol.
		/// </summary>
		/// <param name="symbolId">The symbol identifier.</param>
		/// <param name="newBarBuildSpecification">The new bar build specification.</param>
		public void ReplaceSymbolBarBuildSpecification(SymbolId symbolId, IBarBuildSpecification newBarBuildSpecification)
		{
			symbolId.VerifyArgumentNotNull("symbolId");
			newBarBuildSpecification.VerifyArgumentNotNull("newBarBuildSpecification");

			Log.Info("[StudyManagerSupervisor.ReplaceSymbolBarBuildSpecification] Started.");
			updateStudyManagers(new[] { symbolId }, null, false);
			Log.Info("[StudyManagerSupervisor.ReplaceSymbolBarBuildSpecification] Completed.");
		}

		/// <summary>
		/// Changes a recalculation mode for all studies from all templates.
		/// </summary>
		/// <param name="recalculationMode">A new recalculation mode.</param>
		public void ChangeRecalculationMode(RecalculationMode recalculationMode)
		{
			Log.Info("[StudyManagerSupervisor.ChangeRecalculationMode] Started. The new recalculation mode is '{0}'.", recalculationMode);

			_chartsMap.ReplaceGlobalRecalculationMode(recalculationMode);

			foreach (ChartId chartId in _chartsMap.GetChartIds())
			{
				// Only charts whose mode really changed have their managers updated and queued.
				if (_chartsMap.ReplaceRecalculationMode(chartId, recalculationMode))
		{
					replaceRecalculationMode(chartId, recalculationMode);
				}
			}

			Log.Info("[StudyManagerSupervisor.ChangeRecalculationMode] Completed.");
		}

		/// <summary>
		/// Adds the chart to the collection of charts.
		/// </summary>
		/// <param name="chartSpecification">The chart specification.</param>
		/// <param name="isGlobalRecalculationModeUsed"><see langword="true"/> if <see cref="IChartSpecification.RecalculationMode"/> from <paramref name="chartSpecification"/> should not use, otherwise - <see langword="false"/>.</param>
		/// <returns>The created chart identifier.</returns>
		/// <exception cref="ArgumentNullException">Thrown if chart specification is null.</exception>
		/// <exception cref="ArgumentException">Thrown if chart specification is abstract, or chart isn't found sat specification is incorrect.</exception>
		public ChartId AddChart(IChartSpecification chartSpecification, bool isGlobalRecalculationModeUsed)
		{
			chartSpecification.VerifyArgumentNotNull("chartSpecification");

			Log.Info("[StudyManagerSupervisor.AddChart] Started, chart caption is '{0}'.", chartSpecification.GetLongCaption(true));

			cleanChartSpecificationIfNecessary(chartSpecification);

			ChartId chartId = _chartsMap.AddChart(chartSpecification, isGlobalRecalculationModeUsed);
			addStudyManagers(chartId);

			Log.Info("[StudyManagerSupervisor.AddChart] Completed.");

			return chartId;
		}

		/// <summary>
		/// Removes the chart from the collection of charts.
		/// </summary>
		/// <param name="chartId">The chart id to remove.</param>
		/// <remarks>
		/// We shouldn't dispose study managers because we don't know how removed study manager will be used. For example, the application should many times dispose
		/// removed StudyManager, but LongGraph.TestTool works only with one instance of removed StudyManager created from one unserialized buffer
		/// (see QUAREVIA.Monitor.LongGraph.TestTool.LongGraphEngine.CreateStudyManager()).
		/// </remarks>
		public void RemoveChart(ChartId chartId)
		{
			chartId.VerifyArgumentNotNull("chartId");

			Log.Info("[StudyManagerSupervisor.RemoveChart] Started.");
			_chartsMap.RemoveChart(chartId);
			removeStudyManagers(chartId);
			Log.Info("[StudyManagerSupervisor.RemoveChart] Completed.");
		}

		/// <summary>
		/// Adds a new study to root study in the central chart StudyManager.
		/// </summary>
		/// <param name="studyTypeId">Identifier of the study which should be added.</param>
		/// <returns>
		/// The study position in global template.
		/// </returns>
		public StudyPositionInTree AddStudyOnRootStudy(Guid studyTypeId)
		{
			Log.Info("[StudyManagerSupervisor.AddStudyOnRootStudy] Started, study type ID is '{0}'.", studyTypeId);

			if (_synchronizationQueue.HasDeserializationPendingStudyManagers())
			{
				_synchronizationQueue.ProcessAll();
			}

			IStudyManager initialTemplate = _chartsMap.GlobalTemplate.Clone();

			StudyPositionInTree studyPosition = _studyManagerMergeStrategy.AddStudyOnRootStudy(_chartsMap.GlobalTemplate, studyTypeId);
			StudyManagersEqualizer.EqualizeStructureOnAdding(_chartsMap.GlobalTemplate, getAllStudyManagersExceptGlobalTemplate());
			this.changeInputParametersIfNecessary();

			addAllStudyManagersToSynchronizationQueue();

			reportAddedConditions(initialTemplate, _chartsMap.GlobalTemplate);
			initialTemplate.Dispose();

			Log.Info("[StudyManagerSupervisor.AddStudyOnRootStudy] Completed.");
			return studyPosition;
		}

		/// <summary>
		/// Processes the studies added to template study manager via StudyLibrary.
		/// </summary>
		/// <param name="modifiedTemplateManager">The modified template manager.</param>
		public void ProcessStudiesAddedToGlobalTemplate(IStudyManager modifiedTemplateManager)
		{
			Log.Info("[StudyManagerSupervisor.ProcessStudiesAddedToTemplate] Started.");

			if (_synchronizationQueue.HasDeserializationPendingStudyManagers())
			{
				_synchronizationQueue.ProcessAll();
			}

			IStudyManager initialTemplate = _chartsMap.GlobalTemplate.Clone();

			// processing of new studies which we have got from the study library.
			_studyManagerMergeStrategy.ProcessAddedStudies(modifiedTemplateManager);

			// Unlike the other add paths, this one equalizes from the modified manager that was
			// passed in, and the target list includes the global template itself.
			StudyManagersEqualizer.EqualizeStructureOnAdding(modifiedTemplateManager, getAllStudyManagers());
			this.changeInputParametersIfNecessary();

			addAllStudyManagersToSynchronizationQueue();

			reportAddedConditions(initialTemplate, _chartsMap.GlobalTemplate);
			initialTemplate.Dispose();

			Log.Info("[StudyManagerSupervisor.ProcessStudiesAddedToTemplate] Completed.");
		}

		/// <summary>
		/// Processes the studies removed from template study manager via StudyLibrary.
		/// </summary>
		/// <param name="modifiedTemplateManager">The modified template manager.</param>
		public void ProcessStudiesRemovedFromGlobalTemplate(IStudyManager modifiedTemplateManager)
		{
			Log.Info("[StudyManagerSupervisor.ProcessStudiesRemovedFromTemplate] Started.");

			// processing of removed studies which we have got from the study library.
			IList<StudyPositionInTree> removedStudyPositions = _studyManagerMergeStrategy.FindRemovedStudies(
				_chartsMap.GlobalTemplate, modifiedTemplateManager);

			// Structure is removed from every manager first. Conditions are equalized from the
			// global template only afterwards, so that conditions are compared against studies
			// that still exist.
			StudyManagersEqualizer.EqualizeStructureOnRemoving(getAllStudyManagers(), modifiedTemplateManager, removedStudyPositions);
			StudyManagersEqualizer.EqualizeConditions(_chartsMap.GlobalTemplate, getAllStudyManagersExceptGlobalTemplate());

			addAllStudyManagersToSynchronizationQueue();

			Log.Info("[StudyManagerSupervisor.ProcessStudiesRemovedFromTemplate] Completed.");
		}

		/// <summary>
		/// Processes the modified template study manager.
		/// </summary>
		/// <param name="chartId">Chart identifier associated with modified template. But if <see cref="StudyPositionInTree"/> is <see langword="null"/> and <see cref="ChartId"/>
		/// is <see langword="null"/> too, then the template is global needed to process study managers inside.</param>
		/// <param name="modifiedTemplateManager">The modified template manager.</param>
		/// <param name="modificationPoint">The tag of study which was modified inside template.</param>
		/// <param name="processConditionsOnly">Indicates whether modified study should synchronizes with only other studies, or study and its parameters.</param>
		public void ProcessModifiedTemplate(ChartId chartId, IStudyManager modifiedTemplateManager, StudyPositionInTree modificationPoint, bool processConditionsOnly)
		{
			// The modified template must have exactly as many studies as the global template,
			// because the equalization below matches studies by position.
			QUAREVIAUtils.Verify(_chartsMap.GlobalTemplate.Studies.Count == modifiedTemplateManager.Studies.Count, "Modified template study manager should have the same number of studies.");

			Log.Info("[StudyManagerSupervisor.ProcessModifiedTemplate] Started.");

			if (_synchronizationQueue.HasDeserializationPendingStudyManagers())
			{
				_synchronizationQueue.ProcessAll();
			}

			IStudyManager initialTemplate = _chartsMap.GlobalTemplate.Clone();

			// A null chart identifier means the global template was edited. Each chart template is
			// then updated from a clone built with that chart's specification, and that chart's
			// managers are equalized against the difference between the chart template before and
			// after the update.
			if (chartId == null)
			{
				// the template is global. We have to update all chart templates as well as their study managers.

				foreach (ChartId anyChartId in _chartsMap.GetChartIds())
				{
					IChartSpecification chartSpecification = _chartsMap.GetChartSpecification(anyChartId);
					IStudyManager modifiedChartTemplate = modifiedTemplateManager.Clone(chartSpecification, modifiedTemplateManager.Symbol, false);
					IStudyManager chartTemplate = _chartsMap.GetChartTemplate(anyChartId);
					// The pre-update copy of the chart template is what lets the managers tell
					// which of the template's parameters actually changed.
					IStudyManager initialChartTemplate = chartTemplate.Clone();

					// updating the template according to the global one.
					StudyManagersEqualizer.EqualizeModifiedTemplateParameters(chartTemplate, modifiedChartTemplate,
						new IStudyManager[]{}, modificationPoint, processConditionsOnly);

					// updating all study managers of chart by parameters from template with time balance accounting.
					StudyManagersEqualizer.EqualizeModifiedParameters(initialChartTemplate, chartTemplate,
						_studyManagersMap.FindAll(anyChartId), modificationPoint, processConditionsOnly);

					modifiedChartTemplate.Dispose();
					initialChartTemplate.Dispose();
				}

				// now global template will be equalized only by conditions since its parameters are updated in *ByChart templates.
				StudyManagersEqualizer.EqualizeModifiedTemplateParameters(_chartsMap.GlobalTemplate, modifiedTemplateManager,
					new IStudyManager[]{}, modificationPoint, processConditionsOnly);
			}
			else
			{
				// updating only specified chart template and all studies managers of specified chart.
				StudyManagersEqualizer.EqualizeModifiedTemplateParameters(_chartsMap.GetChartTemplate(chartId), modifiedTemplateManager,
					_studyManagersMap.FindAll(chartId), modificationPoint, processConditionsOnly);

				// updating the global template by conditions from other charts.
				StudyManagersEqualizer.EqualizeConditions(modifiedTemplateManager, getAllStudyManagers());
			}

			addAllStudyManagersToSynchronizationQueue();

			reportAddedConditions(initialTemplate, _chartsMap.GlobalTemplate);
			initialTemplate.Dispose();

			Log.Info("[StudyManagerSupervisor.ProcessModifiedTemplate] Completed.");
		}

		/// <summary>
		/// Processes the modified study manager.
		/// </summary>
		/// <param name="modifiedManager">The modified manager.</param>
		/// <param name="chartId">The chart identifier. Null for single instrument mode.</param>
		/// <param name="symbolId">The symbol identifier. Null for central chart mode.</param>
		/// <param name="studyPosition">The study position that was changed by callee.</param>
		/// <remarks>
		/// In multi instrument mode the input chart template is updated too.
		/// <para>
		/// StudyPositionInTree could be <see langword="null"/> when is a conditions removing.
		/// </para>
		/// </remarks>
		public void ProcessModifiedStudyManager(IStudyManager modifiedManager, ChartId chartId, SymbolId symbolId, StudyPositionInTree studyPosition)
		{
			Log.Info("[StudyManagerSupervisor.ProcessModifiedStudyManager] Started.");

			// The caller's manager is cloned before the queue is drained and equalization runs, so
			// that the condition source used below stays fixed while every manager, possibly
			// including the one passed in, is being changed.
			IStudyManager modifiedManagerSafety = modifiedManager.Clone();

			if (_synchronizationQueue.HasDeserializationPendingStudyManagers())
			{
				_synchronizationQueue.ProcessAll();
			}

			// The argument order is reversed from the other report calls: conditions that exist in
			// the modified manager but not in the global template are reported, and this happens
			// before equalization makes the two sets the same.
			reportAddedConditions(_chartsMap.GlobalTemplate, modifiedManagerSafety);

			StudyManagersEqualizer.EqualizeConditions(modifiedManagerSafety, getAllStudyManagers()); // add conditions from new modified manager to other managers.

			// reset outputs in all curves whose conditions were changed to link the condition with the curve calculated by other manager.
			IDelayedSynchronizationStudyManager modifiedStudyManager =
				(IDelayedSynchronizationStudyManager)_studyManagersMap.GetStudyManager(symbolId, chartId);
			// A null position comes from a condition removal. In that case outputs are reset
			// across the whole manager, because the study affected cannot be identified.
			if (studyPosition == null)
			{
				// if studyPosition is null, then conditions should only be equalized.
				// This moment happens while removing conditions because curve reemits moment and updating study can't be specified.
				StudyManagersEqualizer.EqualizeOutputs(modifiedStudyManager);
				}
			else
			{
				StudyManagersEqualizer.EqualizeOutputs(modifiedStudyManager, studyPosition);
			}

			addAllStudyManagersToSynchronizationQueue();

			modifiedManagerSafety.Dispose();

			Log.Info("[StudyManagerSupervisor.ProcessModifiedStudyManager] Completed.");
		}

		/// <summary>
		/// Removes the study from a current study manager.
		/// </summary>
		/// <param name="studyPosition">The study position.</param>
		/// <exception cref="ArgumentNullException">Thrown if study position is null.</exception>
		/// <exception cref="InvalidOperationException">Thrown if appropriate study was not found.</exception>
		/// <exception cref="ArgumentException">Thrown if trying to remove the root study.</exception>
		public void RemoveStudy(StudyPositionInTree studyPosition)
		{
			studyPosition.VerifyArgumentNotNull("studyPosition");

			Log.Info("[StudyManagerSupervisor.RemoveStudy(StudyPositionInTree)] Started.");

			IStudy study = _chartsMap.GlobalTemplate.GetStudyByTag(studyPosition);
			QUAREVIAUtils.Verify(study != null, "Study with specified position was not found.");
			// The root study is shared by all the templates as the container for conditions, so
			// removing it is rejected.
			QUAREVIAUtils.Verify(study != _chartsMap.GlobalTemplate.RootStudy, "Root study cannot be removed.");

			_chartsMap.GlobalTemplate.RemoveStudy(study);
			StudyManagersEqualizer.EqualizeStructureOnRemoving(getAllStudyManagersExceptGlobalTemplate(), _chartsMap.GlobalTemplate, new[] { studyPosition });

			addAllStudyManagersToSynchronizationQueue();

			Log.Info("[StudyManagerSupervisor.RemoveStudy(StudyPositionInTree)] Completed.");
		}

		/// <summary>
		/// Removes the study from a root study manager.
		/// </summary>
		/// <param name="studyTypeId">Identifier of the study to remove.</param>
		/// <returns>The position of removed study if it exists, otherwise <see langword="null"/>.</returns>
		public StudyPositionInTree RemoveStudy(Guid studyTypeId)
		{
			Log.Info("[StudyManagerSupervisor.RemoveStudy(Guid)] Started, study type ID is '{0}'.", studyTypeId);

			// When several visible studies share the type identifier, the one with the highest
			// label is removed. If there is no match, null is returned before the completion log.
			IStudy study = StudyLabeler.GetVisibleStudyWithMaxLabel(_chartsMap.GlobalTemplate.Studies, studyTypeId);
			if (study == null)
			{
				return null;
			}

			StudyPositionInTree studyPosition = (StudyPositionInTree)study.Tag;
			RemoveStudy(studyPosition);

			Log.Info("[StudyManagerSupervisor.RemoveStudy(Guid)] Completed.");

			return studyPosition;
		}

		/// <summary>
		/// Removes the condition.
		/// </summary>
		/// <param name="studyPosition">The study position.</param>
		/// <param name="curveTag">The curve tag.</param>
		/// <param name="conditionName">Name of the condition.</param>
		public void RemoveCondition(StudyPositionInTree studyPosition, string curveTag, string conditionName)
		{
			studyPosition.VerifyArgumentNotNull("studyPosition");
			curveTag.VerifyArgumentNotNullOrEmpty("curveTag");
			conditionName.VerifyArgumentNotNullOrEmpty("conditionName");

			// Root study tags depend on the symbols currently present. Pending managers from a
			// restore are synchronized only when the target is the root study, so that its tags
			// resolve correctly.
			if (_chartsMap.GlobalTemplate.GetStudyByTag(studyPosition).IsRootStudy)
			{
				// Root study tags depend on specified symbols. So we need updating to operate correct root study tags.
				if (_synchronizationQueue.HasDeserializationPendingStudyManagers())
				{
					_synchronizationQueue.ProcessAll();
				}
			}

			_studyManagerMergeStrategy.RemoveCondition(_chartsMap.GlobalTemplate, studyPosition, curveTag, conditionName);
			StudyManagersEqualizer.EqualizeConditionsOfStudy(_chartsMap.GlobalTemplate, getAllStudyManagersExceptGlobalTemplate(), studyPosition);

			addAllStudyManagersToSynchronizationQueue();
		}

		/// <summary>
		/// Gets the study manager for specified chart and symbol.
		/// </summary>
		/// <param name="chartId">The chart id.</param>
		/// <param name="symbolId">The symbol id.</param>
		/// <returns>The study manager or null if manager isn't exist.</returns>
		/// <remarks>
		/// It is guaranteed that subsequent launch of the IC view doesn't affect the StudyManager
		/// delayed synchronization state. So use the returned manager until the study editor is opened.
		/// </remarks>
		public IStudyManager GetStudyManager(ChartId chartId, SymbolId symbolId)
		{
			return _studyManagersMap.GetStudyManager(symbolId, chartId);
		}

		/// <summary>
		/// Gets the study manager for specified chart and symbol to launch IC view.
		/// </summary>
		/// <param name="chartId">The chart id.</param>
		/// <param name="symbolId">The symbol id.</param>
		/// <returns>The study manager or null if manager doesn't exist.</returns>
		/// <remarks>
		/// It is guaranteed that subsequent launch of the IC view doesn't affect the StudyManager
		/// delayed synchronization state. Since it is a guarantee, we can allow pretending that
		/// all StudyManagers are synchronized. It is a trick to construct the StudyManagers
		/// from synchronization queue to have more updated data.
		/// </remarks>
		public IStudyManager GetStudyManagerForIcViewsLaunching(ChartId chartId, SymbolId symbolId)
		{
			IStudyManager result = _studyManagersMap.GetStudyManager(symbolId, chartId);
			if (result == null)
			{
				return null;
			}

			// The manager is synchronized ahead of its turn, so the view opens with current data.
			// Its underlying manager is returned rather than the delayed wrapper.
			_synchronizationQueue.Process(result);

			return ((IDelayedSynchronizationStudyManager)result).SubjacentStudyManager;
		}

		/// <summary>
		/// Gets the chart specification.
		/// </summary>
		/// <param name="chartId">The chart id.</param>
		/// <returns>The chart specification.</returns>
		/// <exception cref="QUAREVIA.Monitor.Common.Service.ApplicationLogicException">Thrown if chart isn't found.</exception>
		public IChartSpecification GetChartSpecification(ChartId chartId)
		{
			return _chartsMap.GetChartSpecification(chartId);
		}

		/// <summary>
		/// Report whether chart uses the global recalculation mode.
		/// </summary>
		/// <param name="chartId">The chart identifier to process.</param>
		/// <returns><see langword="true" /> if the chart uses the global recalculation mode, otherwise - <see langword="false" />.</returns>
		/// <exception cref="ApplicationLogicException"><paramref name="chartId" /> is not found.</exception>
		public bool IsGlobalRecalculationModeUsed(QUAREVIA.Monitor.Domain.Data.Identifiers.ChartId chartId)
		{
			return _chartsMap.IsGlobalRecalculationModeUsed(chartId);
		}

		/// <summary>
		/// Replaces the symbol. If there are some study managers associated with the new symbol, then that managers
		/// will replace their instrument matching to new symbol.
		/// </summary>
		/// <param name="symbolId">The symbol id.</param>
		/// <param name="isNewSymbolEntered"><c>true</c> if there is no requested symbol in this locale.</param>
		/// <exception cref="ArgumentNullException">Thrown if symbol is null.</exception>
		/// <exception cref="ArgumentException">Thrown if symbol is invalid.</exception>
		public void ReplaceSymbol(SymbolId symbolId, bool isNewSymbolEntered)
		{
			Log.Info("[StudyManagerSupervisor.ReplaceSymbol] Started, symbol id to replace is |{0}|.", symbolId);

			updateTemplatesIfNecessary(symbolId, isNewSymbolEntered);

			// Managers are created only for chart pairings that have none. When at least one was
			// created, the existing managers are not re-pointed to the new symbol in this call.
			if (!createMissedStudyManagers(symbolId))
			{
				updateStudyManagers(new[] { symbolId }, null, true);
		}

			Log.Info("[StudyManagerSupervisor.ReplaceSymbol] Completed.");
		}

		/// <summary>
		/// Gets the list of identifiers of charts maintained by current <see cref="StudyManagerSupervisor"/>.
		/// </summary>
		/// <returns>List of identifiers of charts. It will be empty if no charts are defined.</returns>
		public IList<ChartId> GetChartIds()
		{
			return _chartsMap.GetChartIds();
		}

		/// <summary>
		/// Gets the study manager(<b>Template of charts</b>) associated with the chart.
		/// </summary>
		/// <param name="chartId">The chart identifier associated with the template. Or <c>null</c>
		/// if it's the central chart.</param>
		/// <returns>Associated study manager.</returns>
		/// <exception cref="QUAREVIA.Monitor.Common.Service.ApplicationLogicException">Thrown if chart isn't found.</exception>
		/// <remarks>
		/// It is guaranteed that subsequent launch of the IC view doesn't affect the StudyManager
		/// delayed synchronization state. So use the returned manager until the study editor is opened.
		/// </remarks>
		public IStudyManager GetTemplateManager(ChartId chartId)
		{
			if (chartId != null)
			{
				return _chartsMap.GetChartTemplate(chartId);
			}

			return _chartsMap.GlobalTemplate;
		}

		/// <summary>
		/// Updates custom studies by the study's type identifier.
		/// </summary>
		/// <param name="studyTypeId">Custom study's type identifier.</param>
		void IStudyManagerSupervisor.SynchronizeCustomStudies(Guid studyTypeId)
		{
			Log.Info("[StudyManagerSupervisor.SynchronizeCustomStudies] Started.");

			updateStudies(_chartsMap.GlobalTemplate.RootStudy, studyTypeId);

			Log.Info("[StudyManagerSupervisor.SynchronizeCustomStudies] Completed.");
		}

		/// <summary>
		/// Removes a custom study in all studymanagers.
		/// </summary>
		/// <param name="studyTypeId">Custom study's type id.</param>
		void IStudyManagerSupervisor.RemoveCustomStudy(Guid studyTypeId)
		{
			Log.Info("[StudyManagerSupervisor.RemoveCustomStudy] Started.");

			var studiesPositions = new List<StudyPositionInTree>();
			// Positions are collected before equalizing, because chart templates and
			// per-instrument managers are pruned by the positions that were removed from the
			// global template.
			foreach (object studyPositionObject in _chartsMap.GlobalTemplate.RemoveCustomStudy(studyTypeId))
			{
				studiesPositions.Add((StudyPositionInTree)studyPositionObject);
			}
			StudyManagersEqualizer.EqualizeStructureOnRemoving(_chartsMap.ChartTemplates, _chartsMap.GlobalTemplate, studiesPositions);
			StudyManagersEqualizer.EqualizeStructureOnRemoving(_studyManagersMap.StudyManagers, _chartsMap.GlobalTemplate, studiesPositions);

			addAllStudyManagersToSynchronizationQueue();
			// Unlike other edits, removing a custom study synchronizes every manager at once
			// rather than spreading the work across cycles.
			_synchronizationQueue.ProcessAll();

			Log.Info("[StudyManagerSupervisor.RemoveCustomStudy] Completed.");
		}

		/// <summary>
		/// Updates custom conditions by the condition's type identifier.
		/// </summary>
		/// <param name="conditionTypeId">Custom condition's type identifier.</param>
		void IStudyManagerSupervisor.SynchronizeCustomConditions(Guid conditionTypeId)
		{
			Log.Info("[StudyManagerSupervisor.SynchronizeCustomConditions] Started.");

			if (_synchronizationQueue.HasDeserializationPendingStudyManagers())
			{
				_synchronizationQueue.ProcessAll();
			}

			foreach (IStudyManager studyManager in getAllStudyManagers())
			{
				updateConditions(studyManager, conditionTypeId);
			}

			Log.Info("[StudyManagerSupervisor.SynchronizeCustomConditions] Completed.");
		}

		/// <summary>
		/// Removes a custom condition from a template study manager and synchronize other study managers with the template.
		/// </summary>
		/// <param name="conditionTypeId">Custom condition's type id.</param>
		void IStudyManagerSupervisor.RemoveCustomCondition(Guid conditionTypeId)
		{
			Log.Info("[StudyManagerSupervisor.RemoveCustomCondition] Started.");

			foreach (IStudy study in GetTemplateManager(null).Studies)
			{
				foreach (IStudyCurve curve in study.Curves)
				{
					// make the copy of conditions because they can be deleted in the loop
					foreach (ICondition condition in new List<ICondition>(curve.Conditions))
					{
						if (condition.TypeId == conditionTypeId)
						{
							RemoveCondition((StudyPositionInTree)study.Tag, curve.Tag, condition.Name);
						}
					}
				}
			}

			Log.Info("[StudyManagerSupervisor.RemoveCustomCondition] Completed.");
		}

		/// <summary>
		/// Updates study managers associated with the session after editing by user.
		/// </summary>
		/// <param name="associationId">The association identifier.</param>
		/// <param name="association">Association to update.</param>
		/// <param name="isAssociationDeleted"><see langword="true" /> if <see cref="ISymbolSessionAssociation" /> was deleted; otherwise, <see langword="false" />('edited' is processed in this case).</param>
		/// <remarks>
		/// Need to rebroadcast association because after loading of StudyManagerSupervisor it should consume shared custom sessions which can arrive later
		/// than StudyManagerSupervisor. Another solution could be in observer pattern, but it more complicated implemented and can have disadvantages on some collections.
		/// </remarks>
		public void SynchronizeSymbolSessionAssociation(Guid associationId, ISymbolSessionAssociation association, bool isAssociationDeleted)
		{
			IEnumerable<ChartId> symbolsPresenceUpdatedCharts = _chartsMap.UpdateSymbolSessionAssociations(association, isAssociationDeleted);
			updateStudyManagers(null, symbolsPresenceUpdatedCharts, false);
		}

		/// <summary>
		/// Updates study managers associated with the custom session after editing by user.
		/// </summary>
		/// <param name="sessionTypeId">The custom session type identifier.</param>
		/// <param name="isCustomSessionDeleted"><see langword="true" /> if custom session was deleted; otherwise, <see langword="false" />('edited' is processed in this case).</param>
		/// <remarks>
		/// Because there is no TypeId in ISymbolSessionAssociation or IConfigurableSession interface, callee should specify
		/// if the custom session was deleted or not to update (rebroadcast in case of association) in this method.
		/// </remarks>
		public void UpdateSymbolSessionAssociation(Guid sessionTypeId, bool isCustomSessionDeleted)
		{
			IEnumerable<ChartId> symbolsPresenceUpdatedCharts = _chartsMap.UpdateCustomSessions(sessionTypeId, isCustomSessionDeleted);
			updateStudyManagers(null, symbolsPresenceUpdatedCharts, false);
		}

		/// <summary>
		/// Updates study managers which synchronized with both study engine and their chart/instrument.
		/// </summary>
		/// <param name="updatedSymbols">The symbols which bar build specification was updated. And thereby suitable
		/// study managers have to update the specification.</param>
		/// <remarks>
		/// Strong order of updating: first update managers then templates.
		/// </remarks>
		public void UpdateStudyManagers(IEnumerable<SymbolId> updatedSymbols)
		{
			updateStudyManagers(updatedSymbols, null, false);
		}

	#endregion

		#region IArchiveSerializable implementation

		/// <summary>
		/// Serializes this StudyManagerSupervisor object to archive.
		/// </summary>
		/// <param name="archive">The archive to serialize to.</param>
		/// <exception cref="ArgumentNullException">Thrown if archive is null.</exception>
		public void Serialize(IBitWriter archive)
		{
			Log.Debug("[StudyManagerSupervisor.Serialize] Started. Version: {0}.", SERIALIZATION_VERSION);

			archive.VerifyArgumentNotNull("archive");

		// The version byte has to come first, because Deserialize reads it before it chooses a
		// reader.
		archive.WriteByte(SERIALIZATION_VERSION);
			serializeRecentVersion(archive);

			Log.Debug("[StudyManagerSupervisor.Serialize] Finished.");
		}

		/// <summary>
		/// Deserializes study collection from the specified archive.
		/// </summary>
		/// <param name="archive">Archive to deserialize from.</param>
		/// <exception cref="ArgumentNullException">Thrown if archive is null.</exception>
		public void Deserialize(IBitReader archive)
		{
			archive.VerifyArgumentNotNull("archive");

			// The first byte is the format version, written by Serialize. Any value other than 0,
			// 1 or 2 fails the verification in the default branch.
			byte serializationVersion = archive.ReadByte();
			Log.Debug("[StudyManagerSupervisor.Deserialize] Started. Version: {0}.", serializationVersion);

			// Existing charts, managers and queued work are dropped before reading, so the archive
			// replaces the current state instead of being merged into it.
			clearInstanceData();

			switch (serializationVersion)
			{
				case 0:
					deserializeVersion0(archive);
					break;
				case 1:
					deserializeVersion1(archive);
					break;
				case 2:
					deserializeVersion2(archive);
					break;
				default:
					QUAREVIAUtils.Verify(false, "Not supported serialization version {0} of type {1}.",
						serializationVersion, GetType());
					break;
			}

			// Every non-root study and every condition in the restored global template is reported
			// as added. Each restore therefore produces one report per restored item, even for
			// items that were present before the restore.
			reportStudiesAndConditionsAddition();

			Log.Debug("[StudyManagerSupervisor.Deserialize] Finished.");
		}

	#endregion

		#region IDisposable Members

		/// <summary>
		/// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resource.
		/// </summary>
		public void Dispose()
		{
			clearInstanceData();
			_symbolSessionAssociationManager.Dispose();
		}

	#endregion

		#region Private Methods

		private void reportAddedConditions(IStudyManager initialManager, IStudyManager modifiedManager)
			{
			IEnumerable<ICondition> conditions = ConditionOperators.GetAbsentConditions(initialManager, modifiedManager);

			foreach (ICondition condition in conditions)
				{
					_metricReporter.ReportAddCondition(condition.Name);
				}
			}

		private void reportStudiesAndConditionsAddition()
		{
			foreach (IStudy study in _chartsMap.GlobalTemplate.Studies)
			{
				if (!study.IsRootStudy)
				{
					_metricReporter.ReportAddStudy(study.Name);
				}

				foreach (IStudyCurve curve in study.Curves)
				{
					foreach (ICondition condition in curve.Conditions)
					{
						_metricReporter.ReportAddCondition(condition.Name);
					}
				}
			}
		}

		private void cleanChartSpecificationIfNecessary(IChartSpecification chartSpecification)
		{
			if (_isSingleInstrumentMode)
			{
				return;
			}

			// Single instrument mode returned early above, so cleaning applies only to
			// multi-instrument charts, against the symbol supervisor's default bar build.
			BarBuildSpecificationUtility.CleanChartSpecification(
				chartSpecification.BuildBarBuildSpecification(),
				chartSpecification,
				_symbolSupervisor.DefaultBarBuildSpecification);
		}

		private bool createMissedStudyManagers(SymbolId symbolId)
		{
			bool result = false;

			// We should add the newly recognized symbol:
			// 1) If there is no study manager associated with the symbol, but all study managers were associated with symbols recognized or unrecognized above.
			// It's possible if some block executed "RemoveSymbol" for symbol above by ID and now we are adding a new symbol with the same ID.
			// In this case we just need to add a new StudyManager.
			// 2) If this is _isSingleInstrumentMode, when there can be only one symbol, but the old one should be replaced.
			// In this case we need add StudyManager for all charts.
			foreach (ChartId chartId in _chartsMap.GetChartIds())
			{
				if (_studyManagersMap.GetStudyManager(symbolId, chartId) == null)
				{
					// In single instrument mode a manager must already exist for every chart, so a
					// missing one can only occur in multi-instrument mode.
					QUAREVIAUtils.Verify(!_isSingleInstrumentMode, "There should be study manager in single instrument mode.");

					createStudyManagerFromTemplateIfPossible(symbolId, chartId);
					result = true;
				}
			}

			return result;
		}

		private IChartSpecification createAppropriateChartSpecification(SymbolId symbolId, IChartSpecification chartSpecification)
			{
			// The caller's specification is cloned, because the bar build settings below are
			// specific to each symbol and must not leak into the chart's shared specification.
			chartSpecification = chartSpecification.Clone();

			if (!_isSingleInstrumentMode)
				{
				// This is necessary for the following cases:
				// we have 5 minute chart, and 2 symbols in the list (gbz9, gbv9);
				// for gbz9 barInterval is 1.73 seconds in session 1
				// for gbz9 barInterval is 810 microseconds in session 2
				//
				// So for the gbz9 for chart we should set barInterval to 1 second.
				// But for gbv9, this situation does not happen, and there is a reason to set barInterval
				// to 810 microseconds in that case.
				//
				// CQGC-759
				// see also ClientModelUtility.CloneChartSpecification()
				IBarBuildSpecification chartBarBuildSpecification = chartSpecification.BuildBarBuildSpecification();
				chartBarBuildSpecification.UpdateSymbolSettingsFrom(_symbolSupervisor.GetBarBuildSpecification(symbolId));
				chartSpecification.UpdateFrom(chartBarBuildSpecification);
				}

			return chartSpecification;
		}

		private IEnumerable<IStudyManager> getAllStudyManagers()
		{
			List<IStudyManager> allManagers = getAllStudyManagersExceptGlobalTemplate();
			// The global template is put last, after the per-instrument managers and the chart
			// templates.
			allManagers.Add(_chartsMap.GlobalTemplate);
			return allManagers;
		}

		private List<IStudyManager> getAllStudyManagersExceptGlobalTemplate()
		{
			List<IStudyManager> allManagers = new List<IStudyManager>();
			allManagers.AddRange(_studyManagersMap.StudyManagers);
			allManagers.AddRange(_chartsMap.ChartTemplates);
			return allManagers;
		}

		private void createStudyManagerFromTemplateIfPossible(SymbolId symbolId, ChartId chartId)
		{
			SymbolSpecification symbolSpecification = _symbolSupervisor.GetSymbolSpecification(symbolId);

			// In multi-instrument mode, symbols that did not resolve get no manager. Single
			// instrument mode creates one regardless of the resolve state.
			if (symbolSpecification.ResolveState != ResolveState.Resolved && !_isSingleInstrumentMode)
			{
				return;
			}

			IChartSpecification chartSpecification = _chartsMap.GetChartSpecification(chartId);
			IStudyManager chartTemplate = _chartsMap.GetChartTemplate(chartId);
			string symbol = symbolSpecification.AoExpressionId;

			try
			{
				IStudyManager studyManager = _delayedSynchronizationStudyManagerFactory.CreateStudyManager(
					chartTemplate,
					createAppropriateChartSpecification(symbolId, chartSpecification),
					symbol);
				_studyManagersMap.Add(symbolId, chartId, studyManager);
				// Each new manager is queued straight away, so that it is synchronized with its
				// chart template on a later cycle.
				_synchronizationQueue.Add(studyManager);
			}
			catch (StudyEngineException e)
			{
				// We should not terminate symbol supervisor in such case.
				Log.Warn(e, "[StudyManagerSupervisor.createStudyManagerFromTemplateIfPossible] : Failed to create study manager. " +
					"Symbol - '{0}'. Chart - '{1}'", symbol, chartSpecification.GetLongCaption(true));
			}
		}

		private void addStudyManagers(SymbolId symbolId)
		{
			foreach (ChartId chartId in _chartsMap.GetChartIds())
			{
					createStudyManagerFromTemplateIfPossible(symbolId, chartId);
			}
		}

		private void addStudyManagers(ChartId chartId)
		{
			IList<SymbolId> symbols = _symbolSupervisor.GetSymbolIds();
			foreach (SymbolId symbolId in symbols)
			{
				createStudyManagerFromTemplateIfPossible(symbolId, chartId);
			}
		}

		private void removeStudyManagers(SymbolId symbolId)
		{
			IList<ChartId> chartIds = _chartsMap.GetChartIds();
			foreach (ChartId chartId in chartIds)
			{
					removeStudyManager(symbolId, chartId);
			}
		}

		private void removeStudyManagers(ChartId chartId)
		{
			IList<SymbolId> symbols = _symbolSupervisor.GetSymbolIds();
			foreach (SymbolId symbolId in symbols)
			{
					removeStudyManager(symbolId, chartId);
			}
		}

		private void removeStudyManager(SymbolId symbolId, ChartId chartId)
		{
			IStudyManager studyManager = _studyManagersMap.GetStudyManager(symbolId, chartId);
			if (studyManager != null)
			{
				_synchronizationQueue.Remove(studyManager);
				_studyManagersMap.Remove(studyManager);
				// Managers removed one by one are disposed here. They are taken out of the queue
				// first, so that a disposed manager is never processed.
				studyManager.Dispose();
			}
		}

		private void clearInstanceData()
		{
			// Disposing the queue discards pending synchronization. Managers still waiting in it
			// are dropped unsynchronized.
			_synchronizationQueue.Dispose();
			_studyManagersMap.Clear();
			_chartsMap.Clear();
		}

		private void serializeRecentVersion(IBitWriter archive)
		{
		// The chart map, which carries the global and per-chart templates, is written first. The
		// queue is then drained, and only after that are the study managers written. Because of
		// this order, a restored instance sees templates that were captured before any queued
		// manager was equalized against them, and every manager it reads is already synchronized.
		_chartsMap.Serialize(archive);

			// Queued StudyManagers must be synchronized with Templates.
			// Thereby serialize Templates (it is in _chartsMap.Serialize) first, then
			// StudyManagers & Charts.
			// Module level tests expect exactly equal equalizing of queued and synchronized
			// StudyManagers. StudyManagerEqualizer, for example, may re-set ComponentCustomProperty
			// (see SetTemplateMoment) to some other value than StudyManager being equalized has.
			// So to have exactly equal StudyManagers, queued StudyManagers should be synchronized
			// with Template only after initial Template is serialized.
			// For example, Process first queued StudyManager: Equalize its ComponentCustomProperty
			// with its Template:
			// 1. loadMonitor1, open C#-, symbols, po-, do- and study managers
			// 2. Serialize Monitor1
			// 3. Do deserialization test (DeserializationEquals_StudyManagersAreEqual)
			// And we would compare Monitor1, and serialized/deserialized Monitor2:
			// Template in Monitor1 with st_moment=0 and ComponentCustomProperty=0,
			// but its StudyManager with ComponentCustomProperty=Moment, whereas equivalent
			// Template in Monitor2 would have ComponentCustomProperty=0 and StudyManager with moment=Moment.
			// So test would fail by assertion "Templates are equal".

			_synchronizationQueue.ProcessAll();

			_studyManagersMap.Serialize(archive);
		}

		private void deserializeVersion0(IBitReader archive)
			{
			// Version 0 kept the global template as a bare study manager ahead of the managers map
			// and the unversioned symbol map. The charts map is built from it last, so this read
			// order must match the stored byte order exactly.
			IStudyManager globalTemplate = _studyFactory.DeserializeStudyManager(archive, StudyPositionSerializer.Instance, _studyCurveObserverRegister);
			_studyManagersMap.Deserialize(archive);

			_symbolSupervisor.DeserializeUnversioned(archive);

			// The result is remembered so that ChangedOnVersionUpgrade can report whether
			// upgrading an old archive added or fixed charts or symbols. Only this version path
			// sets the flag.
			_changedOnVersionUpgrade = _chartsMap.DeserializeUnversioned(archive, globalTemplate, !_isSingleInstrumentMode);
			}

		private void deserializeVersion1(IBitReader archive)
		{
			_chartsMap.Deserialize(archive);
			_studyManagersMap.Deserialize(archive);
			_symbolSupervisor.SymbolMapDeserialize(archive);

			// Archives in version 1 may hold managers whose structure falls behind the global
			// template. They are equalized and fully synchronized straight away, so nothing from
			// this format remains pending afterwards.
			StudyManagersEqualizer.EqualizeStructureOnAdding(_chartsMap.GlobalTemplate, _studyManagersMap.StudyManagers);
			addAllStudyManagersToSynchronizationQueue();
			_synchronizationQueue.ProcessAll();
		}

		private void deserializeVersion2(IBitReader archive)
		{
			// Version 2 is the format that Serialize writes: charts map, then managers map, with
			// no symbol map. The managers are only queued here, so the queue paces their later
			// synchronization.
			_chartsMap.Deserialize(archive);
			_studyManagersMap.Deserialize(archive);
			// The reads and the queueing are kept in the same order that serializeRecentVersion
			// writes them.
			addAllStudyManagersToSynchronizationQueue();
		}

		private void replaceRecalculationMode(ChartId chartId, RecalculationMode recalculationMode)
		{
			IEnumerable<IStudyManager> studyManagers = _studyManagersMap.FindAll(chartId);

			foreach (IStudyManager studyManager in studyManagers)
			{
				IChartSpecification modifiedChartSpecification = studyManager.BuildChartSpecification();
				modifiedChartSpecification.RecalculationMode = recalculationMode;

				studyManager.ReplaceChartSpecification(modifiedChartSpecification);
			}

			addToSynchronizationQueue(studyManagers);
		}

		private void replaceChartSpecification(ChartId chartId, IChartSpecification chartSpecification)
		{
			if (_synchronizationQueue.HasDeserializationPendingStudyManagers())
			{
				_synchronizationQueue.ProcessAll();
			}

			var studyManagers = new List<IStudyManager>();

			foreach (SymbolId symbolId in _symbolSupervisor.GetSymbolIds())
			{
				IStudyManager studyManager = _studyManagersMap.GetStudyManager(symbolId, chartId);

				// There are no any managers created from template due to absent symbol.
				if (studyManager != null)
				{
					// Each manager receives a clone adjusted to its own symbol. Every symbol
					// starts from the original specification.
					IChartSpecification symbolChartSpecification = createAppropriateChartSpecification(symbolId, chartSpecification);
					studyManager.ReplaceChartSpecification(symbolChartSpecification);
					studyManagers.Add(studyManager);
				}
			}

			IStudyManager chartTemplate = _chartsMap.GetChartTemplate(chartId);
			// Root study, inputs and modified parameters are reset against the chart template
			// before conditions are equalized, so that the equalization runs on managers whose
			// structure is already aligned.
			changeRootStudyAccordingToChartTemplate(studyManagers, chartTemplate.RootStudy);
			changeInputParametersIfNecessary(studyManagers, chartTemplate);
			resetModifiedParametersIfNecessary(studyManagers, chartTemplate);

			// we need such list because we have to equalize conditions also for root study of global template since it's a condition container for all templates.
			var allManagers = new List<IStudyManager>(studyManagers);
			// The chart template is included because the global root study holds the conditions
			// for all templates.
			allManagers.Add(chartTemplate);

			StudyManagersEqualizer.EqualizeConditionsOfStudy(
				_chartsMap.GlobalTemplate, allManagers,
				(StudyPositionInTree)_chartsMap.GlobalTemplate.RootStudy.Tag);

			addToSynchronizationQueue(studyManagers);

			// it's guaranteed that the only one manager is updating in single instrument mode.
			if (_isSingleInstrumentMode)
			{
				// In single instrument mode exactly one manager is affected, and it is
				// synchronized immediately rather than being left in the queue.
				QUAREVIAUtils.Verify(studyManagers.Count == 1, "One symbol is expected in single instrument mode.");
				_synchronizationQueue.Process(studyManagers[0]);
			}
		}

		private void updateTemplatesIfNecessary(SymbolId symbolId, bool isNewSymbolEntered)
		{
			if (_isSingleInstrumentMode)
			{
				SymbolSpecification symbolSpecification = _symbolSupervisor.GetSymbolSpecification(symbolId);
				ISymbolSessionAssociation association = _symbolSupervisor.GetAssociation(symbolId);
				// Only single instrument mode keeps the symbol inside the templates, so
				// multi-instrument templates are left untouched.
				_chartsMap.ReplaceSymbol(association, symbolSpecification.ProposedSymbol, isNewSymbolEntered);
			}
		}

		private void updateStudyManagers(IEnumerable<SymbolId> symbolIds, IEnumerable<ChartId> chartIds, bool toReplaceSymbol)
		{
			// A null argument means all symbols or all charts. For example, passing null and one
			// chart updates that chart for every symbol.
			symbolIds = symbolIds ?? _symbolSupervisor.GetSymbolIds();
			chartIds = chartIds ?? _chartsMap.GetChartIds();

			foreach (SymbolId symbolId in symbolIds)
			{
				SymbolSpecification symbolSpecification = _symbolSupervisor.GetSymbolSpecification(symbolId);

				foreach (ChartId chartId in chartIds)
				{
					// Pairings without a manager are skipped, for example those whose symbol did
					// not resolve.
					IStudyManager studyManager = _studyManagersMap.GetStudyManager(symbolId, chartId);
					if (studyManager == null)
					{
						continue;
					}

					if (toReplaceSymbol)
					{
						// The resolved expression identifier is preferred. The proposed symbol is
						// used only when the identifier is null or empty.
						string symbol = !string.IsNullOrEmpty(symbolSpecification.AoExpressionId)
							? symbolSpecification.AoExpressionId
							: symbolSpecification.ProposedSymbol;
						studyManager.ReplaceSymbol(symbol);
					}

					// Single instrument mode takes bar settings from the chart, while
					// multi-instrument mode takes them from the symbol.
					IBarBuildSpecification barBuildSpec = _isSingleInstrumentMode
						? _chartsMap.GetChartSpecification(chartId).BuildBarBuildSpecification()
						: _symbolSupervisor.GetBarBuildSpecification(symbolId);

					updateSymbolBarBuildSpecification(studyManager, barBuildSpec);

					_synchronizationQueue.Add(studyManager);

					// Only a resolved replacement symbol is synchronized at once. Unresolved ones
					// stay in the queue.
					if (toReplaceSymbol && symbolSpecification.ResolveState == ResolveState.Resolved)
					{
						_synchronizationQueue.Process(studyManager);
					}
				}
			}
		}

		private void addAllStudyManagersToSynchronizationQueue()
		{
			// Only per-instrument managers are queued here. Templates are never put in the queue.
			addToSynchronizationQueue(_studyManagersMap.StudyManagers);
			}

		private void addToSynchronizationQueue(IEnumerable<IStudyManager> studyManagersToQueue)
		{
			foreach (IStudyManager studyManager in studyManagersToQueue)
			{
				_synchronizationQueue.Add(studyManager);
			}
		}

		private void processDeserializationPendingStudyManagersIfNecessary()
		{
			if (_synchronizationQueue.HasDeserializationPendingStudyManagers())
			{
				_synchronizationQueue.ProcessAll();
			}
		}

		/// <summary>
		/// Checks study managers on their possibilities to change root study according to the corresponding(associated) chart template.
		/// </summary>
		/// <param name="managersToReplaceRootStudy">Study managers to be replaceable.</param>
		/// <param name="chartTemplateRootStudy">Root study manager of the chart template, which progenitors that the study managers.</param>
		/// <remarks>
		/// The conditions of root study in global template(and other study managers) don't depend on other conditions,
		/// so it is necessary to compare it only with study managers associated with lest by symbols but belonging to the most
		/// right chart column.
		/// If root study has been "unchanged", and non-root study has been "changed", then <see cref="StudyManagersEqualizer"/> resets
		/// such study to superjacent chart template because it is detected as changed using non-associated context.
		/// But root study conditions are unchanged by definition, so root study condition are unchanged by DelayedSynchronization, and
		/// so that no reset here.
		/// So if root study is changed, then it is equal synchronized in all study managers. Reset here and <see cref="StudyManagersEqualizer"/> (
		/// of non-root studies) synchronize the root study only if there is at least one study and its parameters is unchanged.
		/// If there is no such study, then root study is synchronized only here. And in this case it is necessary to reset DelayedSynchroniation
		/// of the root study.
		/// </remarks>
		private void changeRootStudyAccordingToChartTemplate(IEnumerable<IStudyManager> managersToReplaceRootStudy, IStudy chartTemplateRootStudy)
		{
			foreach (IStudyManager studyManager in managersToReplaceRootStudy)
			{
				bool areConditionSetsEqual = true;
				foreach (IStudyCurve curve in _chartsMap.GlobalTemplate.RootStudy.Curves)
				{
					IStudyCurve chartTemplateCurve = chartTemplateRootStudy.Curves.GetCurveByTag(curve.Tag);
					// This stops at the first root curve whose conditions differ from the chart
					// template. A difference sets the reset flag, so the delayed state of the root
					// study is reset.
					areConditionSetsEqual &= CompareUtility.AreConditionsEquals(curve, chartTemplateCurve);
					if (!areConditionSetsEqual)
					{
						break;
					}
				}

				((IDelayedSynchronizationStudyManager)studyManager).SetSuperjacentRootStudy(chartTemplateRootStudy, !areConditionSetsEqual);
			}
		}

	private void changeInputParametersIfNecessary()
	{
		foreach (ChartId chartId in _chartsMap.GetChartIds())
			{
			// Pairings without a manager are skipped, for example those whose symbol did not
			// resolve.
			IList<IStudyManager> studyManagers = new List<IStudyManager>();

				foreach (SymbolId symbolId in _symbolSupervisor.GetSymbolIds())
				{
					IStudyManager studyManager = _studyManagersMap.GetStudyManager(symbolId, chartId);

					if (studyManager != null)
					{
					studyManagers.Add(studyManager);
					}
				}

				IStudyManager chartTemplate = _chartsMap.GetChartTemplate(chartId);

			changeInputParametersIfNecessary(studyManagers, chartTemplate);
		}
	}

	/// <param name="studyManagers">The study managers.</param>
	/// <param name="chartTemplate">The chart template.</param>
	private static void changeInputParametersIfNecessary(IEnumerable<IStudyManager> studyManagers, IStudyManager chartTemplate)
	{
		foreach (IStudyManager studyManager in studyManagers)
			{
			foreach (IStudy derivedStudy in studyManager.RootStudy.DerivedStudies)
				{
				bool isChanged = false;
				// The lookup assumes the chart template holds a study with every derived study's
				// tag. It is never null-checked.
				Parameters templateParameters = chartTemplate.GetStudyByTag(derivedStudy.Tag).GetParametersSnapshot();

				Parameters parameters = derivedStudy.GetParametersSnapshot();
					foreach (Parameter parameter in parameters)
					{
						if (!parameter.IsInput)
						{
							continue;
						}

						// Every input parameter takes its template's value, and any input sets the
						// changed flag even when the value is identical. Parameters are reapplied
						// only when the study has at least one input.
						parameter.Value = templateParameters.FindParameter(parameter.Name).Value;
					isChanged = true;
				}

				if (isChanged)
				{
					derivedStudy.ApplyParameters(parameters);
				}
			}
		}
	}

		/// <summary>
		/// Checks corresponding sub-/superjacent relations between studies on compatibility
		/// and resets a study manager study to its superjacent study.
		/// </summary>
		/// <remarks>
		/// If <see cref="IStudyManager.IsInputParameterChanged"/> or <see cref="IStudyManager.IsParameterChanged"/>
		/// is <c>true</c> for any parameters of a study manager study - sub-/superjacent one is not reset.
		/// </remarks>
		/// <param name="studyManagers">Study managers to be replaceable.</param>
		/// <param name="chartTemplateStudyManager">The chart template study manager which progenitors that the study managers.</param>
		private static void resetModifiedParametersIfNecessary(IEnumerable<IStudyManager> studyManagers, IStudyManager chartTemplateStudyManager)
		{
			foreach (IStudy containedStudy in chartTemplateStudyManager.Studies)
			{
				IStudy underlyingStudy = containedStudy;

				// The whole underlying chain is walked. Each incompatible link resets this study
				// in every manager to its template study, so one study can be reset more than
				// once.
				while (underlyingStudy.UnderlyingStudy != null)
				{
					if (!chartTemplateStudyManager.CheckUnderlyingStudyCompatibility(underlyingStudy, underlyingStudy.UnderlyingStudy))
				{
						foreach (IStudyManager studyManager in studyManagers)
						{
							((IDelayedSynchronizationStudy)studyManager.GetStudyByTag(containedStudy.Tag))
								.SetSuperjacentStudy(containedStudy, true);
						}
				}

					underlyingStudy = underlyingStudy.UnderlyingStudy;
				}
			}
					}

		/// <param name="studyManager">The study manager.</param>
		/// <param name="conditionTypeId">The condition type id.</param>
		private static void updateConditions(IStudyManager studyManager, Guid conditionTypeId)
				{
			foreach (IStudy study in studyManager.Studies)
			{
				// Each study is refreshed at most once, even when several of its curves carry the
				// matching condition.
				bool executed = false;

				foreach (IStudyCurve curve in study.Curves)
				{
					foreach (ICondition condition in curve.Conditions)
			{
						if (condition.TypeId == conditionTypeId)
						{
							study.UpdateSelf();
							executed = true;
							break;
						}
					}

					if (executed)
					{
						break;
					}
				}
			}
		}

		/// <summary>
		/// Updates the study self and derived studies by its type identifier in all study managers.
		/// </summary>
		/// <param name="templateStudy">The template study ,from which we begin this updating and in which we are seeking study with current type identifier.</param>
		/// <param name="studyTypeId">Custom study's type identifier.</param>
		private void updateStudies(IStudy templateStudy, Guid studyTypeId)
		{
			if (templateStudy.TypeId == studyTypeId)
			{
				// When a study matches, it and the studies derived from it are refreshed through
				// every manager, and the search does not go into its derived studies. When it does
				// not match, the search continues downward.
				updateStudy(templateStudy);

			foreach (IStudyManager studyManager in getAllStudyManagersExceptGlobalTemplate())
			{
					updateStudy(studyManager.GetStudyByTag(templateStudy.Tag));
				}
			}
			else
			{
				foreach (IStudy derivedStudy in templateStudy.DerivedStudies)
				{
					updateStudies(derivedStudy, studyTypeId);
				}
			}
		}

		private static void updateStudy(IStudy study)
			{
			// The underlying study is refreshed as well, because its outputs feed this study.
			study.UpdateSelfAndDerived();

				IStudy underlyingStudy = study.UnderlyingStudy;

			if (underlyingStudy != null)
				{
					underlyingStudy.UpdateSelf();
				}
			}

		private static void updateSymbolBarBuildSpecification(IStudyManager studyManager, IBarBuildSpecification barBuildSpecification)
				{
			IChartSpecification chartSpecification = studyManager.BuildChartSpecification();
			IBarBuildSpecification chartBarBuildSpecification = chartSpecification.BuildBarBuildSpecification();
			// Only the symbol-specific settings are copied into the chart's bar build, and the
			// rebuilt specification then replaces the manager's current one.
			chartBarBuildSpecification.UpdateSymbolSettingsFrom(barBuildSpecification);
			chartSpecification.UpdateFrom(chartBarBuildSpecification);

			studyManager.ReplaceChartSpecification(chartSpecification);
		}

	#endregion
	}
}
