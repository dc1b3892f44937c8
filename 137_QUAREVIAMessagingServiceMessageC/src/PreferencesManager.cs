/*
 * Keeps the message center's per-machine preferences as XML in a Preferences folder under a config
 * directory, which SetLocalConfigPath must set once before any read or write. GetLocalPreferences
 * loads the file lazily into a cached object, falling back to defaults when the file is missing,
 * empty or unreadable. It always hands out a clone, so callers cannot change the cache directly.
 * SetLocalPreferences replaces the cache, rewrites the file and then notifies
 * LocalPreferencesChanged subscribers with the new and previous values.
 */
using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Core.Utility.Exceptions;
using QUAREVIA.Messaging.Service.ClientContract;
using QUAREVIA.Messaging.Service.ClientContract.Events;

namespace QUAREVIA.Messaging.Service.MessageCenter
{
    internal sealed class PreferencesManager : IPreferencesManager
    {
        #region Constants

        private const string LOCAL_PREFERENCES_DIRECTORY = "Preferences";
        private const string LOCAL_PREFERENCES_FILE_NAME = "LocalPreferences.xml";

        #endregion Constants

        #region Events

        /// <summary>
        /// The error callback passed here receives exceptions during SafeInvoke and hands them to
        /// ExceptionProcessor.
        /// </summary>
        private EventsHelperT<EventHandler<LocalPreferencesChangedEventArgs>> _localPreferencesChangedEvent =
            new EventsHelperT<EventHandler<LocalPreferencesChangedEventArgs>>(safeInvokeErrorHandler);

        #endregion Events

        #region Data Members

        /// <summary>
        /// Null until the first GetLocalPreferences or SetLocalPreferences call. After that it is
        /// the cached copy that later reads clone.
        /// </summary>
        private IMessageCenterLocalPreferences _localPreferences;
        private DirectoryInfo _configPath;

        #endregion Data Members

        #region IPreferencesManager Members

        /// <summary>Get local (per machine) preferences.</summary>
        /// <returns>Local preferences</returns>
        IMessageCenterLocalPreferences IPreferencesManager.GetLocalPreferences()
        {
            // Only the first call touches the disk. Later calls return clones of the cached
            // object, so edits to the file after loading are not picked up.
            if (_localPreferences == null)
            {
                var path = getLocalPreferencesPath();
                try
                {
                    // A missing file leaves this null, and an empty file leaves it empty. Both
                    // skip deserialization and end with defaults.
                    string xmlString = null;
                    if (File.Exists(path))
                    {
                        using (var sr = new StreamReader(path))
                        {
                            xmlString = sr.ReadToEnd();
                        }
                    }

                    if (!String.IsNullOrEmpty(xmlString))
                    {
                        using (var stream = new StringReader(xmlString))
                        {
                            var serializer = new XmlSerializer(typeof(MessageCenterLocalPreferences));
                            // The "as" cast yields null when the XML holds some other type, which
                            // also leads to defaults below.
                            _localPreferences = serializer.Deserialize(stream) as MessageCenterLocalPreferences;
                        }
                    }
                }
                catch (Exception ex)
                {
                    //log exception
                    Log.Debug(ex, "Exception while deserializing preferences.");
                }

                // Covers a missing file, an empty file, a failed read and a failed deserialization
                // alike: defaults of true, true, 5, false and true.
                if (_localPreferences == null)
                {
                    _localPreferences = new MessageCenterLocalPreferences();
                }
            }

            //provide clone of the preferences
            return (MessageCenterLocalPreferences)_localPreferences.Clone();
        }

        /// <summary>Save local (per machine) preferences.</summary>
        /// <param name="preferences">Local preferences</param>
        void IPreferencesManager.SetLocalPreferences(IMessageCenterLocalPreferences preferences)
        {
            // Null if preferences were never loaded or set, and then the event reports a null old
            // value.
            var oldPreferences = _localPreferences;
            // The cache is replaced before writing, so a failed write still leaves the new values
            // in memory for this session.
            _localPreferences = preferences;
            try
            {
                string xmlString;
                using (var stream = new StringWriter())
                {
                    var serializer = new XmlSerializer(typeof(MessageCenterLocalPreferences));
                    serializer.Serialize(stream, _localPreferences);
                    xmlString = stream.ToString();
                }

                if (!String.IsNullOrEmpty(xmlString))
                {
                    // StreamWriter truncates any existing file, so the file always holds only the
                    // latest serialized preferences.
                    using (var sw = new StreamWriter(getLocalPreferencesPath()))
                    {
                        sw.Write(xmlString);
                    }
                }
            }
            catch (Exception ex)
            {
                //log exception
                Log.Debug(ex, "Exception while serializing preferences.");
            }

            // The event carries a clone of the new preferences but the previous instance itself.
            onLocalPreferencesChanged(new LocalPreferencesChangedEventArgs(_localPreferences.Clone() as IMessageCenterLocalPreferences, oldPreferences));
        }

        event EventHandler<LocalPreferencesChangedEventArgs> IPreferencesManager.LocalPreferencesChanged
        {
            add => _localPreferencesChangedEvent += value;
            remove => _localPreferencesChangedEvent -= value;
        }

        void IPreferencesManager.SetLocalConfigPath(string configPath)
        {
            // Allows exactly one initialization, and the directory must already exist.
            QUAREVIAUtils.Verify(_configPath == null, "Config path already initialized to '{0}'", _configPath);
            QUAREVIAUtils.Verify(Directory.Exists(configPath), "Config path '{0}' does not exist.", configPath);
            _configPath = new DirectoryInfo(configPath);
        }

        /// <summary>Raise event invocation.</summary>
        /// <param name="e">Event arguments</param>
        private void onLocalPreferencesChanged(LocalPreferencesChangedEventArgs e)
        {
            // Skips building the invocation when nobody has subscribed.
            if (_localPreferencesChangedEvent.InvocationCount > 0)
            {
                _localPreferencesChangedEvent.SafeInvoke(this, e);
            }
        }

        #endregion IPreferencesManager Members

        #region Private members

        private string getLocalConfigPath()
        {
            QUAREVIAUtils.Verify(_configPath != null, "Config path not initialized.");
            return _configPath.FullName;
        }

        /// <summary>
        /// With config path C:\App this creates C:\App\Preferences if needed and returns
        /// C:\App\Preferences\LocalPreferences.xml, joined with a backslash.
        /// </summary>
        private string getLocalPreferencesPath()
        {
            var configPath = new StringBuilder();
            configPath.Append(getLocalConfigPath());
            configPath.Append('\\');
            configPath.Append(LOCAL_PREFERENCES_DIRECTORY);
            if (!Directory.Exists(configPath.ToString()))
            {
                Directory.CreateDirectory(configPath.ToString());
            }

            configPath.Append('\\');
            configPath.Append(LOCAL_PREFERENCES_FILE_NAME);
            return configPath.ToString();
        }

        private static void safeInvokeErrorHandler(object source, Exception ex)
        {
            ExceptionProcessor.Instance.ReportException(ex, string.Empty);
        }

        #endregion Private members
    }
}
