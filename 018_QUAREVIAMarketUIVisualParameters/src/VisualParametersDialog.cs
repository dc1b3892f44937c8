/*
 * Hosts a tool window that edits the visual parameters of whatever context the caller attaches,
 * keeping its own working copy and an undo/redo history of snapshots. Callers drive it through
 * IVisualParametersDialog: SetContext clones the context's parameters into an initial and a
 * current copy, SetVisualParametersPresenter plugs in the editor view, and editing starts only
 * once both are present. Editor changes, paste, undo and redo each archive or restore the current
 * copy, rebind it to the editor and raise ParametersApplied. The window ties its width to its
 * content, rescales its fonts from a context menu, and reports handle destruction through
 * Destroyed.
 */
using QUAREVIA.Framework.UI.BrandingContract;
using QUAREVIA.Framework.Core.PreferencesContract.SystemWide;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.UI.Controls;
using QUAREVIA.Framework.UI.Controls.Helpers.Agneta;
using QUAREVIA.Framework.UI.Controls.Utility;
using QUAREVIA.Market.Service.VisualParametersContract;
using QUAREVIA.Market.Service.VisualParametersContract.Filtering;
using QUAREVIA.Market.UI.VisualParametersContract;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using QUAREVIA.Framework.UI.Controls.Utility.Miscellaneous;
using QUAREVIA.Framework.UI.Controls.Theming;
using QUAREVIA.Framework.UI.Controls.Button;
using QUAREVIA.Framework.UI.Controls.Menu;
using QUAREVIA.Framework.UI.Controls.ToolTip;
using QUAREVIA.Framework.UI.Controls.Types;
using QUAREVIA.Market.UI.VisualParameters.Properties;
using System.Linq;
using QUAREVIA.Framework.UI.Controls.VerticalLayout;

namespace QUAREVIA.Market.UI.VisualParameters
{
    using VisualParameters = QUAREVIA.Market.Service.VisualParametersContract.VisualParameters;
    using Button = QUAREVIA.Framework.UI.Controls.Button.Button;

    public sealed partial class VisualParametersDialog : Form, IVisualParametersDialog
    {
        #region Constants

        /// <summary>
        /// Family used for every font rebuilt by applyFontSize; the pixel size is supplied
        /// separately.
        /// </summary>
        private const string FONT_FAMILY = "Tahoma";

        /// <summary>
        /// Manifest resource names of the embedded button images read by initializeImages; a name
        /// that matches no resource yields a null stream and the image load fails.
        /// </summary>
        private const string COPY_BUTTON_IMAGE_RESOURCE = "QUAREVIA.Market.UI.VisualParameters.Resources.copy_16.png";
        private const string PASTE_BUTTON_IMAGE_RESOURCE = "QUAREVIA.Market.UI.VisualParameters.Resources.paste_16.png";
        private const string UNDO_BUTTON_IMAGE_RESOURCE = "QUAREVIA.Market.UI.VisualParameters.Resources.undo_16.png";
        private const string REDO_BUTTON_IMAGE_RESOURCE = "QUAREVIA.Market.UI.VisualParameters.Resources.redo_16.png";

        /// <summary>
        /// Smallest font-menu size in pixels and the starting _fontSize; initializeFontSizes
        /// derives the other menu sizes from it as 12, 13 and 14.
        /// </summary>
        private const int EXTRA_SMALL_FONT_SIZE = 11;

        /// <summary>
        /// Capacity passed to the RollbackArchive, bounding how many parameter snapshots undo and
        /// redo can reach.
        /// </summary>
        private const int MAXIMUM_NUMBER_OF_ROLLBACK_ITEMS = 50;

        #endregion

        #region Fields

        /// <summary>
        /// Null means no context is attached; IsContextAttached and the visibility logic read this
        /// field.
        /// </summary>
        private IVisualParametersContext _visualParametersContext;

        /// <summary>
        /// Baseline copy, reset to a clone of the current parameters on every apply; the current
        /// copy is the object handed to the editor and merged into.
        /// </summary>
        private VisualParameters _initialVisualParameters;
        private VisualParameters _currentVisualParameters;

