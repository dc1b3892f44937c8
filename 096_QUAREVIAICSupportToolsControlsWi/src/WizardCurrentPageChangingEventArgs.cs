using System;
using System.ComponentModel;

namespace QUAREVIA.ICSupportTools.Controls.Wizard
{
    /// <summary>
    /// Provides data for the CurrentPageChanging event.
    /// </summary>
    public sealed class WizardCurrentPageChangingEventArgs : CancelEventArgs
    {
        /// <summary>
        /// Only a Forward change runs page validation in OnCurrentPageChanging; Backward never
        /// validates.
        /// </summary>
        private readonly WizardCurrentPageChangeDirection _direction;
        private readonly WizardPageControl _currentPageControl;
        /// <summary>
        /// Settable so a CurrentPageChanging handler can redirect the switch. If it is null,
        /// SwitchPage keeps the current page.
        /// </summary>
        private Type _nextPageControlType;
        /// <summary>
        /// Set by the form when forward validation throws. Together with Cancel, it makes
        /// SwitchPage show the message in a message box.
        /// </summary>
        private Exception _error;

        /// <summary>
        /// Gets the direction in which the current page is changing.
        /// </summary>
        public WizardCurrentPageChangeDirection Direction
        {
            get { return _direction; }
        }

        /// <summary>
        /// Gets the control of the page which is the current.
        /// </summary>
        public WizardPageControl CurrentPageControl
        {
            get { return _currentPageControl; }
        }

        /// <summary>
        /// Gets or sets the type of the control of the new current page.
        /// </summary>
        public Type NextPageControlType
        {
            get { return _nextPageControlType; }
            set { _nextPageControlType = value; }
        }

        /// <summary>
        /// Gets or sets the error which occurred while validating the current page.
        /// </summary>
        /// <value>The error that occurred while validating current page, or <c>null</c> if no error occurred.</value>
        public Exception Error
        {
            get { return _error; }
            set { _error = value; }
        }

        /// <summary>
        /// Initializes new instance of <see cref="WizardCurrentPageChangingEventArgs"/> type.
        /// </summary>
        /// <param name="direction">The direction in which the current page is changing.</param>
        /// <param name="currentPageControl">The control of the page which is the current.</param>
        /// <param name="nextPageControlType">Type of the control of the new current page.</param>
        public WizardCurrentPageChangingEventArgs(WizardCurrentPageChangeDirection direction,
            WizardPageControl currentPageControl, Type nextPageControlType)
        {
            _direction = direction;
            _currentPageControl = currentPageControl;
            _nextPageControlType = nextPageControlType;
        }
    }
}
