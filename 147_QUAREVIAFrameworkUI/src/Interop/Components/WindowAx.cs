using System;
using System.Drawing;
using System.Windows.Forms;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Interop.ComponentsContract;
using QUAREVIA.Framework.Interop.ComponentsContract.LaunchInfo;

namespace QUAREVIA.Framework.Interop.Components
{
    /// <summary>
    /// Base of the windows the host creates. The host drives the window through
    /// <see cref="IComponentAxBase"/>; a derived window overrides the protected steps (initialize
    /// from a launch info or from an archive, complete the initialization, serialize, fill and
    /// update launch infos) and tells the host about its title, size and state through the
    /// protected notifications, which go to the host's <see cref="IWindowAxCallback"/>.
    /// </summary>
    /// <remarks>
    /// The window's own archive holds a version byte and the custom name; a derived window writes
    /// its data around it.
    /// </remarks>
    public abstract class WindowAx : UserControl, IComponentAxBase
    {
        private const byte SERIALIZATION_VERSION = 0;

        private IWindowAxCallback _callback;
        private string _longName;

        /// <summary>
        /// Creates the window; it stays empty until the host initializes it.
        /// </summary>
        protected WindowAx()
        {
            ShortName = string.Empty;
            LongName = string.Empty;
        }

        /// <summary>
        /// Raised after the window's title changed (<see cref="ChangeTitle"/>).
        /// </summary>
        public event MethodUtil.Func TitleChanged;

        /// <summary>
        /// Name of the derived window, for the log.
        /// </summary>
        protected abstract string InheritorName { get; }

        /// <summary>
        /// Whether the window was initialized (from a launch info or an archive).
        /// </summary>
        protected bool IsInitialized { get; private set; }

        /// <summary>
        /// Whether the window was initialized from its archive.
        /// </summary>
        protected bool IsRestoredFromArchive { get; private set; }

        /// <summary>
        /// The name the user gave the window, or null.
        /// </summary>
        protected string CustomName { get; private set; }

        /// <summary>
        /// The short title last passed to <see cref="ChangeTitle"/>.
        /// </summary>
        protected string ShortName { get; private set; }

        /// <summary>
        /// The full title last passed to <see cref="ChangeTitle"/>; before the window has a title,
        /// the name the host gave it (<see cref="CustomName"/>).
        /// </summary>
        protected string LongName
        {
            get { return string.IsNullOrEmpty(_longName) ? CustomName ?? string.Empty : _longName; }
            private set { _longName = value; }
        }

        /// <summary>
        /// Id of the host document (page) the window belongs to.
        /// </summary>
        protected long DocumentId { get; private set; }

        /// <summary>
        /// Number of the host frame the window is shown in.
        /// </summary>
        protected int FrameNumber { get; private set; }

        /// <summary>
        /// Whether the host applies its global colours to the window instead of the window's own.
        /// </summary>
        protected bool UseGlobalColors
        {
            get
            {
                IWindowAxCallback callback = _callback;
                return callback != null && callback.UseGlobalColors;
            }
        }

        /// <summary>
        /// Sets the name the user gave the window and calls <see cref="OnSetCustomName"/>.
        /// </summary>
        public void SetCustomName(string customName)
        {
            Log.Info("[{0}.SetCustomName] Custom name: '{1}'.", InheritorName, customName);
            CustomName = customName;
            OnSetCustomName();
            OnStateChanged();
        }

        #region IComponentAxBase

        void IComponentAxBase.SetCallback(IWindowAxCallback callback)
        {
            _callback = QUAREVIAUtils.EnsureArgumentNotNull(callback, "callback");
        }

        void IComponentAxBase.ResetCallback()
        {
            RcwProxy.Release(_callback);
            _callback = null;
        }

        void IComponentAxBase.Initialize(ILaunchInfoAx launchInfo)
        {
            Initialize(launchInfo);
        }

        void IComponentAxBase.LoadFromArchive(bool isReplicated, byte[] data)
        {
            OnLoadFromArchive(isReplicated, data);
        }

        void IComponentAxBase.CompleteInitialization()
        {
            CompleteInitialization();
        }

        byte[] IComponentAxBase.SaveToArchive()
        {
            var writer = new BitWriter();
            Serialize(writer);
            return writer.Bytes;
        }

        void IComponentAxBase.UpdateLaunchInfo(ILaunchInfoAx launchInfo)
        {
            UpdateLaunchInfo(launchInfo);
        }

        void IComponentAxBase.FillLaunchInfo(ILaunchInfoAx launchInfo)
        {
            FillLaunchInfo(launchInfo);
        }

        void IComponentAxBase.SetDocumentId(long documentId)
        {
            long oldDocumentId = DocumentId;
            DocumentId = documentId;
            if (oldDocumentId != documentId)
            {
                OnDocumentIdChanged(oldDocumentId, documentId);
            }
        }

        void IComponentAxBase.SetFrameNumber(int frameNumber)
        {
            if (FrameNumber != frameNumber)
            {
                FrameNumber = frameNumber;
                OnWindowFrameChanged();
            }
        }

        Size IComponentAxBase.GetFitSize()
        {
            return GetFitSize();
        }

        void IComponentAxBase.PreClose()
        {
            OnPreClose();
        }

        #endregion

