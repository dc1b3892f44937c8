/*
 * Gets and sets both the shared preferences and the local preferences, and exposes a changed event
 * for each kind. The path to the local configuration is set through its own method.
 */
using QUAREVIA.IM.Domain.Data;
using QUAREVIA.IM.Service.ClientContract.Events;

namespace QUAREVIA.IM.Service.ClientContract
{
	public interface IPreferencesManager
	{
		IMPreferences GetPreferences();

		void SetPreferences( IMPreferences preferences );

		IIMLocalPreferences GetLocalPreferences();

		void SetLocalPreferences( IIMLocalPreferences preferences );

		event System.EventHandler<PreferencesChangedEventArgs> PreferencesChanged;

		event System.EventHandler<LocalPreferencesChangedEventArgs> LocalPreferencesChanged;

		void SetLocalConfigPath( string path );
	}
}
