/*
 * Label identifier over EntityId: a new Guid, one read from an archive, or a copy of another
 * LabelId.
 */
using QUAREVIA.Framework.Domain.DataContract;

namespace QUAREVIA.Monitor.Domain.Data.Identifiers
{
	public sealed class LabelId : EntityId
	{
		public LabelId()
		{
		}

		public LabelId(IBitReader archive)
			: base(archive)
		{
		}

		public LabelId(LabelId labelId) : base(labelId)
		{
		}
	}
}
