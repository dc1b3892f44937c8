/*
 * Bit flags picking which DOM values a subscription returns. Each member takes its own bit, from 0
 * to 10.
 */
using System;

namespace QUAREVIA.Framework.Service.CdpClientContract.Dom
{
	[Flags]
	public enum DomValueId
	{
		None = 0,
		Time = 1 << 0,
		Price = 1 << 1,
		Type = 1 << 2,
		Volume = 1 << 3,
		OrderId = 1 << 4,
		OrderIdStr = 1 << 5,
		OrderVolume = 1 << 6,
		OrderContributorId = 1 << 7,
		IsOrderImplied = 1 << 8,
		OrderTime = 1 << 9,
		Market = 1 << 10,
		/// <summary>
		/// A new flag must be added here too, or All will omit it.
		/// </summary>
		All = Time | Price | Type | Volume | OrderId | OrderIdStr |
			OrderVolume | OrderContributorId | IsOrderImplied | OrderTime | Market,
	}
}
