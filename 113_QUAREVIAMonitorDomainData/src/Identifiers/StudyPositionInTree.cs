/*
 * EntityId subtype for study positions. It equals only another StudyPositionInTree with the same
 * Guid, and its constructor that takes a raw Guid is internal.
 */
using System;
using System.Diagnostics;
using QUAREVIA.Framework.Domain.DataContract;

namespace QUAREVIA.Monitor.Domain.Data.Identifiers
{
	[DebuggerStepThrough]
	public sealed class StudyPositionInTree : EntityId
	{
		public StudyPositionInTree()
		{
		}

		public StudyPositionInTree(IBitReader archive) : base(archive)
		{
		}

		public StudyPositionInTree(StudyPositionInTree studyPositionInTree)
			: base(studyPositionInTree)
		{
		}

		internal StudyPositionInTree(Guid id)
			: base(id)
		{
		}
	}
}
