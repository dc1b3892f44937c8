using System;
using QUAREVIA.Market.Service.VisualParametersContract;

namespace QUAREVIA.Market.Service.VisualParameters
{
    internal abstract partial class VisualParametersManagerBase
    {
        /// <summary>
        /// Makes the given context (null for none) the one the dialog edits. A new context is set
        /// on the dialog, which starts a fresh undo history; the same context with new parameters
        /// (as after an apply) only updates it. While the holder is being swapped the dialog call
        /// is held back, so only the final context reaches the dialog.
        /// </summary>
        private void updateContext(IVisualParametersContext context)
        {
            bool isSameContext = (_context != null) && (context != null) && _context.Equals(context);
            _context = context;

            if (_dialog == null)
            { return; }

            if (isSameContext)
            { _dialogContextSuspender.Call(() => _dialog.UpdateContext(context)); }
            else
            { _dialogContextSuspender.Call(() => setDialogContext(context)); }
        }
    }
}
