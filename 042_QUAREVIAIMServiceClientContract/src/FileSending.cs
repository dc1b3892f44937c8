/*
 * Callback type that SendFile uses to report file-sending progress and state.
 */
using QUAREVIA.IM.Service.ClientContract.Events;

namespace QUAREVIA.IM.Service.ClientContract
{
	public delegate void FileSending( object sender, FileSendingStateEventArgs e );
}
