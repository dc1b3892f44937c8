using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Xml.Serialization;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Core.Utility.Exceptions;
using QUAREVIA.IM.Domain.Data;
using QUAREVIA.IM.Domain.Data.Protocol;
using QUAREVIA.IM.Service.ClientContract;
using QUAREVIA.IM.Service.ClientContract.Events;
using QUAREVIA.IM.Service.ClientContract.Exceptions;
using Coversant.SoapBox.Base;
using Coversant.SoapBox.Core.IQ.Private;
using Coversant.SoapBox.Core.IQ.Roster;
using Coversant.SoapBox.Core.IQ.vCard;
using Coversant.SoapBox.Core.Message;
using Coversant.SoapBox.Core.Presence;

namespace QUAREVIA.IM.Service.Client
{
	internal sealed partial class ContactManager : IContactManager
	{
		/// <summary> The package name in which a list of groups that currently do not have contacts a stored. </summary>
		private const string EMPTY_GROUPS_PACKAGE = "EMPTY_GROUPS";

		/// <summary> The namespace for the packages stored the server side. </summary>
		private const string PACKAGE_NAMESPACE = "QUAREVIA";

		/// <summary> The package name in which a list of contacts that are blocked from communications with a current user are stored. </summary>
		private const string BLOCKED_CONTACTS_LIST_PACKAGE = "BLOCKED_CONTACTS_LIST";

		private readonly object _syncRoot = new object();
		private readonly List<string> _typingUsers = new List<string>();
		private readonly List<string> _notSubscribedTo = new List<string>();
		private readonly List<string> _contactsAskingSubscription = new List<string>();
		private readonly Dictionary<string, Contact> _contacts = new Dictionary<string, Contact>();
		/// <summary>
		/// Group names are compared case-insensitively with the current culture. The empty string
		/// key holds contacts without a group, and the values are always null, so the dictionary
		/// acts as a set of names.
		/// </summary>
		private readonly Dictionary<string, string> _groups = new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase);
		private readonly IUserSession _session;
		private IContactManager _self;

		/// <summary> The package name in which a list of contacts whose display name has been changed by the user is stored. </summary>
		private const string RENAMED_CONTACTS_LIST_PACKAGE = "RENAMED_CONTACTS_LIST";

		/// <summary> Contains tracked yet contacts. </summary>
		private Dictionary<UserStatus, List<string>> _trackedContactStatuses;

		/// <summary> Holds the list of empty groups. </summary>
		private List<string> _emptyGroups = new List<string>();

		/// <summary> Holds the list of blocked contacts. </summary>
		private List<string> _blockedContacts = new List<string>();

		/// <summary> Holds the list of contacts whose user name has been changed by its owner. </summary>
		private List<string> _renamedContacts = new List<string>();

		private EventsHelperT<EventHandler<TypingNotificationEventArgs>> _typingNotificationEvent = new EventsHelperT<EventHandler<TypingNotificationEventArgs>>(safeInvokeErrorHandler);
		private EventsHelperT<EventHandler<ContactAskingToSubscribeEventArgs>> _contactAskingToSubscribe = new EventsHelperT<EventHandler<ContactAskingToSubscribeEventArgs>>(safeInvokeErrorHandler);
		private EventsHelperT<EventHandler<ContactStatusChangedEventArgs>> _contactStatusChanged = new EventsHelperT<EventHandler<ContactStatusChangedEventArgs>>(safeInvokeErrorHandler);
		private EventsHelperT<EventHandler<ContactAddedEventArgs>> _contactAdded = new EventsHelperT<EventHandler<ContactAddedEventArgs>>(safeInvokeErrorHandler);
		private EventsHelperT<EventHandler<ContactRemovedEventArgs>> _contactRemoved = new EventsHelperT<EventHandler<ContactRemovedEventArgs>>(safeInvokeErrorHandler);
		private EventsHelperT<EventHandler<ContactDisplayNameChangedEventArgs>> _contactDisplayNameChanged = new EventsHelperT<EventHandler<ContactDisplayNameChangedEventArgs>>(safeInvokeErrorHandler);

