/*
 * Carries the preferences as they are after a change. Null throws ArgumentNullException, so
 * Preferences is never null for handlers.
 */
using System;
using QUAREVIA.IM.Domain.Data;

namespace QUAREVIA.IM.Service.ClientContract.Events
{
	public class PreferencesChangedEventArgs : EventArgs
	{
		private IMPreferences _preferences;

		public PreferencesChangedEventArgs( IMPreferences preferences )
		{
			if( preferences == null )
				throw new ArgumentNullException( "preferences" );

			_preferences = preferences;
		}

		public IMPreferences Preferences
		{
			get { return _preferences; }
		}
	}
}
