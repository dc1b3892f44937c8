// Stand-in for the native host application (not part of this code and not rebuilt): the frame the
// host shows a .NET component in, and the host's side of the component's callbacks.

using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Interop.ComponentsContract;
using QUAREVIA.Framework.UI.BrandingContract;

namespace QUAREVIA.HostStandIn
{
    /// <summary>
    /// The host's frame of one component: shows it, answers its <see cref="IWindowAxCallback"/>
    /// calls (until sized otherwise it takes the size that fits the component's content once the
    /// component shows its instrument; a component with no size of its own opens at the host's size
    /// for a new window), completes its initialization once shown, and on
    /// close asks it for its archive, which is kept in a file for the next start.
    /// </summary>
    public sealed class HostWindow : Form, IWindowAxCallback
    {
        /// <summary>
        /// The size a component that gives none of its own has (a user control's default size).
        /// </summary>
        private static readonly Size CONTROL_DEFAULT_SIZE = new Size(150, 150);

        /// <summary>
        /// The host's own size for a new window whose component gives no size of its own.
        /// </summary>
        private static readonly Size NEW_WINDOW_SIZE = new Size(420, 360);

        private readonly string _componentName;
        private readonly IComponentAxBase _component;
        private readonly string _archiveFileName;
        private readonly bool _useGlobalColors;
        private Size? _fitSize;

        /// <summary>
        /// Creates the frame of a created component; <paramref name="archiveFileName"/> receives its
        /// archive on close.
        /// </summary>
        internal HostWindow(string componentName, IComponentAxBase component, string archiveFileName, bool useGlobalColors)
        {
            _componentName = componentName;
            _component = component;
            _archiveFileName = archiveFileName;
            _useGlobalColors = useGlobalColors;

            var control = (Control)component;
            Text = string.Format("{0} - {1}", BrandingHelper.Instance.ProductName, componentName);
            Size fitSize = component.GetFitSize();
            ClientSize = fitSize == CONTROL_DEFAULT_SIZE ? NEW_WINDOW_SIZE : fitSize;
            control.Dock = DockStyle.Fill;
            Controls.Add(control);
        }

        /// <summary>
        /// The component shown in the frame.
        /// </summary>
        public IComponentAxBase Component
        {
            get { return _component; }
        }

        /// <summary>
        /// The host's side of the component's own interface (events and calls), or null; disposed
        /// when the frame closes.
        /// </summary>
        public IDisposable HostSide { get; internal set; }

        /// <summary>
        /// Whether the component told that its archive changed since it was created.
        /// </summary>
        public bool IsModified { get; private set; }

        #region IWindowAxCallback

        /// <inheritdoc />
        public void ChangeTitle(string shortTitle, string fullTitle)
        {
            Text = string.IsNullOrEmpty(fullTitle) ? shortTitle : fullTitle;
            if (_fitSize.HasValue)
            {
                fitContent();
            }
        }

        /// <inheritdoc />
        public void ChangeMinMaxSize(Size minimumSize, Size maximumSize)
        {
            MinimumSize = minimumSize.IsEmpty ? Size.Empty : SizeFromClientSize(minimumSize);
            // A maximum of int.MaxValue is no maximum (the frame added to it would overflow).
            MaximumSize = maximumSize.IsEmpty || maximumSize.Width == int.MaxValue || maximumSize.Height == int.MaxValue
                ? Size.Empty : SizeFromClientSize(maximumSize);
        }

        /// <inheritdoc />
        public void SetSize(Size size)
        {
            ClientSize = size;
        }

        /// <inheritdoc />
        public void OnStateChanged()
        {
            IsModified = true;
        }

        /// <inheritdoc />
        public void OnLaunchInfoChanged()
        {
            Log.Debug("[HostWindow.OnLaunchInfoChanged] '{0}': no linked windows in the stand-in.", _componentName);
            fitContent();
        }

        /// <inheritdoc />
        public bool UseGlobalColors
        {
            get { return _useGlobalColors; }
        }

        /// <inheritdoc />
        public void ShowPreferences()
        {
            Log.Warn("[HostWindow.ShowPreferences] '{0}': the stand-in has no preferences dialog.", _componentName);
        }

        /// <inheritdoc />
        public void OnNewWindowOpening(WindowCodeAx windowCode, byte[] archive, CreateWindowModeAx createMode, UpdateWindowModeAx updateMode)
        {
            Log.Warn("[HostWindow.OnNewWindowOpening] '{0}' asks for a window {1}; the stand-in shows one window only.", _componentName, windowCode);
        }

        #endregion

        /// <summary>
        /// The size that fits the component's content is known once it shows its instrument (its
        /// first launch info; an option window's chain): from then on a frame that keeps the size it
        /// was fitted to follows the content as its instrument and title come in (the option window's
        /// series line); a frame the user or the component has sized keeps its size.
        /// </summary>
        private void fitContent()
        {
            if (!_fitSize.HasValue || ClientSize == _fitSize.Value)
            {
                ClientSize = _component.GetFitSize();
                _fitSize = ClientSize;
            }
        }

        /// <summary>
        /// Once shown, the component completes its initialization.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            _component.CompleteInitialization();
        }

        /// <summary>
        /// The component is told it closes, and its archive is kept for the next start.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            if (e.Cancel)
            {
                return;
            }

            _component.PreClose();
            byte[] archive = _component.SaveToArchive();
            Directory.CreateDirectory(Path.GetDirectoryName(_archiveFileName));
            File.WriteAllBytes(_archiveFileName, archive);
            Log.Info("[HostWindow.OnFormClosing] '{0}': archive of {1} bytes kept in '{2}'.", _componentName, archive.Length, _archiveFileName);
        }

        /// <summary>
        /// The host's side is disconnected and the component loses its callback.
        /// </summary>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            if (HostSide != null)
            {
                HostSide.Dispose();
                HostSide = null;
            }

            _component.ResetCallback();
            base.OnFormClosed(e);
        }
    }
}
