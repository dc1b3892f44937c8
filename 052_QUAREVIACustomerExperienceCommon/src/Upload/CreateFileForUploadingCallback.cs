/*
 * Callback taking one BitsTransferInfo argument; it returns nothing to callers.
 */
namespace QUAREVIA.CustomerExperience.Common.Upload
{
	public delegate void CreateFileForUploadingCallback(BitsTransferInfo bitsTransferInfo);
}