        /// <summary>
        /// Font size in pixels, kept in step with the checked font menu item by applyFontSize.
        /// </summary>
        private int _fontSize = EXTRA_SMALL_FONT_SIZE;

        private IVisualParametersPresenter _visualParametersPresenter;

        private AgnetaController _agnetaController;

        /// <summary>
        /// Set by Show and cleared when the handle is destroyed; OnFormClosed uses it to hand
        /// activation back to the owner.
        /// </summary>
        private IWin32Window _ownerWindow;

        /// <summary>
        /// Last width requested through SetBoundsCore, -1 before any bounds call; WndProc passes it
        /// to FormUtil.
        /// </summary>
        private int _proposedWidth = -1;

        /// <summary>
        /// While suspended, OnHandleDestroyed does not raise Destroyed; the constructor holds it
        /// suspended for the whole setup.
        /// </summary>
        private readonly CallSuspender _destroyedEventLocker = new CallSuspender(true);

        /// <summary>
        /// Undo/redo history of parameter snapshots; its Changed event drives whether the undo and
        /// redo buttons are enabled.
        /// </summary>
        private readonly RollbackArchive<VisualParameters> _rollbackArchive = new RollbackArchive<VisualParameters>(MAXIMUM_NUMBER_OF_ROLLBACK_ITEMS);

        private bool _isContextHeaderVisible = true;

        private bool _areCopyPasteButtonsVisible = true;

        #endregion

        public event EventHandler<EventArgs> Destroyed;
        public event EventHandler<DataEventArgs<int>> ContextHelpRequested;
        /// <summary>
        /// ParametersChanged comes only from editor data changes, while ParametersApplied follows
        /// every editor change, paste, undo and redo.
        /// </summary>
        public event EventHandler<EventArgs> ParametersChanged;
        public event EventHandler<EventArgs> ParametersApplied;
        public event EventHandler<EventArgs> PreviewModeChanged;
        /// <summary>
        /// Both requests carry _currentVisualParameters as their data; after a merge request the
        /// paste handler archives whatever state the handlers leave in it.
        /// </summary>
        public event EventHandler<DataEventArgs<VisualParameters>> CopyParametersRequested;
        public event EventHandler<DataEventArgs<VisualParameters>> MergeCopiedParametersRequested;

        #region IVisualParametersDialog implementation

        string IVisualParametersDialog.Title
        {
            [DebuggerStepThrough]
            get { return Text; }
            [DebuggerStepThrough]
            set { Text = value; }
        }

        string IVisualParametersDialog.NoneContextMessage
        {
            [DebuggerStepThrough]
            get { return _noneContextLabel.Text; }
            [DebuggerStepThrough]
            set { _noneContextLabel.Text = value; }
        }

        /// <summary>
        /// Always reports false.
        /// </summary>
        bool IVisualParametersDialog.IsPreviewModeOn
        {
            [DebuggerStepThrough]
            get { return false; }
        }

        int IVisualParametersDialog.FontSize
        {
            [DebuggerStepThrough]
            get { return _fontSize; }
            // An unchanged size returns before validation, so re-setting the current size never
            // throws; any other value must be positive.
            set
            {
                if (_fontSize == value)
                {
                    return;
                }

                QUAREVIAUtils.VerifyArgument(value > 0, "Font size should be greater than zero!");

                applyFontSize(value);
            }
        }

        int IVisualParametersDialog.ClientHeight
        {
            get { return ClientSize.Height; }
            set
            {
                ClientSize = new Size(ClientSize.Width, value);
            }
        }

        /// <summary>
        /// Relayout happens only when the flag actually changes; the header also stays hidden while
        /// no context is attached.
        /// </summary>
        bool IVisualParametersDialog.IsContextHeaderVisible
        {
            [DebuggerStepThrough]
            get { return _isContextHeaderVisible; }
            set
            {
                if (_isContextHeaderVisible == value)
                {
                    return;
                }

                _isContextHeaderVisible = value;

                updateInnerControlsVisibility();
            }
        }