        /// <summary>
        /// Initializes a new window from a launch info.
        /// </summary>
        protected virtual void Initialize(ILaunchInfoAx launchInfoAx)
        {
            Log.Info("[{0}.Initialize] LaunchInfo: {1}.", InheritorName, launchInfoAx.LaunchInfoAxToString());
            IsInitialized = true;
        }

        /// <summary>
        /// Initializes the window from its archive through <see cref="Deserialize"/>.
        /// </summary>
        protected virtual void Initialize(IBitReader reader)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(reader, "reader");
            IsRestoredFromArchive = true;
            Deserialize(reader);
            IsInitialized = true;
        }

        /// <summary>
        /// The host hands the window its archive.
        /// </summary>
        protected virtual void OnLoadFromArchive(bool isReplicated, byte[] data)
        {
            Log.Info("[{0}.OnLoadFromArchive] {1} bytes, replicated: {2}.", InheritorName, data == null ? 0 : data.Length, isReplicated);
            Initialize(new BitReader(QUAREVIAUtils.EnsureArgumentNotNull(data, "data")));
        }

        /// <summary>
        /// Completes the initialization once the window is shown.
        /// </summary>
        protected virtual void CompleteInitialization()
        {
        }

        /// <summary>
        /// Writes the window's archive.
        /// </summary>
        protected virtual void Serialize(IBitWriter writer)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(writer, "writer");
            writer.WriteByte(SERIALIZATION_VERSION);
            writer.WriteNullableString(CustomName);
        }

        /// <summary>
        /// Reads the window's archive.
        /// </summary>
        protected virtual void Deserialize(IBitReader reader)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(reader, "reader");
            byte version = reader.ReadByte();
            QUAREVIAUtils.Verify(version == SERIALIZATION_VERSION, "Not supported serialization version {0} of type {1}.", version, typeof(WindowAx));
            CustomName = reader.ReadNullableString();
        }

        /// <summary>
        /// Applies the launch info of a linked window.
        /// </summary>
        protected virtual void UpdateLaunchInfo(ILaunchInfoAx launchInfoAx)
        {
        }

        /// <summary>
        /// Fills what the window shows into a launch info.
        /// </summary>
        protected virtual void FillLaunchInfo(ILaunchInfoAx launchInfoAx)
        {
        }

        /// <summary>
        /// The custom name was set; <see cref="CustomName"/> holds it.
        /// </summary>
        protected virtual void OnSetCustomName()
        {
        }

        /// <summary>
        /// The window moved to another host document.
        /// </summary>
        protected virtual void OnDocumentIdChanged(long oldDocumentId, long newDocumentId)
        {
        }

        /// <summary>
        /// The window moved to another host frame; <see cref="FrameNumber"/> holds it.
        /// </summary>
        protected virtual void OnWindowFrameChanged()
        {
        }

        /// <summary>
        /// The size that fits the content; the current size by default.
        /// </summary>
        protected virtual Size GetFitSize()
        {
            return Size;
        }

        /// <summary>
        /// The window is about to be closed.
        /// </summary>
        protected virtual void OnPreClose()
        {
        }

        /// <summary>
        /// Tells the host the window's title.
        /// </summary>
        protected void ChangeTitle(string shortTitle, string fullTitle)
        {
            ShortName = shortTitle ?? string.Empty;
            LongName = fullTitle ?? string.Empty;
            invokeCallback(callback => callback.ChangeTitle(ShortName, LongName));
            EventsHelper.SafeInvoke(TitleChanged);
        }

        /// <summary>
        /// Tells the host the window's size limits.
        /// </summary>
        protected void ChangeMinMaxSize(Size minimumSize, Size maximumSize)
        {
            invokeCallback(callback => callback.ChangeMinMaxSize(minimumSize, maximumSize));
        }

        /// <summary>
        /// Asks the host for a new size of the window's frame.
        /// </summary>
        protected void SetSize(Size size)
        {
            invokeCallback(callback => callback.SetSize(size));
        }

        /// <summary>
        /// Tells the host the window's archive changed.
        /// </summary>
        protected void OnStateChanged()
        {
            invokeCallback(callback => callback.OnStateChanged());
        }

        /// <summary>
        /// Tells the host what the window fills into a launch info changed.
        /// </summary>
        protected void OnLaunchInfoChanged()
        {
            invokeCallback(callback => callback.OnLaunchInfoChanged());
        }

        /// <summary>
        /// Asks the host to open a window with the given archive.
        /// </summary>
        protected void OnNewWindowOpening(WindowCodeAx windowCode, byte[] archive, CreateWindowModeAx createMode, UpdateWindowModeAx updateMode)
        {
            invokeCallback(callback => callback.OnNewWindowOpening(windowCode, archive, createMode, updateMode));
        }

        /// <summary>
        /// Asks the host to open its preferences dialog for the window.
        /// </summary>
        protected void ShowPreferences()
        {
            invokeCallback(callback => callback.ShowPreferences());
        }

        /// <summary>
        /// Without a callback (before the host set it, or after it reset it) nothing is told.
        /// </summary>
        private void invokeCallback(Action<IWindowAxCallback> call)
        {
            IWindowAxCallback callback = _callback;
            if (callback == null)
            {
                Log.Debug("[{0}] No host callback; the notification is dropped.", InheritorName);
                return;
            }

            call(callback);
        }
    }
}
