// Stands in for the DevExpress grid: the base of the handlers of mouse and keys of a view.
using System;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraGrid.Views.Base.Handler
{
    /// <summary>
    /// Handles the mouse and keys of a view. The grid hands each event to the main view's
    /// handler; a derived handler changes the behaviour by overriding the On... methods, which
    /// return true when they handled the event.
    /// </summary>
    public class BaseViewHandler
    {
        /// <summary>Creates the handler of a view.</summary>
        public BaseViewHandler(BaseView view)
        {
            View = view;
        }

        /// <summary>The view handled.</summary>
        public BaseView View { get; }

        internal void ProcessMouseDown(DXMouseEventArgs e)
        {
            if (View == null)
                return;
            View.RaiseMouseDown(e);
            if (!e.Handled)
                OnMouseDown(e);
        }

        internal void ProcessMouseUp(DXMouseEventArgs e)
        {
            if (View == null)
                return;
            View.RaiseMouseUp(e);
            if (!e.Handled)
                OnMouseUp(e);
        }

        internal void ProcessMouseMove(DXMouseEventArgs e)
        {
            if (View == null)
                return;
            View.RaiseMouseMove(e);
            if (!e.Handled)
                OnMouseMove(e);
        }

        internal void ProcessMouseWheel(DXMouseEventArgs e)
        {
            if (View == null)
                return;
            View.RaiseMouseWheel(e);
            if (!e.Handled)
                OnMouseWheel(e);
        }

        internal void ProcessMouseLeave(EventArgs e)
        {
            View?.RaiseMouseLeaveCore();
            if (View != null)
                OnMouseLeave(e);
        }

        internal void ProcessDoubleClick(DXMouseEventArgs e)
        {
            if (View == null)
                return;
            View.RaiseDoubleClick(e);
            if (!e.Handled)
                OnDoubleClick(e);
        }

        internal void ProcessKeyDown(KeyEventArgs e)
        {
            if (View == null)
                return;
            View.RaiseKeyDown(e);
            if (!e.Handled)
                OnKeyDown(e);
        }

        internal void ProcessKeyUp(KeyEventArgs e)
        {
            if (View == null)
                return;
            View.RaiseKeyUp(e);
            if (!e.Handled)
                OnKeyUp(e);
        }

        internal void ProcessKeyPress(KeyPressEventArgs e)
        {
            if (View == null)
                return;
            View.RaiseKeyPress(e);
            if (!e.Handled)
                OnKeyPress(e);
        }

        /// <summary>Handles a mouse press; true when handled.</summary>
        protected virtual bool OnMouseDown(MouseEventArgs ev)
        {
            return false;
        }

        /// <summary>Handles a mouse release; true when handled.</summary>
        protected virtual bool OnMouseUp(MouseEventArgs ev)
        {
            return false;
        }

        /// <summary>Handles a mouse move; true when handled.</summary>
        protected virtual bool OnMouseMove(MouseEventArgs ev)
        {
            return false;
        }

        /// <summary>Handles a turn of the mouse wheel; true when handled.</summary>
        protected virtual bool OnMouseWheel(MouseEventArgs ev)
        {
            return false;
        }

        /// <summary>Handles the mouse leaving the view.</summary>
        protected virtual void OnMouseLeave(EventArgs e)
        {
        }

        /// <summary>Handles a double click; true when handled.</summary>
        protected virtual bool OnDoubleClick(MouseEventArgs ev)
        {
            return false;
        }

        /// <summary>Handles a key going down; true when handled.</summary>
        protected virtual bool OnKeyDown(KeyEventArgs e)
        {
            return false;
        }

        /// <summary>Handles a key going up; true when handled.</summary>
        protected virtual bool OnKeyUp(KeyEventArgs e)
        {
            return false;
        }

        /// <summary>Handles a typed character; true when handled.</summary>
        protected virtual bool OnKeyPress(KeyPressEventArgs e)
        {
            return false;
        }
    }
}