        /// <summary>
        /// Hides or shows the copy and paste buttons together, relaying out only on a real change.
        /// </summary>
        bool IVisualParametersDialog.AreCopyPasteButtonsVisible
        {
            [DebuggerStepThrough]
            get { return _areCopyPasteButtonsVisible; }
            set
            {
                if (_areCopyPasteButtonsVisible == value)
                {
                    return;
                }

                _areCopyPasteButtonsVisible = value;

                updateInnerControlsVisibility();
            }
        }

        VisualParameters IVisualParametersDialog.Parameters
        {
            [DebuggerStepThrough]
            get { return _currentVisualParameters; }
        }

        VisualParameters IVisualParametersDialog.InitialParameters
        {
            [DebuggerStepThrough]
            get { return _initialVisualParameters; }
        }

        Point IVisualParametersDialog.Location
        {
            get { return Location; }
            set { Location = value; }
        }

        /// <summary>
        /// A null wrapper from Win32Window.WrapWindow means no owner, so the form is shown unowned
        /// and _ownerWindow stays null.
        /// </summary>
        void IVisualParametersDialog.Show(IntPtr owner)
        {
            IWin32Window ownerWindow = Win32Window.WrapWindow(owner);
            if (ownerWindow == null)
            {
                Show();
            }
            else
            {
                Show(ownerWindow);
            }

            _ownerWindow = ownerWindow;
        }

        void IVisualParametersDialog.Close()
        {
            Close();
        }

        void IVisualParametersDialog.Activate()
        {
            Activate();
        }

        /// <summary>
        /// Translates the public style through Utility.ButtonStyleMap before restyling the inner
        /// buttons and the presenter.
        /// </summary>
        public void SetAppearanceStyle(QUAREVIAButtonStyle appearanceStyle)
        {
            applyButtonStyle(Utility.ButtonStyleMap[appearanceStyle]);
        }

        /// <summary>
        /// A null context detaches. Otherwise both copies are cloned from the context, so editing
        /// works on clones rather than on context.Parameters, and the history restarts from the
        /// freshly cloned parameters.
        /// </summary>
        void IVisualParametersDialog.SetContext(IVisualParametersContext context)
        {
            if (context == null)
            {
                onContextDetached();
                return;
            }

            _visualParametersContext = context;
            _initialVisualParameters = (VisualParameters) context.Parameters.Clone();
            _currentVisualParameters = (VisualParameters) _initialVisualParameters.Clone();

            // Clearing first leaves the archive's Current null, so
            // saveCurrentParametersToRollbackArchive stores this first snapshot without comparing.
            _rollbackArchive.Clear();
            saveCurrentParametersToRollbackArchive();

            updateTitle();

            // Only the agneta button is re-enabled here; copy and paste wait for
            // SetCopyButtonEnabled and SetPasteButtonEnabled, undo and redo for the archive's
            // Changed event.
            _agnetaButton.Enabled = true;

            beginEditVisualParameters();
            updateInnerControlsVisibility();
        }

        /// <summary>
        /// Ignored until SetContext has attached a context. The title is refreshed every time, but
        /// parameters are recloned and archived only when they differ from the newest snapshot, so
        /// a matching context adds no undo step; the baseline copy is left as it was.
        /// </summary>
        void IVisualParametersDialog.UpdateContext(IVisualParametersContext context)
        {
            if (!IsContextAttached)
            {
                return;
            }

            _visualParametersContext = context.EnsureArgumentNotNull("context");
            updateTitle();

            if (VisualParameters.Equals(_rollbackArchive.Current, context.Parameters))
            {
                return;
            }

            _currentVisualParameters = (VisualParameters) context.Parameters.Clone();

            saveCurrentParametersToRollbackArchive();
            beginEditVisualParameters();
        }

