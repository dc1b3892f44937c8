using System;
using Coversant.SoapBox.Base;
using Coversant.SoapBox.Core.IQ.Roster;
using QUAREVIA.IM.Domain.Data;
using QUAREVIA.IM.Service.ClientContract;
using QUAREVIA.IM.Service.ClientContract.Events;

namespace QUAREVIA.IM.Service.Client
{
	internal sealed partial class ContactManager
	{
		/// <summary>Adds a new contact with the given user identifier to the specified group of the user's contacts list.</summary>
		/// <param name="userId">The contact's unique user identifier.</param>
		/// <param name="group">The group the contact is put in; null or an empty string for no group.</param>
		/// <returns>Returns the contact that was added to the contact list.</returns>
		/// <remarks>
		/// A contact that is asking for subscription is accepted; any other user is looked up by its vCard and asked for
		/// subscription. The contact is put on the roster under its display name and group. This method raises the
		/// ContactAdded event.
		/// </remarks>
		/// <exception cref="ArgumentException"><paramref name="userId" /> is an empty string, the user's own identifier or already in the contacts list, or <paramref name="group" /> does not exist.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="userId" /> is null.</exception>
		/// <exception cref="QUAREVIA.IM.Service.ClientContract.Exceptions.UserNotExistsException">The server knows no user with such identifier.</exception>
		Contact IContactManager.AddContact(string userId, string group)
		{
			_session.CheckSession();
			checkUserId(userId);
			if (_self.ContactExists(userId))
				throw new ArgumentException("The contact with such user id exists already.", nameof(userId));
			if (userId == _session.User.UserId)
				throw new ArgumentException("The user cannot add himself to the contact list.", nameof(userId));
			if (group == null)
				group = String.Empty;
			if ((group.Length > 0) && (!_self.GroupExists(group)))
				throw new ArgumentException("The group doesn't exist.", nameof(group));
			//
			bool asking;
			lock (_contactsAskingSubscription)
				asking = _contactsAskingSubscription.Remove(userId);
			Contact contact;
			if (asking)
				contact = acceptSubscription(userId);
			else
			{
				string displayName = getContactDisplayName(userId);
				if (displayName == null)
					throwUserNotExistsException(userId, "the server holds no vCard for it");
				contact = new Contact(userId, displayName, String.Empty, UserStatus.NotAvailable, false);
				sendSubscribeRequest(userId);
			}
			contact = new Contact(contact.UserId, contact.DisplayName, group, contact.Status, contact.Blocked);
			var iq = new RosterChange(new JabberID { UserName = userId, Server = _session.ServerInformation.XMPPDomain }, contact.DisplayName, group);
			_session.Send(iq);
			_contacts[userId] = contact;
			if (!_groups.ContainsKey(group))
				_groups.Add(group, null);
			// The group is no longer empty.
			if (_emptyGroups.Remove(group))
				saveEmptyGroups();
			onContactAdded(new ContactAddedEventArgs(contact));
			return contact;
		}
	}
}
