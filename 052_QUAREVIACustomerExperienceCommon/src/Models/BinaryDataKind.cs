/*
 * Implicit values 0 to 2; None, zero, is the default.
 */
namespace QUAREVIA.CustomerExperience.Common.Models
{
	public enum BinaryDataKind
	{
		None,
		BytesArray,
		FilePath,
	}
}
