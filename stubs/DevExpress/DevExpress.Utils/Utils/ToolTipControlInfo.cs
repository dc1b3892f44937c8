// Stands in for the DevExpress library: what a tooltip controller shows for the object under the mouse.
using System;
using System.Drawing;

namespace DevExpress.Utils
{
    /// <summary>The tooltip for one object: plain text or a <see cref="SuperToolTip"/>.</summary>
    public class ToolTipControlInfo
    {
        /// <summary>Creates the tooltip of <paramref name="obj"/>; while the mouse stays on an equal object the tooltip stays.</summary>
        public ToolTipControlInfo(object obj, string text)
        {
            Object = obj;
            Text = text;
        }

        /// <summary>The object the tooltip belongs to.</summary>
        public object Object { get; }

        /// <summary>The plain text.</summary>
        public string Text { get; set; }

        /// <summary>A tooltip of several items, shown instead of <see cref="Text"/>.</summary>
        public SuperToolTip SuperTip { get; set; }

        /// <summary>Delay in milliseconds before the tooltip shows; 0 or less uses the controller's.</summary>
        public int Interval { get; set; } = -1;
    }

    /// <summary>Asks which tooltip belongs under the mouse.</summary>
    public class ToolTipControllerGetActiveObjectInfoEventArgs : EventArgs
    {
        /// <summary>Creates the request for a point of a control.</summary>
        public ToolTipControllerGetActiveObjectInfoEventArgs(System.Windows.Forms.Control control, Point controlMousePosition)
        {
            SelectedControl = control;
            ControlMousePosition = controlMousePosition;
        }

        /// <summary>The control under the mouse.</summary>
        public System.Windows.Forms.Control SelectedControl { get; }

        /// <summary>The mouse position in the control's coordinates.</summary>
        public Point ControlMousePosition { get; }

        /// <summary>The tooltip to show; null shows none.</summary>
        public ToolTipControlInfo Info { get; set; }
    }

    /// <summary>Handles <see cref="ToolTipController.GetActiveObjectInfo"/>.</summary>
    public delegate void ToolTipControllerGetActiveObjectInfoEventHandler(object sender, ToolTipControllerGetActiveObjectInfoEventArgs e);
}
