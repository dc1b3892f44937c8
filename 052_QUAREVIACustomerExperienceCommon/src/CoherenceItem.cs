/*
 * Holds four readonly values describing an item that a configuration action touches, and renders
 * them for display as a bracketed category label followed by the name. The label comes from the
 * runtime type of ItemType, not from any stored category.
 */
using QUAREVIA.CustomerExperience.Common.Instructions;

namespace QUAREVIA.CustomerExperience.Common
{
	/// <summary>
	/// Represents an item affected by a potential action that can be performed with an agent plugin configuration.
	/// </summary>
	public class CoherenceItem
	{
		#region Data fields
		public readonly string InputName;
		public readonly string OutputName;
		public readonly string Name;
		public readonly object ItemType;
		#endregion

		#region Constructors
		public CoherenceItem(string inputName, string outputName, string name, object itemType)
		{
			this.InputName = inputName;
			this.OutputName = outputName;
			this.Name = name;
			this.ItemType = itemType;
		}

		public override string ToString()
		{
			return string.Format("[{0}]: {1}", getInstructionType(this.ItemType), this.Name);
		}

		/// <summary>
		/// Checks run in a fixed order and the first match wins, so a type that matches several
		/// checks gets the earliest label. A null item fails every is test and gets the unknown
		/// label. Example: a FilterInstruction named Limit prints "[Condition]: Limit".
		/// </summary>
		private static string getInstructionType(object item)
		{
			if (item is IAgentPluginConfiguration)
				return "Capture element";
			if (item is BaseAggregationInstruction)
				return "Study";
			if (item is FilterInstruction)
				return "Condition";
			if (item is ActionInstruction)
				return "Condition Alert";
			return "Unknown agent formula type";
		}
		#endregion
	}
}
