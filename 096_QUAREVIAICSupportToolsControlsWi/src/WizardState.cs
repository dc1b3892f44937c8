using System;

using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.ICSupportTools.Controls.Wizard
{
    /// <summary>
    /// One step of a state-driven wizard (<see cref="WizardManager"/>). A state names the page it
    /// shows and decides the step after it; the step before it is the state it was created from.
    /// A state follows its page: the page's completion moves the wizard on, and a failure of the
    /// page or of the state's own work leads to the state's error state.
    /// </summary>
    public abstract class WizardState
    {
        private readonly WizardManager _manager;
        private readonly WizardState _previousState;
        private WizardPageControl _subscribedPageControl;
        private Exception _stateError;

        /// <summary>
        /// Creates the first state of the wizard that <paramref name="manager"/> drives.
        /// </summary>
        protected WizardState(WizardManager manager)
        {
            _manager = QUAREVIAUtils.EnsureArgumentNotNull(manager, "manager");
            _manager.Wizard.InitializePageControl += wizardInitializePageControl;
        }

        /// <summary>
        /// Creates the state that follows <paramref name="previousState"/>; going back from it
        /// returns there.
        /// </summary>
        protected WizardState(WizardState previousState)
            : this(QUAREVIAUtils.EnsureArgumentNotNull(previousState, "previousState").Manager)
        {
            _previousState = previousState;
        }

        /// <summary>
        /// Gets the manager that drives this state.
        /// </summary>
        protected WizardManager Manager
        {
            get { return _manager; }
        }

        /// <summary>
        /// Gets the type of the page this state shows.
        /// </summary>
        protected abstract Type PageControlType { get; }

        /// <summary>
        /// Returns the state after this one, or null if the wizard cannot go on.
        /// </summary>
        protected abstract WizardState GetNextStateInternal();

        /// <summary>
        /// Returns the state after this one: the error state if this state has failed, else the
        /// state <see cref="GetNextStateInternal"/> decides.
        /// </summary>
        public WizardState GetNextState()
        {
            if (_stateError != null)
            {
                Exception error = _stateError;
                _stateError = null;
                return GetErrorState(error);
            }

            return GetNextStateInternal();
        }

        /// <summary>
        /// Returns the state this one was created from (null for the first state).
        /// </summary>
        public WizardState GetPreviousState()
        {
            return _previousState;
        }

        /// <summary>
        /// Returns the page of this state, created by the form on first use and shared by all
        /// states of the same page type.
        /// </summary>
        public WizardPageControl GetCurrentPageControl()
        {
            WizardPageControl pageControl = _manager.Wizard.GetPageControl(PageControlType);

            if (_subscribedPageControl != pageControl)
            {
                if (_subscribedPageControl != null)
                {
                    _subscribedPageControl.PageCompleted -= pageControlPageCompleted;
                    _subscribedPageControl.PageFailed -= pageControlPageFailed;
                }

                _subscribedPageControl = pageControl;
                pageControl.PageCompleted += pageControlPageCompleted;
                pageControl.PageFailed += pageControlPageFailed;
            }

            return pageControl;
        }

        /// <summary>
        /// Returns the state that shows <paramref name="error"/>.
        /// </summary>
        protected virtual WizardState GetErrorState(Exception error)
        {
            return new ErrorState(this, error);
        }

        /// <summary>
        /// Called when the form creates a page control, before the page is shown.
        /// </summary>
        protected virtual void OnInitializePageControlInternal(WizardPageControl pageControl)
        {
        }

        /// <summary>
        /// Called when the wizard has made this state the current one.
        /// </summary>
        protected virtual void OnActivateInternal(WizardCurrentPageChangeDirection direction)
        {
        }

        /// <summary>
        /// Called when the wizard leaves this state backward.
        /// </summary>
        protected internal virtual void OnSwitchingBack()
        {
        }

        /// <summary>
        /// Makes this state current; see <see cref="OnActivateInternal"/>.
        /// </summary>
        internal void OnActivate(WizardCurrentPageChangeDirection direction)
        {
            OnActivateInternal(direction);
        }

        /// <summary>
        /// Leaves this state for its error state: the wizard moves forward, and the next state is
        /// the one <see cref="GetErrorState"/> returns for <paramref name="error"/>.
        /// </summary>
        protected void OnStateError(Exception error)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(error, "error");

            Log.Error(error, "Wizard state {0} failed.", GetType().Name);
            _stateError = error;
            _manager.OnPageCompleted(this);
        }

        private void wizardInitializePageControl(object sender, WizardPageControlEventArgs e)
        {
            OnInitializePageControlInternal(e.PageControl);
        }

        private void pageControlPageCompleted(object sender, EventArgs e)
        {
            _manager.OnPageCompleted(this);
        }

        private void pageControlPageFailed(object sender, WizardPageFailedEventArgs e)
        {
            OnStateError(e.Error);
        }
    }
}
