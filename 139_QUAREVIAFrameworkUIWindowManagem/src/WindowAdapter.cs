/*
 * Presents one form as both a resizable window and a snapping-rectangles provider. It delegates
 * each role to an object obtained from WindowAdapterFactory, which is either the form itself when
 * it implements that interface or a registered adapter. Event subscriptions pass straight through
 * to the resizing delegate, and ReleaseWindow clears this adapter and then the two delegates.
 */
using System;
using System.Windows.Forms;

using QUAREVIA.Framework.UI.Controls.Utility;

namespace QUAREVIA.Framework.UI.WindowManagement.Snapping
{
    /// <remarks>
    /// Not implements ISnappingWindow because place of snapping areas is different for every form
    /// </remarks>
    public class WindowAdapter : WindowAdapterBase, IResizableWindow, ISnappingRectanglesProvider
    {
        #region Fields
        private IResizableWindow _resizableWindowAdapter;
        private ISnappingRectanglesProvider _snappingRectanglesProvider;
        #endregion
        #region Events

        /// <summary>
        /// Handlers are attached to the inner object, not stored here, so they are invoked with
        /// whatever sender that object uses.
        /// </summary>
        public event EventHandler BeginMovingOrResizing
        {
            add { _resizableWindowAdapter.BeginMovingOrResizing += value; }
            remove { _resizableWindowAdapter.BeginMovingOrResizing -= value; }
        }
        public event EventHandler EndMovingOrResizing
        {
            add { _resizableWindowAdapter.EndMovingOrResizing += value; }
            remove { _resizableWindowAdapter.EndMovingOrResizing -= value; }
        }
        public event EventHandler<SuggestedBoundsEventArgs> Moving
        {
            add { _resizableWindowAdapter.Moving += value; }
            remove { _resizableWindowAdapter.Moving -= value; }
        }
        public event EventHandler<ResizingEventArgs> Resizing
        {
            add { _resizableWindowAdapter.Resizing += value; }
            remove { _resizableWindowAdapter.Resizing -= value; }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// The base constructor rejects a null form before either factory call runs. The factory
        /// throws if no adapter is registered for the form's type.
        /// </summary>
        public WindowAdapter(Form window)
            : base(window)
        {
            _resizableWindowAdapter = WindowAdapterFactory.Instance.CreateAdapter<IResizableWindow>(window);
            _snappingRectanglesProvider = WindowAdapterFactory.Instance.CreateAdapter<ISnappingRectanglesProvider>(window);
        }
        #endregion

        #region ISnappingRectanglesProvider
        public SnappingRectangle[] SnappingRectangles
        {
            get { return _snappingRectanglesProvider.SnappingRectangles; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Releases this adapter's reference first, then each delegate.
        /// </summary>
        public override void ReleaseWindow()
        {
            base.ReleaseWindow();
            releaseWindowAdapter(_resizableWindowAdapter);
            releaseWindowAdapter(_snappingRectanglesProvider);
        }

        /// <summary>
        /// Only objects implementing IWindowAdapter are released. A form that the factory returned
        /// as itself is left alone unless the form also implements that interface.
        /// </summary>
        private void releaseWindowAdapter(object adapter)
        {
            IWindowAdapter windowAdapter = adapter as IWindowAdapter;
            if (windowAdapter != null)
            {
                windowAdapter.ReleaseWindow();
            }
        }
        #endregion
    }
}
