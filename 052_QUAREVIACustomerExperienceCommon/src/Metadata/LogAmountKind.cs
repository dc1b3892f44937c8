/*
 * Units for a log amount; Lines is zero, the default.
 */
namespace QUAREVIA.CustomerExperience.Common.Metadata
{
	public enum LogAmountKind
	{
		Lines = 0,
		Kilobytes = 1,
		Megabytes = 2,
	}
}
