using System;

namespace QUAREVIA.Trading.UI.ParametersContract
{
	/// <summary>
	/// The pattern field starts empty rather than null, so a handler that sets nothing hands back
	/// an empty pattern.
	/// </summary>
	public class ExecutionPatternRequestedEventArgs : EventArgs
	{
		/// <summary>
		/// This string represents an execution pattern.
		/// </summary>
		public string ExecutionPattern = string.Empty;
	}
}
