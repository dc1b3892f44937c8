using System;

using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.ICSupportTools.Controls.Wizard
{
    /// <summary>
    /// Raised once per page control, when the form first creates it and before it is cached.
    /// </summary>
    public sealed class WizardPageControlEventArgs : EventArgs
    {
        private readonly WizardPageControl _pageControl;

        /// <summary>
        /// Initializes new instance of <see cref="WizardPageControlEventArgs"/>.
        /// </summary>
        /// <param name="pageControl">Wizard page control.</param>
        public WizardPageControlEventArgs(WizardPageControl pageControl)
        {
            _pageControl = QUAREVIAUtils.EnsureArgumentNotNull(pageControl, "pageControl");
        }

        /// <summary>
        /// Gets the wizard page control.
        /// </summary>
        public WizardPageControl PageControl
        {
            get { return _pageControl; }
        }
    }
}
