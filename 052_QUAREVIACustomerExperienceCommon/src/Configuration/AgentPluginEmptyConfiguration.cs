/*
 * Supplies a placeholder plug-in configuration whose three identifiers are all int.MinValue and
 * whose IsConfigured flag is false, together with a nested plug-in type whose Start and Stop do
 * nothing.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace QUAREVIA.CustomerExperience.Common.Configuration
{
	/// <summary>
	/// To be removed.
	/// </summary>
	[Serializable()]
	[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling",
		Justification = "Must be removed.")]
	internal sealed class AgentPluginEmptyConfiguration : AgentPluginConfigurationBase
	{
		private const int FAKE_AGENT_PLUGIN_CONFIGURATION_ID = int.MinValue;
		private const int FAKE_CONFIGURATION_SET_ID = int.MinValue;
		private const int FAKE_PLUGIN_ID = int.MinValue;

		public AgentPluginEmptyConfiguration() : base(FAKE_AGENT_PLUGIN_CONFIGURATION_ID, FAKE_CONFIGURATION_SET_ID,
			FAKE_PLUGIN_ID)
		{
			// Cleared after the base constructor has run, so code that reads IsConfigured can tell
			// this placeholder apart.
			IsConfigured = false;
		}

		/// <summary>
		/// The descriptor gives the nested plug-in a display name and names
		/// AgentPluginConfigurationBase as its common configuration type.
		/// </summary>
		[ComponentDescription(-1, "Not configured plug-in", CommonConfigurationType = typeof(AgentPluginConfigurationBase))]
		public class NotConfiguredPlugin : BaseAgentPlugin
		{
			/// <summary>
			/// <see cref="BaseAgentPlugin.Start"/>.
			/// </summary>
			/// <param name="config">Not used.</param>
			public override void Start(IAgentPluginConfiguration config)
			{
			}

			/// <summary>
			/// <see cref="BaseAgentPlugin.Stop"/>.
			/// </summary>
			public override void Stop()
			{
			}
		}
	}
}
