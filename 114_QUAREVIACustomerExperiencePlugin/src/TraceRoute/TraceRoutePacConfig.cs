/*
 * Configuration for the trace route component: a list of trigger rules, each of which names the
 * output element it produces.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using QUAREVIA.CustomerExperience.Common;
using QUAREVIA.CustomerExperience.Common.ComponentModel;
using QUAREVIA.CustomerExperience.Common.Configuration;
using QUAREVIA.Framework.Domain.Data.ComponentModel;

namespace QUAREVIA.CustomerExperience.Plugins.TraceRoute
{
	[Serializable]
	public class TraceRoutePacConfig : AgentPluginConfigurationBase
	{
		/// <summary>
		/// Edited in place through Rules, which has no setter.
		/// </summary>
		private List<TraceRouteTriggerRule> _traceRouteRules = new List<TraceRouteTriggerRule>();

		private TraceRoutePacConfig()
		{}

		public TraceRoutePacConfig(int id, int configurationSetID, int pluginID):
			base(id, configurationSetID, pluginID)
		{}

		public override IEnumerable<string> DataElements
		{
			get
			{
				// Gives one element name per rule from its OutputElementName. Select is deferred,
				// so the names reflect the rules when they are enumerated, and two rules with the
				// same output name give duplicate names.
				return Rules.Select(x => GetDataElementName(this, x.OutputElementName));
			}
		}

		[DisplayName("Rules")]
		[Description("Trace Route triggering rules.")]
		[TypeConverter(typeof(EditableCollectionConverter))]
		[Category("Basic Information")]
		[EditorAppearance(HtmlEncode = false)]
		public List<TraceRouteTriggerRule> Rules
		{
			get { return _traceRouteRules; }
		}
	}
}
