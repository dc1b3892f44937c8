using System.Collections.Generic;
using QUAREVIA.Market.Service.StudyEngineContract;

namespace QUAREVIA.Monitor.Model.StudyManagerSupervisor
{
	/// <summary>
	/// Label numbers are counted separately for each study TypeId.
	/// </summary>
	internal static class StudyLabeler
	{
		/// <summary>
		/// Assigns to a study the smallest number (starting with 1), which is unassigned to other study with specified TypeId.
		/// </summary>
		public static void SetLabel(IEnumerable<IStudy> allStudies, IStudy studyToSetLabel)
		{
			var studyLabels = findStudyLabelsByStudyTypeId(allStudies, studyToSetLabel);
			var vacantLabel = findFirstVacantLabel(studyLabels);

			studyToSetLabel.LabelNumber = vacantLabel;
		}

		/// <summary>
		/// Finds a visible study with maximum label.
		/// </summary>
		public static IStudy GetVisibleStudyWithMaxLabel(IEnumerable<IStudy> studies, System.Guid studyTypeId)
		{
			// Starts at int.MinValue so that any label is accepted; the result is null when no
			// visible study has the type.
			var maxLabel = int.MinValue;
			IStudy maxLabelStudy = null;
			foreach (var study in studies)
			{
				if (study.IsHidden) // visible study with max label is supposed to be found
				{
					continue;
				}
				if (study.TypeId != studyTypeId) // looking only for studies with specified study type id
				{
					continue;
				}
				if (maxLabel < study.LabelNumber)
				{
					maxLabel = study.LabelNumber;
					maxLabelStudy = study;
				}
			}

			return maxLabelStudy;
		}


		/// <summary>
		/// Gets study labels of studies with similar TypeId in a whole StudyManager, except for a study passed via a parameter.
		/// </summary>
		private static List<int> findStudyLabelsByStudyTypeId(IEnumerable<IStudy> allStudies, IStudy study)
		{
			var studyLabels = new List<int>();
			foreach (var studyItem in allStudies)
			{
				if (studyItem == study)
				{
					continue;
				}
				if (studyItem.TypeId == study.TypeId)
				{
					studyLabels.Add(studyItem.LabelNumber);
				}
			}

			return studyLabels;
		}

		/// <summary>
		/// Finds the smallest number without a duplicate.
		/// </summary>
		private static int findFirstVacantLabel(ICollection<int> studyLabels)
		{
			// Only 1 through Count need checking: with Count labels, at least one of 1..Count+1 is
			// free. For labels {1, 2, 4}, the result is 3; for {1, 2, 3}, it is 4.
			for (var i = 1; i <= studyLabels.Count; i++)
			{
				if (!studyLabels.Contains(i))
				{
					return i;
				}
			}
			return studyLabels.Count + 1;
		}
	}
}
