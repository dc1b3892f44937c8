using System;

namespace QUAREVIA.Messaging.Service.ClientContract.Events
{
	public class LocalPreferencesChangedEventArgs : EventArgs
	{
		private readonly IMessageCenterLocalPreferences _oldLocalPreferences;
		private readonly IMessageCenterLocalPreferences _localPreferences;
		
		/// <summary>
		/// The new preferences come first and the old ones second. Both have the same type, so
		/// swapping them at a call site still compiles.
		/// </summary>
		public LocalPreferencesChangedEventArgs(IMessageCenterLocalPreferences localPreferences, IMessageCenterLocalPreferences oldLocalPreferences)
		{
			_localPreferences = localPreferences;
			_oldLocalPreferences = oldLocalPreferences;
		}
		
		public IMessageCenterLocalPreferences LocalPreferences { get { return _localPreferences; } }
		public IMessageCenterLocalPreferences OldLocalPreferences { get { return _oldLocalPreferences; } }
	}
}
