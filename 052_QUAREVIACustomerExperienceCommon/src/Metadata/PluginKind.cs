/*
 * Two byte-backed plugin kinds from 1; default 0 matches neither.
 */
namespace QUAREVIA.CustomerExperience.Common.Metadata
{
	public enum PluginKind : byte
	{
		AgentPlugin = 1,
		ActionPlugin = 2,
	}
}
