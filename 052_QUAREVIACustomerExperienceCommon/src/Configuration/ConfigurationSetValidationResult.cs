using System;
using System.Collections.Generic;
using System.Linq;

namespace QUAREVIA.CustomerExperience.Common.Configuration
{
	/// <summary>
	/// What the validation of a configuration set found: items whose input nothing issues,
	/// outputs issued under one name by several items, and loops of items feeding each other.
	/// Kept as text so that it travels with the configuration set.
	/// </summary>
	[Serializable]
	public class ConfigurationSetValidationResult
	{
		private readonly string[] _incompleteChains;
		private readonly string[] _ambiguousOutputs;
		private readonly string[] _loops;

		/// <summary>
		/// Initializes the result.
		/// </summary>
		public ConfigurationSetValidationResult(IEnumerable<CoherenceItem> incompleteChains,
			IEnumerable<Pair<CoherenceItem>> ambiguousInputOutputList, IEnumerable<IEnumerable<CoherenceItem>> loops)
		{
			_incompleteChains = incompleteChains.Select(item => item.ToString()).ToArray();
			_ambiguousOutputs = ambiguousInputOutputList.Select(pair => string.Format("{0} / {1}", pair.First, pair.Second)).ToArray();
			_loops = loops.Select(loop => string.Join(" -> ", loop.Select(item => item.ToString()).ToArray())).ToArray();
		}

		/// <summary>
		/// Gets whether an agent can process the set: no output is issued by several items and no
		/// items feed each other in a loop. Unlinked items only leave their part idle.
		/// </summary>
		public bool AgentCanProcess
		{
			get { return _ambiguousOutputs.Length == 0 && _loops.Length == 0; }
		}

		/// <summary>
		/// Gets whether the set has no fault at all.
		/// </summary>
		public bool Valid
		{
			get { return AgentCanProcess && _incompleteChains.Length == 0; }
		}

		public override string ToString()
		{
			return string.Format("Unlinked: [{0}]; ambiguous outputs: [{1}]; loops: [{2}]",
				string.Join("; ", _incompleteChains), string.Join("; ", _ambiguousOutputs), string.Join("; ", _loops));
		}
	}
}
