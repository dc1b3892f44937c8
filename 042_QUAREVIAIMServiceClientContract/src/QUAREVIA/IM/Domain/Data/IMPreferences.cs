using System;

namespace QUAREVIA.IM.Domain.Data
{
	/// <summary>
	/// The messenger's preferences kept on the user's machine as XML (XmlSerializer), so every
	/// value is a public read/write property and there is a constructor without arguments.
	/// </summary>
	[Serializable]
	public class IMPreferences : ICloneable
	{
		private bool _showStatusChangedPopup;
		private string _displayName = string.Empty;
		private int _afkMacroDelayMinutes;
		private bool _afkMacroEnabled;
		private bool _availableStatus = true;

		public IMPreferences()
		{
		}

		public IMPreferences( bool showStatusChangedPopup, string displayName, int afkMacroDelayMinutes, bool afkMacroEnabled )
		{
			_showStatusChangedPopup = showStatusChangedPopup;
			_displayName = displayName;
			_afkMacroDelayMinutes = afkMacroDelayMinutes;
			_afkMacroEnabled = afkMacroEnabled;
		}

		public bool ShowStatusChangedPopup
		{
			get { return _showStatusChangedPopup; }
			set { _showStatusChangedPopup = value; }
		}

		/// <summary>
		/// The name other users see for this user.
		/// </summary>
		public string DisplayName
		{
			get { return _displayName; }
			set { _displayName = value; }
		}

		public int AfkMacroDelayMinutes
		{
			get { return _afkMacroDelayMinutes; }
			set { _afkMacroDelayMinutes = value; }
		}

		public bool AfkMacroEnabled
		{
			get { return _afkMacroEnabled; }
			set { _afkMacroEnabled = value; }
		}

		/// <summary>
		/// Whether the user starts a session as available (else as not available).
		/// </summary>
		public bool AvailableStatus
		{
			get { return _availableStatus; }
			set { _availableStatus = value; }
		}

		public object Clone()
		{
			return MemberwiseClone();
		}
	}
}
