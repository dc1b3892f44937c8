/*
 * Caches login session results by session ID and keeps a reverse index from a storage level and
 * entity key to the session IDs that reference it, so all sessions tied to a user, system type,
 * user system type or client versioning key can be found. AddLoginSession first removes any entry
 * with the same session ID, then stores the entry and indexes it under three or four levels;
 * RemoveLoginSession takes it out of exactly those same sets. The two dictionaries must stay in
 * step: every cached session appears in the index sets for its keys, and nothing else does. No
 * method here takes a lock.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.ComponentsContract;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Metadata.Domain.Provisioning;
using QUAREVIA.Metadata.Service.ProvisioningContract;
using QUAREVIA.Metadata.Service.ProvisioningContract.Login;
using QUAREVIA.Metadata.System.Provisioning.WSContract;

namespace QUAREVIA.Metadata.Service.Provisioning.Login
{
    public sealed class LoginSessionCache : IEntityLoginSessionMapping
    {
        /// <summary>
        /// Login session data cache item
        /// </summary>
        public class LoginSessionCacheEntry
        {
            //these two values are read-only and visible externally
            public readonly ProvisioningResult ProvisioningResult;
            /// <summary>
            /// Stored with the entry but never compared by this class, so entries stay until
            /// removed or cleared whatever this time says.
            /// </summary>
            public readonly DateTime ExpirationTime;

            public LoginSessionCacheEntry(ProvisioningResult provisioningResult, DateTime expirationTime)
            {
                ProvisioningResult = provisioningResult;
                ExpirationTime = expirationTime;
            }
        }

        /// <summary>
        /// Maps each session ID to its cache entry.
        /// </summary>
        private readonly Dictionary<int, LoginSessionCacheEntry> _sessionsToKeys = new Dictionary<int, LoginSessionCacheEntry>();
        /// <summary>
        /// The inner dictionary is used as a set, with every value null. Example: session 17 with
        /// UserKey 5 sits in the set under the pair (User, 5).
        /// </summary>
        private readonly Dictionary<CompositeKey, Dictionary<int, object>> _keyToLoginSessions =
            new Dictionary<CompositeKey, Dictionary<int, object>>();

        public object SyncRoot
        {
            get
            {
                // Hands out the primary dictionary's sync object so callers sharing the cache
                // across threads have one object to lock on.
                return ((global::System.Collections.ICollection)_sessionsToKeys).SyncRoot;
            }
        }

        public LoginSessionCacheEntry GetLoginSessionData( int loginSessionKey )
        {
            LoginSessionCacheEntry data;
            // TryGetValue leaves data at null for an unknown session ID, and that null is
            // returned.
            _sessionsToKeys.TryGetValue( loginSessionKey, out data );

            return data;
        }

        public int[] GetLoginSessions( CompositeKey compositeKey )
        {
            Dictionary<int, object> sessions;

            // The result is a copy of the set's keys, so callers can remove sessions while walking
            // it; an unknown pair gives an empty array.
            if( _keyToLoginSessions.TryGetValue( compositeKey, out sessions ) )
            {
                return fromIntSetToArray( sessions );
            }
            return new int[0];
        }

        /// <summary>
        /// Returns the removed result, or null when the session ID is not cached, in which case the
        /// index is left untouched.
        /// </summary>
        public ProvisioningResult RemoveLoginSession( int loginSessionKey )
        {
            LoginSessionCacheEntry provisionData;
            if( _sessionsToKeys.TryGetValue( loginSessionKey, out provisionData ) )
            {
                _sessionsToKeys.Remove( loginSessionKey );
                ProvisioningEntityKeys entityKeys = provisionData.ProvisioningResult.EntityKeys;

                NullableInt32 versioningKey = entityKeys.VersioningKey;
                if( versioningKey.HasValue )
                {
                    removeReference( StorageLevel.Client, versioningKey.Value, loginSessionKey );
                }
                removeReference( StorageLevel.UserSystemType, entityKeys.UserSystemTypeKey, loginSessionKey );
                removeReference( StorageLevel.SystemType, entityKeys.SystemType, loginSessionKey );
                removeReference( StorageLevel.User, entityKeys.UserKey, loginSessionKey );

                return provisionData.ProvisioningResult;
            }
            return null;
        }

        public void AddLoginSession( ProvisioningResult sessionData, DateTime expirationTime )
        {
            int sessionKey = sessionData.AuthenticationResult.SessionID;
            // Removing first stops a re-added session ID from leaving its old entity keys indexed,
            // and keeps addReference, which uses Dictionary.Add, from hitting a duplicate key.
            RemoveLoginSession( sessionKey );

            LoginSessionCacheEntry cacheEntry = new LoginSessionCacheEntry( sessionData, expirationTime );
            _sessionsToKeys[ sessionKey ] = cacheEntry;
            ProvisioningEntityKeys entityKeys = sessionData.EntityKeys;

            NullableInt32 versioningKey = entityKeys.VersioningKey;
            // The Client level is indexed only when a versioning key is present; the other three
            // levels are indexed for every session.
            if( versioningKey.HasValue )
            {
                addReference( StorageLevel.Client, versioningKey.Value, sessionKey );
            }
            addReference( StorageLevel.UserSystemType, entityKeys.UserSystemTypeKey, sessionKey );
            addReference( StorageLevel.SystemType, entityKeys.SystemType, sessionKey );
            addReference( StorageLevel.User, entityKeys.UserKey, sessionKey );
        }

        public void Clear()
        {
            _sessionsToKeys.Clear();
            _keyToLoginSessions.Clear();
        }

        /// <summary>
        /// Adds the session to the set for this pair, creating the set on first use; Add throws if
        /// the session is already in it.
        /// </summary>
        private void addReference( StorageLevel type, int entityKey, int loginSessionKey )
        {
            CompositeKey compositeKey = new CompositeKey( (int)type, entityKey );

            Dictionary<int, object> sessions;

            if( _keyToLoginSessions.TryGetValue( compositeKey, out sessions ) )
            {
                sessions.Add( loginSessionKey, null );
            }
            else
            {
                sessions = new Dictionary<int, object>();
                sessions.Add( loginSessionKey, null );
                _keyToLoginSessions.Add( compositeKey, sessions );
            }
        }

        /// <summary>
        /// Drops the set once its last session is removed, so empty sets do not pile up and an
        /// unused pair reads as absent.
        /// </summary>
        private void removeReference( StorageLevel type, int entityKey, int loginSessionKey )
        {
            CompositeKey compositeKey = new CompositeKey( (int)type, entityKey );

            Dictionary<int, object> sessions;
            if( _keyToLoginSessions.TryGetValue( compositeKey, out sessions ) )
            {
                sessions.Remove( loginSessionKey );
                if( sessions.Count == 0 )
                {
                    _keyToLoginSessions.Remove( compositeKey );
                }
            }
        }

        /// <summary>
        /// Copies the set's keys into a new array in the dictionary's enumeration order.
        /// </summary>
        private static int[] fromIntSetToArray( Dictionary<int, object> intSet )
        {
            int[] arr = new int[intSet.Count];
            intSet.Keys.CopyTo( arr, 0 );
            return arr;
        }
    }
}
