// Stand-in for the native host application (not part of this code and not rebuilt): the host's
// application object of its automation type library, which opens the host's views.

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;

using AutomationLib;

using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.HostStandIn
{
    /// <summary>
    /// The host's application object as the components reach it (AutomationLib's
    /// QUAREVIAApplicationClass): locked until unlocked with the key the host hands its components.
    /// The stand-in has no views of its own: each view asked for is logged and kept in
    /// <see cref="RequestedViews"/> ("DocType symbol"), and no view object is returned.
    /// </summary>
    public sealed class HostAutomationApplication : ICQGApplication
    {
        private const int E_ACCESSDENIED = unchecked((int)0x80070005);

        private readonly string _key;
        private readonly List<string> _requestedViews = new List<string>();
        private readonly object _syncRoot = new object();
        private bool _unlocked;

        /// <summary>
        /// Creates the application object that <paramref name="key"/> unlocks.
        /// </summary>
        public HostAutomationApplication(string key)
        {
            _key = QUAREVIAUtils.EnsureArgumentNotNullOrEmpty(key, "key");
        }

        /// <summary>
        /// The views asked for so far, oldest first.
        /// </summary>
        public string[] RequestedViews
        {
            get { lock (_syncRoot) return _requestedViews.ToArray(); }
        }

        /// <inheritdoc />
        public void UnlockObject(string key)
        {
            if (!string.Equals(key, _key, StringComparison.Ordinal))
            {
                throw new COMException("The key does not unlock the application object.", E_ACCESSDENIED);
            }

            lock (_syncRoot)
            {
                _unlocked = true;
            }
        }

        /// <inheritdoc />
        public DocType DoubleClickViewType
        {
            get { return DocType.quareviaDocTypeChart; }
        }

        /// <inheritdoc />
        public DocType PreferredTRIViewType
        {
            get { return DocType.quareviaDocTypeChart; }
        }

        /// <inheritdoc />
        public object AddNewView(int viewType, int showCommand)
        {
            return requestView(((DocType)viewType).ToString());
        }

        /// <inheritdoc />
        public object ActivateOrAddNewView(DocType viewType, string symbol)
        {
            return requestView(string.Format(CultureInfo.InvariantCulture, "{0} {1}", viewType, symbol));
        }

        /// <inheritdoc />
        public object ActivateOrCreateViewOnDoubleClick(string symbol)
        {
            return requestView(string.Format(CultureInfo.InvariantCulture, "{0} {1}", DoubleClickViewType, symbol));
        }

        /// <inheritdoc />
        public object LaunchView(long sourceDocumentId, DocType viewType, int command)
        {
            return requestView(string.Format(CultureInfo.InvariantCulture, "{0} of document {1}", viewType, sourceDocumentId));
        }

        /// <inheritdoc />
        public void LaunchPreferredTRIView(long sourceDocumentId)
        {
            requestView(string.Format(CultureInfo.InvariantCulture, "{0} of document {1}", PreferredTRIViewType, sourceDocumentId));
        }

        /// <inheritdoc />
        public void LaunchHelp(int helpId)
        {
            Log.Info("[HostAutomationApplication.LaunchHelp] The stand-in has no help ({0}).", helpId);
        }

        /// <inheritdoc />
        public void LaunchSavePageAsDialog()
        {
            Log.Info("[HostAutomationApplication.LaunchSavePageAsDialog] The stand-in has no pages to save.");
        }

        /// <inheritdoc />
        public void GetDefaultDlgParent(int dialogKind, out int windowHandle)
        {
            windowHandle = 0;
        }

        private object requestView(string view)
        {
            lock (_syncRoot)
            {
                if (!_unlocked)
                {
                    throw new COMException("The application object is locked.", E_ACCESSDENIED);
                }

                _requestedViews.Add(view);
            }

            Log.Info("[HostAutomationApplication.requestView] View asked for: {0}.", view);
            return null;
        }
    }
}
