using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Service.DelayedSynchronizationStudyEngine.Utility;
using QUAREVIA.Market.Service.StudyEngineContract;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Service.ComponentsContract.MetricReporter;

namespace QUAREVIA.Monitor.Model.StudyManagerSupervisor
{
	/// <summary>
	/// Merges two or more similar study managers and finds removed or added study managers.
	/// To distinguish studies in study manager tree used StudyPositionInTree object.
	/// Classification: Pattern - Strategy
	/// </summary>
	internal sealed class StudyManagerMergeStrategy : IStudyManagerMergeStrategy
	{
		private IMonitorMetricReporter _metricReporter;

		/// <summary>
		/// Creates new strategy object with specified metric reporter object.
		/// </summary>
		/// <param name="metricReporter">Some of the logic concerning of metric reporting.</param>
		public StudyManagerMergeStrategy(IMonitorMetricReporter metricReporter)
		{
			_metricReporter = metricReporter;
		}

		/// <summary>
		/// Adds added study with specified studyTypeId on the root study of the specified studyManager.
		/// <para>
		/// Sets unique tags for added study it's position.
		/// </para>
		/// </summary>
		/// <param name="studyManager">Which contains root study for set of studies.</param>
		/// <param name="studyTypeId">Study id specified added study type.</param>
		/// <returns>Position of the added study.</returns>
		public StudyPositionInTree AddStudyOnRootStudy(IStudyManager studyManager, Guid studyTypeId)
		{
			Log.Debug("[StudyManagerMergeStrategy.AddStudyOnRootStudy] Started.");

			IStudy addedStudy = studyManager.AddStudy(studyManager.RootStudy, studyTypeId);
			// The label is set before the position tag is assigned, against all studies of the
			// manager.
			StudyLabeler.SetLabel(studyManager.Studies, addedStudy);
			return createPositionForAddedStudyAndReportMetric(addedStudy);
		}

		/// <summary>
		/// <para>Merges decomposition of sourceStudyManagers with merge paths.</para>
		/// <para>
		/// Sets unique tags for added studies and their positions.
		/// Each path from root study to leaf study uniquely identifying one studies set.
		/// </para>
		/// </summary>
		/// <param name="studyManager">The target study manager.</param>
		/// <param name="studyManagerToMerge">Study manager which will be merged into the source study managers.</param>
		/// <returns>Returns list of studies position tree which were added in specified study manager.</returns>
		public IList<StudyPositionInTree> MergeStudyManager(IStudyManager studyManager, IStudyManager studyManagerToMerge)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(studyManager, "studyManager");
			QUAREVIAUtils.VerifyArgumentNotNull(studyManagerToMerge, "studyManagerToMerge");

			Log.Debug("[StudyManagerMergeStrategy.MergeStudyManager] Started.");
			// Root conditions are merged first because leaf paths are compared from the root
			// downward.
			ConditionOperators.AppendAbsentConditions(studyManager.RootStudy, studyManagerToMerge.RootStudy);
			// Paths of the target manager are read once and then updated by mergePath, so later
			// merged paths can match studies added by earlier ones.
			IList<List<IStudy>> studiesPaths = StudyEngineUtility.FindAllLeafPaths(studyManager);
			var studiesPositionTree = new List<StudyPositionInTree>();
			foreach (List<IStudy> studiesPathToMerge in StudyEngineUtility.FindAllLeafPaths(studyManagerToMerge))
			{
				List<IStudy> addedStudiesPath = mergePath(studyManager, studiesPaths, studiesPathToMerge);
				studiesPositionTree.AddRange(createPositionsForAddedStudiesAndReportMetric(addedStudiesPath));
			}
			return studiesPositionTree;
		}

		/// <summary>
		/// Sets unique tags for added studies and their positions in specified study manager.
		/// </summary>
		/// <param name="studyManagerWithAddedStudies">The study manager with added studies.</param>
		/// <returns>Returns list of studies position tree which were added in specified study manager.</returns>
		public IList<StudyPositionInTree> ProcessAddedStudies(IStudyManager studyManagerWithAddedStudies)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(studyManagerWithAddedStudies, "studyManagerWithAddedStudies");

