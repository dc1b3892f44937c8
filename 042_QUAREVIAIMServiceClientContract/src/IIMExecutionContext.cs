/*
 * Supplies a directory for sound files.
 */
using System.IO;
using System.Security.Principal;

namespace QUAREVIA.IM.Service.ClientContract
{
	public interface IIMExecutionContext
	{
		DirectoryInfo GetSoundsDirPath();
	}
}
