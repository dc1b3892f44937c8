/*
 * Callback type that is handed an unsubscribable item to release.
 */
using QUAREVIA.Framework.Domain.DataContract.Observers;

namespace QUAREVIA.Framework.Service.CdpClient.Observers
{
	public delegate void ReleaseDelegate(IUnsubscribable unsubscribable);
}
