namespace QUAREVIA.Monitor.UI.Domain
{
	using System;
	using System.Threading;

	using QUAREVIA.Framework.Core.Utility;

	/// <summary>
	/// <see cref="LockObject"/> should be used with "using" statement.
	/// e.g.: using (new LockObject(...)) {}
	/// Dispose() method is only used for unlocking the object.
	/// </summary>
	public sealed class LockObject : IDisposable
	{
		public LockObject(ThreadStart unlockAction)
		{
			// A null unlock action is rejected here, so Dispose never runs without one.
			_unlockAction = QUAREVIAUtils.EnsureArgumentNotNull(unlockAction, "unlockAction");
		}

		#region IDisposable Members

		/// <summary>
		/// The unlock action runs at most once; a second Dispose does nothing because the action is
		/// cleared after the first call.
		/// </summary>
		void IDisposable.Dispose()
		{
			if (_unlockAction != null)
			{
				_unlockAction();
				_unlockAction = null;
			}
		}

		#endregion

		private ThreadStart _unlockAction;
	}
}
