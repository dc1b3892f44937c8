using QUAREVIA.CustomerExperience.Common.Configuration;

namespace QUAREVIA.CustomerExperience.Common.Instructions
{
	/// <summary>
	/// Makes the instructions of a configuration set from their configurations.
	/// </summary>
	public static class InstructionFactory
	{
		/// <summary>
		/// Makes the condition of a filter configuration.
		/// </summary>
		public static FilterInstruction CreateFilterInstruction(FilterConfigurationBase configuration)
		{
			return new FilterInstruction(configuration);
		}

		/// <summary>
		/// Makes the study of an aggregation configuration.
		/// </summary>
		public static BaseAggregationInstruction CreateAggregationInstruction(AggregationConfiguration configuration)
		{
			return new BaseAggregationInstruction(configuration);
		}
	}
}
