/*
 * Holds a hosted study instance id, a study GUID and an arbitrary tag object, in fields set only
 * by the constructor.
 */
using System;

namespace QUAREVIA.Market.Service.StudyEngine
{
	internal sealed class StudyExtendedData
	{
		public readonly long HostedStudyInstanceId;
		public readonly Guid StudyInstanceId;
		public readonly object StudyTag;

		public StudyExtendedData(long hostedStudyInstanceId, Guid studyInstanceId, object studyTag)
		{
			HostedStudyInstanceId = hostedStudyInstanceId;
			StudyInstanceId = studyInstanceId;
			StudyTag = studyTag;
		}
	}
}
