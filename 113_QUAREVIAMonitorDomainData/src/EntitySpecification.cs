/*
 * Base naming record. The name, short name and long name must be non-null and non-empty, as
 * checked by EnsureArgumentNotNullOrEmpty, and the description passes through StringUtil.Trim.
 * Subclasses add a type field.
 */
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Monitor.Domain.Data
{
	public class EntitySpecification
	{
		public EntitySpecification(string name, string shortName, string longName, string description)
		{
			Name = name.EnsureArgumentNotNullOrEmpty("name");
			ShortName = shortName.EnsureArgumentNotNullOrEmpty("shortName");
			LongName = longName.EnsureArgumentNotNullOrEmpty("longName");
			Description = StringUtil.Trim(description);
		}

		public string Name { get; private set; }

		public string LongName { get; private set; }

		public string ShortName { get; private set; }

		public string Description { get; private set; }
	}
}
