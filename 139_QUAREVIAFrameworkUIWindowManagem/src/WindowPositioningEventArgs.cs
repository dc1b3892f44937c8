using System;
using System.Windows.Forms;
using System.Collections.Generic;

namespace QUAREVIA.Framework.UI.WindowManagement.Snapping
{
    /// <summary>
    /// Carries the cluster of forms to position when a snapping manager raises its positioning
    /// request.
    /// </summary>
    public class WindowPositioningEventArgs: EventArgs
    {
        #region Fields
        private IList<Form> _cluster;
        #endregion

        #region Properties
        /// <summary>
        /// Read-only property, but the list is kept as passed in, so it may be shared with its
        /// creator.
        /// </summary>
        public IList<Form> Cluster
        {
            get { return _cluster; }
        }
        #endregion

        #region Constructor
        public WindowPositioningEventArgs(IList<Form> cluster)
        {
            _cluster = cluster;
        }
        #endregion
    }
}
