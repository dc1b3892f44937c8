using System;
using System.Collections.Generic;

using QUAREVIA.CustomerExperience.Common.Configuration;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.CustomerExperience.Common.Instructions
{
	/// <summary>
	/// A condition alert: an action that the events of its configuration (data element names)
	/// trigger.
	/// </summary>
	[Serializable]
	public class ActionInstruction
	{
		private readonly ActionConfigurationRaw _configuration;

		/// <summary>
		/// Initializes the instruction from its stored action configuration.
		/// </summary>
		public ActionInstruction(ActionConfigurationRaw configuration)
		{
			_configuration = configuration.EnsureArgumentNotNull("configuration");
		}

		/// <summary>
		/// Gets the name of the condition alert.
		/// </summary>
		public string Name
		{
			get { return _configuration.Name; }
		}

		/// <summary>
		/// Gets the names of the data elements whose events trigger the action; read from the
		/// action's own configuration, so it throws when that can't be restored.
		/// </summary>
		public IEnumerable<string> DataElements
		{
			get { return _configuration.GetActionConfiguration().GetDataElements(); }
		}

		public override bool Equals(object obj)
		{
			ActionInstruction that = obj as ActionInstruction;
			return that != null && Equals(_configuration, that._configuration);
		}

		public override int GetHashCode()
		{
			return _configuration.GetHashCode();
		}

		public override string ToString()
		{
			return _configuration.ToString();
		}
	}
}
