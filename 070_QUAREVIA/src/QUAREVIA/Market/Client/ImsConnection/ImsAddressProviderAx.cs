using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Interop.Components;
using DotNetComponentsLib;
using System.Threading;
using System.Windows.Forms;

namespace QUAREVIA.Market.Client.ImsConnection
{
	/// <summary>ActiveX wrapper class for IMS address resolution.</summary>
	/// <remarks>Allows to ask LoginServer for appropriate balance client.</remarks>
	public sealed class ImsAddressProviderAx : FeedbackAxBase<IImsAddressProviderAxCallback>, IImsAddressProviderAx, IImsAddressProvider
	{
		#region Constructor

		/// <summary>Class constructor.</summary>
		public ImsAddressProviderAx()
		{
			// Registers this instance as the IImsAddressProvider for other components, so it can
			// be looked up as soon as it is constructed.
			ComponentManagerAx.RegisterExternalComponent(typeof(IImsAddressProvider), this);
		}
		
		#endregion
		#region IImsAddressProvider members
		
		/// <summary>Raised when IMS transport components switched to a different balance client.</summary>
		public event System.EventHandler<BalanceClientCompleteEventArgs> BalanceClientCompleted;
		/// <summary>Raised in case of login server error.</summary>
		public event System.EventHandler<LoginServerRequestErrorEventArgs> LoginServerRequestErrorOccurred;

		/// <summary>Resolves the balance client server from the login server.</summary>
		/// <param name="differentLocation">Indicates request for a different location, otherwise the same location.</param>
		public void TellLoginServerBalanceClient(bool differentLocation)
		{
			// Use SynchronizationContext of the dispatcher thread.
			_context.Post(a => tellLoginServerBalanceClientVoidReturn(differentLocation), null);
		}

		/// <summary>
		/// Always returns false, so this provider never asks for a failover to be cancelled.
		/// </summary>
		public bool ShouldCancelFailover()
		{
			return false;
		}

		#endregion
		#region IImsAddressProviderAxCallback members

		/// <summary>Event raising method accessible from the dispatcher thread.</summary>
		public void OnBalanceClientComplete(int serverType, string address)
		{
			Log.Info("OnBalanceClientComplete: '{0}'; '{1}'", serverType, address);
			// Handlers run synchronously on the thread that invoked this callback.
			EventsHelper.InvokeEventHandler(BalanceClientCompleted, this, new BalanceClientCompleteEventArgs(serverType, address));
		}
		/// <summary>Event raising method accessible from the dispatcher thread.</summary>
		public void OnLoginServerRequestError(int errorId, string errorString)
		{
			Log.Info("OnLoginServerRequestError: '{0}'; '{1}'", errorId, errorString);
			EventsHelper.InvokeEventHandler(LoginServerRequestErrorOccurred, this, new LoginServerRequestErrorEventArgs(errorId, errorString));
		}

		#endregion
		#region Private methods
		
		// Compile doesn't allow to use C# lambda-expression where ByRef method argument
		// is referenced inside the lambda body. Use a separate method uncapable of ByRef.
		private void tellLoginServerBalanceClientVoidReturn(bool differentLocation)
		{
			try
			{
				// With no callback the request is dropped without a log entry or an event.
				if (Callback != null)	// Callback could be empty (e.g. stubbed in unit tests).
				{
					// Runs on the thread of the Windows Forms context that the request was posted
					// to, not on the caller's thread.
					bool result = Callback.TellLoginServerBalanceClient(bDifferentLocation: differentLocation);
					Log.Info("'TellLoginServerBalanceClient' returned {0}.", result);
				}
			}
			catch (System.Exception x)
			{
				Log.Warn(x, "Failed to call 'TellLoginServerBalanceClient'.");
				// Because the call was posted asynchronously, this rethrow surfaces on the
				// context's thread and never reaches the caller of TellLoginServerBalanceClient.
				throw;
			}
		}
		
		#endregion
		#region Private fields
		
		/// <summary>Allows to call COM interface from arbitrary thread.</summary>
		private readonly SynchronizationContext _context = new WindowsFormsSynchronizationContext();

		#endregion
	}
}
