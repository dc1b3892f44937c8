/*
 * Holds the fixed interface identifiers that tag the contract's COM interfaces, plus three path
 * tag strings.
 */
using System.Runtime.InteropServices;

namespace QUAREVIA.Framework.Service.ApplicationControllerContract
{
	[ComVisible(false)]
	public static class Constants
	{
		/// <summary>
		/// Must stay const, because Guid attribute arguments need compile-time constants.
		/// </summary>
		public const string ExtAppControllerInterfaceGuid = "DC2D292B-D5B7-4a41-B5FC-600BB68B0608";
		public const string ExtAppControllerCallbackInterfaceGuid = "00BC1B34-8618-42bc-83FE-6A70FB736928";

		public static readonly string ConfigPathTag = "/cfg:";
		public static readonly string LogPathTag = "/log:";
		public static readonly string SoundsPathTag = "/snd:";
	}
}
