/*
 * A runnable component that raises a Refresh event with EventArgs.
 */
using System;
using QUAREVIA.Framework.Core.ComponentsContract;

namespace QUAREVIA.Framework.Service.CdpClientContract.Refreshing
{
	public interface IRefreshNotifier : IRunnableComponent
	{
		event EventHandler<EventArgs> Refresh;
	}
}
