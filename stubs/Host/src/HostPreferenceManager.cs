// Stand-in for the native host application (not part of this code and not rebuilt): the host's
// preference store.

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

using QUAREVIA.Framework.Core.ComponentsContract;
using QUAREVIA.Framework.Core.PreferencesContract;
using QUAREVIA.Framework.Core.PreferencesContract.Consumer;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.HostStandIn
{
    /// <summary>
    /// The host's preference store: the preference sets live in an XML file
    /// (<c>&lt;preferences&gt;&lt;set consumer version instance&gt;&lt;value name&gt;text</c>),
    /// and the subscribers that the applying style of a saved set reaches are told about it.
    /// </summary>
    /// <remarks>
    /// A set is stored under its whole description, so a consumer always reads its own version;
    /// an instance with no set of its own starts from the consumer's shared set (instance id
    /// <see cref="Guid.Empty"/>). The stand-in registers no version converters.
    /// </remarks>
    public sealed class HostPreferenceManager : IPreferenceManager
    {
        private const string ROOT_ELEMENT = "preferences";
        private const string SET_ELEMENT = "set";
        private const string VALUE_ELEMENT = "value";

        private readonly string _fileName;
        private readonly object _syncRoot = new object();
        private readonly List<Tuple<PreferenceDescription, string, IPreferenceConsumerCallback>> _subscriptions =
            new List<Tuple<PreferenceDescription, string, IPreferenceConsumerCallback>>();

        /// <summary>
        /// Keeps the sets in the file <paramref name="fileName"/>, which is created on the first save.
        /// </summary>
        public HostPreferenceManager(string fileName)
        {
            _fileName = QUAREVIAUtils.EnsureArgumentNotNullOrEmpty(fileName, "fileName");
        }

        /// <inheritdoc />
        public IPreferenceSet GetPreferences(PreferenceDescription preferenceDescription)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(preferenceDescription, "preferenceDescription");

            var preferenceSet = new PreferenceSet(preferenceDescription);
            lock (_syncRoot)
            {
                XElement root = load();
                XElement set = findSet(root, preferenceDescription)
                    ?? findSet(root, new PreferenceDescription(preferenceDescription.Version, preferenceDescription.ConsumerName, Guid.Empty));
                if (set != null)
                {
                    foreach (XElement value in set.Elements(VALUE_ELEMENT))
                    {
                        preferenceSet.SetString((string)value.Attribute("name"), value.Value);
                    }
                }
            }

            return preferenceSet;
        }

        /// <inheritdoc />
        public void SetPreferences(IPreferenceSet preferenceSet, PreferenceApplyingStyle applyingStyle, string groupName)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(preferenceSet, "preferenceSet");

            PreferenceDescription description = preferenceSet.Description;
            List<IPreferenceConsumerCallback> reached;
            lock (_syncRoot)
            {
                XElement root = load();
                XElement oldSet = findSet(root, description);
                if (oldSet != null)
                {
                    oldSet.Remove();
                }

                XElement set = new XElement(SET_ELEMENT,
                    new XAttribute("consumer", description.ConsumerName),
                    new XAttribute("version", description.Version.ToString(CultureInfo.InvariantCulture)),
                    new XAttribute("instance", description.InstanceID.ToString()));
                foreach (string name in valueNames(preferenceSet))
                {
                    string value;
                    if (preferenceSet.TryGetString(name, out value))
                    {
                        set.Add(new XElement(VALUE_ELEMENT, new XAttribute("name", name), value ?? string.Empty));
                    }
                }

                root.Add(set);
                save(root);

                reached = _subscriptions.Where(subscription => isReached(subscription, description, applyingStyle, groupName ?? string.Empty))
                    .Select(subscription => subscription.Item3).Distinct().ToList();
            }

            foreach (IPreferenceConsumerCallback consumer in reached)
            {
                consumer.PreferencesChanged(preferenceSet);
            }
        }

        /// <inheritdoc />
        public void SubscribeToChange(PreferenceDescription preferenceDescription, IPreferenceConsumerCallback preferenceConsumer, string groupName)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(preferenceDescription, "preferenceDescription");
            QUAREVIAUtils.VerifyArgumentNotNull(preferenceConsumer, "preferenceConsumer");
            lock (_syncRoot)
            {
                _subscriptions.Add(Tuple.Create(preferenceDescription, groupName ?? string.Empty, preferenceConsumer));
            }
        }

        /// <inheritdoc />
        public void UnsubscribeFromChange(PreferenceDescription preferenceDescription, IPreferenceConsumerCallback preferenceConsumer, string groupName)
        {
            lock (_syncRoot)
            {
                _subscriptions.RemoveAll(subscription => subscription.Item1.Equals(preferenceDescription)
                    && subscription.Item2 == (groupName ?? string.Empty) && subscription.Item3 == preferenceConsumer);
            }
        }

        /// <inheritdoc />
        public void UnsubscribeFromChange(PreferenceDescription preferenceDescription, IPreferenceConsumerCallback preferenceConsumer)
        {
            lock (_syncRoot)
            {
                _subscriptions.RemoveAll(subscription => subscription.Item1.Equals(preferenceDescription) && subscription.Item3 == preferenceConsumer);
            }
        }

        /// <inheritdoc />
        public void DeletePreferences(PreferenceDescription preferenceDescription)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(preferenceDescription, "preferenceDescription");
            lock (_syncRoot)
            {
                XElement root = load();
                XElement set = findSet(root, preferenceDescription);
                if (set != null)
                {
                    set.Remove();
                    save(root);
                }
            }
        }

        /// <inheritdoc />
        public IPreferenceSet CreateEmptyPreferenceSet(PreferenceDescription preferenceDescription)
        {
            return new PreferenceSet(preferenceDescription);
        }

        /// <inheritdoc />
        public IPreferenceSet Convert(IPreferenceSet preferenceSet)
        {
            throw new NotSupportedException("The host stand-in registers no preference version converters.");
        }

        /// <inheritdoc />
        public void RegisterConfiguration(IComponentManager componentManager, string configurationXml)
        {
            throw new NotSupportedException("The host stand-in registers no preference configuration.");
        }

        /// <inheritdoc />
        public void RegisterConfigurationFile(IComponentManager componentManager, string fileName)
        {
            throw new NotSupportedException("The host stand-in registers no preference configuration.");
        }

        /// <inheritdoc />
        public PreferenceDescription[] GetInstancePreferenceDescriptions(string consumerName)
        {
            throw new NotSupportedException("The host stand-in does not list preference instances.");
        }

        /// <inheritdoc />
        public void SubscribeToInstancesListChange(IInstancePreferencesObserverCallback instancePreferencesObserver, string consumerName)
        {
            throw new NotSupportedException("The host stand-in does not list preference instances.");
        }

        /// <inheritdoc />
        public void UnsubscribeFromInstancesListChange(IInstancePreferencesObserverCallback instancePreferencesObserver, string consumerName)
        {
            throw new NotSupportedException("The host stand-in does not list preference instances.");
        }

        /// <summary>
        /// Which subscribers a saved set reaches: the set's own subscribers (of the group, or all
        /// for the empty group), the consumer's subscribers of a group, or all of the consumer's.
        /// </summary>
        private static bool isReached(Tuple<PreferenceDescription, string, IPreferenceConsumerCallback> subscription,
            PreferenceDescription description, PreferenceApplyingStyle applyingStyle, string groupName)
        {
            bool sameSet = subscription.Item1.Equals(description);
            bool sameConsumer = subscription.Item1.ConsumerName == description.ConsumerName;
            switch (applyingStyle)
            {
                case PreferenceApplyingStyle.Owner:
                    return sameSet && (groupName.Length == 0 || subscription.Item2 == groupName);
                case PreferenceApplyingStyle.ForGroup:
                    return sameConsumer && subscription.Item2 == groupName;
                case PreferenceApplyingStyle.ForClass:
                case PreferenceApplyingStyle.Application:
                    return sameConsumer;
                default:
                    return sameSet;
            }
        }

        /// <summary>
        /// The names of a set's values. <see cref="IPreferenceSet"/> reads values by name only and
        /// lists none, so the names are taken from the dictionary of the framework's
        /// <see cref="PreferenceSet"/>, the set every consumer saves.
        /// </summary>
        private static IEnumerable<string> valueNames(IPreferenceSet preferenceSet)
        {
            FieldInfo values = typeof(PreferenceSet).GetField("_values", BindingFlags.Instance | BindingFlags.NonPublic);
            var dictionary = preferenceSet is PreferenceSet && values != null ? values.GetValue(preferenceSet) as IDictionary<string, string> : null;
            QUAREVIAUtils.Verify(dictionary != null, "The values of a '{0}' can't be listed.", preferenceSet.GetType());
            return dictionary.Keys.ToList();
        }

        private static XElement findSet(XElement root, PreferenceDescription description)
        {
            return root.Elements(SET_ELEMENT).FirstOrDefault(set =>
                (string)set.Attribute("consumer") == description.ConsumerName
                && (string)set.Attribute("version") == description.Version.ToString(CultureInfo.InvariantCulture)
                && (string)set.Attribute("instance") == description.InstanceID.ToString());
        }

        private XElement load()
        {
            return File.Exists(_fileName) ? XDocument.Load(_fileName).Root : new XElement(ROOT_ELEMENT);
        }

        private void save(XElement root)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(_fileName)));
            new XDocument(root).Save(_fileName);
        }
    }
}
