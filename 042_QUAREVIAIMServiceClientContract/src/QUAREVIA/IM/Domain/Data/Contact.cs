using System;

namespace QUAREVIA.IM.Domain.Data
{
	/// <summary>
	/// A roster entry of the messenger: the contact's user name, the name shown for it, its roster
	/// group, its last known status and whether the user blocked it. A contact never changes; the
	/// contact manager replaces it with a new one when one of these changes.
	/// </summary>
	[Serializable]
	public sealed class Contact
	{
		private readonly string _userId;
		private readonly string _displayName;
		private readonly string _group;
		private readonly UserStatus _status;
		private readonly bool _blocked;

		public Contact( string userId, string displayName, string group, UserStatus status, bool blocked )
		{
			_userId = userId;
			_displayName = displayName;
			_group = group;
			_status = status;
			_blocked = blocked;
		}

		/// <summary>
		/// The user name of the contact's XMPP account (the part before '@').
		/// </summary>
		public string UserId
		{
			get { return _userId; }
		}

		public string DisplayName
		{
			get { return _displayName; }
		}

		/// <summary>
		/// The roster group; empty when the contact is in no group.
		/// </summary>
		public string Group
		{
			get { return _group; }
		}

		public UserStatus Status
		{
			get { return _status; }
		}

		public bool Blocked
		{
			get { return _blocked; }
		}
	}
}
