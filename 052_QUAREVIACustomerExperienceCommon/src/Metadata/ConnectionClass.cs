/*
 * Two members numbered from 1; default 0 matches neither.
 */
namespace QUAREVIA.CustomerExperience.Common.Metadata
{
	public enum ConnectionClass
	{
		External = 1,
		Internal = 2,
	}
}
