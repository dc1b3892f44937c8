using System;
using QUAREVIA.Messaging.Service.ClientContract.Events;

namespace QUAREVIA.Messaging.Service.ClientContract
{
	public interface IPreferencesManager
	{
		IMessageCenterLocalPreferences GetLocalPreferences();
		
		void SetLocalPreferences(IMessageCenterLocalPreferences preferences);
		
		/// <summary>
		/// Handlers get both the new and the old preferences, so they can compare single settings.
		/// </summary>
		event EventHandler<LocalPreferencesChangedEventArgs> LocalPreferencesChanged;

		void SetLocalConfigPath(string path);
	}
}
