using System;
using System.Collections.ObjectModel;
using QUAREVIA.IM.Domain.Data;
using QUAREVIA.IM.Service.ClientContract.Events;

namespace QUAREVIA.IM.Service.ClientContract
{
	/// <summary>
	/// Represents the roster manager interface.
	/// </summary>
	public interface IContactManager
	{

		/// <summary>
		/// Indicates that the specified contact exists in the Roster.
		/// </summary>
		/// <param name="userId">UserID of the Contact.</param>
		/// <returns>Either true or false.</returns>
		bool ContactExists( string userId );

		/// <summary>
		/// Determines whether the specified contact group exists.
		/// </summary>
		/// <param name="group"></param>
		/// <returns></returns>
		bool GroupExists( string group );

		/// <summary>
		/// Retrieves the specified contact.
		/// </summary>
		/// <param name="userId"></param>
		/// <returns></returns>
		Contact GetContact( string userId );

		/// <summary>
		/// Returns all contact group names.
		/// </summary>
		/// <returns></returns>
		ReadOnlyCollection<string> GetGroups();

		/// <summary>
		/// Returns all contacts that belong to the specified group.
		/// </summary>
		/// <param name="group"></param>
		/// <returns></returns>
		ReadOnlyCollection<Contact> GetContacts( string group );

		/// <summary>
		/// Retrieves all the contacts from all groups.
		/// </summary>
		/// <returns></returns>
		ReadOnlyCollection<Contact> GetContacts();

		/// <summary>
		/// Adds a new contact to the Roster.
		/// </summary>
		/// <param name="userId">UserID of the contact to be added.</param>
		/// <param name="group">Group the new contact will be assigned to.</param>
		/// <returns>Returns the Contact instance added to the Roster.</returns>
		///<exception cref="ArgumentException">
		/// See CSZoneSync for possible reasons of exceptions.
		/// Database connection error.</exception>
		Contact AddContact( string userId, string group );

		/// <summary>
		/// Adds a new contact to the default Group.
		/// </summary>
		/// <param name="userId">UserID of the new Contact.</param>
		/// <returns>Returns the Contact instance added to the Roster.</returns>
		///<exception cref="ArgumentException">
		/// See CSZoneSync for possible reasons of exceptions.
		/// Database connection error.</exception>
		Contact AddContact( string userId );
		
		/// <summary>
		/// Gets the name a contact is displayed under in the peer's roster.
		/// </summary>
		/// <param name="userId">Contact's UserName.</param>
		/// <returns>The name the contact is displayed under in the peer's roster.</returns>
		/// <exception cref="ArgumentException"><paramref name="userId"/> is <see langword="null" />.</exception>
		/// <exception cref="ArgumentException"><paramref name="userId"/> is empty string.</exception>
		/// <exception cref="ArgumentException"><paramref name="userId"/> does not exist in the roster.</exception>
		string GetContactDisplayName( string userId );

		/// <summary>
		/// Modifies the DisplayName of a contact.
		/// </summary>
		/// <param name="userId">User's UserName.</param>
		/// <param name="displayName">DisplayName of the user.</param>
		/// <exception cref="ArgumentException">One of parameters is null or empty string.</exception>
		/// <exception cref="ArgumentException">Contact doesn't exists.</exception>
		void SetContactDisplayName( string userId, string displayName );

		/// <summary>
		/// Removes the specified contact from the Roster.
		/// </summary>
		/// <param name="userId">UserID of the Contact that will be removed.</param>
		/// <returns> It always returns true for now.</returns>
		/// <exception cref="ArgumentException">
		/// See CSZoneSync for possible reasons of exceptions.
		/// The contact with the specified user ID doesn't exist.
		/// Database connection error.</exception>
		bool RemoveContact( string userId );

		/// <param name="group"></param>
		/// <exception cref="ArgumentNullException"><paramref name="group"/> is <see langword="null"/></exception>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="group"/> is empty. </exception>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="group"/> contains one of the characters listed at <see cref="GroupManager"/>. </exception>
		/// <exception cref="InvalidOperationException">
		/// <para>Used <paramref name="group"/> already exists.</para>
		/// <para>Error occured during roster items fetching from peer's connection.</para>
		/// </exception>
		/// <exception cref="InvalidOperationException"><para>Peer is Anonymous.</para><para>Peer is not Authorized to perform that operation.</para></exception>
		/// <exception cref="ServiceException"><para>Service Internal Error.</para><para>Error occured during putting data.</para></exception>
		void AddGroup( string group );

