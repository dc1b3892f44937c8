/*
 * Error reporting choices; NotDefined is 0, so an unset value reads as NotDefined.
 */
namespace QUAREVIA.Framework.Service.CdpClientContract.Label
{
	public enum ErrorMode
	{
		NotDefined = 0,

		NoErrors,

		NotifyAboutDataIntegrityProblems,

		ErrorIfCompletedBeforeFirstData,

		ReturnLittleInfoNews,
	}
}
