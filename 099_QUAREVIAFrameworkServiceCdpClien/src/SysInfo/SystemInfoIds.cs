/*
 * Flags choosing system info values; there is no None member, so zero has no name.
 */
using System;

namespace QUAREVIA.Framework.Service.CdpClientContract.SysInfo
{
	[Flags]
	public enum SystemInfoIds
	{
		ConsolidationState = 1 << 0,
		LineTimeHiRes = 1 << 1,
		UtcTime = 1 << 2,
	}
}
