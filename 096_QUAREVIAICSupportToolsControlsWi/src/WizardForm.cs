/*
 * A dialog that shows a sequence of page controls one at a time inside InnerContentPanel. Pages
 * are listed by type in PageControlTypes, created on first use and cached per type, and the cache
 * owns them until the form is disposed. SwitchPage picks a default target and raises
 * CurrentPageChanging, which first validates the current page on forward moves. It then calls
 * SetCurrentPageControl, which swaps the page in, sizes the form to the page's rules and lays out
 * the bottom buttons from right to left. Backward moves prefer the page a page was last reached
 * from over list order, and listed pages that complete or fail move the wizard forward or to the
 * error page.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls;
using DevExpress.XtraEditors;
using QUAREVIA.ICSupportTools.Common;
using QUAREVIA.Framework.UI.BrandingContract;
using QUAREVIA.Framework.UI.Branding;

namespace QUAREVIA.ICSupportTools.Controls.Wizard
{
    /// <summary>
    /// Provides mechanism of passing data to users in a sequence of multiple steps, while able
    /// to post some page-level data to the main code as needed.
    /// </summary>
    public partial class WizardForm : Form
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="WizardForm"/> class.
        /// </summary>
        public WizardForm()
        {
            // Must run first, because fixControls walks ControlPanel and the buttons that
            // InitializeComponent creates.
            InitializeComponent();

            // The helper is a shared instance, so it is initialized only when no earlier code did
            // so; Icon below and SupportWebsite in the support button handler read from it.
            if (!BrandingHelper.Instance.Initialized)
            {
                BrandingHelper.Instance.Initialize(new OBVONIABrandInfo(), new IcSupportIniFileAccessor());
            }

            this.Icon = BrandingHelper.Instance.Icon;

            // Gives every framework button in the control panel the same height,
            // CONTROL_BUTTON_HEIGHT.
            fixControls();
        }

        #endregion

        #region Disposal

        /// <summary>
        /// Releases all resources used by the <see cref="WizardForm"/>.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Pages that Controls.Clear removed from InnerContentPanel are no longer children of
            // the form, so base.Dispose would not reach them; the cache is the one place that
            // holds every page created.
            if (disposing)
            {
                if (_pageControlCache != null)
                {
                    foreach (var e in _pageControlCache)
                    {
                        e.Value.Dispose();
                    }

                    // Emptied after disposal so the dictionary keeps no references to disposed
                    // controls.
                    _pageControlCache.Clear();
                }

                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets list of the page controls IDs in the order of pages in this wizard.
        /// </summary>
        /// <value>Page control IDs in the order of pages in the wizard.</value>
		public List<Type> PageControlTypes
        {
            // Returns the field itself, not a copy, so callers fill it to set the page order and
            // any later edit changes navigation directly.
            get { return _pageControlTypes; }
        }

        /// <summary>
        /// Gets the control of the current page.
        /// </summary>
        public WizardPageControl CurrentPageControl
        {
            get { return _currentPageControl; }
        }

        #endregion
        #region Implementation - Page Controls Management

        /// <summary>
        /// Defines forward and backward order by index; when it is empty, OnLoad shows no page and
        /// getDefaultNextPageControlType never returns a target.
        /// </summary>
        private readonly List<Type> _pageControlTypes = new List<Type>();
        /// <summary>
        /// One instance per page type, so returning to a page reuses the same control along with
        /// whatever the user entered on it.
        /// </summary>
        private readonly Dictionary<Type, WizardPageControl> _pageControlCache = new Dictionary<Type, WizardPageControl>();
        /// <summary>
        /// Maps a page type to the type of the page it was last reached from by a forward move;
        /// SwitchPage writes it and a backward lookup reads it first.
        /// </summary>
        private readonly Dictionary<Type, Type> _previousPageControlTypes = new Dictionary<Type, Type>();

        /// <summary>
        /// Get control of the page corresponds to the specified type.
        /// </summary>
        /// <param name="pageControlType">Type of the page control.</param>
        /// <returns>Control of the page.</returns>
        protected internal WizardPageControl GetPageControl(Type pageControlType)
        {
            // Type.IsAssignableFrom returns false for null, so a null type fails this check as
            // well as a type that is not a page control.
            QUAREVIAUtils.Verify(typeof(WizardPageControl).IsAssignableFrom(pageControlType),
                "'{0}' is not a page control type.", pageControlType);

            WizardPageControl pageControl;

            if (!_pageControlCache.TryGetValue(pageControlType, out pageControl))
            {
                // The page type needs a public parameterless constructor for
                // Activator.CreateInstance.
                pageControl = (WizardPageControl)Activator.CreateInstance(pageControlType);
                // Set before initialization so that InitializePageControl handlers and the virtual
                // hook already see the owning form.
                pageControl.WizardForm = this;

                // Runs once per type, because it is reached only on a cache miss.
                onInitializePageControl(pageControl);

                // Added only after initialization succeeds; if initialization throws, nothing is
                // cached and the next call creates a fresh instance.
                _pageControlCache.Add(pageControlType, pageControl);
            }

            return pageControl;
        }

        /// <summary>
        /// Gets control of the page corresponds to the specified type.
        /// </summary>
        /// <typeparam name="TPageControl">Type of the page control.</typeparam>
        /// <returns>Control of the page.</returns>
        protected internal TPageControl GetPageControl<TPageControl>() where TPageControl : WizardPageControl
        {
            // The cast cannot fail, because the cached instance for typeof(TPageControl) was
            // created from exactly that type.
            return (TPageControl)GetPageControl(typeof(TPageControl));
        }

        #endregion
        #region Private - Current Page Events Handlers

        private void pageControlPageCompleted(object sender, EventArgs e)
        {
            // Attached only to pages whose type is in PageControlTypes, so only listed pages
            // advance the wizard on their own.
            OnCurrentRegisteredPageCompleted();
        }

        private void pageControlPageFailed(object sender, WizardPageFailedEventArgs e)
        {
            // Like the completed handler, this is attached only to listed pages.
            OnCurrentRegisteredPageFailed(e);
        }
        #endregion
		
        #region Implementation - Current Page Events Handlers
        /// <summary>
        /// Raised when the current page is changing.
        /// </summary>
        public event EventHandler<WizardCurrentPageChangingEventArgs> CurrentPageChanging;
        /// <summary>
        /// Raises the CurrentPageChanging event.
        /// </summary>
        /// <param name="args">The <see cref="WizardCurrentPageChangingEventArgs"/>
        /// instance containing the event data.</param>
        virtual protected void OnCurrentPageChanging(WizardCurrentPageChangingEventArgs args)
        {
            // Only forward moves validate; a backward move goes straight to the subscribers, so
            // the user can always step back from an invalid page.
            QUAREVIAUtils.VerifyArgumentNotNull(args, "args");

            bool isCurrentPageValid = true;

            if(args.Direction == WizardCurrentPageChangeDirection.Forward)
            {
                try
                {
                    // The very first switch has no current page, and that counts as valid.
                    isCurrentPageValid = args.CurrentPageControl == null || 
                        args.CurrentPageControl.ValidatePage();
                }
                catch (Exception ex)
                {
                    // An exception from ValidatePage is treated like a false result, and it is
                    // also kept in args.Error so that SwitchPage can show its message.
                    isCurrentPageValid = false;
                    Log.Debug(ex, "Page is not valid.");
                    args.Error = ex;
                }

                // Written only on forward moves, so on a backward move Cancel stays at its initial
                // value unless a subscriber sets it.
                args.Cancel = !isCurrentPageValid;
            }

            // An invalid page stops the event here: subscribers never get the chance to redirect
            // or un-cancel the move.
            if(isCurrentPageValid)
            {
                // Subscribers may still set Cancel or replace NextPageControlType, and SwitchPage
                // reads both after this returns.
                EventsHelper.InvokeEventHandler(CurrentPageChanging, this, args);
            }
        }

        /// <summary>
        /// Raised after the current page was changed.
        /// </summary>
        public event EventHandler CurrentPageChanged;
        /// <summary>
        /// Raises the CurrentPageChanged event.
        /// </summary>
        /// <param name="args">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        virtual protected void OnCurrentPageChanged(EventArgs args)
        {
            EventsHelper.InvokeEventHandler(CurrentPageChanged, this, args);
        }

        private void fixControls()
        {
            // Other controls in the panel keep their designer height.
            foreach (var control in ControlPanel.Controls)
            {
                if (control is QUAREVIA.Framework.UI.Controls.Button.Button)
                {
                    var controlButton = (QUAREVIA.Framework.UI.Controls.Button.Button)control;
                    controlButton.Height = CONTROL_BUTTON_HEIGHT;
                }
            }
        }

        // defines what should happen when an internal wizard page fails;

        /// <summary>
        /// Raises the internal wizard page failure and displays the error screen.
        /// </summary>
        /// <param name="args">The <see cref="WizardPageFailedEventArgs"/> instance containing the event data.</param>
        protected void OnCurrentRegisteredPageFailed(WizardPageFailedEventArgs args)
        {
            // Reads args.Error.Message; the event args constructor rejects a null error, so Error
            // is set.
            QUAREVIAUtils.VerifyArgumentNotNull(args, "args");

            // The error page is reached through the cache like any other page, so it is created
            // once and reused on later failures.
            var errorPageControl = GetPageControl<ErrorPageControl>();
            errorPageControl.SetErrorDetail(args.Error.Message);
            // Shown directly instead of through SwitchPage, so there is no validation, no
            // CurrentPageChanging, and no back link is recorded; ErrorPageControl asks for Finish
            // only, so Finish replaces Cancel.
            SetCurrentPageControl(errorPageControl);
        }
        #endregion

        #region Implementation - Current Page Events Handlers

        /// <summary>
        /// Switch to the next page.
        /// </summary>
        virtual protected void OnCurrentRegisteredPageCompleted()
        {
            // Same move as pressing Next, with the same validation and cancellation.
            SwitchPage(WizardCurrentPageChangeDirection.Forward);
        }
        #endregion

        #region Implementation - InitializePageControl event.

        /// <summary>
        /// Handles initialization of a page control.
        /// </summary>
        /// <param name="pageControl">Page control to initialize.</param>
        private void onInitializePageControl(WizardPageControl pageControl)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(pageControl, "pageControl");

            // Pages used outside the list, such as the error page when it is not listed, never
            // subscribe, so their completion does not move the wizard.
            if (PageControlTypes.Contains(pageControl.GetType()))
            {
                pageControl.PageCompleted += pageControlPageCompleted;
                pageControl.PageFailed += pageControlPageFailed;
            }

            // The public event fires before the virtual hook, so derived classes see pages after
            // external subscribers have adjusted them.
            EventsHelper.InvokeEventHandler<WizardPageControlEventArgs>(InitializePageControl, this,
                new WizardPageControlEventArgs(pageControl));

            OnInitializePageControlInternal(pageControl);
        }

        /// <summary>
        /// A shadow for the InitializePage event used in descendant classes.
        /// </summary>
        /// <param name="pageControl"></param>
        virtual protected void OnInitializePageControlInternal(WizardPageControl pageControl)
        {
            // Left empty so derived classes override only when they need per-page setup.
            ;
        }

        /// <summary>
        /// Raised when a wizard page control is initialized.
        /// </summary>
        public event EventHandler<WizardPageControlEventArgs> InitializePageControl;
        #endregion
        #region Implementation - Page layout

        /// <summary>
        /// Computes the narrowest form width that keeps the left-anchored and right-anchored button
        /// groups from overlapping, measured from their current positions.
        /// </summary>
        private int calcMinimumWidthRequiredForButtons()
        {
            int result = 0;
            // Both start at the form width as a sentinel; if no right-anchored button is visible
            // they stay equal and add nothing.
            int rightestPosition = this.Width;
            int leftestPosition = this.Width;
            foreach (var control in ControlPanel.Controls)
            {
                var button = control as Button;
                if (button != null && button.Visible)
                {
                    // A button anchored both Left and Right falls into this branch and counts with
                    // the left group.
                    if (EnumUtil.Contains(button.Anchor, AnchorStyles.Left))
                    {
                        // result ends as the right edge of the widest-reaching left-anchored
                        // button.
                        result = Math.Max(result, button.Right);
                    }
                    else if (EnumUtil.Contains((button.Anchor), AnchorStyles.Right))
                    {
                        // Despite their names, rightestPosition becomes the smallest Left and
                        // leftestPosition the largest Right of the right-anchored group, so their
                        // difference is that group's total span.
                        rightestPosition = Math.Min(rightestPosition, button.Left);
                        leftestPosition = (leftestPosition == this.Width)
                            ? button.Right
                            : Math.Max(leftestPosition, button.Right);
                    }
                }
            }

            // Adds the gaps and the non-client width; for example, a left group ending at 90, a
            // right group spanning 200 to 380, and Width 400 with ClientSize.Width 384 give
            // 90+2+180+3+16 = 291.
            return result + SMALL_BUTTON_SPACING + (leftestPosition - rightestPosition)
                + RIGHT_BUTTON_SPACING + (this.Width - this.ClientSize.Width);
        }

        #endregion
        #region Implementation - Form loading

        /// <inheritdoc/>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (_pageControlTypes.Count != 0)
            {
                // Goes through SwitchPage, so CurrentPageChanging also fires for the first page,
                // with a null CurrentPageControl.
                SwitchPage(WizardCurrentPageChangeDirection.Forward);
            }
        }

        /// <summary>
        /// <see cref="Form"/>
        /// </summary>
        /// <param name="e"><see cref="Form"/></param>
        protected override void OnShown(EventArgs e)
		{
			// make adjustments *after* the window has been loaded, to insure that 
			// we have accurate information about the dimensions of the wizard;

            base.OnShown(e);

            // Also called after each page change from updateControlButtons; this call covers the
            // first layout at the form's final size.
            enlargeFormToFitButtons();
		}

		#endregion

        #region Implementation - Form closing.

        /// <inheritdoc/>
        protected override void OnClosing(CancelEventArgs e)
        {
            // Closing handlers run inside base.OnClosing, before this check, so they cannot see a
            // Cancel set here.
            base.OnClosing(e);

            if (_currentPageControl != null && _currentPageControl.IsActivityInProgress)
            {
                // Closing is blocked only while an activity runs and the page refuses to cancel
                // it.
                e.Cancel = !_currentPageControl.CancelActivity();
            }
        }

        #endregion

        #region Switching Pages Implementation

        /// <summary>
        /// Switch to the next/previous/somewhere.
        /// </summary>
        /// <param name="direction">The direction the switching to the new wizard page is occurred.</param>
        public void SwitchPage(WizardCurrentPageChangeDirection direction)
        {
            // Page activity must finish or be cancelled first; both Next and Back clicks reach
            // this check.
            QUAREVIAUtils.Verify(_currentPageControl == null || !_currentPageControl.IsActivityInProgress,
                "Cannot switch page while current page is in progress.");

            // Only a proposal: CurrentPageChanging subscribers may replace it or set it to null.
            Type newCurrentPageControlType = getDefaultNextPageControlType(direction);
            var args = new WizardCurrentPageChangingEventArgs(direction, _currentPageControl,
                newCurrentPageControlType);
            OnCurrentPageChanging(args);

            if (args.Cancel)
            {
                // A cancel caused by a false ValidatePage result or by a subscriber shows nothing;
                // only an exception caught during validation produces a message box.
                if(args.Error != null)
                {
                    Log.Debug(args.Error, "Wizard form page switching was canceled.");
                    MessageBox.Show(args.Error.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            else if(args.NextPageControlType != null)
            {
                // Only forward moves record a back link; for example, if a handler redirects A
                // forward to C in the list A, B, C, then Back from C returns to A rather than B.
                if (_currentPageControl != null && direction == WizardCurrentPageChangeDirection.Forward)
                {
                    _previousPageControlTypes[args.NextPageControlType] = _currentPageControl.GetType();
                }

                // When no subscriber cancels and the target is null, as with Next on the last
                // listed page, nothing happens.
                SetCurrentPageControl(args.NextPageControlType);
            }
        }

        private Type getDefaultNextPageControlType(WizardCurrentPageChangeDirection direction)
        {
            switch (direction)
            {
                case WizardCurrentPageChangeDirection.Forward:
                    // With no current page, a forward move starts at the first listed page; an
                    // empty list gives null.
                    if (_currentPageControl == null)
                    {
                        // starting course

                        if (_pageControlTypes.Count != 0)
                        {
                            return _pageControlTypes[0];
                        }
                    }
                    else
                    {
                        // IndexOf returns -1 for a page that is not in the list, so forward from
                        // such a page yields index 0, the first listed page.
                        int index = _pageControlTypes.IndexOf(_currentPageControl.GetType()) + 1;
                        if (index < _pageControlTypes.Count)
                        {
                            return _pageControlTypes[index];
                        }
                    }
                    break;

                case WizardCurrentPageChangeDirection.Backward:
                    if (_currentPageControl != null)
                    {
                        Type nextPageControlType;
                        // The recorded forward link takes priority over list order.
                        if (!_previousPageControlTypes.TryGetValue(_currentPageControl.GetType(), out nextPageControlType))
                        {
                            // For an unlisted page IndexOf gives -1, so the index becomes -2 and
                            // no target is found.
                            int index = _pageControlTypes.IndexOf(_currentPageControl.GetType()) - 1;
                            if (index >= 0)
                            {
                                nextPageControlType = _pageControlTypes[index];
                            }
                        }

                        return nextPageControlType;
                    }
                    break;

                default:
                    // Any direction other than Forward or Backward fails this check.
                    QUAREVIAUtils.Verify(false, "Unknown wizard current page change direction: {0}.", direction);
                    break;
            }

            return null;
        }

        #endregion

        #region Implementation - Managing buttons

        /// <summary>
        /// Next and Finish are never both set; the choice depends on whether a next page exists,
        /// and in a wizard driven by states (no page list) the state decides, so Next is set.
        /// Back is set when a back target exists. Example: on the last of three pages reached
        /// forward, this gives Finish | Back.
        /// </summary>
        internal WizardControlButtons GetDefaultVisibleControlButtons()
        {
            WizardControlButtons visibleButtons = WizardControlButtons.None;
            // Both lookups use the page currently shown, so the result describes that page.
            if (_pageControlTypes.Count == 0 ||
                getDefaultNextPageControlType(WizardCurrentPageChangeDirection.Forward) != null)
            {
                visibleButtons |= WizardControlButtons.Next;
            }
            else
            {
                visibleButtons |= WizardControlButtons.Finish;
            }

            if (getDefaultNextPageControlType(WizardCurrentPageChangeDirection.Backward) != null)
            {
                visibleButtons |= WizardControlButtons.Back;
            }

            return visibleButtons;
        }

        private int getControlButtonSpacing(Button nextButtonToRight)
        {
            // Both spacing constants are 2, so every gap between buttons is currently 2 pixels.
            return (nextButtonToRight == _nextPageButton || 
                nextButtonToRight == _previousPageButton ||
                nextButtonToRight == _cancelButton)
                ? SMALL_BUTTON_SPACING : LARGE_BUTTON_SPACING;
        }

        /// <summary>
        /// Places one button to the left of the button that was placed before it, and returns the
        /// button the next one to its left should line up against.
        /// </summary>
        private Button updateControlButton(Button controlButton, bool visible, Button nextButtonToRight)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(controlButton, "controlButton");

            controlButton.Visible = visible;

            if (visible)
            {
                if (nextButtonToRight == null)
                {
                    // The first visible button is pinned to the panel's right edge; for example,
                    // parent width 400 and button width 75 give Left = 400 - 75 - 3 = 322.
                    controlButton.Left = controlButton.Parent.Width - controlButton.Width - RIGHT_BUTTON_SPACING;
                }
                else
                {
                    // Continuing that example, a 75-wide button to the left of one at 322 gets
                    // Left = 322 - 75 - 2 = 245.
                    controlButton.Left = nextButtonToRight.Left - controlButton.Width - getControlButtonSpacing(nextButtonToRight);
                }

                if (controlButton == _nextPageButton || controlButton == _finishButton)
                {
                    // UpdateControlButtons never shows Next and Finish together, so Enter triggers
                    // whichever of them is visible.
                    this.AcceptButton = controlButton;
                }

                return controlButton;
            }

            // A hidden button passes its right-hand neighbour through, so the next visible button
            // closes the gap.
            return nextButtonToRight;
        }

        private void updateControlButtons()
        {
            QUAREVIAUtils.VerifyNotNull(_currentPageControl, "There is no current page control.");

            // Copied into the field so that UpdateControlButtons overrides read the new page's
            // flags.
            _visibleControlButtons = _currentPageControl.VisibleControlButtons;

            // Layout is suspended so the repositioned buttons are laid out in one pass; finally
            // resumes it even if an override throws.
            ControlPanel.SuspendLayout();
            try
            {
                UpdateControlButtons();
            }
            finally
            {
                ControlPanel.ResumeLayout();
            }

            // Runs after setFormStyle has already applied the page's minimum size, so the button
            // width can only raise it.
            enlargeFormToFitButtons();
        }

        private void enlargeFormToFitButtons()
        {
            int width = calcMinimumWidthRequiredForButtons();
            // Only ever raises the minimum width; a narrower button set leaves the earlier minimum
            // in place.
            if (this.MinimumSize.Width < width)
            {
                this.MinimumSize = new System.Drawing.Size(width, this.MinimumSize.Height);
            }
        }

        /// <summary>
        /// Updates buttons of the control panel.
        /// </summary>
        /// <remarks><para>Overriden in derived classes to change default wizard buttons, e.g.
        /// hide some of them or add another controls.</para></remarks>
		protected virtual void UpdateControlButtons()
		{
            // Buttons are placed right to left: Cancel, Finish, Next, Back. Cancel is hidden
            // whenever Finish shows, so Finish|Back puts Finish at the right edge and Back beside
            // it.
            Button nextButtonToRight = updateControlButton(_cancelButton,
                !EnumUtil.Contains(_visibleControlButtons, WizardControlButtons.Finish), null);
            nextButtonToRight = updateControlButton(_finishButton,
                EnumUtil.Contains(_visibleControlButtons, WizardControlButtons.Finish), nextButtonToRight);
            // Next is suppressed whenever Finish is requested, even if the page asks for both.
            nextButtonToRight = updateControlButton(_nextPageButton,
                EnumUtil.Contains(_visibleControlButtons, WizardControlButtons.Next) &&
                !EnumUtil.Contains(_visibleControlButtons, WizardControlButtons.Finish), nextButtonToRight);
            updateControlButton(_previousPageButton,
                EnumUtil.ContainsAll(_visibleControlButtons, WizardControlButtons.Back), nextButtonToRight);
        }

        #endregion

        #region Switching Pages Implementation

        /// <summary>
        /// Set new current page.
        /// </summary>
        /// <param name="pageControlType">Type of the page control.</param>
        protected void SetCurrentPageControl(Type pageControlType)
        {
            // Creates the page on first use and reuses the cached instance afterwards.
            SetCurrentPageControl(GetPageControl(pageControlType));
        }

        /// <summary>
        /// Set new current page.
        /// </summary>
        /// <param name="pageControl">Control of the new page.</param>
		protected void SetCurrentPageControl(WizardPageControl pageControl)
		{
            // Stored before the null check, so passing null clears the reference while the old
            // control stays in the panel.
            _currentPageControl = pageControl;

		    if (pageControl != null)
		    {
                this.SuspendLayout();
                InnerContentPanel.SuspendLayout();
                try
                {
                    // Clear detaches the previous page without disposing it; it stays in the cache
                    // for reuse.
                    InnerContentPanel.Controls.Clear();

                    pageControl.Dock = DockStyle.Fill;
                    // Sized before the buttons are updated, because updateControlButtons may widen
                    // the minimum size that this sets.
                    setFormStyle(pageControl);
                    InnerContentPanel.Controls.Add(pageControl);

                    updateControlButtons();
                }
                finally
                {
                    InnerContentPanel.ResumeLayout();
                    this.ResumeLayout();
                }
		    }

            // Raised after layout resumes, and also when the page passed in is null.
            OnCurrentPageChanged(EventArgs.Empty);
		}
        
        private void setFormStyle(WizardPageControl pageControl)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(pageControl, "pageControl");

            // Skipped while the form is maximized or minimized; WndProc applies it again when the
            // window is restored.
            if (WindowState != FormWindowState.Normal)
            { 
                return;
            }
                
            if (pageControl.IsFixedSize)
            {
                // The form's extra width over InnerContentPanel is the chrome around the page; for
                // example, page 500x300, form 520x400 and panel 504x320 give 516x380.
                int width = pageControl.Width + (this.Width - this.InnerContentPanel.Width);
                int height = pageControl.Height + (this.Height - this.InnerContentPanel.Height);

                this.Size = new System.Drawing.Size(width, height);
            }

            if (pageControl.MinimumSize == System.Drawing.Size.Empty)
            {
                // A page with no minimum size removes any earlier limit, including width added for
                // buttons; updateControlButtons adds that width back afterwards.
                this.MinimumSize = System.Drawing.Size.Empty;
            }
            else 
            {
                // A zero component stays zero, meaning no limit on that axis, instead of becoming
                // the chrome size.
                int width = (pageControl.MinimumSize.Width == 0)
                    ? 0
                    : pageControl.MinimumSize.Width + (this.Width - this.InnerContentPanel.Width);

                int height = (pageControl.MinimumSize.Height == 0)
                    ? 0
                    : pageControl.MinimumSize.Height + (this.Height - this.InnerContentPanel.Height);

                this.MinimumSize = new System.Drawing.Size(width, height);

                // The form grows to meet the new minimum but is never shrunk here.
                if (this.Width < this.MinimumSize.Width)
                {
                    this.Width = this.MinimumSize.Width;
                }

                if (this.Height < this.MinimumSize.Height)
                {
                    this.Height = this.MinimumSize.Height;
                }
            }

            this.FormBorderStyle = pageControl.IsFixedSize
                ? FormBorderStyle.FixedSingle
                : FormBorderStyle.Sizable;

            // Fixed-size pages also lose the maximize box, so they cannot be maximized.
            this.MaximizeBox = !pageControl.IsFixedSize;
        }

        #endregion

        /// <inheritdoc />
        /// <param name="m"><see cref="Form"/></param>
        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);

            // WM_SYSCOMMAND is the Windows system-command message and SC_RESTORE its restore
            // command; SC_RESTORE2 is handled the same way, and sizing runs after base processing
            // has restored the window.
            if (m.Msg == WM_SYSCOMMAND)
            {
                if (m.WParam.ToInt32() == SC_RESTORE || m.WParam.ToInt32() == SC_RESTORE2)
                {
                    setFormStyle(this.CurrentPageControl);
                }
            }
        }

        #region Implementation - Events handling

        #region NextPage Button

        private void nextPageButtonClick(object sender, EventArgs e)
        {
            // Goes through SwitchPage, so the current page is validated first.
            SwitchPage(WizardCurrentPageChangeDirection.Forward);
        }
        #endregion

        #region PreviousPage Button

        private void previousPageButtonClick(object sender, EventArgs e)
        {
            // Backward moves skip validation inside OnCurrentPageChanging.
            SwitchPage(WizardCurrentPageChangeDirection.Backward);
        }
        #endregion

        private static void contactSupportButtonClick(object sender, EventArgs e)
        {
            string supportWebsite = BrandingHelper.Instance.SupportWebsite;
            // Does nothing when branding provides no support website.
            if(String.IsNullOrEmpty(supportWebsite))
            {
                return;
            }

            // UriBuilder adds the http scheme to a value without one, such as a bare host name,
            // before the absolute URI is passed to the shell.
            UriBuilder uriBuilder = new UriBuilder(supportWebsite);
                
            Process.Start(uriBuilder.Uri.AbsoluteUri);
        }

        #endregion

        #region Private - Implemenation

        private const int WM_SYSCOMMAND = 0x112;
        private const int SC_RESTORE = 0xF120;
        private const int SC_RESTORE2 = 0xF122;
        /// <summary>
        /// Copied from the current page in updateControlButtons; it holds the flags
        /// UpdateControlButtons lays the buttons out from.
        /// </summary>
        private WizardControlButtons _visibleControlButtons;
        /// <summary>
        /// Changed only by SetCurrentPageControl; null until the first page is shown.
        /// </summary>
        private WizardPageControl _currentPageControl;

        private QUAREVIA.Framework.UI.Controls.Button.Button _nextPageButton;
        private QUAREVIA.Framework.UI.Controls.Button.Button _previousPageButton;
        protected QUAREVIA.Framework.UI.Controls.Button.Button ContactSupportButton;
        protected System.Windows.Forms.Panel InnerContentPanel;
        protected System.Windows.Forms.Panel ContentPanel;
        private DevExpress.LookAndFeel.DefaultLookAndFeel _defaultLookAndFeel;
        protected System.Windows.Forms.Panel ControlPanel;

        #region Common Constants

        /// <summary>
        /// Pixel gaps used by updateControlButton and calcMinimumWidthRequiredForButtons.
        /// </summary>
        protected const int SMALL_BUTTON_SPACING = 2;
        protected const int LARGE_BUTTON_SPACING = 2;

        protected const int RIGHT_BUTTON_SPACING = 3;

        /// <summary>
        /// Applied to every framework button in the control panel by fixControls.
        /// </summary>
        protected const int CONTROL_BUTTON_HEIGHT = 21;

        #endregion

        #endregion
    }
}
