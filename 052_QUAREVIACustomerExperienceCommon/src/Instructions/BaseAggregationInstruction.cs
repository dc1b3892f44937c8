using System;

using QUAREVIA.CustomerExperience.Common.Configuration;

namespace QUAREVIA.CustomerExperience.Common.Instructions
{
	/// <summary>
	/// A study: aggregates the values of its input by time or by count as its aggregation
	/// configuration says.
	/// </summary>
	[Serializable]
	public class BaseAggregationInstruction : BaseFilterOrAggregationInstruction
	{
		/// <summary>
		/// Initializes the instruction from its aggregation configuration.
		/// </summary>
		public BaseAggregationInstruction(AggregationConfiguration configuration)
			: base(configuration)
		{
		}
	}
}
