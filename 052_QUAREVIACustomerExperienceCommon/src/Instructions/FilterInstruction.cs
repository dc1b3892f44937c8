using System;

using QUAREVIA.CustomerExperience.Common.Configuration;

namespace QUAREVIA.CustomerExperience.Common.Instructions
{
	/// <summary>
	/// A condition: passes on the values of its input that its filter configuration keeps.
	/// </summary>
	[Serializable]
	public class FilterInstruction : BaseFilterOrAggregationInstruction
	{
		/// <summary>
		/// Initializes the instruction from its filter configuration.
		/// </summary>
		public FilterInstruction(FilterConfigurationBase configuration)
			: base(configuration)
		{
		}
	}
}
