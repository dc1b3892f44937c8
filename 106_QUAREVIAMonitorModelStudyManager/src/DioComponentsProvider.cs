/*
 * Collects the component type ids that a study manager, a symbol supervisor or a study manager
 * supervisor depends on: custom studies, custom trading systems, condition types on study curves,
 * custom object types, symbols' QFormula segments and non-standard session groups. Each
 * per-category method checks its argument and gathers ids into a HashSet, so repeats within one
 * category collapse. GetDioComponentsIds joins four study categories into one list without
 * removing repeats across categories.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Service.StudyEngineContract;
using QUAREVIA.Monitor.Model.StudyManagerSupervisorContract;
using QUAREVIA.Monitor.Model.SymbolSupervisor;

namespace QUAREVIA.Monitor.Model.StudyManagerSupervisor {
	public static class DioComponentsProvider {
		/// <summary>
		/// Returns IDs of Custom Studies, Studies with Custom Objects, 
		/// Trading Systems, Conditions of graph studies in <see cref="studyManager"/>
		/// </summary>
		public static IList<Guid> GetDioComponentsIds(IStudyManager studyManager) {
			QUAREVIAUtils.VerifyArgumentNotNull(studyManager, "studyManager");
			var studies = studyManager.Studies;
			var componentIds = new List<Guid>();
			// Appended in the order custom studies, custom objects, trading systems, conditions. A
			// study flagged both as a custom study and as a custom trading system adds its TypeId
			// twice, once for each category.
			componentIds.AddRange(GetCustomStudiesIds(studies));
			componentIds.AddRange(GetStudiesCustomObjectIds(studies));
			componentIds.AddRange(GetTradingSystemsIds(studies));
			componentIds.AddRange(GetConditionsIds(studies));
			return componentIds;
		}

		public static IEnumerable<Guid> GetCustomStudiesIds(IEnumerable<IStudy> studies) {
			QUAREVIAUtils.VerifyArgumentNotNull(studies, "studies");
			var ids = new HashSet<Guid>();
			foreach (var study in studies) {
				if (study.IsCustomStudy) {
					ids.Add(study.TypeId);
				}
			}
			return ids;
		}

		public static IEnumerable<Guid> GetTradingSystemsIds(IEnumerable<IStudy> studies) {
			QUAREVIAUtils.VerifyArgumentNotNull(studies, "studies");
			var ids = new HashSet<Guid>();
			foreach (var study in studies) {
				if (study.IsCustomTradingSystem) {
					ids.Add(study.TypeId);
				}
			}
			return ids;
		}

		public static IEnumerable<Guid> GetConditionsIds(IEnumerable<IStudy> studies) {
			QUAREVIAUtils.VerifyArgumentNotNull(studies, "studies");
			var ids = new HashSet<Guid>();
			foreach (var study in studies) {
				// Every condition on every curve is collected, with no check of whether it is
				// custom.
				foreach (var curve in study.Curves) {
					foreach (var cond in curve.Conditions) {
						ids.Add(cond.TypeId);
					}
				}
			}
			return ids;
		}

		public static IEnumerable<Guid> GetStudiesCustomObjectIds(IEnumerable<IStudy> studies) {
			QUAREVIAUtils.VerifyArgumentNotNull(studies, "studies");
			var ids = new HashSet<Guid>();
			foreach (var study in studies) {
				foreach (var id in study.GetCustomObjectsTypeIds()) {
					ids.Add(id);
				}
			}
			return ids;
		}

		public static IEnumerable<Guid> GetQFormulaIds(ISymbolSupervisor symbolSupervisor) {
			QUAREVIAUtils.VerifyArgumentNotNull(symbolSupervisor, "symbolSupervisor");
			var ids = new HashSet<Guid>();
			// Ids are gathered across all symbols, so a segment shared by two symbols appears
			// once.
			foreach (var instId in symbolSupervisor.GetSymbolIds()) {
				var symSpec = symbolSupervisor.GetSymbolSpecification(instId);
				foreach (var qform in symSpec.QFormulaSegmentsIds) {
					ids.Add(qform);
				}
			}
			return ids;
		}

		public static IEnumerable<Guid> GetCustomSessionsIds(IStudyManagerSupervisor studyManagerSupervisor) {
			QUAREVIAUtils.VerifyArgumentNotNull(studyManagerSupervisor, "studyManagerSupervisor");
			var ids = new HashSet<Guid>();

			foreach (var chartId in studyManagerSupervisor.GetChartIds()) {
				var spec = studyManagerSupervisor.GetChartSpecification(chartId);
				var session = spec.BuildBarBuildSpecification().SessionGroup;
				// Only session groups whose IsQuareviaStandard is false are kept, with each group
				// id listed once across all charts.
				if (!session.IsQuareviaStandard) {
					ids.Add(session.GroupTypeId);
				}
			}
			return ids;
		}

		/// <summary>
		/// Same rule as the chart overload, reading each symbol's bar build specification instead.
		/// </summary>
		public static IEnumerable<Guid> GetCustomSessionsIds(ISymbolSupervisor symbolSupervisor) {
			QUAREVIAUtils.VerifyArgumentNotNull(symbolSupervisor, "symbolSupervisor");

			var ids = new HashSet<Guid>();
			foreach (var symbolId in symbolSupervisor.GetSymbolIds()) {
				var spec = symbolSupervisor.GetSymbolBarBuildSpecification(symbolId);
				var session = spec.SessionGroup;
				if (!spec.SessionGroup.IsQuareviaStandard) {
					ids.Add(session.GroupTypeId);
				}
			}
			return ids;
		}
	}
}
