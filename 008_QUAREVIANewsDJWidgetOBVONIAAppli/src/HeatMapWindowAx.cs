using System;
using System.Drawing;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.TextEncryptorContract;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Interop.Components;
using QUAREVIA.Framework.Interop.ComponentsContract;
using QUAREVIA.Framework.UI.Branding;
using QUAREVIA.Framework.UI.BrandingContract;
using System.Runtime.InteropServices;

namespace QUAREVIA.News.DJWidget.OBVONIA.ApplicationWrapper
{
    /// <summary>
    /// Holds the components the heat map window needs; the window creates it through the component
    /// manager rather than directly.
    /// </summary>
    public class HeatMapComponentCollection
    {
        private readonly ITextEncryptor _textEncryptor;

        /// <summary>
        /// Create new instance
        /// </summary>
        /// <param name="textEncryptor"></param>
        public HeatMapComponentCollection(ITextEncryptor textEncryptor)
        {
            _textEncryptor = textEncryptor;
        }

        #region Components

        /// <summary>
        /// Gets <see cref="ITextEncryptor"/> component.
        /// </summary>
        public ITextEncryptor TextEncryptor
        {
            get { return _textEncryptor; }
        }

        #endregion
    }

	/// <summary>
	/// Provides access to methods and properties available for widget.
	/// </summary>
    [ComVisible(true)]
	public class HeatMapWidgetHandler
	{
		/// <summary>
		/// Version numbers reported to the page through GetVersion; Current must name the newest
		/// member the page may rely on.
		/// </summary>
		private enum Versions : byte
		{
			Version0 = 0,
			Version1 = 1,
			Current = Version1
		}

		/// <summary>
		/// Name of default state.
		/// </summary>
		private const string DEFAULT_STATE = "default";

		/// <summary>
		/// Heat map component which owns handler.
		/// </summary>
		private readonly HeatMapWindowAx _heatmap;

        /// <summary>
        /// Graph state 
        /// </summary>
		private string _state = DEFAULT_STATE;

        /// <summary>
        /// Create new instance of handler
        /// </summary>
        /// <param name="heatmap">Heat map component.</param>
        public HeatMapWidgetHandler(HeatMapWindowAx heatmap)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(heatmap, "heatmap");
			_heatmap = heatmap;
		}

        /// <summary>
        /// Gets widget state.
        /// </summary>
        public string State
        {
            get { return _state; }
			private set { _state = value; }
        }

		/// <summary>
		/// Called by widget to change state.
		/// </summary>
		/// <param name="state">Name of state.</param>
        public void SetState(string state)
        {
            Log.Info("Widget sets state {0}", state);

			// Null and empty both map to the default state, so the page cannot leave the handler
			// without a state name.
			var newState = string.IsNullOrEmpty(state) ? DEFAULT_STATE : state;

			// The change notification fires only on a real change, so repeating the same state
			// does not mark the workspace as changed.
			if (State != newState)
			{	
				Log.Info("State changed: {0} -> {1}", _state, newState);
				State = newState;

				// State is updated before notifying, so handlers of the state change already read
				// the new value.
				_heatmap.NotifyStateChanged();
			}
        }

		/// <summary>
		/// Called by widget to request to openning of new widget window.
		/// </summary>
		/// <param name="state"></param>
		/// <param name="width"></param>
		/// <param name="height"></param>
		public void OpenNewWindow(string state, int width, int height)
		{
			Log.Info("Widget requests new window opening: {0}, {1}, {2}", state, width, height);

			// Width and height come straight from the page and are not checked here; negative or
			// zero values pass through to the new window.
			var hms = new HeatMapWidgetStartInfo
			{
				State = state,
				Size = new Size(width, height)
			};

			_heatmap.OpenNewHeatMapWindow(hms);
		}

		/// <summary>
		/// Called by widget to request to open new window with news headlines.
		/// </summary>
		/// <param name="criteria"></param>
		/// <param name="windowTitle"></param>
		public void OpenHeadlineWindow(string criteria, string windowTitle)
		{
            Log.Info("Widget requests to open news headline window {0}, {1}", windowTitle, criteria);

			var hws = new HeadlinesWindowStartInfo(windowTitle, criteria);
			_heatmap.OpenNewHeadlineWindow(hws);
		}

        /// <summary>
        /// Called by widget to request to log information.
        /// </summary>
        /// <param name="str">Logging data.</param>
        public void LogString(string str)
        {
            Log.Info(str);
        }

