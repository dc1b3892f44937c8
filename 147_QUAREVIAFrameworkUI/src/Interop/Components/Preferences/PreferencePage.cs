using System;
using System.Drawing;
using System.Windows.Forms;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Interop.ComponentsContract.Preferences;

namespace QUAREVIA.Framework.Interop.Components.Preferences
{
    /// <summary>
    /// Base of a page of the host's preferences dialog: it hosts the control that edits the
    /// preferences. The host initializes the page (<see cref="OnInitialize"/>) for a window's
    /// preference instance and group and applies it (<see cref="OnApply"/>); the page tells the
    /// host when the user changed something and when applying changed global colours or fonts.
    /// </summary>
    /// <typeparam name="TControl">The hosted control.</typeparam>
    public abstract class PreferencePage<TControl> : UserControl, IPreferencePageAx
        where TControl : Control
    {
        /// <summary>
        /// Preference instance of the trading preview that the monitor pages share.
        /// </summary>
        protected static readonly Guid TRADING_PREVIEW_INSTANCE_ID = new Guid("5E0A7C3B-9D2F-4B61-8A4E-3C1F0B7D9E25");

        private IPreferencePageAxCallback _callback;

        /// <summary>
        /// Creates the page around its control.
        /// </summary>
        protected PreferencePage(TControl hostedControl)
        {
            HostedControl = QUAREVIAUtils.EnsureArgumentNotNull(hostedControl, "hostedControl");
            Controls.Add(hostedControl);
        }

        /// <summary>
        /// The hosted control.
        /// </summary>
        protected TControl HostedControl { get; private set; }

        /// <summary>
        /// The page area of the host's preferences dialog: room for the largest page, the monitors'
        /// display preferences, or for the hosted control as laid out for the screen's font when that
        /// is larger; pages that size themselves to it scroll when the dialog is smaller.
        /// </summary>
        protected override Size DefaultSize
        {
            get
            {
                var size = new Size(645, 710);
                if (HostedControl == null)
                    return size;
                return new Size(Math.Max(size.Width, HostedControl.Width), Math.Max(size.Height, HostedControl.Height));
            }
        }

        /// <summary>
        /// Preference instance of the window the dialog was opened for.
        /// </summary>
        protected Guid InstanceId { get; private set; }

        /// <summary>
        /// Preference group of the window the dialog was opened for.
        /// </summary>
        protected string GroupName { get; private set; }

        void IPreferencePageAx.SetCallback(IPreferencePageAxCallback callback)
        {
            _callback = QUAREVIAUtils.EnsureArgumentNotNull(callback, "callback");
        }

        void IPreferencePageAx.Initialize(Guid instanceId, string groupName)
        {
            InstanceId = instanceId;
            GroupName = groupName;
            OnInitialize();
        }

        void IPreferencePageAx.Apply()
        {
            OnApply();
        }

        /// <summary>
        /// Fills the page; <see cref="InstanceId"/> and <see cref="GroupName"/> are set.
        /// </summary>
        protected virtual void OnInitialize()
        {
        }

        /// <summary>
        /// Saves what the user chose.
        /// </summary>
        protected virtual void OnApply()
        {
        }

        /// <summary>
        /// Releases what the page took in <see cref="OnInitialize"/>.
        /// </summary>
        protected virtual void OnDispose()
        {
        }

        /// <summary>
        /// Tells the host the user changed something on the page.
        /// </summary>
        protected void SetModified()
        {
            invokeCallback(callback => callback.OnModified());
        }

        /// <summary>
        /// Tells the host that applying the page changed the colours of all windows.
        /// </summary>
        protected void SetGlobalColorsApplied()
        {
            invokeCallback(callback => callback.OnGlobalColorsApplied());
        }

        /// <summary>
        /// Tells the host that applying the page changed the fonts of all windows.
        /// </summary>
        protected void SetGlobalFontsApplied()
        {
            invokeCallback(callback => callback.OnGlobalFontsApplied());
        }

        /// <inheritdoc />
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                OnDispose();
                RcwProxy.Release(_callback);
                _callback = null;
            }

            base.Dispose(disposing);
        }

        private void invokeCallback(Action<IPreferencePageAxCallback> call)
        {
            if (_callback == null)
            {
                Log.Debug("[{0}] No host callback; the notification is dropped.", GetType().Name);
                return;
            }

            call(_callback);
        }
    }
}
