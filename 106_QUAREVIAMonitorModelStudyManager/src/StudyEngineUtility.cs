/*
 * Builds paths from a study manager's root down to its studies and checks whether a study's path
 * occurs as a template inside any leaf path. A path is built by following UnderlyingStudy links up
 * to the root and lists the studies top-down, without the root itself.
 */
using System.Collections.Generic;
using QUAREVIA.Market.Service.DelayedSynchronizationStudyEngine.Utility;
using QUAREVIA.Market.Service.DelayedSynchronizationStudyEngineContract;
using QUAREVIA.Market.Service.StudyEngineContract;
using QUAREVIA.Monitor.Domain.Data.Identifiers;

namespace QUAREVIA.Monitor.Model.StudyManagerSupervisor {
	/// <summary>
	/// Contains auxiliary methods to analyze study paths in a StudyManager.
	/// </summary>
	public static class StudyEngineUtility {
		/// <summary>
		/// checks if the study located on the path described by <see cref="StudyPositionInTree"/>
		/// has duplicates in StudyManager.
		/// </summary>
		public static bool HasDuplicates(IStudyManager studyManager, StudyPositionInTree studyPosition) {
			var study = studyManager.GetStudyByTag(studyPosition);
			// A study that is not found, or the root itself (no underlying study), never counts as
			// having duplicates.
			if (study?.UnderlyingStudy == null) {
				return false;
			}
			var path = findPathToRoot(new List<IStudy>(), study);
			foreach (var leafPath in FindAllLeafPaths(studyManager)) {
				if (CompareUtility.DoesPathContainTemplatePathDuplicate(leafPath, path)) {
					return true;
				}
			}
			return false;
		}


		public static IList<List<IStudy>> FindAllLeafPaths(IStudyManager studyManager) {
			var leafPaths = new List<List<IStudy>>();
			foreach (var study in studyManager.Studies) {
				// A leaf is a study with no derived studies; a root with no children yields an
				// empty path.
				if (study.DerivedStudies.Count == 0) {
					leafPaths.Add(findPathToRoot(new List<IStudy>(), study));
				}
			}
			return leafPaths;
		}

		/// <summary>
		/// Recurses up to the root, then appends on the way back: for root R with A under it and B
		/// under A, the path for B is [A, B].
		/// </summary>
		private static List<IStudy> findPathToRoot(List<IStudy> studyList, IStudy study) {
			if (study.UnderlyingStudy != null) {
				studyList = findPathToRoot(studyList, study.UnderlyingStudy);
				studyList.Add(study);
			}
			return studyList;
		}
	}
}
