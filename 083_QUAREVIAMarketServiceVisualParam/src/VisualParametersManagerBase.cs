/*
 * Runs one non-modal parameters dialog and keeps it in step with whichever context holder is
 * attached. AttachToDialog stores a holder and pushes its selected context. ShowDialog creates the
 * dialog lazily through the subclass's CreateDialog, loads preferences, subscribes to dialog and
 * holder events, and shows it under an owner window. Edits flow back through the holder's Apply:
 * preview mode sends unapplied parameters as a preview, and turning preview off re-sends the
 * initial ones. A copied parameter set is kept across context changes and dialog lifetimes for
 * paste and merge. When the dialog is destroyed, its geometry is saved and its subscriptions are
 * dropped, so the next ShowDialog builds a fresh dialog.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using QUAREVIA.Framework.Core.PreferencesContract;
using QUAREVIA.Framework.Core.PreferencesContract.Consumer;
using QUAREVIA.Framework.Core.PreferencesContract.SystemWide;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Service.AoObjectsFactory;
using QUAREVIA.Framework.UI.Controls.Utility;
using QUAREVIA.Market.Service.VisualParametersContract;
using QUAREVIA.Market.Service.VisualParameters.Metadata;
using QUAREVIA.Market.UI.VisualParametersContract;
using AutomationLib;

namespace QUAREVIA.Market.Service.VisualParameters
{
    using VisualParameters = QUAREVIA.Market.Service.VisualParametersContract.VisualParameters;

    [SuppressMessage("ReSharper", "ArrangeThisQualifier")]
    internal abstract partial class VisualParametersManagerBase : IVisualParametersManager, IDisposable
    {
        private readonly IAoObjectsFactory _aoObjectsFactory;
        /// <summary>
        /// Both consumers are created in the constructor and live as long as the manager, while the
        /// dialog comes and goes.
        /// </summary>
        private SystemWidePreferencesConsumer _systemWidePreferences;
        private DialogPreferencesConsumerBase _dialogPreferences;
        private IVisualParametersDialog _dialog;
        private IVisualParametersContextHolder _contextHolder;
        private IVisualParametersContext _context;
        /// <summary>
        /// Set by Copy or by the dialog's copy request. Null means there is nothing to paste.
        /// Destroying the dialog or switching the context does not clear it.
        /// </summary>
        private VisualParameters _copiedVisualParameters;
        /// <summary>
        /// A single provider is shared by every dialog this manager creates and by the
        /// initialization of copied parameters.
        /// </summary>
        private readonly IMetadataProvider _metadataProvider = new MetadataProvider();
        /// <summary>
        /// Held suspended while AttachToDialog swaps one holder for another.
        /// </summary>
        private readonly CallSuspender _dialogContextSuspender = new CallSuspender(true);

        /// <summary>
        /// Preferences are set up here, before any dialog exists. Because
        /// CreateDialogPreferencesConsumer is a virtual call made from the base constructor, an
        /// override runs before the derived constructor's body and must not rely on derived state.
        /// </summary>
        protected VisualParametersManagerBase(IAoObjectsFactory aoObjectsFactory, IPreferenceManager preferencesManager)
        {
            _aoObjectsFactory = QUAREVIAUtils.EnsureArgumentNotNull(aoObjectsFactory, "aoObjectsFactory");
            QUAREVIAUtils.VerifyArgumentNotNull(preferencesManager, "preferencesManager");

            initializePreferences(preferencesManager);
        }

        protected abstract IVisualParametersDialog CreateDialog(IMetadataProvider metadataProvider);
        protected abstract DialogPreferencesConsumerBase CreateDialogPreferencesConsumer(IPreferenceManager preferencesManager);

        IMetadataProvider IVisualParametersManager.MetadataProvider
        {
            [DebuggerStepThrough] get { return _metadataProvider; }
        }

        public bool HasCopiedParameters
        { get { return _copiedVisualParameters != null; } }

        /// <summary>
        /// A null context is logged and ignored. A context with no known group also returns early,
        /// leaving any earlier copy in place.
        /// </summary>
        public void Copy(IVisualParametersContext context)
        {
            if (context == null)
            {
                Log.Error("[VisualParametersManager.Copy] Copy of context parameters requested but context is null.");
                return;
            }

            if (!context.Parameters.ContainsAnyKnownGroup)
            { return; }

            // The clone detaches the stored copy from the context, and filling it from the context
            // defaults makes it complete before any later merge. The paste button is enabled only
            // when a dialog exists.
            var copiedParameters = (VisualParameters)context.Parameters.Clone();
            copiedParameters.InitializeIfNecessary(context.DefaultParameters, _metadataProvider);
            _copiedVisualParameters = copiedParameters;
            if (_dialog != null)
            { _dialog.SetPasteButtonEnabled(true); }
        }

        /// <summary>
        /// Returns null when the context is null or nothing has been copied. Otherwise it hands the
        /// mixer a clone of the context's parameters rather than the context's own object.
        /// </summary>
        public VisualParameters MergeCopiedParameters(IVisualParametersContext context)
        {
            if (context == null)
            {
                Log.Error("[VisualParametersManager.MergeCopiedParameters] MergeCopiedParameters of context parameters requested but context is null.");
                return null;
            }

            if (!HasCopiedParameters) { return null; }
            var position = (VisualParameters)context.Parameters.Clone();
            return VisualParametersMixer.MergeParameters(_copiedVisualParameters, position);
        }

        /// <summary>
        /// Requires AttachToDialog to have been called first. isNew must be read before
        /// getOrCreateDialog, because that call assigns _dialog.
        /// </summary>
        void IVisualParametersManager.ShowDialog()
        {
            Log.Info("[VisualParametersManagerBase.ShowDialog] Showing dialog.");
            QUAREVIAUtils.Verify(_contextHolder != null, "Manager does not have context holder set.");

            bool isNew = (_dialog == null);
            IVisualParametersDialog dialog = getOrCreateDialog();
            if (isNew)
            {
                // Creating the dialog only subscribes to future holder changes, so the current
                // selection has to be pushed here before the dialog is shown.
                updateContext(_contextHolder.GetSelectedContext());
                // The owner handle is requested from the application. If that call throws or
                // yields zero, the main window found by FormUtil is used instead.
                IntPtr owner = IntPtr.Zero;
                try
                {
                    int handle;
                    _aoObjectsFactory.GetQuareviaApplication().GetDefaultDlgParent(0, out handle);
                    owner = new IntPtr(handle);
                }
                catch(Exception ex)
                {
                    Log.Error(ex, "[VisualParametersManagerBase.ShowDialog]: Handle of owner for Visual Parameters dialog is not retrieved from AO library!");
                }
                owner = (owner == IntPtr.Zero) ? FormUtil.FindMainWindow() : owner;
                dialog.Show(owner);
            }
            else 
            {
                // An already open dialog is only brought forward. Its context is kept current by
                // the holder subscription.
                _dialog.Activate();
            }
        }

        /// <summary>
        /// Re-attaching the same holder does nothing. Otherwise the old holder is released, which
        /// clears the context with null, before the new holder is subscribed and its selection is
        /// pushed. The holder subscription only takes effect if a dialog exists.
        /// </summary>
        void IVisualParametersManager.AttachToDialog(IVisualParametersContextHolder contextHolder)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(contextHolder, "contextHolder");
            if (_contextHolder == contextHolder)
            { return; }

            Log.Info("[VisualParametersManagerBase.AttachToDialog] Attaching context holder.");
            using (_dialogContextSuspender.Suspend())
            {
                releaseContextHolder();
                _contextHolder = contextHolder;
                subscribeToContextHolder();
                updateContext(_contextHolder.GetSelectedContext());
            }
        }

        /// <summary>
        /// Only the currently attached holder can detach, so a stale holder detaching late cannot
        /// drop a newer one.
        /// </summary>
        public void DetachFromDialog(IVisualParametersContextHolder contextHolder)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(contextHolder, "contextHolder");
            if (_contextHolder != contextHolder)
            { return; }

            Log.Info("[VisualParametersManagerBase.DetachFromDialog] Detaching context holder.");
            releaseContextHolder();
        }

        /// <summary>
        /// The holder is released first, so the context is cleared while the dialog still exists,
        /// and then the dialog is closed.
        /// </summary>
        public void Dispose()
        {
            releaseContextHolder();
            disposeDialog();
            Log.Info("[VisualParametersManagerBase.Dispose] Visual parameters manager is disposed.");
        }

        /// <summary>
        /// Copy is enabled only when the context has a known group. Paste needs both a context and
        /// a stored copy; for example, a null context disables both buttons.
        /// </summary>
        private void setDialogContext(IVisualParametersContext context)
        {
            _dialog.SetContext(context);
            _dialog.SetCopyButtonEnabled((context != null) && context.Parameters.ContainsAnyKnownGroup);
            _dialog.SetPasteButtonEnabled((context != null) && HasCopiedParameters);
        }

        private void initializePreferences(IPreferenceManager preferencesManager)
        {
            _systemWidePreferences = new SystemWidePreferencesConsumer(preferencesManager);
            _dialogPreferences = CreateDialogPreferencesConsumer(preferencesManager);
            QUAREVIAUtils.Verify(_dialogPreferences != null, "Preferences are not initialized for the dialog!");
        }

        /// <summary>
        /// _dialog must be assigned before the preferences are applied to it.
        /// subscribeToContextHolder expects _contextHolder to be set, which ShowDialog verifies
        /// beforehand.
        /// </summary>
        private IVisualParametersDialog getOrCreateDialog()
        {
            if (_dialog != null)
            { return _dialog; }

            Log.Info("[VisualParametersManagerBase.getOrCreateDialog] Creating visual parameters dialog.");
            _dialog = CreateDialog(_metadataProvider);

            subscribeToPreferences();
            subscribeToDialog();
            subscribeToContextHolder();
            return _dialog;
        }

        /// <summary>
        /// Only closes the dialog. _dialog is set back to null in onDialogDestroyed.
        /// </summary>
        private void disposeDialog()
        {
            if (_dialog == null)
            { return; }

            Log.Info("[VisualParametersManagerBase.disposeDialog] Disposing visual parameters dialog.");
            _dialog.Close();
        }

        private void subscribeToDialog()
        {
            _dialog.ContextHelpRequested += this.onDialogContextHelpRequested;
            _dialog.Destroyed += this.onDialogDestroyed;
            _dialog.ParametersChanged += this.onDialogParametersChanged;
            _dialog.ParametersApplied += this.onDialogParametersApplied;
            _dialog.PreviewModeChanged += this.onDialogPreviewModeChanged;
            _dialog.CopyParametersRequested += this.onDialogCopyParametersRequested;
            _dialog.MergeCopiedParametersRequested += this.onDialogMergeCopiedParametersRequested;
        }

        private void unsubscribeFromDialog()
        {
            if (_dialog == null)
            { return; }

            _dialog.ContextHelpRequested -= this.onDialogContextHelpRequested;
            _dialog.Destroyed -= this.onDialogDestroyed;
            _dialog.ParametersChanged -= this.onDialogParametersChanged;
            _dialog.ParametersApplied -= this.onDialogParametersApplied;
            _dialog.PreviewModeChanged -= this.onDialogPreviewModeChanged;
            _dialog.CopyParametersRequested -= this.onDialogCopyParametersRequested;
            _dialog.MergeCopiedParametersRequested -= this.onDialogMergeCopiedParametersRequested;
        }

        /// <summary>
        /// System-wide preferences stay subscribed so that later style changes restyle the open
        /// dialog. Dialog preferences are loaded once and applied before the dialog is shown.
        /// </summary>
        private void subscribeToPreferences()
        {
            _systemWidePreferences.LoadAndSubscribe(String.Empty);
            _systemWidePreferences.Updated += this.onSystemWidePreferencesUpdated;

            _dialogPreferences.Load();
            applyDialogPreferences();
            applySystemWidePreferences();
        }

        /// <summary>
        /// Only the system-wide consumer has a subscription to drop, since dialog preferences were
        /// only loaded.
        /// </summary>
        private void unsubscribeFromPreferences()
        {
            _systemWidePreferences.Updated -= this.onSystemWidePreferencesUpdated;
            _systemWidePreferences.Unsubscribe();
        }

        /// <summary>
        /// Holder events matter only while a dialog exists. Without a dialog, ShowDialog reads the
        /// selected context when it creates one.
        /// </summary>
        private void subscribeToContextHolder()
        {
            if (_dialog == null)
            { return; }

            _contextHolder.SelectedContextChanged += this.onContextHolderSelectedContextChanged;
        }

        /// <summary>
        /// The holder is unsubscribed first so that no selection event arrives mid-release. The
        /// context is then cleared before the holder reference is dropped.
        /// </summary>
        private void releaseContextHolder()
        {
            if (_contextHolder == null)
            { return; }

            unsubscribeFromContextHodler();
            updateContext(null);

            _contextHolder = null;
        }

        /// <summary>
        /// These guards match subscribeToContextHolder's condition, so removal is attempted only
        /// when a subscription could exist.
        /// </summary>
        private void unsubscribeFromContextHodler()
        {
            if ((_contextHolder == null) || (_dialog == null))
            { return; }

            _contextHolder.SelectedContextChanged -= this.onContextHolderSelectedContextChanged;
        }

        /// <summary>
        /// Saves geometry and font, then tears down the preference and dialog subscriptions. The
        /// holder stays attached so the next ShowDialog can use its selection.
        /// </summary>
        private void onDialogDestroyed(object sender, EventArgs e)
        {
            Log.Info("[VisualParametersManagerBase.onDialogDestroyed] Dialog is destroying.");

            _dialogPreferences.DialogHeight = _dialog.ClientHeight;
            _dialogPreferences.FontSize = _dialog.FontSize;
            _dialogPreferences.DialogLocation = _dialog.Location;
            _dialogPreferences.SaveDefaults();

            unsubscribeFromPreferences();
            unsubscribeFromDialog();

            updateContext(null);
            // This must run while _dialog is still non-null, because the method returns early
            // otherwise. That is why _dialog is cleared last.
            unsubscribeFromContextHodler();

            _dialog = null;
        }

        /// <summary>
        /// A COM failure from LaunchHelp is logged and then reported through Verify(false).
        /// </summary>
        private void onDialogContextHelpRequested(object sender, DataEventArgs<int> e)
        {
            ICQGApplication application = _aoObjectsFactory.GetQuareviaApplication();
            try
            {
                application.LaunchHelp(e.Data);
            }
            catch(System.Runtime.InteropServices.COMException exception)
            {
                Log.Error(exception, "[VisualParametersManagerBase.onDialogContextHelpRequested] Failed to launch help.");
                QUAREVIAUtils.Verify(false, "[VisualParametersManagerBase.onDialogContextHelpRequested] Failed to launch help.");
            }
        }

        /// <summary>
        /// Turning preview on sends the dialog's current edits as a preview. Turning it off
        /// re-sends the initial parameters as non-preview, which replaces the previewed values.
        /// </summary>
        private void onDialogPreviewModeChanged(object sender, EventArgs e)
        {
            if (_dialog.IsPreviewModeOn)
            {
                _contextHolder.Apply(_context, _dialog.Parameters, true);
            }
            else
            { _contextHolder.Apply(_context, _dialog.InitialParameters, false); }
        }

        /// <summary>
        /// Commits the dialog's parameters to the context, then recomputes the copy button from the
        /// context's parameters after the apply.
        /// </summary>
        private void onDialogParametersApplied(object sender, EventArgs e)
        {
            _contextHolder.Apply(_context, _dialog.Parameters, false);
            _dialog.SetCopyButtonEnabled((_context != null) && (_context.Parameters.ContainsAnyKnownGroup));
        }

        /// <summary>
        /// Edits are pushed live only while preview is on; otherwise they wait for an explicit
        /// apply.
        /// </summary>
        private void onDialogParametersChanged(object sender, EventArgs e)
        {
            if (!_dialog.IsPreviewModeOn)
            { return; }

            _contextHolder.Apply(_context, _dialog.Parameters, true);
        }

        private void onContextHolderSelectedContextChanged(object sender, EventArgs e)
        {
            updateContext(_contextHolder.GetSelectedContext());
        }

        private void onSystemWidePreferencesUpdated(object sender, EventArgs e)
        {
            applySystemWidePreferences();
        }

        /// <summary>
        /// Needs _dialog to exist. Its update handler is subscribed only while a dialog is alive.
        /// </summary>
        private void applySystemWidePreferences()
        {
            QUAREVIAButtonStyle appearanceStyle = _systemWidePreferences.QUAREVIAButtonStyle;
            _dialog.SetAppearanceStyle(appearanceStyle);
        }

        /// <summary>
        /// A stored location is passed through FormUtil.AdjustDialogScreenLocation before use. With
        /// no stored location, the dialog keeps its own default position.
        /// </summary>
        private void applyDialogPreferences()
        {
            _dialog.FontSize = _dialogPreferences.FontSize;
            _dialog.ClientHeight = _dialogPreferences.DialogHeight;
            var location = _dialogPreferences.DialogLocation;
            if (location != null)
            { _dialog.Location = FormUtil.AdjustDialogScreenLocation(location.Value); }
        }

        /// <summary>
        /// Does nothing when nothing has been copied. Otherwise it hands the stored copy and the
        /// dialog-supplied parameters to the mixer.
        /// </summary>
        private void onDialogMergeCopiedParametersRequested(object sender, DataEventArgs<VisualParameters> e)
        {
            if (!HasCopiedParameters) { return; }
            VisualParametersMixer.MergeParameters(_copiedVisualParameters, e.Data);
        }

        /// <summary>
        /// Unlike Copy, this takes the dialog's current, possibly unapplied parameters. Cloning
        /// keeps later dialog edits from changing the stored copy.
        /// </summary>
        private void onDialogCopyParametersRequested(object sender, DataEventArgs<VisualParameters> e)
        {
            var copyParameters = (VisualParameters)_dialog.Parameters.Clone();
            _copiedVisualParameters = copyParameters;
            _dialog.SetPasteButtonEnabled(true);
        }
    }
}
