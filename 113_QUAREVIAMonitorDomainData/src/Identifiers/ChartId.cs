/*
 * Chart identifier over EntityId. It can make a new Guid, read one from an archive, copy the Guid
 * of any EntityId, or wrap a given Guid (internal).
 */
using System;
using System.Diagnostics;
using QUAREVIA.Framework.Domain.DataContract;

namespace QUAREVIA.Monitor.Domain.Data.Identifiers
{
	[DebuggerStepThrough]
	public sealed class ChartId : EntityId
	{
		public ChartId()
		{
		}

		public ChartId(IBitReader archive)
			: base(archive)
		{
		}

		public ChartId(EntityId chartId)
			: base(chartId)
		{
		}

		internal ChartId(Guid id)
			: base(id)
		{
		}
	}
}
