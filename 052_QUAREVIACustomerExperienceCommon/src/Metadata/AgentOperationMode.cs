/*
 * Two byte-backed modes with NamedEnumConverter attached; Permanently is zero, so
 * default(AgentOperationMode) yields it.
 */
using QUAREVIA.Framework.Domain.Data;
using System.ComponentModel;

namespace QUAREVIA.CustomerExperience.Common.Metadata
{
	[TypeConverter(typeof(NamedEnumConverter))]
	public enum AgentOperationMode : byte
	{
		Permanently = 0,
		[Description("By Schedule")]
		BySchedule = 1,
	}
}
