/*
 * Keeps a user's IM preferences in two stores: server preferences saved as an XML package in
 * private storage over the user session, and local preferences saved as an XML file in a per-user
 * folder under a config directory. Each Get loads its store only on the first call and caches the
 * result. Each Get returns a clone, so callers change the cache only through Set. Set replaces the
 * cache with a clone, persists it and raises the matching change event. SetLocalConfigPath must
 * run once before any local preference access, because the file path is built from it.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Text;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.IM.Domain.Data;
using QUAREVIA.IM.Service.ClientContract;
using QUAREVIA.IM.Service.ClientContract.Events;

using Coversant.SoapBox.Core.IQ.Private;

using Coversant.SoapBox.Base;
using Coversant.SoapBox.Core.Message;

using IMPreferences = QUAREVIA.IM.Domain.Data.IMPreferences;
using QUAREVIA.IM.Domain.Data.Protocol;

namespace QUAREVIA.IM.Service.Client
{
    ///<summary>
    ///Class encapsulates the preferences functionality of the client.
    ///</summary>
    internal sealed class PreferencesManager : IPreferencesManager
    {
        private readonly Object _syncRoot = new Object();
        /// <summary>
        /// Cache of server preferences; null until the first GetPreferences or SetPreferences call
        /// fills it.
        /// </summary>
        private IMPreferences _preferences = null;
        /// <summary>
        /// Cache of local preferences; null until first loaded or set, so the first
        /// SetLocalPreferences reports null as the previous value.
        /// </summary>
        private IIMLocalPreferences _localPreferences = null;
        private readonly IUserSession _session = null;
        /// <summary>
        /// Assigned once by SetLocalConfigPath; a second call fails its verification.
        /// </summary>
        private DirectoryInfo _configPath = null;
        
        /// <summary>
        /// Package name and namespace pair used both to read and to write the server preferences,
        /// so they must stay in step.
        /// </summary>
        private const string PACKAGE = "IM_PREFERENCES";
        private const string PACKAGE_NAMESPACE = "QUAREVIA";
        /// <summary>
        /// Prefixed to the server's XMPP domain to address the display name command; domain d gives
        /// "interceptor.d".
        /// </summary>
        private const string INTERCEPTOR = "interceptor.";
        /// <summary>
        /// The local file lives at &lt;configPath&gt;\&lt;bare
        /// JID&gt;\Preferences\LocalPreferences.xml.
        /// </summary>
        private const string LOCAL_PREFERENCES_DIRECTORY = "Preferences";
        private const string LOCAL_PREFERENCES_FILE_NAME = "LocalPreferences.xml";

        // This event notifies when the preferences list is updated
        private EventsHelperT<EventHandler<PreferencesChangedEventArgs>> _preferencesChangedEvent = new EventsHelperT<EventHandler<PreferencesChangedEventArgs>>(safeInvokeErrorHandler);
        /// <summary>
        /// Both event helpers get safeInvokeErrorHandler as their error callback.
        /// </summary>
        private EventsHelperT<EventHandler<LocalPreferencesChangedEventArgs>> _localPreferencesChangedEvent = new EventsHelperT<EventHandler<LocalPreferencesChangedEventArgs>>(safeInvokeErrorHandler);

        //--------------------------------------------------
        /// <overloads>Class constructor.</overloads>
        /// <summary>Class constructor.</summary>
        /// <param name="session">The user session.</param>
        //--------------------------------------------------
        public PreferencesManager(IUserSession session)
        {
            // Every server call and the local path both depend on the session, so a null one is
            // rejected up front.
            QUAREVIAUtils.VerifyArgumentNotNull(session, nameof(session));
            _session = session;
        }
        //--------------------------------------------------

        #region IPreferencesManager Members
        //--------------------------------------------------
        /// <summary>
        /// Gets the preferences for the QUAREVIA Instant Messenger user.
        /// </summary>
        /// <returns>The IM preferences.</returns>
        //--------------------------------------------------
        IMPreferences IPreferencesManager.GetPreferences()
        {
            // Only the first call reaches the server; later calls never re-read it and serve the
            // cache.
            if (_preferences == null)
            {
                _session.CheckSession();

                PrivateGetRequest req = new PrivateGetRequest(PACKAGE, PACKAGE_NAMESPACE);
                PrivateGetResponse rsp = _session.Send(req) as PrivateGetResponse;

                // An empty package means nothing has been stored yet, so defaults built from the
                // user name are used instead.
                if (rsp.Package.InnerText == string.Empty) {
                    setDefaultPreferences();
                }
                else
                {
                    using (StringReader sr = new StringReader(rsp.Package.InnerText))
                    {
                        System.Xml.Serialization.XmlSerializer ser = new System.Xml.Serialization.XmlSerializer(typeof(IMPreferences));
                        _preferences = ser.Deserialize(sr) as IMPreferences;
                    }
                }
            }

            // A clone is returned, so edits by the caller have no effect until passed to
            // SetPreferences.
            return _preferences.Clone() as IMPreferences;
        }
        //--------------------------------------------------
        /// <summary>
        /// Saves the preferences for the QUAREVIA Instant Messenger user.
        /// </summary>
        /// <param name="preferences">The IM preferences.</param>
        //--------------------------------------------------
        void IPreferencesManager.SetPreferences(IMPreferences preferences)
        {
            // The session is checked before the argument, so a closed session is reported even for
            // a null argument.
            _session.CheckSession();

            if (preferences == null)
            {
                throw new ArgumentNullException(nameof(preferences));
            }
            else
            {
                // The cache holds its own clone, so later edits to the caller's object do not leak
                // into it.
                _preferences = (IMPreferences)preferences.Clone();

                using (StringWriter sw = new StringWriter()) {
                    System.Xml.Serialization.XmlSerializer ser = new System.Xml.Serialization.XmlSerializer(typeof(IMPreferences));
                    ser.Serialize(sw, _preferences);

                    PrivateStorageRequest soapboxPakcet = new PrivateStorageRequest();
                    soapboxPakcet.AddPackage(PACKAGE, PACKAGE_NAMESPACE, sw.ToString());

                    // Fire and forget: nothing waits for a reply, and the cache is already updated
                    // whatever the store outcome.
                    _session.SendAndForget(soapboxPakcet);
                }

                // send a command to the Interceptor with an updated user name
                var updateDispNameCmd = new UpdateDisplayNameCommand(_preferences.DisplayName, new JabberID(INTERCEPTOR + _session.ServerInformation.XMPPDomain));
                _session.SendAndForget(updateDispNameCmd);

                // Send ChangeDisplayNameRequest to Jabber server
                var request = new ChangeDisplayNameRequest(_preferences.DisplayName);
                _session.SendAndForget(request);

                // Handlers receive their own clone, so they cannot alter the cache.
                onPreferencesChanged(new PreferencesChangedEventArgs((IMPreferences)_preferences.Clone()));
            }
        }
        //--------------------------------------------------
        /// <summary>
        /// Gets the local preferences for the QUAREVIA Instant Messenger user.
        /// </summary>
        /// <returns>The IM local preferences.</returns>
        //--------------------------------------------------
        IIMLocalPreferences IPreferencesManager.GetLocalPreferences()
        {
            if (_localPreferences == null)
            {
                string serializedData = string.Empty;
                try 
                {
                    // Any exception here, such as the file not existing yet, is logged as a
                    // warning and leaves serializedData empty, which leads to defaults below.
                    using (StreamReader reader = new StreamReader(getLocalPreferencesStream(FileMode.Open)))
                    {
                        serializedData = reader.ReadToEnd();
                    }
                } 
                catch (Exception ex) 
                {
                    Log.Warn(ex.Message);
                }

                if (!string.IsNullOrEmpty(serializedData)) 
                {
                    using (StringReader sr = new StringReader(serializedData)) 
                    {
                        System.Xml.Serialization.XmlSerializer ser = new System.Xml.Serialization.XmlSerializer(typeof(IMLocalPreferences));
                        try 
                        {
                            // Building the path also creates the Preferences folder, so even a
                            // read leaves that folder on disk.
                            _localPreferences = ser.Deserialize(sr) as IMLocalPreferences;
                        }
                        catch (InvalidOperationException ioe) 
                        {
                            // Malformed XML falls back to defaults in memory; the bad file stays
                            // on disk until the next SetLocalPreferences overwrites it.
                            Log.Error(ioe, "Error deserializing local preferences.");
                            _localPreferences = new IMLocalPreferences();
                        }
                    }
                }
                else 
                {
                    _localPreferences = new IMLocalPreferences();
                }
            }

            // Returns a clone so the cached instance is only replaced through SetLocalPreferences.
            return (IMLocalPreferences)_localPreferences.Clone();
        }
        //--------------------------------------------------
        /// <summary>
        /// Saves the local preferences for the QUAREVIA Instant Messenger user.
        /// </summary>
        /// <param name="preferences">The IM local preferences.</param>
        //--------------------------------------------------
        void IPreferencesManager.SetLocalPreferences(IIMLocalPreferences preferences)
        {
            // Captured before replacement so the event can carry the previous value, which is null
            // if nothing was loaded or set before.
            IIMLocalPreferences existingPreferences = _localPreferences;

            _localPreferences = (IIMLocalPreferences)preferences.Clone();

            string serializedData = string.Empty;
            using (StringWriter sw = new StringWriter()) {
                System.Xml.Serialization.XmlSerializer ser = new System.Xml.Serialization.XmlSerializer(typeof(IMLocalPreferences));
                ser.Serialize(sw, _localPreferences);
                serializedData = sw.ToString();
            }

            if (!string.IsNullOrEmpty(serializedData))
            {
                try {
                    // FileMode.Create overwrites any existing file.
                    using (StreamWriter writer = new StreamWriter(getLocalPreferencesStream(FileMode.Create))) {
                        writer.Write(serializedData);
                    }
                }
                catch (Exception ex) 
                {
                    // A failed write is only logged; the cache and the event still go ahead, so
                    // memory and disk can then differ.
                    Log.Error(ex, "Error saving local preferences.");
                }
            }

            // New values go out as a clone, while the previous value is the former cached instance
            // itself.
            onLocalPreferencesChanged(new LocalPreferencesChangedEventArgs((_localPreferences).Clone() as IIMLocalPreferences, existingPreferences));
        }
        //--------------------------------------------------
        /// <summary>
        /// Occurs when the preferences are changed.
        /// </summary>
        //--------------------------------------------------
        event EventHandler<PreferencesChangedEventArgs> IPreferencesManager.PreferencesChanged
        {
            // Subscriptions are forwarded to the helper, which owns the handler list.
            add { _preferencesChangedEvent += value; }
            remove { _preferencesChangedEvent -= value; }
        }
        //--------------------------------------------------
        /// <summary>
        /// Occurs when the local preferences are changed.
        /// </summary>
        //--------------------------------------------------
        event EventHandler<LocalPreferencesChangedEventArgs> IPreferencesManager.LocalPreferencesChanged
        {
            add { _localPreferencesChangedEvent += value; }
            remove { _localPreferencesChangedEvent -= value; }
        }
        //--------------------------------------------------
        void IPreferencesManager.SetLocalConfigPath(string configPath)
        {
            // One-time setup: the directory must already exist, since it is not created here, and
            // the path cannot be changed later.
            QUAREVIAUtils.Verify(_configPath == null, "Config path already initialized to '{0}'", _configPath);
            QUAREVIAUtils.Verify(Directory.Exists(configPath), "Config path '{0}' does not exist.", configPath);
            _configPath = new DirectoryInfo(configPath);
        }
        //--------------------------------------------------
        private string getLocalConfigPath() 
        {
            // Fails verification if SetLocalConfigPath has not been called, which also stops all
            // local preference reads and writes.
            QUAREVIAUtils.Verify(_configPath != null, "Config path not initialized.");
            return _configPath.FullName;   // Gets full path normalized to native OS format
        }
        //--------------------------------------------------
        private void onPreferencesChanged(PreferencesChangedEventArgs e)
        {
            // Skips the invoke when nobody is subscribed.
            if (_preferencesChangedEvent.InvocationCount > 0)
            {
                _preferencesChangedEvent.SafeInvoke(this, e);
            }
        }
        //--------------------------------------------------
        private void onLocalPreferencesChanged(LocalPreferencesChangedEventArgs e)
        {
            if (_localPreferencesChangedEvent.InvocationCount > 0)
            {
                _localPreferencesChangedEvent.SafeInvoke(this, e);
            }
        }
        //--------------------------------------------------
        private void setDefaultPreferences()
        {
            // Defaults when the server has nothing stored: popup shown, display name taken from
            // the JID user name, AFK macro enabled after 60 minutes.
            _preferences = new IMPreferences(
                true,                               // ShowStatusChangedPopup 
                _session.ClientJID.UserName,        // DisplayName
                60,                                 // AfkMacroDelayMinutes
                true);                              // AfkMacroEnabled
        }
        //--------------------------------------------------
        private static void safeInvokeErrorHandler(Object source, Exception ex)
        {
            // Routes exceptions reported by the event helpers to the shared exception processor
            // with an empty message.
            QUAREVIA.Framework.Core.Utility.Exceptions.ExceptionProcessor.Instance.ReportException(ex, string.Empty);
        }
        //--------------------------------------------------

        #region Local Storage Helper Methods
        private static void checkAndCreateDirectory(string path) 
        {
            // Directory.CreateDirectory also creates missing parent folders, so the per-JID folder
            // and the Preferences folder appear together.
            if (!Directory.Exists(path)) 
            {
                Directory.CreateDirectory(path);
            }
        }
        //--------------------------------------------------
        private string getLocalPreferencesStoragePath()
        {
            // Builds <configPath>\<bare JID>\Preferences\LocalPreferences.xml with a hard-coded
            // backslash separator; the resource part is left out so all resources of one account
            // share a file.
            StringBuilder path = new StringBuilder();

            path.Append(getLocalConfigPath());
            path.Append('\\');

            path.Append(_session.ClientJID.JabberIDNoResource);
            path.Append('\\');

            path.Append(LOCAL_PREFERENCES_DIRECTORY);
            // The folder is ensured before the file name is appended, so the directory path, not
            // the file path, is created.
            checkAndCreateDirectory(path.ToString());
            path.Append('\\');
            
            path.Append(LOCAL_PREFERENCES_FILE_NAME);

            return path.ToString();
        }
        //--------------------------------------------------
        private Stream getLocalPreferencesStream(FileMode fileMode) 
        {
            // The caller disposes the stream through the StreamReader or StreamWriter that wraps
            // it.
            return new FileStream(getLocalPreferencesStoragePath(), fileMode);
        }
        //--------------------------------------------------
        #endregion

        #endregion
    }
}
