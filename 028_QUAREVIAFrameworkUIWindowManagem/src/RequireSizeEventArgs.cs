using System;
using System.Drawing;

namespace QUAREVIA.Framework.UI.WindowManagement.NodeManagement
{
    /// <summary>
    /// RequireSizeEventArgs used in ISizeChecker interface to request hypothetical objects size for given tentative one. 
    /// </summary>
    public class RequireSizeEventArgs : EventArgs
    {
        private Size _requiredSize;

        public RequireSizeEventArgs(Size size)
        {
            // Size is a value type, so later changes to the caller's variable do not affect
            // RequiredSize.
            _requiredSize = size;
        }

        public Size RequiredSize
        {
            get
            {
                return _requiredSize;
            }
        }
    }
}