        /// <summary>
        /// Passing the current presenter is a no-op; any other value first releases and disposes
        /// the previous presenter, and null leaves the dialog without one.
        /// </summary>
        void IVisualParametersDialog.SetVisualParametersPresenter(IVisualParametersPresenter visualParametersPresenter)
        {
            if (ReferenceEquals(visualParametersPresenter, _visualParametersPresenter))
            {
                return;
            }

            releaseVisualParametersPresenter();
            if (visualParametersPresenter == null)
            {
                return;
            }

            _visualParametersPresenter = visualParametersPresenter;
            // The new presenter adopts the close button's current style so it matches the rest of
            // the dialog.
            _visualParametersPresenter.SetAppearanceStyle(Utility.ButtonStyleMap[_closeButton.Appearance]);
            _visualParametersPresenter.Editor.ContextHelpRequested += visualParametersEditorContextHelpRequested;
            _visualParametersPresenter.Editor.DataChanged += visualParametersEditorDataChanged;

            _agnetaController = new AgnetaController(_agnetaButton, _visualParametersPresenter.AgnetaModel);

            var presenterView = _visualParametersPresenter.View;
            presenterView.Font = Font;
            presenterView.Dock = DockStyle.Fill;
            presenterView.AutoSize = true;

            // The view is added under suspended layout so adjustFormSize can widen the form for it
            // within one relayout.
            SuspendLayout();
            _gridPanel.Controls.Add(presenterView);
            adjustFormSize();
            ResumeLayout();

            // Editing starts here if SetContext already ran; otherwise SetContext starts it later,
            // so the two setters may be called in either order.
            beginEditVisualParameters();
            updateVisualParametersPresenterVisibilty();
        }

        void IVisualParametersDialog.SetCopyButtonEnabled(bool enabled)
        {
            _copyButton.Enabled = enabled;
        }

        void IVisualParametersDialog.SetPasteButtonEnabled(bool enabled)
        {
            _pasteButton.Enabled = enabled;
        }

        #endregion

        #region Constructor, overrides

        /// <summary>
        /// Destroyed is suppressed during setup. onContextDetached runs last so the dialog starts
        /// with no context: only Close enabled and the placeholder label shown.
        /// </summary>
        public VisualParametersDialog()
        {
            using (_destroyedEventLocker.Suspend())
            {
                InitializeComponent();
                _rollbackArchive.Changed += OnRollbackArchiveChanged;
                initializeBranding();
                onContextDetached();
            }
        }

        /// <summary>
        /// F1 goes to the presenter's help id when it has one, raised as ContextHelpRequested and
        /// marked handled; otherwise the default handling runs.
        /// </summary>
        protected override void OnHelpRequested(HelpEventArgs e)
        {
            if (_visualParametersPresenter != null && _visualParametersPresenter.HelpId.HasValue)
            {
                onContextHelpRequested(_visualParametersPresenter.HelpId.Value);
                e.Handled = true;
                return;
            }

            base.OnHelpRequested(e);
        }

        /// <summary>
        /// Default processing runs first; FormUtil then gets the processed message together with
        /// _proposedWidth to disable horizontal size tracking and horizontal resizing.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);

            FormUtil.DisableHorizontalSizeTrackingOfWindow(ref m, _proposedWidth);
            FormUtil.DisableHorizontalResizingOfWindow(ref m);
        }

