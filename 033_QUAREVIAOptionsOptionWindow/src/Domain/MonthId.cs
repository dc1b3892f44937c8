/*
 * Identifier type for months; because of EntityId's type check it never equals another EntityId
 * subclass, even one with the same Guid.
 */
using QUAREVIA.Framework.Domain.DataContract;

namespace QUAREVIA.Options.OptionWindow.Domain
{
	public sealed class MonthId : EntityId
	{
		public MonthId() : base()
		{
		}

		public MonthId(IBitReader archive) : base(archive)
		{
		}

		public MonthId(EntityId monthId) : base(monthId)
		{
		}
	}
}
