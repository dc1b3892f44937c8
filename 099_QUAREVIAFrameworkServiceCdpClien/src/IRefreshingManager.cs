/*
 * Starts and stops refreshing, raising events as a refresh begins and ends.
 */
using System;

namespace QUAREVIA.Framework.Service.CdpClientContract
{
	public interface IRefreshingManager
	{
		void Start();

		void Stop();

		event EventHandler RefreshStarted;

		event EventHandler RefreshFinished;
	}
}