        /// <summary>
        /// Records every requested width, including the change adjustFormSize makes through Width,
        /// before the base applies it.
        /// </summary>
        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            _proposedWidth = width;
            base.SetBoundsCore(x, y, width, height, specified);
        }

        /// <summary>
        /// The finally clause clears _ownerWindow even if a Destroyed handler throws.
        /// </summary>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            try
            {
                if (!_destroyedEventLocker.IsSuspended)
                {
                    Destroyed.InvokeEventHandler(this, EventArgs.Empty);
                }

                base.OnHandleDestroyed(e);
            }
            finally
            {
                _ownerWindow = null;
            }
        }

        /// <summary>
        /// Standard dialog keys are handled first; Ctrl+Y and Ctrl+Z are then consumed even when
        /// there is nothing to redo or undo.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (base.ProcessDialogKey(keyData))
            {
                return true;
            }

            if (keyData == (Keys.Control | Keys.Y))
            {
                processParametersRollForward();
                return true;
            }

            if (keyData == (Keys.Control | Keys.Z))
            {
                processParametersRollBack();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only a user-initiated close returns activation to the owner window captured by Show.
        /// </summary>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing && _ownerWindow != null)
            {
                FormUtil.ActivateForm(_ownerWindow.Handle);
            }

            base.OnFormClosed(e);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// The buttons whose style or enabled state the dialog sets in bulk; the agneta button is
        /// included as one of them.
        /// </summary>
        private IEnumerable<Button> InnerButtons
        {
            get
            {
                yield return _closeButton;
                yield return _copyButton;
                yield return _pasteButton;
                yield return _agnetaButton;
                yield return _undoButton;
                yield return _redoButton;
            }
        }

        private bool IsContextAttached
        {
            [DebuggerStepThrough]
            get { return _visualParametersContext != null; }
        }

        /// <summary>
        /// Makes the icon buttons square at the close button's height, centres the agneta button,
        /// then changes Width by the gap between the wider of the buttons panel's and presenter
        /// view's preferred widths and the buttons panel's current width. For example, a preferred
        /// presenter width of 300 against a 269-pixel buttons panel adds 31; a narrower preference
        /// shrinks the form.
        /// </summary>
        private void adjustFormSize()
        {
            SuspendLayout();
            var controlButtonSize = new Size(_closeButton.Height, _closeButton.Height);

            _copyButton.Size = controlButtonSize;
            _pasteButton.Size = controlButtonSize;
            _undoButton.Size = controlButtonSize;
            _redoButton.Size = controlButtonSize;

            int titleLabelHeight = _contextNameLabel.GetPreferredSize(Size.Empty).Height;
            _contextNameLabel.Height = titleLabelHeight;
            // With the designer sizes, an 18-pixel button in a 24-pixel header gets Top (24 - 18)
            // / 2 = 3.
            _agnetaButton.Top = (_headerPanel.ClientSize.Height - _agnetaButton.Height) / 2;

            int innerContentPreferredWidth = _buttonsPanel.GetPreferredSize(Size.Empty).Width;
            if (_visualParametersPresenter != null)
            {
                innerContentPreferredWidth = Math.Max(innerContentPreferredWidth,
                    _visualParametersPresenter.View.GetPreferredSize(Size.Empty).Width);
            }

            int innerWidthDifference = innerContentPreferredWidth - _buttonsPanel.Width;
            Width += innerWidthDifference;
            ResumeLayout(true);
        }

        #region Event handlers

        private void closeButtonClick(object sender, EventArgs e)
        {
            Close();
        }

        private void copyButtonClick(object sender, EventArgs e)
        {
            CopyParametersRequested.InvokeEventHandler(this, new DataEventArgs<VisualParameters>(_currentVisualParameters));
        }

        /// <summary>
        /// Handlers receive _currentVisualParameters; once they return, its state is archived as an
        /// undo step, rebound to the editor and applied as the new baseline.
        /// </summary>
        private void pasteButtonClick(object sender, EventArgs e)
        {
            MergeCopiedParametersRequested.InvokeEventHandler(this, new DataEventArgs<VisualParameters>(_currentVisualParameters));

            saveCurrentParametersToRollbackArchive();
            beginEditVisualParameters();
            onParametersApplied();
        }

        private void undoButtonClick(object sender, EventArgs e)
        {
            processParametersRollBack();
        }

        private void redoButtonClick(object sender, EventArgs e)
        {
            processParametersRollForward();
        }

        /// <summary>
        /// The first snapshot is stored without comparison. Later, the newest snapshot is first
        /// given the current filtering metadata and cleaned with it, modifying the archived object
        /// in place, so metadata alone never counts as a difference; a clone is saved only if the
        /// parameters still differ.
        /// </summary>
        private void saveCurrentParametersToRollbackArchive()
        {
            VisualParameters visualParameters = _rollbackArchive.Current;
            if (visualParameters == null)
            {
                _rollbackArchive.Save((VisualParameters) _currentVisualParameters.Clone());
                return;
            }

            {
                if (_currentVisualParameters.Filtering != null)
                {
                    FilteringGroupMetadata metadata = _currentVisualParameters.Filtering.Metadata;
                    visualParameters.Filtering.Metadata = metadata;

                    if (metadata != null)
                    {
                        metadata.CleanGroup(visualParameters.Filtering);
                    }
                }
            }

            if (VisualParameters.Equals(visualParameters, _currentVisualParameters))
            {
                return;
            }

            _rollbackArchive.Save((VisualParameters) _currentVisualParameters.Clone());
        }

        /// <summary>
        /// Tags hold ints set by initializeFontSizes; the header item has no tag and is ignored.
        /// </summary>
        private void fontMenuItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            if (e.ClickedItem.Tag != null)
            {
                applyFontSize((int) e.ClickedItem.Tag);
            }
        }

        /// <summary>
        /// ApplyDialogFont receives the font assignment and adjustFormSize, so the form is resized
        /// for the new font. Afterwards only the item whose tag equals the size is checked: 13
        /// checks Medium alone.
        /// </summary>
        private void applyFontSize(int fontSizeInPixels)
        {
            _fontSize = fontSizeInPixels;
            var font = new Font(FONT_FAMILY, fontSizeInPixels, GraphicsUnit.Pixel);

            Form form = this;

            form.ApplyDialogFont(() =>
                {
                    Font = font;
                    updateInnerFonts();
                }, adjustFormSize);

            foreach (ToolStripItem item in _fontSizeMenu.Items)
            {
                if (item is System.Windows.Forms.ToolStripMenuItem)
                {
                    var menuItem = (System.Windows.Forms.ToolStripMenuItem) item;
                    if (menuItem.Tag != null)
                    {
                        menuItem.Checked = (int) menuItem.Tag == fontSizeInPixels;
                    }
                }
            }
        }

        private void OnRollbackArchiveChanged(object sender, EventArgs e)
        {
            _redoButton.Enabled = _rollbackArchive.CanRedo;
            _undoButton.Enabled = _rollbackArchive.CanUndo;
        }

        #endregion

        /// <summary>
        /// Restores the archive's current snapshot after an undo or redo. The filtering metadata of
        /// the parameters being replaced is carried onto the restored copy and cleaned against it,
        /// so stepping through history does not revert metadata; the result is rebound to the
        /// editor and applied as the new baseline.
        /// </summary>
        private void applyParameters()
        {
            FilteringGroupMetadata metadata = null;
            if (_currentVisualParameters.Filtering != null)
            {
                metadata = _currentVisualParameters.Filtering.Metadata;
            }

            _currentVisualParameters = (VisualParameters) _rollbackArchive.Current.Clone();

            if (_currentVisualParameters.Filtering != null)
            {
                _currentVisualParameters.Filtering.Metadata = metadata;

                if (metadata != null)
                {
                    metadata.CleanGroup(_currentVisualParameters.Filtering);
                }
            }

            beginEditVisualParameters();
            onParametersApplied();
        }

        /// <summary>
        /// Order matters: initializeFontSizes must replace the designer's string tags with ints
        /// before applyFontSize casts them, or the cast throws; tooltips are set last so they pick
        /// up the applied font.
        /// </summary>
        private void initializeBranding()
        {
            Icon = BrandingHelper.Instance.Icon;
            _gridPanel.BackColor = DefaultColors.BACKGROUND_FLAT_COLOR;
            initializeImages();

            applyButtonStyle(DefaultColors.DEFAULT_STYLE);

            initializeFontSizes();
            applyFontSize(_fontSize);

            Utility.InitializeDialogToolTip(_dialogToolTip);
            intializeToolTips();
        }

        /// <summary>
        /// Runs inside applyFontSize: the title becomes a bold form of the new dialog font, and
        /// tooltips are reassigned so they take the new font too.
        /// </summary>
        private void updateInnerFonts()
        {
            _contextNameLabel.Font = new Font(Font, FontStyle.Bold);
            _fontSizeMenu.Font = Font;

            if (_visualParametersPresenter != null)
            {
                _visualParametersPresenter.View.Font = Font;
            }

            updateToolTips();
        }

        /// <summary>
        /// Every apply moves the baseline, so after the first one InitialParameters reflects the
        /// last applied state rather than what SetContext received.
        /// </summary>
        private void onParametersApplied()
        {
            _initialVisualParameters = (VisualParameters) _currentVisualParameters.Clone();
            ParametersApplied.InvokeEventHandler(this, EventArgs.Empty);
        }

        /// <summary>
        /// The presenter gets the style translated back through Utility.ButtonStyleMap.
        /// </summary>
        private void applyButtonStyle(AppearanceStyle buttonStyle)
        {
            forEach(InnerButtons, button => button.Appearance = buttonStyle);

            if (_visualParametersPresenter != null)
            {
                _visualParametersPresenter.SetAppearanceStyle(Utility.ButtonStyleMap[buttonStyle]);
            }
        }

        /// <summary>
        /// Returns to the no-context state: drops both copies and the history, blanks the title,
        /// disables every inner button except Close and shows the placeholder.
        /// </summary>
        private void onContextDetached()
        {
            _visualParametersContext = null;
            _currentVisualParameters = null;
            _initialVisualParameters = null;

            _rollbackArchive.Clear();

            updateTitle();
            forEach(InnerButtons, button => button.Enabled = (button == _closeButton));
            updateInnerControlsVisibility();
        }

        private static void forEach<T>(IEnumerable<T> items, Action<T> action)
        {
            foreach (T item in items)
            {
                action(item);
            }
        }

        /// <summary>
        /// Overwrites the designer's string tags with the ints 11 to 14 that the casts in
        /// applyFontSize and fontMenuItemClicked require.
        /// </summary>
        private void initializeFontSizes()
        {
            _extraSmallFontMenuItem.Tag = EXTRA_SMALL_FONT_SIZE;
            _smallFontMenuItem.Tag = EXTRA_SMALL_FONT_SIZE + 1;
            _mediumFontMenuItem.Tag = EXTRA_SMALL_FONT_SIZE + 2;
            _largeFontMenuItem.Tag = EXTRA_SMALL_FONT_SIZE + 3;
        }

        /// <summary>
        /// Each tooltip gets the dialog's current font, which is why updateInnerFonts re-runs the
        /// tooltip setup after a font change.
        /// </summary>
        private void setToolTip(Control control, string toolTipText)
        {
            _dialogToolTip.SetToolTip(control, toolTipText).Font = Font;
        }

        private void intializeToolTips()
        {
            setToolTip(_copyButton, Resources.CopyButtonTooltip);
            setToolTip(_pasteButton, Resources.PasteButtonTooltip);
            setToolTip(_undoButton, Resources.UndoButtonTooltip);
            setToolTip(_redoButton, Resources.RedoButtonTooltip);
        }

        /// <summary>
        /// The label shows the short caption and its tooltip the long one; with no context the
        /// tooltip is removed.
        /// </summary>
        private void updateTitleToolTip()
        {
            if (_visualParametersContext == null)
            {
                _dialogToolTip.RemoveToolTip(_contextNameLabel);
                return;
            }

            setToolTip(_contextNameLabel, _visualParametersContext.LongCaption);
        }

        private void updateToolTips()
        {
            intializeToolTips();
            updateTitleToolTip();
        }

        private void updateTitle()
        {
            _contextNameLabel.Text = _visualParametersContext == null
                ? string.Empty
                : _visualParametersContext.ShortCaption;

            updateTitleToolTip();
        }

        /// <summary>
        /// Loads the embedded images from this form's own assembly by their manifest names.
        /// </summary>
        private void initializeImages()
        {
            var assembly = GetType().Assembly;

            _copyButton.Image = Image.FromStream(assembly.GetManifestResourceStream(COPY_BUTTON_IMAGE_RESOURCE));
            _pasteButton.Image = Image.FromStream(assembly.GetManifestResourceStream(PASTE_BUTTON_IMAGE_RESOURCE));
            _undoButton.Image = Image.FromStream(assembly.GetManifestResourceStream(UNDO_BUTTON_IMAGE_RESOURCE));
            _redoButton.Image = Image.FromStream(assembly.GetManifestResourceStream(REDO_BUTTON_IMAGE_RESOURCE));
        }

        /// <summary>
        /// Each editor change merges the children back into the current parameters, archives a
        /// snapshot if anything differs, then raises ParametersChanged followed by an apply that
        /// also moves the baseline.
        /// </summary>
        private void visualParametersEditorDataChanged(object sender, EventArgs e)
        {
            VisualParametersMixer.MergeParameters(_currentVisualParameters, _currentVisualParameters.Children);
            saveCurrentParametersToRollbackArchive();

            ParametersChanged.InvokeEventHandler(this, e);
            onParametersApplied();
        }

        private void visualParametersEditorContextHelpRequested(object sender, DataEventArgs<int> e)
        {
            onContextHelpRequested(e.Data);
        }

        private void onContextHelpRequested(int helpId)
        {
            var contextHelpRequestArgs = new DataEventArgs<int>(helpId);
            ContextHelpRequested.InvokeEventHandler(this, contextHelpRequestArgs);
        }

        /// <summary>
        /// Reverses SetVisualParametersPresenter: the view leaves the grid panel, both editor
        /// handlers are detached, and presenter and agneta controller are disposed; Dispose also
        /// calls this.
        /// </summary>
        private void releaseVisualParametersPresenter()
        {
            if (_visualParametersPresenter == null)
            {
                return;
            }

            _gridPanel.Controls.Remove(_visualParametersPresenter.View);
            _visualParametersPresenter.Editor.ContextHelpRequested -= visualParametersEditorContextHelpRequested;
            _visualParametersPresenter.Editor.DataChanged -= visualParametersEditorDataChanged;

            _visualParametersPresenter.Dispose();
            _visualParametersPresenter = null;

            _agnetaController.Dispose();
            _agnetaController = null;
        }

        /// <summary>
        /// Needs both current parameters and a presenter; defaults come from the attached context,
        /// or null without one.
        /// </summary>
        private void beginEditVisualParameters()
        {
            if (_currentVisualParameters == null || _visualParametersPresenter == null)
            {
                return;
            }

            var defaultParameters = IsContextAttached
                ? _visualParametersContext.DefaultParameters
                : null;

            _visualParametersPresenter.Editor.AttachToData(_currentVisualParameters, defaultParameters);
        }

        private void updateVisualParametersPresenterVisibilty()
        {
            if (_visualParametersPresenter == null)
            {
                return;
            }

            _visualParametersPresenter.View.Visible = (_visualParametersContext != null);
        }

        /// <summary>
        /// The placeholder label shows exactly when no context is attached, and the presenter view
        /// exactly when one is.
        /// </summary>
        private void updateInnerControlsVisibility()
        {
            SuspendLayout();
            _copyButton.Visible = _areCopyPasteButtonsVisible;
            _pasteButton.Visible = _areCopyPasteButtonsVisible;

            _headerPanel.Visible = IsContextAttached && _isContextHeaderVisible;

            _noneContextLabel.Visible = !IsContextAttached;

            updateVisualParametersPresenterVisibilty();
            ResumeLayout(true);
        }

        /// <summary>
        /// Nothing happens at the oldest snapshot; otherwise the archive steps back and
        /// applyParameters restores that snapshot.
        /// </summary>
        private void processParametersRollBack()
        {
            if (!_rollbackArchive.CanUndo)
            {
                return;
            }

            _rollbackArchive.Undo();
            applyParameters();
        }

        /// <summary>
        /// Nothing happens at the newest snapshot; otherwise the archive steps forward and
        /// applyParameters restores that snapshot.
        /// </summary>
        private void processParametersRollForward()
        {
            if (!_rollbackArchive.CanRedo)
            {
                return;
            }

            _rollbackArchive.Redo();
            applyParameters();
        }

        #endregion
    }
}
