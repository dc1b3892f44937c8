/*
 * Event arguments that carry a sequence of DataElement values, stored by reference exactly as
 * passed in.
 */
using System;
using System.Collections.Generic;

namespace QUAREVIA.CustomerExperience.Common
{
	public class AgentPluginEventArgs : EventArgs
	{
		#region Data members
		public readonly IEnumerable<DataElement> Data;
		#endregion

		#region Constructors
		public AgentPluginEventArgs(IEnumerable<DataElement> data)
		{
			this.Data = data;
		}
		#endregion
	}
}
