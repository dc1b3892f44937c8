/*
 * Identifier type for strikes, equal only to other StrikeId instances holding the same Guid.
 */
using QUAREVIA.Framework.Domain.DataContract;

namespace QUAREVIA.Options.OptionWindow.Domain
{
	public sealed class StrikeId : EntityId
	{
		public StrikeId()
			:
			base()
		{
		}

		public StrikeId(IBitReader archive)
			:
			base(archive)
		{
		}

		public StrikeId(EntityId strikeId)
			:
			base(strikeId)
		{
		}
	}
}
