/*
 * Identifier type for option entities. Only this assembly can build one from a known Guid; other
 * code creates, copies or deserializes it.
 */
using QUAREVIA.Framework.Domain.DataContract;
using System;

namespace QUAREVIA.Options.OptionWindow.Domain
{
	public sealed class OptionEntityId : EntityId
	{
		public OptionEntityId()
			:
			base()
		{
		}

		public OptionEntityId(IBitReader archive)
			:
			base(archive)
		{
		}

		public OptionEntityId(EntityId optionEntityId)
			:
			base(optionEntityId)
		{
		}

		internal OptionEntityId(Guid id)
			:
			base(id)
		{
		}
	}
}