		/// <param name="group"></param>
		/// <returns></returns>
		/// <exception cref="ArgumentNullException"><paramref name="group"/> is <see langword="null"/></exception>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="group"/> is empty. </exception>
		/// <exception cref="InvalidOperationException">
		/// <para>Used <paramref name="group"/> not exists.</para>
		/// <para>Error occured during roster items fetching from peer's connection.</para>
		/// </exception>
		/// <exception cref="InvalidOperationException"><para>Peer is Anonymous.</para><para>Peer is not Authorized to perform that operation.</para></exception>
		/// <exception cref="ServiceException"><para>Service Internal Error.</para><para>Error occured during putting / retrieving / getting data.</para></exception>

		bool RemoveGroup( string group );

		/// <param name="currentName"></param>
		/// <param name="newName"></param>
		/// <exception cref="ArgumentNullException"><paramref name="currentName"/> is <see langword="null" />.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="newName"/> is <see langword="null" />.</exception>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="currentName"/> is empty string.</exception>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="newName"/> is empty string.</exception>
		/// <exception cref="InvalidOperationException">
		/// <para><paramref name="currentName"/> group not found in peer's roster.</para>
		/// <para><paramref name="newName"/> group already exists in peer's roster.</para>
		/// <para>Error occured during putting / retrieving / getting data.</para>
		/// </exception>
		void RenameGroup( string currentName, string newName );

		/// <param name="userId"></param>
		/// <param name="group"></param>
		/// <exception cref="ArgumentException">
		/// <para><paramref name="userId"/> item not found in peer's roster.</para>
		/// <para>Incorrect <paramref name="userId"/> sheme.</para>
		/// <para>Peer is Anonymous.</para>
		/// <para>Peer is not Authorized to perform that operation.</para>
		/// </exception>
		/// <exception cref="InvalidOperationException">
		/// <para><paramref name="group"/> not found in peer's roster.</para>
		/// <para>Error occured during roster items fetching from peer's connection.</para>
		/// </exception>
		/// <exception cref="ArgumentNullException"><paramref name="userId"/> or <paramref name="group"/> is <see langword="null" />.</exception>
		/// <exception cref="ServiceException"><para>Service Internal Error.</para><para>Error occured during putting / retrieving / getting data.</para></exception>
		void MoveContact( string userId, string group );

		/// <summary>
		/// Gets the names of all contacts asking for subscription.
		/// </summary>
		/// <exception cref="InvalidOperationException"><para>Peer is Anonymous.</para><para>Peer is not Authorized to perform that operation.</para></exception>
		/// <exception cref="ServiceException"><para>Service Internal Error.</para><para>Error occured during putting / retrieving / getting data.</para></exception>
		string[] ContactsAskingSubscription { get; }

		/// <summary>
		/// Sends TypingNotification packet to peer specified by <paramref name="userId"/>.
		/// </summary>
		/// <param name="userId"></param>
		/// <param name="typing"></param>
		/// <param name="threadId"></param>
		void SendTypingNotification( string userId, bool typing, string threadId );

		/// <summary>
		/// Allows to retrieve current typing state for peer
		/// which is specified by <paramref name="userId"/>.
		/// </summary>
		/// <param name="userId"></param>
		/// <returns></returns>
		bool UserIsTyping( string userId );

		/// <summary>
		/// Blocks network traffic from specified by <paramref name="userId"/> to us.
		/// </summary>
		/// <param name="userId"></param>
		/// <exception cref="ArgumentNullException"><paramref name="userId"/> is <see langword="null" />.</exception>
		/// <exception cref="ArgumentException"><paramref name="userId"/> is empty string.</exception>
		/// <exception cref="ArgumentException"><paramref name="userId"/> contains incorrect shceme.</exception>
		void BlockContact( string userId );

		/// <summary>
		/// Unblocks network traffic from specified by <paramref name="userId"/> to us.
		/// </summary>
		/// <param name="userId"></param>
		/// <exception cref="ArgumentException"><paramref name="userId"/> contains incorrect shceme.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="userId"/> is <see langword="null" />.</exception>
		/// <exception cref="ArgumentException"><paramref name="userId"/> is empty string.</exception>
		void UnblockContact( string userId );

