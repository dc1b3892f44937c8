/*
 * Stands in for the preference manager with minimal behavior. GetPreferences builds a new
 * PreferenceSet from the description on every call, so nothing set earlier is ever returned.
 * SetPreferences and the group-name subscribe and unsubscribe overloads accept and discard their
 * input. Every other member throws NotImplementedException. No consumer callback is stored, so
 * tests can read preference sets and make set or subscription calls, but this mock never notifies
 * anyone of a change.
 */
using System.Diagnostics.CodeAnalysis;
using QUAREVIA.Framework.Core.ComponentsContract;
using QUAREVIA.Framework.Core.PreferencesContract;
using Consumer = QUAREVIA.Framework.Core.PreferencesContract.Consumer;

namespace QUAREVIA.Framework.Test.Mocks.PreferenceManager
{
    [ExcludeFromCodeCoverage]
    public sealed class PreferenceManagerMock : IPreferenceManager
    {
        public IPreferenceSet GetPreferences(PreferenceDescription preferenceDescription)
        {
            // A fresh set per call; two calls with the same description give two separate objects.
            return new PreferenceSet(preferenceDescription);
        }

        /// <summary>
        /// Discards the set, so a later GetPreferences still returns a set built only from the
        /// description.
        /// </summary>
        public void SetPreferences(IPreferenceSet preferenceSet, PreferenceApplyingStyle applyingStyle, string groupName)
        {
            
        }

        /// <summary>
        /// The consumer is not recorded, so it is never called back by this mock.
        /// </summary>
        public void SubscribeToChange(PreferenceDescription preferenceDescription, Consumer.IPreferenceConsumerCallback preferenceConsumer, string groupName)
        {
            
        }

        public void UnsubscribeFromChange(PreferenceDescription preferenceDescription, Consumer.IPreferenceConsumerCallback preferenceConsumer, string groupName)
        {
            
        }

        public void RegisterConfiguration(IComponentManager componentManager, string configurationXml)
        {
            throw new System.NotImplementedException();
        }

        public void RegisterConfigurationFile(IComponentManager componentManager, string fileName)
        {
            throw new System.NotImplementedException();
        }

        public IPreferenceSet CreateEmptyPreferenceSet(PreferenceDescription preferenceDescription)
        {
            throw new System.NotImplementedException();
        }

        public IPreferenceSet Convert(IPreferenceSet preferenceSet)
        {
            throw new System.NotImplementedException();
        }

        public void DeletePreferences(PreferenceDescription preferenceDescription)
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// Unlike the overload with a group name, which does nothing, this overload throws.
        /// </summary>
        public void UnsubscribeFromChange(PreferenceDescription preferenceDescription, Consumer.IPreferenceConsumerCallback preferenceConsumer)
        {
            throw new System.NotImplementedException();
        }

        public PreferenceDescription[] GetInstancePreferenceDescriptions(string consumerName)
        {
            throw new System.NotImplementedException();
        }

        public void SubscribeToInstancesListChange(IInstancePreferencesObserverCallback instancePreferencesObserver, string consumerName)
        {
            throw new System.NotImplementedException();
        }

        public void UnsubscribeFromInstancesListChange(IInstancePreferencesObserverCallback instancePreferencesObserver, string consumerName)
        {
            throw new System.NotImplementedException();
        }
    }
}
