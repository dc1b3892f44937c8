/*
 * Keeps one global template study manager and one cloned study manager for each chart, keyed by
 * ChartId. For each chart it also stores a chart specification and a recalculation-mode flag, and
 * keeps them in step with the clone. New and deserialized charts are cloned from the global
 * template with the template's symbol, so symbol and session updates go to the template first and
 * then to each chart. Chart state sits in the ChartData struct: a change to its flag must be
 * written back to the dictionary, while the specification and the study manager are references
 * updated in place. Serialize writes format version 1, and Deserialize also reads version 0, which
 * has no per-chart flag.
 */
using System;
using System.Collections.Generic;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data.TimeSeries;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Market.Service.StudyEngineContract;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Model.SymbolSupervisor;
using QUAREVIA.Monitor.Service.ComponentsContract.MetricReporter;

namespace QUAREVIA.Monitor.Model.StudyManagerSupervisor
{
	/// <summary>
	/// Owns the global template and each chart's study manager: Clear disposes all of them, and
	/// DeserializeUnversioned adopts the template it is passed, so a later Clear disposes that one
	/// too.
	/// </summary>
	internal sealed class ChartsMap : IArchiveSerializable
	{
		public ChartsMap(
			IStudyFactory studyFactory,
			IBarBuildSpecification defaultBarBuildSpecification,
			IChartSpecification defaultChartSpecification,
			string defaultSymbol,
			IStudyEngineObjectObserverRegister<IStudyCurve> studyCurveObserverRegister,
			IMonitorMetricReporter metricReporter)
		{
			_studyFactory = studyFactory;
			_defaultBarBuildSpecification = defaultBarBuildSpecification;
			_defaultChartSpecification = defaultChartSpecification;
			_defaultSymbol = defaultSymbol;
			_studyCurveObserverRegister = studyCurveObserverRegister;
			_metricReporter = metricReporter;

			// The template is built before the dictionary exists; this works because
			// createGlobalTemplate uses only the factory and the default settings.
			createGlobalTemplate();
			_chartsMap = new Dictionary<ChartId, ChartData>();
		}


		/// <summary>
		/// _globalTemplate is null after Clear until a deserializer sets it again, so a read in
		/// that window goes through the EnsureValueNotNull check with this message.
		/// </summary>
		public IStudyManager GlobalTemplate
		{
			[System.Diagnostics.DebuggerStepThrough]
			get { return QUAREVIAUtils.EnsureValueNotNull<IStudyManager>(_globalTemplate, "Global Template should not be null."); }
		}

		public IEnumerable<IStudyManager> ChartTemplates
		{
			// Deferred: values come from the live dictionary while the caller enumerates, not from
			// a snapshot; GetChartIds gives a copied key list instead.
			get
			{
				foreach (ChartData chartData in _chartsMap.Values)
				{
					yield return chartData.StudyManager;
				}
			}
		}

		public IStudyManager GetChartTemplate(ChartId chartId)
		{
			ChartData chartData;
			// Each lookup by id goes through Verify, so an unknown id is reported with this
			// message.
			QUAREVIAUtils.Verify(
				_chartsMap.TryGetValue(chartId, out chartData),
				"Charts map doesn't contain template study manager with specified chart id.");

			return chartData.StudyManager;
		}

		public Boolean IsGlobalRecalculationModeUsed(ChartId chartId)
		{
			ChartData chartData;
			QUAREVIAUtils.Verify(
				_chartsMap.TryGetValue(chartId, out chartData),
				"Charts map doesn't contain template study manager with specified chart id.");

			return chartData.IsGlobalRecalculationModeUsed;
		}

		public ChartId AddChart(IChartSpecification chartSpecification, Boolean isGlobalRecalculationModeUsed)
		{
			// The clone takes the global template's symbol; addChart stores a specification
			// rebuilt from the clone, so it reflects what the clone actually holds.
			var chartId = new ChartId();
			IStudyManager chartTemplateStudyManager = _globalTemplate.Clone(chartSpecification, _globalTemplate.Symbol, false);

			addChart(chartId, chartTemplateStudyManager.BuildChartSpecification(), chartTemplateStudyManager, isGlobalRecalculationModeUsed);

			return chartId;
		}

