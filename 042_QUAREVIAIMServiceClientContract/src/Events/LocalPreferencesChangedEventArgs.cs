/*
 * Holds the local preferences from before and after a change. Note that the constructor takes the
 * new value first and the old one second.
 */
using System;

namespace QUAREVIA.IM.Service.ClientContract.Events
{
	public class LocalPreferencesChangedEventArgs : EventArgs
	{
		private IIMLocalPreferences _oldLocalPreferences;
		private IIMLocalPreferences _localPreferences;

		public LocalPreferencesChangedEventArgs( IIMLocalPreferences localPreferences, IIMLocalPreferences oldLocalPreferences )
		{
			// Neither value is checked, so either may be null.
			_localPreferences = localPreferences;
			_oldLocalPreferences = oldLocalPreferences;
		}

		public IIMLocalPreferences LocalPreferences
		{
			get { return _localPreferences; }
		}

		public IIMLocalPreferences OldLocalPreferences
		{
			get { return _oldLocalPreferences; }
		}
	}
}