		/// <summary>
		/// Called by widget to request API version.
		/// </summary>
		/// <returns>Version of API supported by the component.</returns>
		public byte GetVersion()
		{
			// The page can call this to find out which handler members exist before using them.
			return (byte) Versions.Current;
		}
	}

	/// <summary>
	/// Contains information that is needed by HeatMap Widget component
	/// defined by Win32 asset.
	/// </summary>
	public class HeatMapWidgetStartInfo : ISerializable
	{
		private Size _size;
		private string _state;

		public HeatMapWidgetStartInfo()
		{
		}

		/// <summary>
		/// Reads everything from the reader at once; the version argument is passed through, but
		/// Deserialize ignores it.
		/// </summary>
		public HeatMapWidgetStartInfo(byte serializationVersion, IBitReader reader)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(serializationVersion, "serializationVersion");
			QUAREVIAUtils.VerifyArgumentNotNull(reader, "reader");
			Deserialize(serializationVersion, reader);
		}

		#region API
		
		public string State
		{
			get { return _state; }
			set { _state = value; }
		}

		public Size Size
		{
			get { return _size; }
			set { _size = value; }
		}
		#endregion

		#region ISerializable Members

		/// <summary>
		/// Archive this object instance to a stream of bytes.
		/// </summary>
		/// <param name="version">version of the deployment to use when creating the archive.</param>
		/// <returns>The stream into which the object was archived</returns>
		public IBitWriter Serialize(byte version)
		{
			// Layout is the state string, then width and then height as 32-bit integers;
			// Deserialize reads the same three fields in the same order.
			var writer = new BitWriter();

			writer.WriteString(State);
			ArchiveUtils.WriteInt32(writer, Size.Width);
			ArchiveUtils.WriteInt32(writer, Size.Height);

			return writer;
		}

		/// <summary>
		/// Populate this object with the data contained in the object archive.
		/// </summary>
		/// <param name="version">version the object was archived in.</param>
		/// <param name="reader">The stream from which the object was archived</param>
		public void Deserialize(byte version, IBitReader reader)
		{
			// The version argument is not consulted, so every version must keep this same field
			// order.
			State = reader.ReadString();
			var width = ArchiveUtils.ReadInt32(reader);
			var height = ArchiveUtils.ReadInt32(reader);
			Size = new Size(width, height);
		}

		#endregion
	}

    /// <summary>
    /// This component is intended to display Dow Jones Heat Map information.
    /// </summary>
    /// <seealso cref="IUpdatableWindowAx"/>
    [ComVisible(true)]
    public class HeatMapWindowAx : WindowAx, IUpdatableWindowAx
    {

        /// <summary>
        /// Serialization version.
        /// </summary>
        private const int SERIALIZATION_VERSION = 1;

        /// <summary>
        /// Inheritor class name.
        /// </summary>
        private const string INHERITOR_NAME = "HeatMapWindowAx";

        /// <summary>
        /// Max retry count to retry navigation to web-page on error.
        /// </summary>
        private const int NAVIGATE_MAX_ATTEMP_COUNT = 100;

        /// <summary>
        /// Shared domain.
        /// </summary>
        private const string SHARED_DOMAIN_SECTION = "SharedDomain";

        /// <summary>
        /// Heat map component collection.
        /// </summary>
        private readonly HeatMapComponentCollection _componentCollection;

        /// <summary>
        /// Heat map widget handler instance.
        /// </summary>
        private readonly HeatMapWidgetHandler _heatMapWidgetHandler;

        /// <summary>
        /// Web browser instance.
        /// </summary>
        private HeatMapWebBrowser _control;

		/// <summary>
		/// Numbed of navigate errors.
		/// </summary>
        private int _navigationErrorCounter;

        /// <summary>
        /// <see cref="HeatMapUrlProvider"/> instance.
        /// </summary>
        private HeatMapUrlProvider _urlProvider;

        /// <summary>
        /// Cached instance of zallabex.ini file.
        /// </summary>
		private IniFile _quareviaIniFile;

		/// <summary>
		/// Returns initialized <see cref="IniFile"/> instance for access to zallabex.ini file.
		/// </summary>
		private IniFile getQuareviaIniFile()
		{
			// The settings file is loaded on first use and then cached, so CompleteInitialization
			// reads all four options from one instance.
			return _quareviaIniFile ?? (_quareviaIniFile = ZallabexConfigurationManager.GetQuareviaIniFile());
		}

        #region UrlProvider helpers

        /// <summary>
        /// Sinchronization object for <see cref="_urlProvider"/>.
        /// </summary>
        private readonly object _urlProviderSync = new object();

        #endregion

        /// <summary>
        /// Initialize new instance of <see cref="HeatMapWindowAx"/> class.
        /// </summary>
        public HeatMapWindowAx()
        {
            // Branding is shared and initialized only once, by whichever window is created first.
            if (!BrandingHelper.Instance.Initialized)
            {
                BrandingHelper.Instance.Initialize(new OBVONIABrandInfo(), new BrandingIniFileAccessor());
            }

            _componentCollection = ComponentManagerAx.ComponentManagerInstance.CreateObject<HeatMapComponentCollection>();
            // The handler must exist before initializeHostControl, because it becomes the
            // browser's ObjectForScripting.
            _heatMapWidgetHandler = new HeatMapWidgetHandler(this);
            initializeHostControl();
        }


        protected override string InheritorName
        {
            get { return INHERITOR_NAME; }
        }

        protected override Size DefaultSize
        {
            get { return new Size(367, 262); }
        }

        protected override Size DefaultMinimumSize
        {
            get { return new Size(255, 184); }
        }

        protected override Size DefaultMaximumSize
        {
            get { return new Size(int.MaxValue, int.MaxValue); }
        }

        /// <summary>
        /// Update component from it archive.
        /// </summary>
        /// <param name="data">Archive</param>
        public void UpdateFromArchive(byte[] data)
        {
            Log.Info("Updating from archive");

            var startInfo = new HeatMapWidgetStartInfo();
            IBitReader dataReader = new BitReader(data);
            // Archives here come from OpenNewHeatMapWindow, which serializes with version 0.
            startInfo.Deserialize(0, dataReader);

            _heatMapWidgetHandler.SetState(startInfo.State);
            // An empty size keeps the current window size, so an archive without a size does not
            // shrink the window to nothing.
            if (!startInfo.Size.IsEmpty)
            {
                SetSize(startInfo.Size);
            }
            // Unlike a normal start, an archive update asks the page to open headlines.
            navigateToHeatMapUrl(true);
        }

        /// <summary>
        /// Gets URL provider for HeatMap web page.
        /// </summary>
        private HeatMapUrlProvider getUrlProvider()
        {
            // The provider is created lazily under a lock, so only one provider exists and its
            // error tracking is shared by all navigations.
            lock (_urlProviderSync)
            {
                return _urlProvider ?? (_urlProvider = new HeatMapUrlProvider(_componentCollection.TextEncryptor));
            }
        }

        /// <summary>
        /// Notify component about state changes.
        /// </summary>
        public void NotifyStateChanged()
        {
            OnStateChanged();
        }

        /// <summary>
        /// Create web browser and add it to window.
        /// </summary>
        private void initializeHostControl()
        {
            SuspendLayout();
            _control = new HeatMapWebBrowser
            {
                Name = "_control",
                Location = new Point(0, 0),
                Dock = DockStyle.Fill,
                TabIndex = 0,
                ObjectForScripting = _heatMapWidgetHandler
            };

            _control.TitleChanged += titleChanged;
            _control.NavigateError += navigationError;
			_control.DocumentCompleted += navigationCompleted;

            Controls.Add(_control);
            ResumeLayout();
        }

		/// <summary>
		/// Handler for <see cref="WebBrowser.DocumentCompleted"/> event.
		/// </summary>
		private void navigationCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
		{
            // A completed document ends the current failure run, so the limit below counts
            // consecutive failures only.
            Log.Info("DocumentCompleted for {0}. Reseting error counter.", e.Url);
			// Reset counter.
			_navigationErrorCounter = 0;
		}

        /// <summary>
        /// Handler for <see cref="HeatMapWebBrowser.NavigateError"/> event.
        /// </summary>
        private void navigationError(object sender, WebBrowserNavigateErrorEventArgs e)
        {
            // The counter is incremented before logging and comparing, so the first error logs as
            // 1.
            Log.Info("Navigation error [{1}]: {0}", e, ++_navigationErrorCounter);

            // After 100 consecutive failures, retrying stops until a document completes or a
            // navigation is started elsewhere.
            if (_navigationErrorCounter > NAVIGATE_MAX_ATTEMP_COUNT)
            {
                Log.Error(
                    "Failed to navigate to heatmap web page. More then {1} attempts taken. Recent URL {0}", e.Url, NAVIGATE_MAX_ATTEMP_COUNT);
                return;
            }
            // The provider is told about the failure before the next address is requested, so it
            // can supply a different address.
            getUrlProvider().NotifyNavigateError();
            navigateToHeatMapUrl(false);
        }

        /// <summary>
		/// Handler for <see cref="HeatMapWebBrowser.TitleChanged"/> event.
        /// </summary>
        private void titleChanged(object sender, TitleChangedEventArgs e)
        {
            ChangeTitle(e.ShortTitle, e.FullTitle);
        }

        /// <summary>
        /// Navigate to web-page with URL specified by provider.
        /// </summary>
        /// <param name="openHeadlines">Flag whether to open headlines on loaded document.</param>
        private void navigateToHeatMapUrl(bool openHeadlines)
        {
            var url = getUrlProvider().GetHeatMapUrl(_heatMapWidgetHandler.State, openHeadlines);
            Log.Info("Navigating to {0}, openHeadlines={1}", url, openHeadlines);
            _control.Navigate(url);
        }

		/// <summary>
		/// Open new HeatMap window.
		/// </summary>
		/// <param name="startInfo">Window opening settings.</param>
		public void OpenNewHeatMapWindow(HeatMapWidgetStartInfo startInfo)
		{
			OnNewWindowOpening(WindowCodeAx.HeatMapWindow, startInfo.Serialize(0).Bytes, CreateWindowModeAx.EmbeddedAlways, UpdateWindowModeAx.DontCloseIfYoungerThanMessage);
		}

		/// <summary>
		/// Open new news window
		/// </summary>
		/// <param name="startInfo">Window settings.</param>
		public void OpenNewHeadlineWindow(HeadlinesWindowStartInfo startInfo)
		{
			OnNewWindowOpening(WindowCodeAx.NewsHeadlineWindow, startInfo.Serialize(), CreateWindowModeAx.ReuseOrCreateExternal, UpdateWindowModeAx.DestroyOthers);
		}

        /// <summary>
        /// See <see cref="WindowAx.CompleteInitialization"/>.
        /// </summary>
        protected override void CompleteInitialization()
        {
            Log.Info("Initialization complete");

            Log.Info("Setting web browser settings");
            // The first three options default to false when the key is absent; script errors stay
            // suppressed unless the file turns them off.
            _control.AllowWebBrowserDrop = getQuareviaIniFile()
                .ReadBoolValue(SHARED_DOMAIN_SECTION, "HeatMap_AllowWebBrowserDrop");
            _control.IsWebBrowserContextMenuEnabled = getQuareviaIniFile()
                .ReadBoolValue(SHARED_DOMAIN_SECTION, "HeatMap_IsWebBrowserContextMenuEnabled");
            _control.WebBrowserShortcutsEnabled = getQuareviaIniFile()
                .ReadBoolValue(SHARED_DOMAIN_SECTION, "HeatMap_WebBrowserShortcutsEnabled");
            _control.ScriptErrorsSuppressed = getQuareviaIniFile()
                .ReadBoolValue(SHARED_DOMAIN_SECTION, "HeatMap_ScriptErrorsSuppressed", true);

            // Navigation waits until the browser options are applied.
            navigateToHeatMapUrl(false);
        }

        /// <summary>
        /// See <see cref="WindowAx.Deserialize" />.
        /// </summary>
        protected override void Deserialize(IBitReader reader)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(reader, "reader");

            // A leading version byte marks heat map data written by Serialize; otherwise the
            // stream is passed unchanged to the base class.
            if (reader.PeekByte() == SERIALIZATION_VERSION)
            {
                reader.ReadByte();
                // The counted reader limits reading to the start info block, so the base class
                // continues right after it.
                var startInfo = new HeatMapWidgetStartInfo(SERIALIZATION_VERSION, reader.GetCountedReader());
                
				_heatMapWidgetHandler.SetState(startInfo.State);
            }
            base.Deserialize(reader);
        }

        /// <summary>
        /// See <see cref="WindowAx.Serialize" />.
        /// </summary>
        protected override void Serialize(IBitWriter writer)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(writer, "writer");

            // Field order must match Deserialize: version byte, counted start info, then base
            // data.
            writer.WriteByte(SERIALIZATION_VERSION);
            
			// Only the state is saved; the size is left empty, and window size is left to the base
			// serialization.
			var startInfo = new HeatMapWidgetStartInfo { State = _heatMapWidgetHandler.State };
			writer.WriteCountedByteArray(startInfo.Serialize(SERIALIZATION_VERSION).Bytes);

            base.Serialize(writer);
        }
    }
}
