namespace QUAREVIA.Framework.Core.PreferencesContract.Consumer
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Reflection;

    using QUAREVIA.Framework.Core.Utility;

    /// <summary>
    /// Base of the classes whose <see cref="PreferenceAttribute"/> properties are stored through an
    /// <see cref="IPreferenceManager"/>. The class's <see cref="PreferenceDescriptionAttribute"/>
    /// and the instance id form the <see cref="PreferenceDescription"/> of the stored set.
    /// <see cref="Load"/> reads the set (a property with no stored value takes the attribute's
    /// default, or keeps its value without one); <see cref="Save()"/> writes every property;
    /// <see cref="Subscribe"/> makes later saves of the same set by others update the properties
    /// and raise <see cref="Updated"/>.
    /// </summary>
    public abstract class PreferenceConsumerBase : IPreferenceConsumer, IPreferenceConsumerCallback
    {
        private const byte SERIALIZATION_VERSION = 1;

        private readonly IPreferenceManager _preferenceManager;
        private readonly string _consumerName;
        private readonly uint _version;
        private readonly List<PreferenceProperty> _properties = new List<PreferenceProperty>();
        private readonly List<string> _subscribedGroups = new List<string>();
        private Guid _instanceId;

        /// <summary>
        /// Consumer of the shared set (instance id <see cref="Guid.Empty"/>).
        /// </summary>
        protected PreferenceConsumerBase(IPreferenceManager preferenceManager)
            : this(preferenceManager, Guid.Empty)
        {
        }

        /// <summary>
        /// Consumer of the set of an instance.
        /// </summary>
        protected PreferenceConsumerBase(IPreferenceManager preferenceManager, Guid instanceId)
        {
            _preferenceManager = QUAREVIAUtils.EnsureArgumentNotNull(preferenceManager, "preferenceManager");
            _instanceId = instanceId;

            PreferenceDescriptionAttribute description = (PreferenceDescriptionAttribute)Attribute.GetCustomAttribute(GetType(), typeof(PreferenceDescriptionAttribute), true);
            QUAREVIAUtils.Verify(description != null, "Preference consumer {0} has no PreferenceDescription attribute.", GetType());
            _consumerName = description.ConsumerName;
            _version = (uint)description.Version;

            foreach (PropertyInfo property in GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                PreferenceAttribute attribute = (PreferenceAttribute)Attribute.GetCustomAttribute(property, typeof(PreferenceAttribute), true);
                if (attribute != null)
                {
                    _properties.Add(new PreferenceProperty(property, attribute));
                }
            }
        }

        /// <summary>
        /// Raised after a save by others changed the values.
        /// </summary>
        public event EventHandler Updated;

        /// <summary>
        /// Id of the instance whose set is stored.
        /// </summary>
        public Guid InstanceId
        {
            get { return _instanceId; }
        }

        /// <summary>
        /// Description of the stored set.
        /// </summary>
        private PreferenceDescription Description
        {
            get { return new PreferenceDescription(_version, _consumerName, _instanceId); }
        }

        /// <summary>
        /// Reads the stored values; a set of an older version is converted first.
        /// </summary>
        public void Load()
        {
            IPreferenceSet preferenceSet = _preferenceManager.GetPreferences(Description);
            if (preferenceSet.Description.Version != _version)
            {
                preferenceSet = _preferenceManager.Convert(preferenceSet);
            }

            apply(preferenceSet, true);
        }

        /// <summary>
        /// Loads the values and subscribes to the changes of a group.
        /// </summary>
        public void LoadAndSubscribe(string groupName = "")
        {
            Load();
            Subscribe(groupName);
        }

        /// <summary>
        /// Saves the values for the subscribers of the empty group.
        /// </summary>
        public void Save()
        {
            Save(PreferenceApplyingStyle.Owner, string.Empty);
        }

        /// <summary>
        /// Saves the values with an applying style, for the empty group.
        /// </summary>
        public void Save(PreferenceApplyingStyle applyingStyle)
        {
            Save(applyingStyle, string.Empty);
        }

        /// <summary>
        /// Saves the values with an applying style for a group.
        /// </summary>
        public void Save(PreferenceApplyingStyle applyingStyle, string groupName)
        {
            _preferenceManager.SetPreferences(createPreferenceSet(Description), applyingStyle, groupName);
        }

        /// <summary>
        /// Saves the values as the consumer's shared set (instance id <see cref="Guid.Empty"/>),
        /// which every new instance starts from.
        /// </summary>
        public void SaveDefaults()
        {
            _preferenceManager.SetPreferences(createPreferenceSet(new PreferenceDescription(_version, _consumerName, Guid.Empty)), PreferenceApplyingStyle.Owner, string.Empty);
        }

        /// <summary>
        /// Deletes the stored set.
        /// </summary>
        public void Delete()
        {
            _preferenceManager.DeletePreferences(Description);
        }

        /// <summary>
        /// Subscribes to the changes of a group; a group already subscribed is ignored.
        /// </summary>
        public void Subscribe(string groupName)
        {
            groupName = groupName ?? string.Empty;
            if (_subscribedGroups.Contains(groupName))
            {
                return;
            }

            _preferenceManager.SubscribeToChange(Description, this, groupName);
            _subscribedGroups.Add(groupName);
        }

        /// <summary>
        /// Unsubscribes from a group.
        /// </summary>
        public void Unsubscribe(string groupName)
        {
            groupName = groupName ?? string.Empty;
            if (_subscribedGroups.Remove(groupName))
            {
                _preferenceManager.UnsubscribeFromChange(Description, this, groupName);
            }
        }

        /// <summary>
        /// Unsubscribes from every group.
        /// </summary>
        public void Unsubscribe()
        {
            foreach (string groupName in _subscribedGroups.ToArray())
            {
                Unsubscribe(groupName);
            }
        }

        /// <summary>
        /// Copies the values of the same-named preference properties of another consumer.
        /// </summary>
        public void CopyFrom(PreferenceConsumerBase other)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(other, "other");
            apply(other.createPreferenceSet(Description), false);
        }

        /// <summary>
        /// The instance id and the values as bytes, for a window's archive.
        /// </summary>
        public byte[] Serialize()
        {
            using (MemoryStream stream = new MemoryStream())
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                writer.Write(SERIALIZATION_VERSION);
                writer.Write(_instanceId.ToByteArray());
                writer.Write(_properties.Count);
                foreach (PreferenceProperty property in _properties)
                {
                    writer.Write(property.Name);
                    writer.Write(property.GetText(this) ?? string.Empty);
                }

                writer.Flush();
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Takes the values from <see cref="Serialize"/>'s bytes; the instance id too, unless the
        /// archive is replicated into a new window (which keeps its own id).
        /// </summary>
        public void Deserialize(byte[] data, bool isReplication)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(data, "data");

            using (BinaryReader reader = new BinaryReader(new MemoryStream(data)))
            {
                byte version = reader.ReadByte();
                QUAREVIAUtils.Verify(version == SERIALIZATION_VERSION, "Not supported serialization version {0} of type {1}.", version, GetType());

                Guid instanceId = new Guid(reader.ReadBytes(16));
                if (!isReplication)
                {
                    _instanceId = instanceId;
                }

                PreferenceSet preferenceSet = new PreferenceSet(Description);
                int count = reader.ReadInt32();
                for (int i = 0; i < count; i++)
                {
                    string name = reader.ReadString();
                    preferenceSet.SetString(name, reader.ReadString());
                }

                apply(preferenceSet, false);
            }
        }

        /// <summary>
        /// Takes the values of a changed set of a subscribed group and raises <see cref="Updated"/>.
        /// </summary>
        void IPreferenceConsumerCallback.PreferencesChanged(IPreferenceSet preferenceSet)
        {
            apply(preferenceSet, false);
            Updated.InvokeEventHandler(this, EventArgs.Empty);
        }

        private IPreferenceSet createPreferenceSet(PreferenceDescription description)
        {
            PreferenceSet preferenceSet = new PreferenceSet(description);
            foreach (PreferenceProperty property in _properties)
            {
                preferenceSet.SetString(property.Name, property.GetText(this));
            }

            return preferenceSet;
        }

        /// <summary>
        /// A value that can't be read is logged and the property keeps its value.
        /// </summary>
        private void apply(IPreferenceSet preferenceSet, bool applyDefaults)
        {
            foreach (PreferenceProperty property in _properties)
            {
                try
                {
                    string text;
                    if (preferenceSet.TryGetString(property.Name, out text))
                    {
                        property.SetText(this, text);
                    }
                    else if (applyDefaults && property.HasDefaultValue)
                    {
                        property.SetDefault(this);
                    }
                }
                catch (Exception ex)
                {
                    Log.Warn(ex, "[PreferenceConsumerBase.apply] Preference '{0}' of '{1}' can't be read.", property.Name, _consumerName);
                }
            }
        }
    }
}
