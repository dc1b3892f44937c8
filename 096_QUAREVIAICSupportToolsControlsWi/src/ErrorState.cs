/*
 * A wizard state for a failure: its page is an ErrorPageControl whose detail label gets the
 * exception's message on construction, and it never supplies a next state.
 */
using System;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.ICSupportTools.Controls.Wizard
{
    public class ErrorState : WizardState
    {
        public ErrorState(WizardState previousState, Exception error)
            : base(previousState)
        {
            // The error is checked before its Message is read; the cast relies on the state's page
            // control being of the type returned by PageControlType.
            QUAREVIAUtils.VerifyArgumentNotNull(error, "error");

            ((ErrorPageControl)GetCurrentPageControl()).SetErrorDetail(error.Message);
        }

        /// <summary>
        /// Lets a derived state build on the error page without filling in its detail text.
        /// </summary>
        protected ErrorState(WizardState previousState) : base(previousState)
        {
        }

        protected override Type PageControlType
        {
            get
            {
                return typeof(ErrorPageControl);
            }
        }

        protected override WizardState GetNextStateInternal()
        {
            return null;
        }
    }
}