		public void RemoveChart(ChartId chartId)
		{
			// Dictionary.Remove returns false for an unknown id, which Verify then reports.
			QUAREVIAUtils.Verify(_chartsMap.Remove(chartId), "Charts map doesn't contain chart with specified chart id.");
		}

		public Boolean ReplaceChart(ChartId chartId, IChartSpecification newChartSpecification, Boolean isGlobalRecalculationModeUsed)
		{
			ChartData chartData;
			QUAREVIAUtils.Verify(
				_chartsMap.TryGetValue(chartId, out chartData),
				"Chart data with id {0} wasn't found.",
				chartId);
			// Only the local struct copy changes here; the write-back below makes the new flag
			// stick.
			chartData.IsGlobalRecalculationModeUsed = isGlobalRecalculationModeUsed;
			
			// Returns true only when the specification itself differed; a change to the
			// recalculation flag alone yields false.
			var isReplaced = false;
			if (!chartData.ChartSpecification.Equals(newChartSpecification))
			{
				// Captured before the stored specification object is updated in place, because
				// after UpdateFrom the old root type is no longer there to compare against.
				var isRootStudyChanged = chartData.ChartSpecification.RootStudyTypeId != newChartSpecification.RootStudyTypeId;
				chartData.ChartSpecification.UpdateFrom(newChartSpecification);
				chartData.StudyManager.ReplaceChartSpecification(newChartSpecification);
				isReplaced = true;
				if (isRootStudyChanged)
				{
					// Reported after the study manager switches specification, so RootStudy.Name
					// is the name of the new root study.
					_metricReporter.ReportAddChart(chartData.StudyManager.RootStudy.Name);
				}
			}

			// Hint: ChartData is a struct, therefore we need to update it inside the map.
			_chartsMap[chartId] = chartData;
			return isReplaced;
		}

		public Boolean ReplaceRecalculationMode(ChartId chartId, RecalculationMode recalculationMode)
		{
			ChartData chartData;
			QUAREVIAUtils.Verify(
				_chartsMap.TryGetValue(chartId, out chartData),
				"Chart data with id {0} wasn't found.",
				chartId);

			// Charts with their own recalculation mode ignore global changes; for example, a chart
			// added with isGlobalRecalculationModeUsed false returns false here for any mode.
			if (!chartData.IsGlobalRecalculationModeUsed)
			{
				return false;
			}

			if (chartData.ChartSpecification.RecalculationMode != recalculationMode)
			{
				// The specification is a reference shared with the dictionary entry, so unlike
				// ReplaceChart no write-back is needed.
				chartData.ChartSpecification.RecalculationMode = recalculationMode;
				chartData.StudyManager.ReplaceChartSpecification(chartData.ChartSpecification);

				return true;
			}

			return false;
		}

		public void ReplaceGlobalRecalculationMode(RecalculationMode recalculationMode)
		{
			// Only the global template changes here; ReplaceRecalculationMode is the per-chart
			// counterpart.
			IChartSpecification chartSpecification = _globalTemplate.BuildChartSpecification();
			if (chartSpecification.RecalculationMode != recalculationMode)
			{
				chartSpecification.RecalculationMode = recalculationMode;
				_globalTemplate.ReplaceChartSpecification(chartSpecification);
			}
		}

		public void ReplaceSymbol(ISymbolSessionAssociation association, String proposedSymbol, Boolean isNewSymbolEntered)
		{
			// Template first, then charts; the list of changed chart ids from updateChartTemplates
			// is dropped here. proposedSymbol must not be empty, and null keeps the current
			// symbols and only reapplies bar build settings.
			updateGlobalTemplate(association, proposedSymbol);
			updateChartTemplates(association, proposedSymbol, isNewSymbolEntered);
		}

