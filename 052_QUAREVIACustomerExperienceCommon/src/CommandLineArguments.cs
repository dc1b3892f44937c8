namespace QUAREVIA.CustomerExperience.Common
{
	/// <summary>
	/// Names of the <c>name=value</c> command line arguments the agent launcher gives to the agent
	/// service.
	/// </summary>
	public static class CommandLineArguments
	{
		/// <summary>
		/// Full path of the QUAREVIA IC executable whose folders the agent uses.
		/// </summary>
		public const string QuareviaExePath = "QuareviaExePath";

		/// <summary>
		/// Data operation mode (<see cref="AgentDataOperationMode"/>) the user allowed.
		/// </summary>
		public const string DataOperationMode = "DataOperationMode";

		/// <summary>
		/// Folder that holds the agent's configuration, logs and artifacts when it runs outside
		/// QUAREVIA IC.
		/// </summary>
		public const string AgentHomeDirectory = "AgentHomeDirectory";
	}
}