		public ContactManager(IUserSession session)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(session, nameof(session));
			// Holds this instance typed as the interface so the explicit interface members can be
			// called from inside the class.
			_self = this;
			// Tracking lists exist only for Available and Unavailable.
			_trackedContactStatuses = new Dictionary<UserStatus, List<string>>();
			_trackedContactStatuses.Add(UserStatus.Available, new List<string>());
			_trackedContactStatuses.Add(UserStatus.NotAvailable, new List<string>());
			_session = session;
			_session.ConnectionStatusChanged += sessionConnectionStatusChanged;
			initialize();
		}

		/// <summary> Gets a list of contacts asking subscription. </summary>
		string[] IContactManager.ContactsAskingSubscription
		{
			get
			{
				lock (_contactsAskingSubscription)
					return _contactsAskingSubscription.ToArray();				
			}
		}

		/// <summary> Adds/Removes an event handler that processes an event that is raised each time a new subscription request from contact is received. </summary>
		event EventHandler<ContactAskingToSubscribeEventArgs> IContactManager.ContactAskingToSubscribe
		{
			add
			{
				lock (_contactAskingToSubscribe)
					_contactAskingToSubscribe += value;
			}
			remove
			{
				lock (_contactAskingToSubscribe)
					_contactAskingToSubscribe -= value;
			}
		}

		/// <summary> Adds/Removes an event handler that processes an event that is raised when a contact has changed its status. </summary>
		event EventHandler<ContactStatusChangedEventArgs> IContactManager.ContactStatusChanged
		{
			add
			{
				lock (_syncRoot)
					_contactStatusChanged += value;
			}
			remove
			{
				lock (_syncRoot)
					_contactStatusChanged -= value;
			}
		}

		/// <summary> Adds/Removes an event handler that processes an event that is raised when a contact has changed his typing state. </summary>
		event EventHandler<TypingNotificationEventArgs> IContactManager.TypingNotification
		{
			add
			{
				lock (_typingNotificationEvent)
					_typingNotificationEvent += value;
			}
			remove
			{
				lock (_typingNotificationEvent)
					_typingNotificationEvent -= value;
			}
		}

		/// <summary> Adds/Removes an event handler that processes an event that is raised when a new contact has been added to the specified user's list of contacts. </summary>
		event EventHandler<ContactAddedEventArgs> IContactManager.ContactAdded
		{
			add
			{
				lock (_syncRoot)
					_contactAdded += value;
			}
			remove
			{
				lock (_syncRoot)
					_contactAdded -= value;
			}
		}

		/// <summary> Adds/Removes an event handler that processes an event that is raised when a contact has been removed from the specified user's list of contacts. </summary>
		event EventHandler<ContactRemovedEventArgs> IContactManager.ContactRemoved
		{
			add
			{
				lock (_syncRoot)
					_contactRemoved += value;
			}
			remove
			{
				lock (_syncRoot)
					_contactRemoved -= value;
			}
		}

		/// <summary> Adds/Removes an event handler that processes an event that is raised when a contact's user name has been changed. </summary>
		event EventHandler<ContactDisplayNameChangedEventArgs> IContactManager.ContactDisplayNameChanged
		{
			add
			{
				lock (_syncRoot)
					_contactDisplayNameChanged += value;
			}
			remove
			{
				lock (_syncRoot)
					_contactDisplayNameChanged -= value;
			}
		}

		/// <summary>Sets the display name for the specified contact in the user's contact list.</summary>
		/// <param name="userId">The unique user identifier of the contact.</param>
		/// <param name="displayName">
		/// The display name for the specified contact or a Null reference if the application should reset the displayname to
		/// the default value.
		/// </param>
		/// <remarks>
		/// <para>Note that even if the contact is not currently included in the user's contact list, he will be added to the list.</para>
		/// <para>If the given displayName is null, IContactManager will return the name negotiated with the user.</para>
		/// <para>This method raises the ContactDisplayNameChanged event.</para>
		/// </remarks>
		/// <exception cref="IMServiceException"><paramref name="userId" /> is null or an empty string.</exception>
		/// <exception cref="IMServiceException">
		/// An unrecoverable network error has occurred. When this exception is raised the following property value may not be
		/// correct: <see cref="IUserSession.User" />.
		/// </exception>
		/// <exception cref="IMServiceException">
		/// One of the following network errors has occurred - data was received out of order; a connection was forcibly closed;
		/// an exchange is in progress, disable blocking calls; a connection attempt regularly failed; Windows sockets has not
		/// been initialized; network is down; the connection has been reset; the network cannot be reached from this host at
		/// this time;. The connection has been lost, but the application is capable to reconnect in the various modes
		/// automatically after the network becomes available.
		/// </exception>
		void IContactManager.SetContactDisplayName(string userId, string displayName)
		{
			_session.CheckSession();
			checkUserId(userId);
			checkContactExists(userId);
			// Whitespace around the name is trimmed, so a name of only spaces counts as empty and
			// resets the display name.
			if (displayName != null)
				displayName = displayName.Trim();
			//
			bool resetDisplayName = String.IsNullOrEmpty(displayName);
			if (resetDisplayName)
			{
				// On reset the name comes from the contact's vCard nickname, and the contact
				// leaves the renamed list so later name changes sent by the contact apply again.
				displayName = getContactDisplayName(userId);
				_renamedContacts.Remove(userId);
			}
			string group = _contacts[userId].Group;
			var roster = new RosterChange(new JabberID { UserName = userId, Server = _session.ServerInformation.XMPPDomain }, displayName, group);
			_session.Send(roster);
			//
			if ((!resetDisplayName) && (!_renamedContacts.Contains(userId)))
				_renamedContacts.Add(userId);
			// The list is saved on both paths so that a reset is also stored on the server.
			saveRenamedContactsList();
			onContactDisplayNameChanged(new ContactDisplayNameChangedEventArgs(userId, displayName));
		}

		/// <summary>Retrieves the display name of the specified contact in the user's contact list.</summary>
		/// <param name="userId">The unique user identifier of the contact.</param>
		/// <returns>Returns the display name for the contact if the contact exists in the contact list or a Null reference otherwise.</returns>
		/// <exception cref="IMServiceException"><paramref name="userId" /> is null or an empty string.</exception>
		/// <exception cref="IMServiceException">
		/// An unrecoverable network error has occurred. When this exception is raised the following property value may not be
		/// correct: <see cref="IUserSession.User" />.
		/// </exception>
		/// <exception cref="IMServiceException">
		/// One of the following network errors has occurred - data was received out of order; a connection was forcibly closed;
		/// an exchange is in progress, disable blocking calls; a connection attempt regularly failed; Windows sockets has not
		/// been initialized; network is down; the connection has been reset; the network cannot be reached from this host at
		/// this time;. The connection has been lost, but the application is capable to reconnect in the various modes
		/// automatically after the network becomes available.
		/// </exception>
		string IContactManager.GetContactDisplayName(string userId)
		{
			checkUserId(userId);
			Contact con = _self.GetContact(userId);
			// For ids not in the list, the name is requested from the contact's vCard.
			return (con != null) ? con.DisplayName : getContactDisplayName(userId);
		}

		/// <summary>
		/// Blocks all communications with a specified contact in a specified thread or across a user's all threads if the
		/// specified thread is not set.
		/// </summary>
		/// <param name="userId">The unique user identifier of the contact.</param>
		/// <exception cref="IMServiceException">No user is logged into the service.</exception>
		/// <exception cref="IMServiceException"><paramref name="userId" /> is null or an empty string.</exception>
		/// <exception cref="IMServiceException">The contact is not found in the contact list.</exception>
		/// <exception cref="IMServiceException">
		/// An unrecoverable network error has occurred. When this exception is raised the following property value may not be
		/// correct: <see cref="IUserSession.User" />.
		/// </exception>
		/// <exception cref="IMServiceException">
		/// One of the following network errors has occurred - data was received out of order; a connection was forcibly closed;
		/// an exchange is in progress, disable blocking calls; a connection attempt regularly failed; Windows sockets has not
		/// been initialized; network is down; the connection has been reset; the network cannot be reached from this host at
		/// this time;. The connection has been lost, but the application is capable to reconnect in the various modes
		/// automatically after the network becomes available.
		/// </exception>
		void IContactManager.BlockContact(string userId)
		{
			_session.CheckSession();
			checkUserId(userId);
			checkContactExists(userId);
			//
			lock (_blockedContacts)
			{
				_blockedContacts.Add(userId);
				Contact con = _contacts[userId];
				_contacts[userId] = new Contact(userId, con.DisplayName, con.Group, con.Status, true);
				// Blocking cancels the contact's presence subscription; the list is then stored on
				// the server.
				sendUnsubscribedResponse(userId);
				saveBlockedContactsList();
			}
		}

		/// <summary>Determines whether a specified contact is blocked for user's all threads.</summary>
		/// <param name="userId">The unique user identifier of the contact.</param>
		/// <returns>
		/// Returns <see cref="true" /> if the contact user is blocked for the user's all threads. Otherwise this method
		/// returns <see cref="false" />.
		/// </returns>
		/// <remarks>The method return true if the contact is blocked for user's all threads or false if the contact is not.</remarks>
		/// <exception cref="IMServiceException"><paramref name="userId" /> is null or an empty string.</exception>
		bool IContactManager.IsContactBlocked(string userId)
		{
			checkUserId(userId);
			lock (_blockedContacts)
				return _blockedContacts.Contains(userId);
		}

		/// <summary>
		/// Unblocks all communications with a specified contact for a specified thread or across a user's all blocked
		/// threads if the specified thread is not set.
		/// </summary>
		/// <param name="userId">The unique user identifier of the contact.</param>
		/// <exception cref="IMServiceException">No user is logged into the service.</exception>
		/// <exception cref="IMServiceException">
		/// An unrecoverable network error has occurred. When this exception is raised the following property value may not be
		/// correct: <see cref="IUserSession.User" />.
		/// </exception>
		/// <exception cref="IMServiceException">
		/// One of the following network errors has occurred - data was received out of order; a connection was forcibly closed;
		/// an exchange is in progress, disable blocking calls; a connection attempt regularly failed; Windows sockets has not
		/// been initialized; network is down; the connection has been reset; the network cannot be reached from this host at
		/// this time;. The connection has been lost, but the application is capable to reconnect in the various modes
		/// automatically after the network becomes available.
		/// </exception>
		/// <exception cref="IMServiceException"><paramref name="userId" /> is null or an empty string.</exception>
		void IContactManager.UnblockContact(string userId)
		{
			_session.CheckSession();
			checkUserId(userId);
			//
			lock (_blockedContacts)
			{
				_blockedContacts.Remove(userId);
				Contact con;
				if (_contacts.TryGetValue(userId, out con))
					_contacts[userId] = new Contact(userId, con.DisplayName, con.Group, con.Status, false);
				// Unblocking sends a new subscription request so presence resumes.
				sendSubscribeRequest(userId);
				saveBlockedContactsList();
			}
		}

		/// <summary>Determines whether a contact with the specified user identifier exists in the contacts list.</summary>
		/// <param name="userId">The unique user identifier of the contact.</param>
		/// <returns>Returns <see cref="true" /> if the contact with the specified user identifier exists and <see cref="false" /> otherwise.</returns>
		bool IContactManager.ContactExists(string userId)
		{
			if (String.IsNullOrEmpty(userId))
				return false;
			lock (_contacts)
				return _contacts.ContainsKey(userId);
		}

		/// <summary>Determines whether a group with the specified name exists in the current contacts list.</summary>
		/// <param name="group">The name of the group.</param>
		/// <returns>Returns <see cref="true" /> if the group with the specified name exists and <see cref="false" /> otherwise.</returns>
		/// <remarks>
		/// Note that if the specified group name is a null reference or an empty string, this method returns <see
		/// cref="false" />.
		/// </remarks>
		bool IContactManager.GroupExists(string group)
		{
			return (String.IsNullOrEmpty(group)) ? false : _groups.ContainsKey(group);
		}

		/// <summary>Gets the contact with the specified user identifier in the current contacts list.</summary>
		/// <param name="userId">The unique user identifier of the contact.</param>
		/// <returns>
		/// Returns the contact object if the contact with the specified user identifier exists in the current contacts list and
		/// a Null reference otherwise.
		/// </returns>
		Contact IContactManager.GetContact(string userId)
		{
			return ((String.IsNullOrEmpty(userId)) || (!_contacts.ContainsKey(userId))) ? null : _contacts[userId];
		}

		/// <summary>Gets the collection of contacts groups in the current contacts list.</summary>
		/// <returns>Returns the collection of contact groups in the current contacts list.</returns>
		/// <remarks>The method does not return empty group.</remarks>
		ReadOnlyCollection<string> IContactManager.GetGroups()
		{
			var result = new List<string>();
			// The empty string key for ungrouped contacts is not returned as a group.
			foreach (string g in _groups.Keys)
				if (!String.IsNullOrEmpty(g))
					result.Add(g);
			return new ReadOnlyCollection<string>(result);
		}

		/// <summary>Gets the list of contacts in the specified contacts group.</summary>
		/// <param name="group">
		/// The name of the group whose contact list is to be retrieved or an empty string if the application has to retrieve
		/// only the contacts without a group.
		/// </param>
		/// <returns>Returns the list of contacts in the specified contacts group.</returns>
		/// <exception cref="IMServiceException">
		/// The specified group is not null or an empty string and it does not exist in the current contacts list.
		/// </exception>
		/// <remarks>
		/// Use the <see cref="IContactManager.GetGroups" /> method to get the list of possible values for the
		/// <paramref name="group" /> parameter.
		/// </remarks>
		ReadOnlyCollection<Contact> IContactManager.GetContacts(string group)
		{
			if ((!String.IsNullOrEmpty(group)) && (!_self.GroupExists(group)))
				throw new ArgumentException("The group doesn't exist.", nameof(group));
			// Null is treated like the empty string and selects contacts without a group.
			if (group == null)
				group = String.Empty;
			//
			var resultContacts = new List<Contact>();
			foreach (Contact c in _contacts.Values)
				if (c.Group == group)
					resultContacts.Add(c);
			return new ReadOnlyCollection<Contact>(resultContacts);
		}

		/// <summary>Gets the collection of all contacts in the current contacts list.</summary>
		/// <returns>Returns collection of all the contacts in the current contacts list.</returns>
		ReadOnlyCollection<Contact> IContactManager.GetContacts()
		{
			var resultContacts = new List<Contact>();
			foreach (Contact c in _contacts.Values)
				resultContacts.Add(c);
			return new ReadOnlyCollection<Contact>(resultContacts);
		}		

		private string getContactDisplayName(string userId)
		{
			// request contact vCard
			var iq = new vCardRequest(new JabberID { UserName = userId, Server = _session.ServerInformation.XMPPDomain });
			string nickName = null;
			try
			{
				// A failed or missing vCard is reported, and null is returned as the name.
				var response = _session.Send(iq) as vCardResponse;
				nickName = response.VCard.NickName;
			}
			catch (Exception ex)
			{
				Exception hEx = new Exception(String.Format("Failed to obtain the display name for a contact with the following unique identifier - {0}.", userId), ex);
				QUAREVIA.Framework.Core.Utility.Exceptions.ExceptionProcessor.Instance.ReportException(hEx, String.Empty);
			}
			return nickName;
		}

		/// <summary>Adds a new contact with the given user identifier to the specified user's contacts list.</summary>
		/// <param name="userId">The contact's unique user identifier.</param>
		/// <returns>
		/// Returns <see cref="Contact" /> object containing the information about the contact that was added to the contact
		/// list.
		/// </returns>
		/// <remarks>Note that if the contact with the specified user identifier already exists in the user's contacts list, this method raises an exception.</remarks>
		/// <exception cref="IMServiceException">No user is logged into the service.</exception>
		/// <exception cref="IMServiceException"><paramref name="userId" /> is null or an empty string.</exception>
		/// <exception cref="IMServiceException">The contact with the specified user identifier already exists in the contacts list.</exception>
		/// <exception cref="IMServiceException">The specified user identifier is a user's own user identifier.</exception>
		/// <exception cref="IMServiceException">A user with such user identifier cannot be found.</exception>
		/// <exception cref="IMServiceException">
		/// An unrecoverable network error has occurred. When this exception is raised the following property value may not be
		/// correct: <see cref="IUserSession.User" />.
		/// </exception>
		/// <exception cref="IMServiceException">
		/// One of the following network errors has occurred - data was received out of order; a connection was forcibly closed;
		/// an exchange is in progress, disable blocking calls; a connection attempt regularly failed; Windows sockets has not
		/// been initialized; network is down; the connection has been reset; the network cannot be reached from this host at
		/// this time;. The connection has been lost, but the application is capable to reconnect in the various modes
		/// automatically after the network becomes available.
		/// </exception>
		/// <remarks>This method raises the ContactAdded event.</remarks>
		Contact IContactManager.AddContact(string userId)
		{
			_session.CheckSession();
			return _self.AddContact(userId, String.Empty);
		}

		/// <summary>
		/// Removes a contact with the specified user identifier from the specified user's contacts list in all user watching
		/// modes.
		/// </summary>
		/// <param name="userId">The unique user identifier of the contact.</param>
		/// <returns>
		/// This method returns <see cref="true" /> if the contact was successfully remove and <see cref="false" /> if the user
		/// was not able to remove the contact for any reason.
		/// </returns>
		/// <exception cref="IMServiceException">
		/// An unrecoverable network error has occurred. When this exception is raised the following property value may not be
		/// correct: <see cref="IUserSession.User" />.
		/// </exception>
		/// <exception cref="IMServiceException">
		/// One of the following network errors has occurred - data was received out of order; a connection was forcibly closed;
		/// an exchange is in progress, disable blocking calls; a connection attempt regularly failed; Windows sockets has not
		/// been initialized; network is down; the connection has been reset; the network cannot be reached from this host at
		/// this time;. The connection has been lost, but the application is capable to reconnect in the various modes
		/// automatically after the network becomes available.
		/// </exception>
		/// <remarks>If the user removes the last contact from a group the application removes the group from a user's contacts list as well.</remarks>
		bool IContactManager.RemoveContact(string userId)
		{
			_session.CheckSession();
			if (String.IsNullOrEmpty(userId))
				return false;
			// Tracking is cleared before the existence check, so it is also removed for ids that
			// are not in the contact list.
			_self.DisableContactStatusTracking(userId, UserStatus.Available);
			_self.DisableContactStatusTracking(userId, UserStatus.NotAvailable);
			//
			lock (_contactsAskingSubscription)
				if (_contactsAskingSubscription.Contains(userId))
				{
					rejectSubscription(userId);
					_contactsAskingSubscription.Remove(userId);
				}			
			//
			if (!_contacts.ContainsKey(userId))
				return false;
			//
			var jabberId = new JabberID { UserName = userId, Server = _session.ServerInformation.XMPPDomain };
			var unsubEvent = new UnsubscribeRequest(jabberId, _session.ClientJID.BareJID);
			_session.SendAndForget(unsubEvent);
			var unsubscribe = new RosterRemove(jabberId, _contacts[userId].DisplayName);
			_session.SendAndForget(unsubscribe);
			string removedContactGroup = _contacts[userId].Group;
			Contact removedContact = _contacts[userId];
			// Removing a contact also removes it from the blocked and renamed lists, and both
			// lists are stored again.
			_blockedContacts.Remove(userId);
			saveBlockedContactsList();
			_renamedContacts.Remove(userId);
			saveRenamedContactsList();
			_contacts.Remove(userId);
			onContactRemoved(new ContactRemovedEventArgs(removedContact));
			// keep a group that has become empty
			if (removedContactGroup == String.Empty)
				return true;
			// The contact is already gone here, so a count of zero means the group has become
			// empty; it is recorded as an empty group because groups are otherwise rebuilt only
			// from the roster on load.
			if (_self.GetContacts(removedContactGroup).Count == 0)
			{
				_emptyGroups.Add(removedContactGroup);
				saveEmptyGroups();
			}
			return true;
		}

		/// <summary>Adds a new group to the current contacts list.</summary>
		/// <param name="group">The name for a new group in the current contacts list.</param>
		/// <remarks>Note that if the specified group name is a null reference or an empty string or the contacts list already contains a group with the same name, this method raises an exception.</remarks>
		/// <exception cref="IMServiceException">No user is logged into the service.</exception>
		/// <exception cref="IMServiceException">The specified group is a null reference or an empty string.</exception>
		/// <exception cref="IMServiceException">The specified group already exists in the current contacts list.</exception>
		void IContactManager.AddGroup(string group)
		{
			_session.CheckSession();
			if (String.IsNullOrEmpty(group))
				throw new ArgumentException("The name for the group cannot be null or empty.", nameof(group));
			if (_groups.ContainsKey(group))
				throw new ArgumentException("The group with the same name exists already.", nameof(group));
			// A new group has no contacts and no roster entries, so it survives a reload only
			// through the stored empty groups list.
			_emptyGroups.Add(group);
			saveEmptyGroups();
			_groups.Add(group, null);
		}

		/// <summary>Removes the specified group and its members from the current contacts list.</summary>
		/// <param name="group">The name of the group to remove.</param>
		/// <returns>
		/// This method returns <see cref="true" /> if the group with the specified name exists and the group was successfully
		/// removed and <see cref="false" /> if the group with the specified name does not exist in the current contacts list.
		/// </returns>
		/// <remarks>
		/// Use the <see cref="IContactManager.GetGroups" /> method to get the list of possible values for the
		/// <paramref name="group"/> parameter.
		/// </remarks>
		/// <exception cref="IMServiceException">No user is logged into the service.</exception>
		/// <exception cref="IMServiceException">
		/// An unrecoverable network error has occurred. When this exception is raised the following property value may not be
		/// correct: <see cref="IUserSession.User" />.
		/// </exception>
		/// <exception cref="IMServiceException">
		/// One of the following network errors has occurred - data was received out of order; a connection was forcibly closed;
		/// an exchange is in progress, disable blocking calls; a connection attempt regularly failed; Windows sockets has not
		/// been initialized; network is down; the connection has been reset; the network cannot be reached from this host at
		/// this time;. The connection has been lost, but the application is capable to reconnect in the various modes
		/// automatically after the network becomes available.
		/// </exception>
		bool IContactManager.RemoveGroup(string group)
		{
			_session.CheckSession();
			if (String.IsNullOrEmpty(group))
				return false;
			//
			if (!_groups.ContainsKey(group))
				return false;
			// Remove empty group
			if (_emptyGroups.Contains(group))
			{
				_groups.Remove(group);
				_emptyGroups.Remove(group);
				saveEmptyGroups();
				return true;
			}

			// Members are not removed but moved out of the group, with one roster change sent and
			// awaited per contact.
			foreach (Contact c in _self.GetContacts(group))
			{
				_contacts[c.UserId] = new Contact(c.UserId, c.DisplayName, String.Empty, c.Status, c.Blocked);
				var iq = new RosterChange(new JabberID { UserName = c.UserId, Server = _session.ServerInformation.XMPPDomain }, c.DisplayName, String.Empty);
				_session.Send(iq);
			}
			_groups.Remove(group);
			return true;
		}

		/// <summary>Renames the specified group in the current contacts list.</summary>
		/// <param name="currentName">The current group name.</param>
		/// <param name="newName">The new group name.</param>
		/// <remarks>
		/// <para>
		/// Note that if the specified current group name is a null reference or an empty string or does not exist in the
		/// current contacts list, this method raises an exception.
		/// </para>
		/// <para>
		/// Also, if the specified new group name is a null reference or an empty string or already exists in the current
		/// contacts list, this method raises an exception.
		/// </para>
		/// </remarks>
		/// <exception cref="IMServiceException">No user is logged in the service.</exception>
		/// <exception cref="IMServiceException">The current group name is a null reference or an empty string.</exception>
		/// <exception cref="IMServiceException">The new group name is a null reference or an empty string.</exception>
		/// <exception cref="IMServiceException">The group with the current name does not exist in the current contacts list.</exception>
		/// <exception cref="IMServiceException">The group with the new name is already exists in the current contacts list.</exception>
		/// <exception cref="IMServiceException">
		/// An unrecoverable network error has occurred. When this exception is raised the following property value may not be
		/// correct: <see cref="IUserSession.User" />.
		/// </exception>
		/// <exception cref="IMServiceException">
		/// One of the following network errors has occurred - data was received out of order; a connection was forcibly closed;
		/// an exchange is in progress, disable blocking calls; a connection attempt regularly failed; Windows sockets has not
		/// been initialized; network is down; the connection has been reset; the network cannot be reached from this host at
		/// this time;. The connection has been lost, but the application is capable to reconnect in the various modes
		/// automatically after the network becomes available.
		/// </exception>
		/// <remarks>
		/// Use the <see cref="IContactManager.GetGroups" /> method to get the list of possible values for the
		/// <paramref name="currentName" /> parameter.
		/// </remarks>
		void IContactManager.RenameGroup(string currentName, string newName)
		{
			_session.CheckSession();
			if (String.IsNullOrEmpty(currentName))
				throw new ArgumentException("The group's name cannot be null or an empty string.", nameof(currentName));
			if (!_groups.ContainsKey(currentName))
				throw new ArgumentException("The group doesn't exists.", nameof(currentName));
			if (String.IsNullOrEmpty(newName))
				throw new ArgumentException("The name for the group cannot be null or an empty string.", nameof(newName));
			if (_groups.ContainsKey(newName))
				throw new ArgumentException("The group with the same name exists already.", nameof(newName));
			//
			if (_emptyGroups.Contains(currentName))
			{
				_groups.Remove(currentName);
				_groups.Add(newName, null);
				_emptyGroups.Remove(currentName);
				_emptyGroups.Add(newName);
				saveEmptyGroups();
				return;
			}
			// A group with members is renamed by moving every member into the new group name on
			// the roster.
			foreach (Contact c in _self.GetContacts(currentName))
			{
				_contacts[c.UserId] = new Contact(c.UserId, c.DisplayName, newName, c.Status, c.Blocked);
				var iq = new RosterChange(new JabberID { UserName = c.UserId, Server = _session.ServerInformation.XMPPDomain }, c.DisplayName, newName);
				_session.Send(iq);
			}
			_groups.Remove(currentName);
			_groups.Add(newName, null);
		}

		/// <summary>Moves the specified contact in the specified group of the specified user's contacts list.</summary>
		/// <param name="userId">The contact's unique user identifier.</param>
		/// <param name="group">The name for the destination group.</param>
		/// <remarks>
		/// <para>To move a contact out of a group, specify <see cref="String.Empty" /> as the value of the <paramref name="group" /> parameter.</para>
		/// <para>
		/// Note that if the specified group is a null reference or the contacts list does not contain a group with the same
		/// name, this method raises an exception.
		/// </para>
		/// </remarks>
		/// <exception cref="IMServiceException">No user is logged into the service.</exception>
		/// <exception cref="IMServiceException">The user identifier is a null reference or an empty string.</exception>
		/// <exception cref="IMServiceException">The contact does not exist in the specified user's contacts list.</exception>
		/// <exception cref="IMServiceException">The specified group is a null reference or the group does not exist in the current contacts list.</exception>
		/// <exception cref="IMServiceException">
		/// An unrecoverable network error has occurred. When this exception is raised the following property value may not be
		/// correct: <see cref="IUserSession.User" />.
		/// </exception>
		/// <exception cref="IMServiceException">
		/// One of the following network errors has occurred - data was received out of order; a connection was forcibly closed;
		/// an exchange is in progress, disable blocking calls; a connection attempt regularly failed; Windows sockets has not
		/// been initialized; network is down; the connection has been reset; the network cannot be reached from this host at
		/// this time;. The connection has been lost, but the application is capable to reconnect in the various modes
		/// automatically after the network becomes available.
		/// </exception>
		/// <remarks>
		/// Use the <see cref="IContactManager.GetGroups" /> method or string.Empty value to get the list of possible values
		/// for the <paramref name="group" /> parameter.
		/// </remarks>
		void IContactManager.MoveContact(string userId, string group)
		{
			_session.CheckSession();
			if (String.IsNullOrEmpty(userId))
				throw new ArgumentException("The contact's user id cannot be null or an empty string.", nameof(userId));
			if (!_self.ContactExists(userId))
				throw new ArgumentException("The contact with such user id doesn't exist.", nameof(userId));
			if (group == null)
				throw new ArgumentException("The group's name cannot be null.", nameof(@group));
			if ((group.Length > 0) && (!_self.GroupExists(group)))
				throw new ArgumentException("The group doesn't exist.", nameof(@group));
			//
			Contact c = _self.GetContact(userId);
			var iq = new RosterChange(new JabberID { UserName = c.UserId, Server = _session.ServerInformation.XMPPDomain }, c.DisplayName, group);
			_session.Send(iq);
			string oldGroup = c.Group;
			_contacts[c.UserId] = new Contact(c.UserId, c.DisplayName, group, c.Status, c.Blocked);
			// process empty group
			if ((oldGroup != String.Empty) && (_self.GetContacts(oldGroup).Count == 0))
				_emptyGroups.Add(oldGroup);
			// The destination group is no longer empty; removing a name not in the list, such as
			// the empty string, does nothing.
			_emptyGroups.Remove(group);
			saveEmptyGroups();
		}

		/// <summary>
		/// Sends the status notification to a contact in the first individual thread or in the thread specified by the user to
		/// indicate whether the user is typing or not in the specified thread.
		/// </summary>
		/// <param name="userId">The unique user identifier of the contact to be notified about the user's typing status.</param>
		/// <param name="typing">If set to <see cref="true" />, the user is typing in the specified thread.</param>
		/// <param name="threadId">The unique identifier of a thread.</param>
		/// <exception cref="IMServiceException">No user is logged into the service.</exception>
		/// <exception cref="IMServiceException">
		/// An unrecoverable network error has occurred. When this exception is raised the following property value may not be
		/// correct: <see cref="IUserSession.User" />.
		/// </exception>
		/// <exception cref="IMServiceException">
		/// One of the following network errors has occurred - data was received out of order; a connection was forcibly closed;
		/// an exchange is in progress, disable blocking calls; a connection attempt regularly failed; Windows sockets has not
		/// been initialized; network is down; the connection has been reset; the network cannot be reached from this host at
		/// this time;. The connection has been lost, but the application is capable to reconnect in the various modes
		/// automatically after the network becomes available.
		/// </exception>
		/// <exception cref="IMServiceException"><paramref name="userId" /> is null or an empty string.</exception>
		void IContactManager.SendTypingNotification(string userId, bool typing, string threadId)
		{
			_session.CheckSession();
			var message = new ChatMessagePacket(_session.GetUserJabberID(userId), _session.ClientJID);
			message.Thread = threadId;
			// Not typing is sent as the "None" chat state rather than a paused or active state.
			if (typing)
				message.ChatStateNotification = ChatStateNotificationsEnum.Composing;
			else
				message.ChatStateNotification = ChatStateNotificationsEnum.None;
			_session.SendAndForget(message);
		}

		/// <summary> Checks if a contact is typing in any of his threads. </summary>
		/// <param name="userName"> The contact's user name. </param>
		/// <returns> <see cref="true" /> if the user is typing in any of his threads, <see cref="false" /> - otherwise. </returns>
		bool IContactManager.UserIsTyping(string userName)
		{
			return _typingUsers.Contains(userName);
		}

		/// <summary>
		/// Determines whether a specified contact status is tracked by the Firing Line Messenger to detect whether a contact has
		/// changed this status.
		/// </summary>
		/// <param name="userId">The unique user identifier of the contact.</param>
		/// <param name="trackedStatus">
		/// One of the <see cref="UserStatus" /> enumeration values, specifying which contact's status to detect.
		/// </param>
		/// <returns>
		/// Returns <see cref="true" /> if the contact's specified status is tracked and <see cref="false" /> if the contact's
		/// specified status is not tracked.
		/// </returns>
		/// <exception cref="IMServiceException"><paramref name="trackedStatus" /> is not one of the <see cref="UserStatus" /> values.</exception>
		bool IContactManager.IsContactStatusTracked(string userId, UserStatus trackedStatus)
		{
			if (String.IsNullOrEmpty(userId))
				return false;
			if (!Enum.IsDefined(typeof(UserStatus), trackedStatus))
				throw new InvalidEnumArgumentException(nameof(trackedStatus), (int)trackedStatus, typeof(UserStatus));
			lock (_trackedContactStatuses)
				return _trackedContactStatuses[trackedStatus].Contains(userId);
		}

		/// <summary> Enables tracking the specified contact's status to detect whether the user has changed the status. </summary>
		/// <param name="userId"> The unique user identifier of the contact. </param>
		/// <param name="trackedStatus"> One of the <see cref="UserStatus" /> enumeration values, specifying which contact's status to detect. </param>
		/// <exception cref="IMServiceException"><paramref name="userId" /> is null or an empty string.</exception>
		/// <exception cref="IMServiceException"><paramref name="trackedStatus" /> is not one of the <see cref="UserStatus" /> values.</exception>
		/// <remarks>
		/// <para>Note that if the application tries to enable tracking the contact's specified status more than once (no matter whether the contact is available), no exception is raised.</para>
		/// <para>The initial values for contact's status tracking is <see cref="UserStatus.Available" />.</para>
		/// </remarks>
		void IContactManager.EnableContactStatusTracking(string userId, UserStatus trackedStatus)
		{
			checkUserId(userId);
			// A contact is added to a tracking list at most once.
			if (!_self.IsContactStatusTracked(userId, trackedStatus))
				lock (_trackedContactStatuses)
					_trackedContactStatuses[trackedStatus].Add(userId);
		}

		/// <summary>
		/// Disables tracking the specified contact's status to detect whether the user has changed the status, the status that
		/// the application has begun tracking earlier with the <see cref="IContactManager.EnableContactStatusTracking" />
		/// method.
		/// </summary>
		/// <param name="userId">The unique user identifier of the contact.</param>
		/// <param name="trackedStatus">
		/// One of the <see cref="UserStatus" /> enumeration values, specifying which contact's status to detect.
		/// </param>
		/// <exception cref="IMServiceException"><paramref name="userId" /> is null or an empty string.</exception>
		/// <exception cref="IMServiceException"><paramref name="trackedStatus" /> is not one of the <see cref="UserStatus" /> values.</exception>
		/// <remarks>
		/// Note that if the application tries to disable tracking the contact's specified status more than once, no exception
		/// is raised.
		/// </remarks>
		void IContactManager.DisableContactStatusTracking(string userId, UserStatus trackedStatus)
		{
			if (_self.IsContactStatusTracked(userId, trackedStatus))
				lock(_trackedContactStatuses)
					_trackedContactStatuses[trackedStatus].Remove(userId);
		}

		/// <summary>
		/// Resets all contacts statuses to one of the values of the <see cref="UserStatus" /> enumeration or requests contacts
		/// statuses in other cases.
		/// </summary>
		/// <param name="status"> One of the <see cref="UserStatus" /> enumeration values. </param>
		void IContactManager.ApplyStatusForAllContacts(UserStatus status)
		{
			// The keys are copied first because raising status changes assigns new Contact values
			// into _contacts, and changing the dictionary while enumerating its Keys throws.
			string[] contacts = new string[_contacts.Keys.Count];
			_contacts.Keys.CopyTo(contacts, 0);
			foreach (string userId in contacts)
			{
				var statusArgs = new ContactStatusChangedEventArgs(userId, status);
				onContactStatusChanged(statusArgs);
			}
		}
		
		/// <summary> Asks statuses of all contact. </summary>
		void IContactManager.AskStatusForAllContacts()
		{
			_session.CheckSession();
			string[] contacts = new string[_contacts.Keys.Count];
			_contacts.Keys.CopyTo(contacts, 0);
			foreach (string contact in contacts)
			{
				var evt = new ProbeRequest(new JabberID { UserName = contact, Server = _session.ServerInformation.XMPPDomain }, _session.ClientJID.BareJID);
				_session.SendAndForget(evt);
			}
		}

		private void checkUserId(string userId)
		{
			if (userId == null)
				throw new ArgumentNullException(nameof(userId), "The contact's unique identifier must not be a null reference.");
			if (userId.Length == 0)
				throw new ArgumentException("The contact's unique identifier must not be an empty string.");
		}

		private void checkContactExists(string userId)
		{
			if (!_self.ContactExists(userId))
				throw new ArgumentException(String.Format("A contact with {0} was not found in the contact list.", userId));
		}

		private void sendUnsubscribedResponse(string userId)
		{
			var response = new UnsubscribedResponse(new JabberID { UserName = userId, Server = _session.ServerInformation.XMPPDomain }, _session.ClientJID.BareJID);
			_session.SendAndForget(response);
		}

		private void sendSubscribeRequest(string userId)
		{
			var request = new SubscribeRequest(new JabberID { UserName = userId, Server = _session.ServerInformation.XMPPDomain }, _session.ClientJID.BareJID);
			_session.SendAndForget(request);
		}

		private void initialize()
		{
			// Handlers are attached and contacts loaded only for a valid session; this runs from
			// the constructor and again on each established connection.
			if (_session.IsSessionValid())
			{
				_session.AddHandler(typeof(AvailableRequest), onAvailableRequest);
				_session.AddHandler(typeof(UnavailableRequest), onUnavailableRequest);
				_session.AddHandler(typeof(SubscribeRequest), subscribeRequestHandler);
				_session.AddHandler(typeof(SubscribedResponse), subscribedResponseHandler);
				_session.AddHandler(typeof(UnsubscribedResponse), unsubscribedResponseHandler);
				_session.AddHandler(typeof(ChangeDisplayNameRequest), onChangeDisplayNameRequest);
				_session.AddHandler(typeof(ChatMessagePacket), sessionOnPacketReceive);
				_session.UserStatusChanged += sessionUserStatusChanged;
				try
				{
					// Load contacts from IMServer
					loadContacts();
				}
				catch
				{
					// A failed load detaches the handlers before the exception is rethrown.
					disconnect();
					throw;
				}
			}
		}

		private void disconnect()
		{
			// Each removal is guarded on its own so that one failure does not leave the rest
			// attached.
			try { _session.RemoveHandler(typeof(AvailableRequest), onAvailableRequest); }
			catch { }
			try { _session.RemoveHandler(typeof(UnavailableRequest), onUnavailableRequest); }
			catch { }
			try { _session.RemoveHandler(typeof(SubscribeRequest), subscribeRequestHandler); }
			catch { }
			try { _session.RemoveHandler(typeof(SubscribedResponse), subscribedResponseHandler); }
			catch { }
			try { _session.RemoveHandler(typeof(UnsubscribedResponse), unsubscribedResponseHandler); }
			catch { }
			try { _session.RemoveHandler(typeof(ChatMessagePacket), sessionOnPacketReceive); }
			catch { }
			try { _session.RemoveHandler(typeof(ChangeDisplayNameRequest), onChangeDisplayNameRequest); }
			catch { }
			_session.UserStatusChanged -= sessionUserStatusChanged;
		}

		private void sessionConnectionStatusChanged(object sender, ConnectionStatusChangedEventArgs e)
		{
			// Any reason other than an established connection detaches the handlers.
			if (e.StatusChangeReason == StatusChangeReason.Login)
			{
				initialize();
				return;
			}
			disconnect();
		}

		private void sessionUserStatusChanged(object sender, UserStatusChangedEventArgs e)
		{
			// Only changes of the user's own status matter: going offline marks every contact
			// unavailable locally, and coming online probes every contact for presence.
			if (e.UserId != _session.User.UserId)
				return;
			if (e.UserStatus == UserStatus.NotAvailable)
				_self.ApplyStatusForAllContacts(UserStatus.NotAvailable);
			else if (e.UserStatus == UserStatus.Available)
				_self.AskStatusForAllContacts();
		}

		/// <summary> Raises the ContactAdded event. </summary>
		/// <param name="e"> A <see cref="ContactAddedEventArgs" /> that contains the event data. </param>
		private void onContactAdded(ContactAddedEventArgs e)
		{
			_contactAdded.SafeInvoke(this, e);
		}

		/// <summary> Raises the ContactRemoved event. </summary>
		/// <param name="e"> A ContactRemovedEventArgs that contains the event data. </param>
		private void onContactRemoved(ContactRemovedEventArgs e)
		{
			_contactRemoved.SafeInvoke(this, e);
		}

		/// <summary> Raises the ContactDisplayNameChanged event. </summary>
		/// <param name="e"> A ContactDisplayNameChangedEventArgs that contains the event data. </param>
		private void onContactDisplayNameChanged(ContactDisplayNameChangedEventArgs e)
		{
			Contact con;
			// Contacts are replaced, not changed in place, and the event is raised only for a
			// known contact whose name actually differs.
			if (_contacts.TryGetValue(e.UserId, out con))
				if (con.DisplayName != e.DisplayName)
				{
					_contacts[con.UserId] = new Contact(con.UserId, e.DisplayName, con.Group, con.Status, con.Blocked);
					_contactDisplayNameChanged.SafeInvoke(this, e);
				}
		}

		private void sessionOnPacketReceive(Packet p)
		{
			var chatPacket = p as ChatMessagePacket;
			if (chatPacket != null)
			{
				string contactName = chatPacket.From.UserName;
				if (!_self.ContactExists(contactName))
					return;
				// Typing state is keyed by contact name joined directly to the thread id, so "bob"
				// in thread "t1" is stored as "bobt1" and the unthreaded state is just "bob".
				bool userIsTypingNow = _self.UserIsTyping(contactName + chatPacket.Thread);
				// Blocking is only applied to notices without a thread; a notice that carries a
				// thread id is never treated as blocked.
				bool contactBlocked = (String.IsNullOrEmpty(chatPacket.Thread)) ? _self.IsContactBlocked(contactName) : false;
				bool contactIsTypingNow = chatPacket.ChatStateNotification != ChatStateNotificationsEnum.None;
				// Nothing is recorded or raised unless the notice changes the stored typing state,
				// so repeated "composing" notices raise one event.
				if (contactIsTypingNow != userIsTypingNow)
				{
					if ((contactIsTypingNow) && (!contactBlocked))
						_typingUsers.Add(contactName + chatPacket.Thread);
					else
						_typingUsers.Remove(contactName + chatPacket.Thread);
					// This is true only when a blocked contact stops typing while still marked as
					// typing, so the stop notice is still raised and listeners can clear the
					// earlier typing state.
					bool skipEventTransmit = userIsTypingNow & contactBlocked;
					if ((!contactBlocked) || (skipEventTransmit))
					{
						// raise TypingNotification event
						var typingArgs = new TypingNotificationEventArgs(contactName, contactIsTypingNow, chatPacket.Thread);
						onTypingNotification(typingArgs);
					}
				}
			}
		}

		private void throwUserNotExistsException(string userId, string reason)
		{
			throw new UserNotExistsException(String.Format("Contact with {0} user id was not found because {1}.", userId, reason));
		}

		private void unsubscribedResponseHandler(Packet packet)
		{
			var unsubscribedResponse = packet as UnsubscribedResponse;
			lock (_notSubscribedTo)
				_notSubscribedTo.Add(unsubscribedResponse.From.UserName);
		}

		private void subscribedResponseHandler(Packet packet)
		{
			var subscribedResponse = packet as SubscribedResponse;
			lock (_notSubscribedTo)
				_notSubscribedTo.Remove(subscribedResponse.From.UserName);
		}

		private void onTypingNotification(TypingNotificationEventArgs e)
		{
			_typingNotificationEvent.SafeInvoke(this, e);
		}

		private void onAvailableRequest(Packet p)
		{
			if ((p is AvailableRequest) && (p.From.UserName != _session.ClientJID.UserName))
			{
				var args = new ContactStatusChangedEventArgs(p.From.UserName, UserStatus.Available);
				onContactStatusChanged(args);
			}
		}

		private void onChangeDisplayNameRequest(Packet p)
		{
			var req = p as ChangeDisplayNameRequest;
			if ((req != null) && (req.From.UserName != _session.ClientJID.UserName))
			{
				string userId = req.From.UserName;
				// A display name change request also counts as a sign that the contact is
				// available.
				onContactStatusChanged(new ContactStatusChangedEventArgs(userId, UserStatus.Available));
				// A contact renamed by the user keeps that name; the contact's own name change is
				// ignored for it.
				if (!_renamedContacts.Contains(userId))
					onContactDisplayNameChanged(new ContactDisplayNameChangedEventArgs(userId, req.DisplayName));
			}
		}

		private void onUnavailableRequest(Packet p)
		{
			if ((p is UnavailableRequest) && (p.From.UserName != _session.ClientJID.UserName))
			{
				var args = new ContactStatusChangedEventArgs(p.From.UserName, UserStatus.NotAvailable);
				onContactStatusChanged(args);
			}
		}

		/// <summary> Raises the ContactStatusChanged event. </summary>
		/// <param name="e"> A ContactStatusChangedEventArgs that contains the event data. </param>
		private void onContactStatusChanged(ContactStatusChangedEventArgs e)
		{
			Contact con;
			// Unknown contacts and statuses equal to the current one raise no event.
			if (_contacts.TryGetValue(e.UserId, out con))
				if (con.Status != e.NewStatus)
				{
					var newCon = new Contact(con.UserId, con.DisplayName, con.Group, e.NewStatus, con.Blocked);
					_contacts[e.UserId] = newCon;
					_contactStatusChanged.SafeInvoke(this, e);
				}
		}

		private void subscribeRequestHandler(Packet packet)
		{
			var request = packet as SubscribeRequest;
			// Subscription requests from blocked contacts are dropped without an answer or event.
			if (_blockedContacts.Contains(request.From.UserName))
				return;
			// A known contact is accepted at once; if the user is not subscribed to that contact,
			// a subscribe request is sent back and the id leaves the list.
			if (_contacts.ContainsKey(request.From.UserName))
			{
				var response = new SubscribedResponse(request.From.BareJID, _session.ClientJID.BareJID);
				_session.SendAndForget(response);
				lock (_notSubscribedTo)
					if (_notSubscribedTo.Contains(request.From.UserName))
					{
						var newRequest = new SubscribeRequest(request.From.BareJID, _session.ClientJID.BareJID);
						_session.SendAndForget(newRequest);
						_notSubscribedTo.Remove(request.From.UserName);
					}
				return;
			}
			lock (_contactsAskingSubscription)
				if (!_contactsAskingSubscription.Contains(request.From.UserName))
					_contactsAskingSubscription.Add(request.From.UserName);
			var args = new ContactAskingToSubscribeEventArgs(request.From.UserName);
			_contactAskingToSubscribe.SafeInvoke(this, args);
		}

		private Contact acceptSubscription(string userId)
		{
			var jb = new JabberID();
			jb.UserName = userId;
			jb.Server = _session.ServerInformation.XMPPDomain;
			var response = new SubscribedResponse(jb, _session.ClientJID.BareJID);
			_session.Send(response);
			//  getting display name
			string displayname = getContactDisplayName(userId);
			// A newly accepted contact starts without a group and as unavailable until presence
			// arrives.
			var newContact = new Contact(userId, displayname, String.Empty, UserStatus.NotAvailable, false);
			_contacts[userId] = newContact;
			var request = new SubscribeRequest(jb, _session.ClientJID.BareJID);
			_session.Send(request);
			return _contacts[jb.UserName];
		}

		private void rejectSubscription(string userName)
		{
			var remove = new RosterRemove(new JabberID { UserName = userName, Server = _session.ServerInformation.XMPPDomain }, userName);
			_session.SendAndForget(remove);
		}

		/// <summary> Loads the list of contact that are blocked from communications with a current user from the server side. </summary>
		private void loadBlockedContactsList()
		{
			var iqGet = new PrivateGetRequest(BLOCKED_CONTACTS_LIST_PACKAGE, PACKAGE_NAMESPACE);
			var iqResp = _session.Send(iqGet) as PrivateGetResponse;
			// An empty package means nothing was stored yet, and the current list is kept.
			if (iqResp.Package.InnerText == string.Empty)
				return;
			using (var sr = new StringReader(iqResp.Package.InnerText))
			{
				var serializer = new XmlSerializer(typeof(List<string>));
				var loaded = serializer.Deserialize(sr) as List<string>;
				// The loaded list replaces the field object, so locks taken on the old list object
				// do not cover the new one.
				if (loaded != null)
					_blockedContacts = loaded;
			}
		}

		/// <summary> Loads the list of contacts whose display name has been changed by a current user from the server side. </summary>
		private void loadRenamedContactsList()
		{
			var iqGet = new PrivateGetRequest(RENAMED_CONTACTS_LIST_PACKAGE, PACKAGE_NAMESPACE);
			var iqResp = _session.Send(iqGet) as PrivateGetResponse;
			if (iqResp.Package.InnerText == string.Empty)
				return;
			using (var sr = new StringReader(iqResp.Package.InnerText))
			{
				var serializer = new XmlSerializer(typeof(List<string>));
				var loaded = serializer.Deserialize(sr) as List<string>;
				if (loaded != null)
					_renamedContacts = loaded;
			}
		}

		/// <summary> Loads the list of empty groups from the server side. </summary>
		private void loadEmptyGroups()
		{
			var iqGet = new PrivateGetRequest(EMPTY_GROUPS_PACKAGE, PACKAGE_NAMESPACE);
			var iqResp = _session.Send(iqGet) as PrivateGetResponse;
			if (iqResp.Package.InnerText == string.Empty)
				return;
			//
			using (var sr = new StringReader(iqResp.Package.InnerText))
			{
				var serializer = new XmlSerializer(typeof(List<string>));
				var loaded = serializer.Deserialize(sr) as List<string>;
				if (loaded != null)
					_emptyGroups = loaded;
			}
		}

		/// <summary> Loads the full contacts list from the server side. </summary>
		private void loadContacts()
		{
			var iqGet = new RosterRequest();
			var contactList = _session.Send(iqGet) as RosterResponse;
			// The renamed list must be loaded before the roster loop, because the loop uses it to
			// decide whether to fetch the vCard nickname.
			loadRenamedContactsList();
			_contacts.Clear();
			_groups.Clear();
			foreach (RosterItem item in contactList.Items)
			{
				string userId = item.JID.UserName;
				// A roster subscription of "none" is recorded so that the contact's next subscribe
				// request also triggers a subscribe request from this side.
				if (item.Subscription == "none")
					lock (_notSubscribedTo)
						_notSubscribedTo.Add(userId);
				//
				if (!_groups.ContainsKey(item.Group))
					_groups.Add(item.Group, null);
				// get display name
				string displayName = item.Name;
				// For contacts the user has not renamed, the vCard nickname replaces the roster
				// name; renamed contacts keep the roster name.
				if (!_renamedContacts.Contains(userId))
				{
					var vCardRequest = new vCardRequest(item.JID);
					var vCardResponse = _session.Send(vCardRequest) as vCardResponse;
					if ((vCardResponse != null) && (vCardResponse.VCard != null))
						displayName = vCardResponse.VCard.NickName;
				}

				var currentContact = new Contact(userId, displayName, item.Group, UserStatus.NotAvailable, false);
				_contacts.Add(currentContact.UserId, currentContact);
			}
			// The blocked list is loaded after the contacts so the Blocked flag can be set on
			// them; ids in the list that have no contact stay in the list but mark nothing.
			loadBlockedContactsList();
			foreach (string blockedContact in _blockedContacts)
				if (_contacts.ContainsKey(blockedContact))
				{
					Contact blocked = _contacts[blockedContact];
					_contacts[blockedContact] = new Contact(blockedContact, blocked.DisplayName, blocked.Group, blocked.Status, true);
				}
			// Groups are built from the roster first, so a stored empty group that now has
			// contacts is found in _groups and dropped from the empty list.
			loadEmptyGroups();
			bool emptyGroupsListIsModified = false;
			// delete possible group duplicates: a group that has contacts is not empty
			for (int i = _emptyGroups.Count; i > 0; i--)
			{
				string group = _emptyGroups[i - 1];
				if (_groups.ContainsKey(group))
				{
					_emptyGroups.Remove(group);
					emptyGroupsListIsModified = true;
				}
			}
			if (emptyGroupsListIsModified)
				saveEmptyGroups();
			// Stored empty groups that already came from the roster were removed above; the Add
			// would throw for a name already in _groups under its case-insensitive comparer.
			foreach (string g in _emptyGroups)
				_groups.Add(g, null);
			_self.AskStatusForAllContacts();
		}

		/// <summary> Saves the list of contact that are blocked from communications with a current user to the server side. </summary>
		private void saveBlockedContactsList()
		{
			using (var ms = new StringWriter())
			{
				var ser = new XmlSerializer(typeof(List<string>));
				ser.Serialize(ms, _blockedContacts);
				var iqSet = new PrivateStorageRequest();
				iqSet.AddPackage(BLOCKED_CONTACTS_LIST_PACKAGE, PACKAGE_NAMESPACE, ms.ToString());
				_session.SendAndForget(iqSet);
			}
		}

		/// <summary> Saves the list of contacts whose display name has been changed by a current user to the server side. </summary>
		private void saveRenamedContactsList()
		{
			using (var ms = new StringWriter())
			{
				var ser = new XmlSerializer(typeof(List<string>));
				ser.Serialize(ms, _renamedContacts);
				var iqSet = new PrivateStorageRequest();
				iqSet.AddPackage(RENAMED_CONTACTS_LIST_PACKAGE, PACKAGE_NAMESPACE, ms.ToString());
				_session.SendAndForget(iqSet);
			}
		}

		/// <summary> Saves the list of empty groups to the server side. </summary>
		private void saveEmptyGroups()
		{
			using (var ms = new StringWriter())
			{
				var ser = new XmlSerializer(typeof(List<string>));
				ser.Serialize(ms, _emptyGroups);
				var iqSet = new PrivateStorageRequest();
				iqSet.AddPackage(EMPTY_GROUPS_PACKAGE, PACKAGE_NAMESPACE, ms.ToString());
				_session.SendAndForget(iqSet);
			}
		}

		/// <summary>
		/// Exceptions thrown by event handlers are reported here instead of reaching the code that
		/// raised the event.
		/// </summary>
		private static void safeInvokeErrorHandler(object source, Exception ex)
		{
			ExceptionProcessor.Instance.ReportException(ex, String.Empty);
		}
	}
}
