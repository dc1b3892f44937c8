/*
 * Holds one versioning entry as public fields, with no behavior of its own.
 */
namespace QUAREVIA.Metadata.System.Provisioning.DB.Domain
{
	public class VersioningInfo
	{
		public string Version;
		public string Location;
		public int Key;
		public bool IsActive;
		public string Note;
	}
}
