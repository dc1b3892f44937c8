/*
 * Exercises PreferenceConsumerBase subclasses against the in-memory manager. Save passes the
 * attributed properties to the manager as a set keyed by consumer name and instance id, and Load
 * on another object with the same id reads them back. Further tests cover attribute defaults when
 * nothing is stored, change notification between two consumers that share a manager, byte archives
 * with and without replication, and CopyFrom between consumer types that share properties.
 */
namespace Framework.Tests.Preferences
{
    using System;
    using System.Drawing;

    using NUnit.Framework;

    using QUAREVIA.Framework.Core.PreferencesContract;
    using QUAREVIA.Framework.Core.PreferencesContract.Consumer;
    using QUAREVIA.Framework.Core.PreferencesContract.Converters;
    using QUAREVIA.Framework.Core.PreferencesContract.SystemWide;

    /// <summary>
    /// Preference consumers store their [Preference] properties through the preference manager and
    /// read them back.
    /// </summary>
    [TestFixture]
    public class PreferenceConsumerBaseTests
    {
        [Test]
        public void SavedValuesLoadIntoAnotherInstanceOfTheSameSet()
        {
            InMemoryPreferenceManager manager = new InMemoryPreferenceManager();
            // Both objects use this id, so they map to the same manager key. With a different id,
            // Load would find nothing stored.
            Guid instanceId = Guid.NewGuid();
            SamplePreferences saved = new SamplePreferences(manager, instanceId)
            {
                Count = 42,
                Mode = QUAREVIAButtonStyle.Subdued,
                Back = Color.FromArgb(10, 20, 30),
                Name = "grid",
                Ids = new[] { Guid.NewGuid(), Guid.NewGuid() },
                Location = new Point(5, 7),
                Tags = new byte[] { 1, 2, 3 }
            };
            // Goes through the manager's SetPreferences, which stores the set under "consumer
            // name|id".
            saved.Save();

            SamplePreferences loaded = new SamplePreferences(manager, instanceId);
            loaded.Load();

            Assert.AreEqual(42, loaded.Count);
            Assert.AreEqual(QUAREVIAButtonStyle.Subdued, loaded.Mode);
            // Compared through ToArgb because Color equality also compares whether a colour is
            // named, and only the channels matter here.
            Assert.AreEqual(Color.FromArgb(10, 20, 30).ToArgb(), loaded.Back.ToArgb());
            Assert.AreEqual("grid", loaded.Name);
            // NUnit compares arrays element by element, so this checks the GUID order as well as
            // the values.
            Assert.AreEqual(saved.Ids, loaded.Ids);
            Assert.AreEqual(new Point(5, 7), loaded.Location);
            Assert.AreEqual(new byte[] { 1, 2, 3 }, loaded.Tags);
        }

        [Test]
        public void NothingStoredGivesAttributeDefaultsAndKeepsOtherValues()
        {
            // The values set here and the absence of anything stored show which properties Load
            // resets and which it leaves alone.
            SamplePreferences preferences = new SamplePreferences(new InMemoryPreferenceManager(), Guid.NewGuid()) { Back = Color.Red, Count = 1 };
            preferences.Load();

            // Count changes from 1 to its DefaultValue of 7. Back has no DefaultValue and keeps
            // Red, and Location, a nullable with no default, stays null.
            Assert.AreEqual(7, preferences.Count);
            Assert.AreEqual(QUAREVIAButtonStyle.Flat, preferences.Mode);
            Assert.AreEqual(Color.Red, preferences.Back);
            Assert.IsNull(preferences.Location);
        }

        [Test]
        public void SubscribedInstanceIsUpdatedBySaveOfItsGroup()
        {
            InMemoryPreferenceManager manager = new InMemoryPreferenceManager();
            // Only the watcher subscribes. The editor is a second instance on the same manager, so
            // its save reaches the watcher through the manager's subscription list.
            SystemWidePreferencesConsumer watcher = new SystemWidePreferencesConsumer(manager);
            watcher.LoadAndSubscribe();
            int updates = 0;
            // Attached after LoadAndSubscribe, so the count covers only notifications that come
            // from later saves.
            watcher.Updated += (sender, e) => updates++;

            SystemWidePreferencesConsumer editor = new SystemWidePreferencesConsumer(manager);
            editor.Load();
            editor.NetChgPosTextColor = Color.Lime;
            editor.ColorPickerCustomColors = new[] { Color.Azure, Color.FromArgb(1, 2, 3) };
            // The manager stores the set and calls the watcher's callback. The test expects one
            // Updated event and the editor's values in the watcher.
            editor.Save();

            Assert.AreEqual(1, updates);
            Assert.AreEqual(Color.Lime, watcher.NetChgPosTextColor);
            Assert.AreEqual(2, watcher.ColorPickerCustomColors.Length);

            watcher.Unsubscribe();
            // After Unsubscribe, this further save must not reach the watcher, so the count stays
            // at 1.
            editor.Save(PreferenceApplyingStyle.Owner, string.Empty);
            Assert.AreEqual(1, updates);
        }

