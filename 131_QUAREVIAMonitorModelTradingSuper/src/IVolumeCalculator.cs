/*
 * Turns a collection of volume entries and a price into one optional decimal volume.
 */
using System.Collections.Generic;
using QUAREVIA.Framework.Service.CdpClientContract.Dom;

namespace QUAREVIA.Monitor.Model.TradingSupervisorContract
{
	public interface IVolumeCalculator
	{
		decimal? Calculate(IEnumerable<VolumeData> volumeCollection, double price);
	}
}
