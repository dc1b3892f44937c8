/*
 * Drives a wizard through a chain of WizardState objects, each of which provides its own page
 * control. The first state comes lazily from GetStartState, and SwitchState replaces the current
 * state with the one that state names as next or previous. When the current state reports that its
 * page is complete, the manager asks the form to move forward. The form is fixed at construction
 * and shared through Wizard.
 */
namespace QUAREVIA.ICSupportTools.Controls.Wizard
{
    public class WizardManager
    {
        /// <summary>
        /// Protected, so only derived managers can be created; a null form is rejected.
        /// </summary>
        protected WizardManager(WizardForm wizard)
        {
            Framework.Core.Utility.QUAREVIAUtils.EnsureArgumentNotNull(wizard, "wizard");

            _wizard = wizard;
        }

        protected virtual WizardState GetStartState()
        {
            return null;
        }

        protected WizardState State
        {
            get
            {
                // The flag makes GetStartState run once, even when it returns null; a null start
                // is kept and not requested again.
                if (!_isStartStateSet)
                {
                    _state = GetStartState();
                    _isStartStateSet = true;
                }

                return _state;
            }
            private set
            {
                _state = value;
            }
        }

        public bool SwitchState(WizardCurrentPageChangeDirection direction)
        {
            // Returns false without change when there is no state or no target, so callers can
            // tell whether the wizard moved.
            if(State == null)
            {
                return false;
            }

            WizardState newState = null;
            switch(direction)
            {
                case WizardCurrentPageChangeDirection.Forward:
                    newState = State.GetNextState();
                    break;

                case WizardCurrentPageChangeDirection.Backward:
                    newState = State.GetPreviousState();
                    break;

                default:
                    Framework.Core.Utility.QUAREVIAUtils.Verify(false, "Unknown page change direction: {0}.", direction);
                    break;
            }

            if(newState == null)
            {
                return false;
            }

            if(direction == WizardCurrentPageChangeDirection.Backward)
            {
                 // Only backward moves notify the state being left, and it is notified before the
                 // current state is replaced.
                 State.OnSwitchingBack();
            }

            State = newState;
            // Activation follows the assignment, so code inside OnActivate already sees the new
            // state as current.
            newState.OnActivate(direction);

            return true;
        }

        private WizardState _state;
        private readonly WizardForm _wizard;
        private bool _isStartStateSet;

        public WizardForm Wizard
        {
            get { return _wizard; }
        }

        public WizardPageControl GetCurrentPageControl()
        {
            return State != null ? State.GetCurrentPageControl() : null;
        }

        protected internal virtual void OnPageCompleted(WizardState state)
        {
            Framework.Core.Utility.QUAREVIAUtils.VerifyArgumentNotNull(state, "state");

            // Completion from a state that is no longer current is ignored, so a stale state
            // cannot move the wizard.
            if(State == state)
            {
                _wizard.SwitchPage(WizardCurrentPageChangeDirection.Forward);
            }
        }
    }
}
