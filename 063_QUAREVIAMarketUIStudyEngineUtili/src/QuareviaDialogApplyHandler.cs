/*
 * Adapts a plain callback to the dialog apply-handler interface, so each time the dialog calls
 * OnApply the supplied delegate runs, and any exception from it is logged before being passed back
 * to the dialog.
 */
using System;
using AutomationLib;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Market.UI.StudyEngineUtility
{
    /// <summary>
    /// QUAREVIA dialog callback implementation
    /// </summary>
    internal sealed class QuareviaDialogApplyHandler : ICQGDialogApplyHandler
    {
        /// <summary>
        /// Constructor for QuareviaDialogApplyHandler.
        /// </summary>
        /// <param name="onApplyDelegate">Delegate which will be invoked on Apply.</param>
        public QuareviaDialogApplyHandler(OnApplyDelegate onApplyDelegate)
        {
            _onApplyCallback = onApplyDelegate;
        }

        #region implementation of ICQGDialogApplyHandler

        public void OnApply()
        {
            try
            {
                _onApplyCallback();
            }
            catch (Exception ex)
            {
                Log.Error(ex, "[QuareviaDialogApplyHandler.OnApply] : Failed to apply changes.");
                // A bare throw keeps the original stack trace, so the dialog receives the
                // callback's own exception after it has been logged.
                throw;
            }
        }
        #endregion

        #region fields
        private readonly OnApplyDelegate _onApplyCallback;
        #endregion
    }

}
