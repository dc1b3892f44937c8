/*
 * Stores preference sets in a dictionary keyed by consumer name and instance id, and records
 * change subscriptions as entries of key, group name and callback. SetPreferences stores the given
 * set and then calls back each subscriber whose key and group both match. GetPreferences returns
 * the stored set, or a fresh empty set when nothing is stored under that key. The subscribe and
 * unsubscribe methods only add to or remove from the subscription list. Members outside this
 * store-and-notify path throw NotSupportedException.
 */
namespace Framework.Tests.Preferences
{
    using System;
    using System.Collections.Generic;

    using QUAREVIA.Framework.Core.ComponentsContract;
    using QUAREVIA.Framework.Core.PreferencesContract;
    using QUAREVIA.Framework.Core.PreferencesContract.Consumer;

    /// <summary>
    /// Test double: keeps saved sets in memory by consumer name and instance id and notifies the
    /// subscribers of the saved group.
    /// </summary>
    internal sealed class InMemoryPreferenceManager : IPreferenceManager
    {
        /// <summary>
        /// Keyed by key(), so a second save with the same consumer name and instance id replaces
        /// the set stored by the first. The reference passed to SetPreferences is what gets stored.
        /// </summary>
        private readonly Dictionary<string, IPreferenceSet> _sets = new Dictionary<string, IPreferenceSet>();
        /// <summary>
        /// Item1 is the set key, Item2 the group name and Item3 the callback. Duplicates are
        /// allowed, so a callback subscribed twice is called twice on each matching save.
        /// </summary>
        private readonly List<Tuple<string, string, IPreferenceConsumerCallback>> _subscriptions = new List<Tuple<string, string, IPreferenceConsumerCallback>>();

        /// <summary>
        /// Counts every SetPreferences call, including calls that notify no subscriber.
        /// </summary>
        public int SaveCount { get; private set; }

        public IPreferenceSet GetPreferences(PreferenceDescription preferenceDescription)
        {
            IPreferenceSet set;
            // A missing key yields a new empty set that is not stored, so each such call returns a
            // different object.
            return _sets.TryGetValue(key(preferenceDescription), out set) ? set : new PreferenceSet(preferenceDescription);
        }

        public void SetPreferences(IPreferenceSet preferenceSet, PreferenceApplyingStyle applyingStyle, string groupName)
        {
            SaveCount++;
            string setKey = key(preferenceSet.Description);
            _sets[setKey] = preferenceSet;
            // Enumerates a snapshot, so a callback that subscribes or unsubscribes during
            // notification does not change the list being walked; List<T> would throw
            // InvalidOperationException in that case.
            foreach (Tuple<string, string, IPreferenceConsumerCallback> subscription in _subscriptions.ToArray())
            {
                // The group must match by string equality, so a save to group "B" does not reach a
                // subscriber of group "A". The applying style plays no part in the match.
                if (subscription.Item1 == setKey && subscription.Item2 == groupName)
                {
                    subscription.Item3.PreferencesChanged(preferenceSet);
                }
            }
        }

        public void SubscribeToChange(PreferenceDescription preferenceDescription, IPreferenceConsumerCallback preferenceConsumer, string groupName)
        {
            _subscriptions.Add(Tuple.Create(key(preferenceDescription), groupName, preferenceConsumer));
        }

        public void UnsubscribeFromChange(PreferenceDescription preferenceDescription, IPreferenceConsumerCallback preferenceConsumer, string groupName)
        {
            // Removes every entry whose key, group and callback all match; the callback is
            // compared by reference.
            _subscriptions.RemoveAll(s => s.Item1 == key(preferenceDescription) && s.Item2 == groupName && s.Item3 == preferenceConsumer);
        }

        public void UnsubscribeFromChange(PreferenceDescription preferenceDescription, IPreferenceConsumerCallback preferenceConsumer)
        {
            // Ignores the group, so this drops the callback's subscriptions for that key in every
            // group.
            _subscriptions.RemoveAll(s => s.Item1 == key(preferenceDescription) && s.Item3 == preferenceConsumer);
        }

        public void DeletePreferences(PreferenceDescription preferenceDescription)
        {
            // Removing an absent key does nothing, and any subscriptions for the key stay in
            // place.
            _sets.Remove(key(preferenceDescription));
        }

        public IPreferenceSet CreateEmptyPreferenceSet(PreferenceDescription preferenceDescription)
        {
            return new PreferenceSet(preferenceDescription);
        }

        public IPreferenceSet Convert(IPreferenceSet preferenceSet)
        {
            throw new NotSupportedException();
        }

        public void RegisterConfiguration(IComponentManager componentManager, string configurationXml)
        {
            throw new NotSupportedException();
        }

        public void RegisterConfigurationFile(IComponentManager componentManager, string fileName)
        {
            throw new NotSupportedException();
        }

        public PreferenceDescription[] GetInstancePreferenceDescriptions(string consumerName)
        {
            throw new NotSupportedException();
        }

        public void SubscribeToInstancesListChange(IInstancePreferencesObserverCallback instancePreferencesObserver, string consumerName)
        {
            throw new NotSupportedException();
        }

        public void UnsubscribeFromInstancesListChange(IInstancePreferencesObserverCallback instancePreferencesObserver, string consumerName)
        {
            throw new NotSupportedException();
        }

        private static string key(PreferenceDescription description)
        {
            // For example, consumer name "Framework.Tests.Preferences.SamplePreferences" gives
            // that name, then "|", then the instance id as text.
            return description.ConsumerName + "|" + description.InstanceID;
        }
    }
}