		/// <summary>
		/// Gets the value indicating whether the contact specified by <paramref name="userId"/> is blocked by us.
		/// </summary>
		/// <param name="userId"></param>
		/// <returns></returns>
		/// <exception cref="ArgumentException"><paramref name="userId"/> contains incorrect shceme.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="userId"/> is <see langword="null" />.</exception>
		/// <exception cref="ArgumentException"><paramref name="userId"/> is empty string.</exception>
		bool IsContactBlocked( string userId );

		/// <summary>
		/// Gets the value indicating whether status tracking is enabled for specified by <paramref name="userId"/> contact
		/// with <paramref name="trackedStatus"/>.
		/// </summary>
		/// <param name="userId"></param>
		/// <param name="trackedStatus"></param>
		/// <returns></returns>
		/// <exception cref="ArgumentException"><paramref name="userId"/> contains incorrect shceme.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="userId"/> is <see langword="null" />.</exception>
		/// <exception cref="ArgumentException"><paramref name="userId"/> is empty string.</exception>
		/// <exception cref="ComponentModel.InvalidEnumArgumentException"><paramref name="trackedStatus"/> is not <see cref="UserStatus.Available" /> or <see cref="UserStatus.NotAvailable" />.</exception>
		bool IsContactStatusTracked( string userId, UserStatus trackedStatus );

		/// <summary>
		/// Allows to start to track <paramref name="userId"/> availability statuses.
		/// </summary>
		/// <param name="userId"></param>
		/// <param name="trackedStatus"></param>
		/// <exception cref="ArgumentException"><paramref name="userId"/> contains incorrect shceme.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="userId"/> is <see langword="null" />.</exception>
		/// <exception cref="ArgumentException"><paramref name="userId"/> is empty string.</exception>
		/// <exception cref="ComponentModel.InvalidEnumArgumentException"><paramref name="trackedStatus"/> is not <see cref="UserStatus.Available" /> or <see cref="UserStatus.NotAvailable" />.</exception>
		void EnableContactStatusTracking( string userId, UserStatus trackedStatus );

		/// <summary>
		/// Stops to track <paramref name="trackedStatus"/> availability for specified by <paramref name="userId"/> contact.
		/// </summary>
		/// <param name="userId"></param>
		/// <param name="trackedStatus"></param>
		/// <exception cref="ArgumentException"><paramref name="userId"/> contains incorrect shceme.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="userId"/> is <see langword="null" />.</exception>
		/// <exception cref="ArgumentException"><paramref name="userId"/> is empty string.</exception>
		/// <exception cref="ComponentModel.InvalidEnumArgumentException"><paramref name="trackedStatus"/> is not <see cref="UserStatus.Available" /> or <see cref="UserStatus.NotAvailable" />.</exception>
		void DisableContactStatusTracking( string userId, UserStatus trackedStatus );

		/// <summary>
		/// Applies <paramref name="status"/> for all contacts in peer's roster.
		/// </summary>
		/// <param name="status"></param>
		void ApplyStatusForAllContacts( UserStatus status );

		/// <summary>
		/// Asks status for all contacts in peer's roster.
		/// </summary>
		void AskStatusForAllContacts();


		//////////////////////////////////////////////////////////////
		#region Events
		//////////////////////////////////////////////////////////////
		event EventHandler<ContactStatusChangedEventArgs> ContactStatusChanged;


		/// <summary>
		/// UserId is never null or empty here. ContactsAskingSubscription returns the names of all
		/// contacts currently asking.
		/// </summary>
		event EventHandler<ContactAskingToSubscribeEventArgs> ContactAskingToSubscribe;


		/// <summary>
		/// The arguments are not validated, so handlers must cope with a null or empty UserId or
		/// ThreadId. UserIsTyping gives the current state for a single peer.
		/// </summary>
		event EventHandler<TypingNotificationEventArgs> TypingNotification;


		/// <summary>
		/// The Contact passed to handlers is never null.
		/// </summary>
		event EventHandler<ContactAddedEventArgs> ContactAdded;


		/// <summary>
		/// The Contact passed to handlers is never null.
		/// </summary>
		event EventHandler<ContactRemovedEventArgs> ContactRemoved;

		/// <summary>
		/// UserId and DisplayName are both non-empty, matching SetContactDisplayName, which rejects
		/// null or empty names.
		/// </summary>
		event EventHandler<ContactDisplayNameChangedEventArgs> ContactDisplayNameChanged;

		#endregion
		//////////////////////////////////////////////////////////////
	}
}
