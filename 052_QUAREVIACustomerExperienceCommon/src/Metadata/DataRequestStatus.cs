/*
 * Four byte-backed request states; Issued is zero, so the default.
 */
using System.ComponentModel;

namespace QUAREVIA.CustomerExperience.Common.Metadata
{
	public enum DataRequestStatus : byte
	{
		Issued = 0,
		[Description("In Progress")]
		InProgress = 1,
		Success = 2,
		Error = 3,
	}
}