        [Test]
        public void ArchiveKeepsValuesAndInstanceUnlessReplicated()
        {
            InMemoryPreferenceManager manager = new InMemoryPreferenceManager();
            SamplePreferences original = new SamplePreferences(manager, Guid.NewGuid()) { Count = 3, Name = "archived" };
            // The archive carries the values and the instance id: the restore at 196 takes over
            // the original's id.
            byte[] archive = original.Serialize();

            SamplePreferences restored = new SamplePreferences(manager, Guid.NewGuid());
            restored.Deserialize(archive, false);
            Assert.AreEqual(original.InstanceId, restored.InstanceId);
            Assert.AreEqual(3, restored.Count);
            Assert.AreEqual("archived", restored.Name);

            Guid replicaId = Guid.NewGuid();
            SamplePreferences replica = new SamplePreferences(manager, replicaId);
            replica.Deserialize(archive, true);
            Assert.AreEqual(replicaId, replica.InstanceId);
            Assert.AreEqual(3, replica.Count);
        }

        [Test]
        public void CopyFromTakesSameNamedPreferencesOfAnotherConsumer()
        {
            InMemoryPreferenceManager manager = new InMemoryPreferenceManager();
            SamplePreferences source = new SamplePreferences(manager, Guid.NewGuid()) { Count = 11, Name = "source" };
            // Has its own consumer name and a Guid.Empty id but inherits SamplePreferences'
            // properties, which CopyFrom matches by preference. The target's instance id is not
            // copied.
            DerivedSamplePreferences target = new DerivedSamplePreferences(manager);

            target.CopyFrom(source);

            Assert.AreEqual(11, target.Count);
            Assert.AreEqual("source", target.Name);
            Assert.AreEqual(Guid.Empty, target.InstanceId);
        }

        /// <summary>
        /// The first argument is the consumer name, which forms the first half of the manager key.
        /// </summary>
        [PreferenceDescription("Framework.Tests.Preferences.SamplePreferences", 1)]
        internal class SamplePreferences : PreferenceConsumerBase
        {
            public SamplePreferences(IPreferenceManager preferenceManager, Guid instanceId)
                : base(preferenceManager, instanceId)
            {
            }

            /// <summary>
            /// Applied by Load when nothing is stored, as the test at 152 shows.
            /// </summary>
            [Preference(DefaultValue = 7)]
            public int Count { get; set; }

            /// <summary>
            /// Name sets the preference name apart from the property name "Mode".
            /// </summary>
            [Preference(Name = "ButtonMode", DefaultValue = QUAREVIAButtonStyle.Flat)]
            public QUAREVIAButtonStyle Mode { get; set; }

            [Preference]
            public Color Back { get; set; }

            [Preference(DefaultValue = "")]
            public string Name { get; set; }

            [Preference]
            public Guid[] Ids { get; set; }

            [Preference]
            public Point? Location { get; set; }

            /// <summary>
            /// The converter attribute gives this byte array its own string form through
            /// BytesConverter.
            /// </summary>
            [Converter(typeof(BytesConverter)), Preference]
            public byte[] Tags { get; set; }
        }

        [PreferenceDescription("Framework.Tests.Preferences.DerivedSamplePreferences", 1)]
        internal sealed class DerivedSamplePreferences : SamplePreferences
        {
            public DerivedSamplePreferences(IPreferenceManager preferenceManager)
                : base(preferenceManager, Guid.Empty)
            {
            }
        }

        /// <summary>
        /// Adapts ByteArrayConverter's static methods to IPreferenceValueConverter. Deserialize
        /// turns the stored string back into a byte array.
        /// </summary>
        internal sealed class BytesConverter : IPreferenceValueConverter
        {
            public string Serialize(object value)
            {
                return ByteArrayConverter.Serialize((byte[])value);
            }

            public object Deserialize(string value)
            {
                return ByteArrayConverter.Deserialize(value);
            }
        }
    }
}