		/// <summary>
		/// Checks if a ChartsMap contains a chart specification of the chart template specified via a parameter.
		/// </summary>
		public Boolean ContainsChartSpecification(
			IChartSpecification chartSpecification,
			Boolean isGlobalRecalculationModeUsed)
		{
			// Linear scan; a match needs an equal specification and the same flag, so the same
			// specification with a different flag counts as absent.
			foreach (ChartData chartData in _chartsMap.Values)
			{
				if (chartData.ChartSpecification.Equals(chartSpecification) &&
					chartData.IsGlobalRecalculationModeUsed == isGlobalRecalculationModeUsed)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Gets chart ids of all chart templates in a ChartsMap.
		/// </summary>
		public IList<ChartId> GetChartIds()
		{
			// Returns a copy of the keys, so callers can add or remove charts while iterating over
			// it.
			return new List<ChartId>(this._chartsMap.Keys);
		}

		/// <summary>
		/// Gets specification of the chart specified via a parameter.
		/// </summary>
		public IChartSpecification GetChartSpecification(ChartId chartId)
		{
			ChartData chartData;
			QUAREVIAUtils.Verify(
				_chartsMap.TryGetValue(chartId, out chartData),
				"Charts map doesn't contain chart specification with specified chart id.");

			
			// This is the stored object itself; ReplaceChart, ReplaceRecalculationMode and the
			// update methods change it in place, so a caller holding it sees those later changes.
			return chartData.ChartSpecification;
		}

		public void Clear()
		{
			// Disposes each chart's study manager and then the template before emptying the map;
			// GlobalTemplate stays null until a deserializer assigns a new template.
			foreach (ChartData chartData in _chartsMap.Values)
			{
				chartData.StudyManager.Dispose();
			}
			if (_globalTemplate != null)
			{
				_globalTemplate.Dispose();
				_globalTemplate = null;
			}
			_chartsMap.Clear();
		}

		public Boolean DeserializeUnversioned(IBitReader archive, IStudyManager globalTemplate, Boolean toPerformCleanup)
		{
			// Existing charts and the old template are disposed first; the passed template then
			// becomes the clone source for each chart read below.
			Clear();

			_globalTemplate = globalTemplate;
			Boolean isChanged = false;
			// Unversioned layout: a chart count, then for each chart its id and a chart
			// specification with no recalculation flag, so each chart added here follows the
			// global mode.
			Int32 numberOfCharts = archive.ReadInt32();
			for (Int32 i = 0; i < numberOfCharts; ++i)
			{
				var id = new ChartId(archive);
				IChartSpecification chartSpecification = _studyFactory.DeserializeChartSpecification(archive);
				// Cleanup works on a clone so the original stays available for comparison. Symbol
				// settings from the default bar build specification are copied into the clone's
				// bar build specification, which is then written back into the clone. The clone
				// replaces the read specification only when the two differ, and isChanged then
				// tells the caller that at least one chart was altered.
				if (toPerformCleanup)
				{
					var clonedSpecification = chartSpecification.Clone();
					IBarBuildSpecification barBuildSpecification = clonedSpecification.BuildBarBuildSpecification();
					barBuildSpecification.UpdateSymbolSettingsFrom(_defaultBarBuildSpecification);
					clonedSpecification.UpdateFrom(barBuildSpecification);

					if (!chartSpecification.Equals(clonedSpecification))
					{
						chartSpecification = clonedSpecification;
						isChanged = true;
					}
				}
				// As in AddChart, each chart is a clone of the global template carrying the
				// template's symbol.
				IStudyManager chartTemplateStudyManager = _globalTemplate.Clone(chartSpecification, _globalTemplate.Symbol, false);
				addChart(id, chartSpecification, chartTemplateStudyManager, true);
			}
			return isChanged;
		}

		/// <summary>
		/// Updates bar build specification in the chart templates outlined within a ChartsMap
		/// if new session group is introduced or deleted.
		/// Returns list with ids of updated chart templates.
		/// </summary>
		public IEnumerable<ChartId> UpdateCustomSessions(Guid sessionTypeId, Boolean isCustomSessionDeleted)
		{
			var idsOfUpdatedIStudyManagers = new List<ChartId>();

			foreach (KeyValuePair<ChartId, ChartData> pair in _chartsMap)
			{
				IChartSpecification chartSpecification = pair.Value.ChartSpecification;
				IStudyManager studyManager = pair.Value.StudyManager;

				IBarBuildSpecification barBuildSpecification = chartSpecification.BuildBarBuildSpecification();

				// UpdateSession reports whether the bar build specification changed; only then are
				// the stored specification and the study manager updated and the id returned. The
				// global template is left as it is.
				if (BarBuildSpecificationUtility.UpdateSession(barBuildSpecification, sessionTypeId, isCustomSessionDeleted))
				{
					chartSpecification.UpdateFrom(barBuildSpecification);
					studyManager.ReplaceChartSpecification(chartSpecification);

					idsOfUpdatedIStudyManagers.Add(pair.Key);
				}
			}

			return idsOfUpdatedIStudyManagers;
		}

		/// <summary>
		/// Updates bar build specification in a global template study manager and TSM of its copies related to charts,
		/// outlined within a ChartsMap.
		/// Returns list with ids of updated chart templates.
		/// </summary>
		public IEnumerable<ChartId> UpdateSymbolSessionAssociations(ISymbolSessionAssociation association, Boolean isSymbolSessionAssociationDeleted)
		{
			// The template is always refreshed with its current symbol kept (null). Charts follow
			// only when the association is non-null, applies to all, and is not being deleted;
			// otherwise an empty list is returned.
			updateGlobalTemplate(association, null);

			if (association != null && association.IsForAll && !isSymbolSessionAssociationDeleted)
			{
				return updateChartTemplates(association, null, false);
			}
			return new List<ChartId>();
		}

		public void Serialize(IBitWriter archive)
		{
			// Version byte first; Deserialize dispatches on it, so s_serializationVersion must
			// match one of its cases.
			archive.WriteByte(s_serializationVersion);
			serializeRecentVersion(archive);
		}

		public void Deserialize(IBitReader archive)
		{
			Clear();

			// Version 0 records lack the per-chart flag; version 1 matches the layout of
			// serializeRecentVersion.
			Byte version = archive.ReadByte();
			switch (version)
			{
				case 0:
					deserializeVersion0(archive);
					break;
				case 1:
					deserializeVersion1(archive);
					break;
				default:
					QUAREVIAUtils.Verify(false, "Not supported serialization version {0} of type {1}.", version, GetType());
					break;
			}
		}

		private void serializeRecentVersion(IBitWriter archive)
		{
			// Layout: template study manager, chart count, then for each chart its id, its study
			// manager and its recalculation flag.
			_studyFactory.SerializeStudyManager(archive, _globalTemplate, StudyPositionSerializer.Instance);

			archive.WriteInt32(_chartsMap.Count);
			foreach (KeyValuePair<ChartId, ChartData> chartDataPair in _chartsMap)
			{
				chartDataPair.Key.Serialize(archive);
				IStudyManager studyManager = chartDataPair.Value.StudyManager;
				_studyFactory.SerializeStudyManager(archive, studyManager, StudyPositionSerializer.Instance);

				archive.WriteBool(chartDataPair.Value.IsGlobalRecalculationModeUsed);
			}
		}

		private void deserializeVersion0(IBitReader archive)
		{
			try
			{
				// If the template cannot be read, it is logged and replaced by a fresh default
				// template, so the map still has one.
				_globalTemplate = _studyFactory.DeserializeStudyManager(archive, StudyPositionSerializer.Instance, _studyCurveObserverRegister);
			}
			catch (Exception exc)
			{
				Log.Warn(
					exc,
					"[ChartsMap.deserializeVersion0] Error occurred during deserialization of template study manager. User might be not enabled for analytics in Monitors and/or Bar study.");

				createGlobalTemplate();
			}

			Int32 numberOfCharts = archive.ReadInt32();
			for (Int32 i = 0; i < numberOfCharts; ++i)
			{
				var id = new ChartId(archive);
				IStudyManager chartTemplateStudyManager;
				try
				{
					chartTemplateStudyManager = _studyFactory.DeserializeStudyManager(
						archive,
						StudyPositionSerializer.Instance,
						_studyCurveObserverRegister);
				}
				catch (Exception exc)
				{
					Log.Warn(
						exc,
						"[ChartsMap.deserializeVersion0] Error occurred during deserialization of chart template study manager. It will not be added. ChartId {0}.",
						id);
					// An unreadable chart is logged and left out, and the remaining charts are
					// still read. Version 0 carries no flag, so each chart added here follows the
					// global mode.
					continue;
				}
				addChart(
					id,
					chartTemplateStudyManager.BuildChartSpecification(),
					chartTemplateStudyManager,
					isGlobalRecalculationModeUsed: true);
			}
		}

		private void deserializeVersion1(IBitReader archive)
		{
			try
			{
				_globalTemplate = _studyFactory.DeserializeStudyManager(archive, StudyPositionSerializer.Instance, _studyCurveObserverRegister);
			}
			catch (Exception exc)
			{
				Log.Warn(
					exc,
					"[ChartsMap.deserializeVersion1] Error occurred during deserialization of template study manager. User might be not enabled for analytics in Monitors and/or Bar study.");

				createGlobalTemplate();
			}
			
			Int32 numberOfCharts = archive.ReadInt32();
			for (Int32 i = 0; i < numberOfCharts; ++i)
			{
				var id = new ChartId(archive);
				IStudyManager chartTemplateStudyManager;
				Boolean isGlobalRecalculationModeUsed;
				try
				{
					chartTemplateStudyManager = _studyFactory.DeserializeStudyManager(
						archive,
						StudyPositionSerializer.Instance,
						_studyCurveObserverRegister);
				}
				catch (Exception exc)
				{
					Log.Warn(
						exc,
						"[ChartsMap.deserializeVersion1] Error occurred during deserialization of chart template study manager. It will not be added. ChartId {0}.",
						id);
					continue;
				}
				finally
				{
					// The flag is read in finally so it is consumed on both paths, including for a
					// chart skipped by the continue above.
					isGlobalRecalculationModeUsed = archive.ReadBool();
				}

				addChart(
					id,
					chartTemplateStudyManager.BuildChartSpecification(),
					chartTemplateStudyManager,
					isGlobalRecalculationModeUsed);
			}
		}

		private void addChart(ChartId chartId, IChartSpecification chartSpecification, IStudyManager studyManager, Boolean isGlobalRecalculationModeUsed)
		{
			// Dictionary.Add throws on a duplicate id. The stored specification is built from the
			// study manager, and each added chart is reported to the metric reporter under its
			// root study's name.
			_chartsMap.Add(chartId, new ChartData(studyManager.BuildChartSpecification(), studyManager, isGlobalRecalculationModeUsed));
			_metricReporter.ReportAddChart(studyManager.RootStudy.Name);
		}

		private void createGlobalTemplate()
		{
			// Starts from the default chart specification and symbol; underlying-study
			// compatibility checks are turned off, and the root study is tagged with a new
			// StudyPositionInTree.
			_globalTemplate = _studyFactory.CreateStudyManager(_defaultChartSpecification, _defaultSymbol, _studyCurveObserverRegister);
			_globalTemplate.NeedToCheckUnderlyingStudyCompatibility = false;
			_globalTemplate.RootStudy.Tag = new StudyPositionInTree();
		}

		private void updateGlobalTemplate(ISymbolSessionAssociation association, String proposedSymbol)
		{
			// An empty symbol is rejected; null keeps the current symbol and only reapplies the
			// default bar build settings and the association.
			QUAREVIAUtils.VerifyArgument(proposedSymbol != String.Empty, "Proposed symbol should not be empty.");

			if (proposedSymbol != null)
			{
				// Replaced before the specification is built, so the rebuilt specification carries
				// the new symbol.
				_globalTemplate.ReplaceSymbol(proposedSymbol);
			}

			IChartSpecification chartSpecification = _globalTemplate.BuildChartSpecification();
			IBarBuildSpecification barBuildSpecification = chartSpecification.BuildBarBuildSpecification();
			
			BarBuildSpecificationUtility.UpdateSymbolBarBuildSpecification(_defaultBarBuildSpecification, barBuildSpecification, association);
			
			chartSpecification.UpdateFrom(barBuildSpecification);
			_globalTemplate.ReplaceChartSpecification(chartSpecification);
		}

		/// <summary>
		/// Updates symbol and bar build specification of each chart template within this ChartsMap.
		/// Returns ids of changed chart templates.
		/// </summary>
		private IEnumerable<ChartId> updateChartTemplates(ISymbolSessionAssociation association, String proposedSymbol, Boolean isNewSymbolEntered)
		{
			QUAREVIAUtils.VerifyArgument(proposedSymbol != String.Empty, "Proposed symbol should not be empty.");

			List<ChartId> idsOfUpdatedChartTemplates = new List<ChartId>();

			foreach (KeyValuePair<ChartId, ChartData> pair in _chartsMap)
			{
				IChartSpecification chartSpecification = pair.Value.ChartSpecification;
				IStudyManager studyManager = pair.Value.StudyManager;

				if (proposedSymbol != null)
				{
					studyManager.ReplaceSymbol(proposedSymbol);
				}

				IChartSpecification newChartSpecification = studyManager.BuildChartSpecification();
				IBarBuildSpecification newBarBuildSpecification = newChartSpecification.BuildBarBuildSpecification();

				// A newly entered symbol gets the full default bar build settings plus the
				// association; otherwise only the association's session is applied.
				if (isNewSymbolEntered)
				{
					BarBuildSpecificationUtility.UpdateSymbolBarBuildSpecification(_defaultBarBuildSpecification, newBarBuildSpecification, association);
				}
				else
				{
					BarBuildSpecificationUtility.UpdateSymbolBarBuildSpecificationSession(newBarBuildSpecification, association);
				}
				
				newChartSpecification.UpdateFrom(newBarBuildSpecification);

				// The stored specification still holds the previous state at this point, so the
				// comparison detects a change; the id is listed only then, but the study manager
				// gets the new specification either way.
				if (!chartSpecification.Equals(newChartSpecification))
				{
					idsOfUpdatedChartTemplates.Add(pair.Key);
				}

				studyManager.ReplaceChartSpecification(newChartSpecification);
				// Syncs the stored specification in place; the dictionary entry needs no
				// write-back because only the referenced object changes.
				chartSpecification.UpdateFrom(newChartSpecification);
			}

			return idsOfUpdatedChartTemplates;
		}

		/// <summary>
		/// Written by Serialize; it must stay a version that Deserialize handles (0 or 1).
		/// </summary>
		private const Byte s_serializationVersion = 1;
		private IStudyManager _globalTemplate;
		private readonly IDictionary<ChartId, ChartData> _chartsMap;

		private readonly IStudyFactory _studyFactory;
		private readonly IChartSpecification _defaultChartSpecification;
		private readonly IBarBuildSpecification _defaultBarBuildSpecification;
		private readonly String _defaultSymbol;
		private readonly IStudyEngineObjectObserverRegister<IStudyCurve> _studyCurveObserverRegister;
		private readonly IMonitorMetricReporter _metricReporter;
	}

	/// <summary>
	/// Specifies a data about a chart.
	/// </summary>
	internal struct ChartData
	{
		/// <summary>
		/// Reading ChartData from the map yields a copy, so a change to this value field is lost
		/// unless the copy is stored back; the two reference fields below need no write-back when
		/// the objects they point to are mutated.
		/// </summary>
		public Boolean IsGlobalRecalculationModeUsed;
		public IChartSpecification ChartSpecification;
		public IStudyManager StudyManager;

		public ChartData(IChartSpecification chartSpecification, IStudyManager studyManager, Boolean useGlobalRecalculationMode)
		{
			ChartSpecification = chartSpecification;
			StudyManager = studyManager;
			IsGlobalRecalculationModeUsed = useGlobalRecalculationMode;
		}
	}
}
