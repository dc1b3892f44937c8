/*
 * Base for adapters that wrap a single form: the form is required at construction and can later be
 * dropped.
 */
using System;
using System.Windows.Forms;

namespace QUAREVIA.Framework.UI.WindowManagement.Snapping
{
    public abstract class WindowAdapterBase: IWindowAdapter
    {
        private Form _window;
        public WindowAdapterBase(Form window)
        {
            // Rejecting null here guarantees a non-null Window until ReleaseWindow runs.
            if (window == null)
            {
                throw new ArgumentNullException("window");
            }
            _window = window;
        }

        public Form Window
        {
            get { return _window; }
        }

        /// <summary>
        /// After release, Window returns null. Derived classes that override this call the base
        /// implementation.
        /// </summary>
        public virtual void ReleaseWindow()
        {
            _window = null;
        }
    }
}