			Log.Debug("[StudyManagerMergeStrategy.ProcessAddedStudies] Started.");
			IList<IStudy> addedStudies = new List<IStudy>();
			foreach (IStudy tempStudy in studyManagerWithAddedStudies.Studies)
			{
				// A null tag marks a study that has not yet been processed. Once processed it gets
				// a position and is skipped on later calls.
				if (tempStudy.Tag == null)
				{
					StudyLabeler.SetLabel(studyManagerWithAddedStudies.Studies, tempStudy);
					addedStudies.Add(tempStudy);
				}
			}
			return createPositionsForAddedStudiesAndReportMetric(addedStudies);
		}

		/// <summary>
		/// Finds studies which are absent in the specified study manager with removed studies. Or found studies are hidden.
		/// </summary>
		/// <param name="studyManager">The target study manager.</param>
		/// <param name="studyManagerWithRemovedStudies">The study manager with removed studies.</param>
		/// <returns>Found removed studies.</returns>
		public IList<StudyPositionInTree> FindRemovedStudies(IStudyManager studyManager, IStudyManager studyManagerWithRemovedStudies)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(studyManager, "studyManager");
			QUAREVIAUtils.VerifyArgumentNotNull(studyManagerWithRemovedStudies, "studyManagerWithRemovedStudies");

			Log.Debug("[StudyManagerMergeStrategy.FindRemovedStudies] Started.");
			IList<StudyPositionInTree> removedStudies = new List<StudyPositionInTree>();
			foreach (IStudy tempStudy in studyManager.Studies)
			{
				IStudy addedStudyFromStudyManager = studyManagerWithRemovedStudies.GetStudyByTag(tempStudy.Tag);

				// A study counts as removed when its tag is missing in the other manager, or when
				// it was visible here but hidden there.
				if (addedStudyFromStudyManager == null || (!tempStudy.IsHidden && addedStudyFromStudyManager.IsHidden) )
				{
					// The result holds null for a study whose tag is not a StudyPositionInTree.
					removedStudies.Add(tempStudy.Tag as StudyPositionInTree);
				}
			}
			return removedStudies;
		}

		/// <summary>
		/// Removes condition, which defined for a specified curve in study, which corresponded to the specified <paramref name="studyPosition"/>.
		/// </summary>
		/// <param name="studyManager">Study manager, which contains the study to remove the condition.</param>
		/// <param name="studyPosition">The position of the study in the tree of studies, for which the condition will be removed.</param>
		/// <param name="curveTag">Curve tag to identify the curve in the study.</param>
		/// <param name="conditionName">The name of condition which will be removed.</param>
		public void RemoveCondition(IStudyManager studyManager, StudyPositionInTree studyPosition, string curveTag , string conditionName)
		{
			Log.Debug("[StudyManagerMergeStrategy.RemoveCondition] Started.");
			// Throws InvalidOperationException when no study carries the given position.
			IStudy study = findStudyByPositionInTree(studyManager, studyPosition);
			ConditionOperators.RemoveCondition(study, curveTag, conditionName);
		}

		/// <summary>
		/// Finds the existing path sharing the longest prefix with pathToMerge, then adds only the
		/// missing tail. Example: an existing path [root, A, B] and a merged path [root, A, C]
		/// share 2 studies, so only C is cloned under A and a new path [root, A, C] is recorded.
		/// </summary>
		private static List<IStudy> mergePath(IStudyManager studyManager, ICollection<List<IStudy>> sourcePaths, IList<IStudy> pathToMerge)
		{
			int equalStudiesCount;
			List<IStudy> suitablePath = getMaxSuitablePath(sourcePaths, pathToMerge, out equalStudiesCount);

			// The whole path already exists, so only conditions are merged and nothing is added.
			// This also covers an empty pathToMerge, where the count is 0 on both sides.
			if (equalStudiesCount == pathToMerge.Count)
			{
				mergeConditions(suitablePath, pathToMerge, equalStudiesCount);
				return new List<IStudy>();
			}

			List<IStudy> createdStudies;
			// No source path shares even its first study, so the whole path is cloned under the
			// root study from index 0.
			if (suitablePath == null)
			{
				IStudy rootStudy = studyManager.RootStudy;
				createdStudies = cloneStudies(studyManager, rootStudy, pathToMerge, 0);
				sourcePaths.Add(createdStudies);
			}
			else
			{
				// equalStudiesCount is at least 1 here, because getMaxSuitablePath returns a path
				// only when its count is above zero.
				IStudy lastEqualStudy = suitablePath[equalStudiesCount - 1];
				mergeConditions(suitablePath, pathToMerge, equalStudiesCount);
				createdStudies = cloneStudies(studyManager, lastEqualStudy, pathToMerge, equalStudiesCount);
				// The matched path ended at the last equal study, so it is extended in place.
				// Otherwise it branches partway and a new path is added, leaving the old one
				// untouched for later merges.
				if (equalStudiesCount == suitablePath.Count)
				{
					suitablePath.AddRange(createdStudies);
				}
				else
				{
					var newPath = new List<IStudy>(suitablePath);
					newPath.AddRange(createdStudies);
					sourcePaths.Add(newPath);
				}
			}
			return createdStudies;
		}

		/// <summary>
		/// Only a strictly greater count replaces the current best, so on a tie the first path
		/// found wins. It returns null with a count of 0 when no path matches at its first study.
		/// </summary>
		private static List<IStudy> getMaxSuitablePath(IEnumerable<List<IStudy>> sourcePaths, IList<IStudy> pathToCompare, out int equalStudiesCount)
		{
			List<IStudy> maxSuitablePath = null;
			equalStudiesCount = 0;
			foreach (List<IStudy> tempList in sourcePaths)
			{
				int tempCount = countNumberOfEqualStudies(tempList, pathToCompare);
				if (tempCount > equalStudiesCount)
				{
					equalStudiesCount = tempCount;
					maxSuitablePath = tempList;
				}
			}
			return maxSuitablePath;
		}

		// Counts number of equal studies which are placed at the beginning of the specified study lists.
		private static int countNumberOfEqualStudies(IList<IStudy> firstStudyList, IList<IStudy> secondStudyList)
		{
			int maxCount = Math.Min(firstStudyList.Count, secondStudyList.Count);
			for (int i = 0; i < maxCount; ++i)
			{
				if (!compareStudies(firstStudyList[i], secondStudyList[i]))
				{
					return i;
				}
			}
			return maxCount;
		}

		// Compares specified studies.
		private static bool compareStudies(IStudy study, IStudy studyToMerge)
		{
			// A hidden study matches only a hidden study, while a visible study may match either.
			bool visibilityCompatible = (!study.IsHidden || (study.IsHidden && studyToMerge.IsHidden));

			bool isFirstStudyRootStudyChild = !study.IsRootStudy && study.UnderlyingStudy.IsRootStudy &&
			                                  !studyToMerge.IsRootStudy && studyToMerge.UnderlyingStudy.IsRootStudy;

			bool areStudiesRootStudies = study.IsRootStudy && studyToMerge.IsRootStudy;

			// Parameters are compared first, and conditions are checked only when parameters and
			// visibility agree.
			if (!visibilityCompatible || !CompareUtility.AreParametersEquals(study, studyToMerge, isFirstStudyRootStudyChild, areStudiesRootStudies))
				return false;

			return ConditionOperators.AreConditionsCompatible(study, studyToMerge);
		}

		//Merges conditions which are placed at the beginning of the specified study lists.
		private static void mergeConditions(IList<IStudy> studies, IList<IStudy> studiesToMerge, int studiesCount)
		{
			for (int i = 0; i < studiesCount; ++i)
			{
				ConditionOperators.AppendAbsentConditions(studies[i], studiesToMerge[i]);
			}
		}

		//Clones studies from pathToClone list, starting from the specified position and adds it to the specified study.
		private static List<IStudy> cloneStudies(IStudyManager studyManager, IStudy parentStudy, IList<IStudy> pathToClone, int startPosition)
		{
			List<IStudy> clonedStudies = new List<IStudy>();
			for (int i = startPosition; i < pathToClone.Count; ++i)
			{
				// Each clone becomes the parent of the next one, so the cloned studies form a
				// chain below parentStudy in path order.
				parentStudy = studyManager.AddStudyClone(parentStudy, pathToClone[i], true);
				// The label is set right after each clone so that the next clone is labelled
				// against a Studies collection that already holds it.
				StudyLabeler.SetLabel(studyManager.Studies, parentStudy);
				clonedStudies.Add(parentStudy);
			}
			return clonedStudies;
		}

		// Creates studies position tree for each specified studies and reports metrics.
		private IList<StudyPositionInTree> createPositionsForAddedStudiesAndReportMetric(IEnumerable<IStudy> studies)
		{
			IList<StudyPositionInTree> studiesPositionTree = new List<StudyPositionInTree>();
			foreach (IStudy tempStudy in studies)
			{
				studiesPositionTree.Add(createPositionForAddedStudyAndReportMetric(tempStudy));
			}
			return studiesPositionTree;
		}

		// Creates studies position tree for the specified study and reports metric.
		private StudyPositionInTree createPositionForAddedStudyAndReportMetric(IStudy study)
		{
			var studyPositionInTree = new StudyPositionInTree();
			// The tag replaces whatever tag the study had. FindRemovedStudies and RemoveCondition
			// later look studies up by this object.
			study.Tag = studyPositionInTree;
			_metricReporter.ReportAddStudy(study.Name);
			return studyPositionInTree;
		}

		private static IStudy findStudyByPositionInTree(IStudyManager studyManager, StudyPositionInTree studyPosition)
		{
			IStudy study = studyManager.GetStudyByTag(studyPosition);

			if (study == null)
			{
				throw new InvalidOperationException("Specified study manager doesn't have study with selected study position.");
			}

			return study;
		}
	}
}
