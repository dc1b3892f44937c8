/*
 * Declares the events a window raises around a user move or resize, carrying suggested bounds that
 * handlers can adjust.
 */
using System;
using System.Windows.Forms;

namespace QUAREVIA.Framework.UI.WindowManagement.Snapping
{
    public interface IResizableWindow
    {
        event EventHandler BeginMovingOrResizing;
        event EventHandler EndMovingOrResizing;
        event EventHandler<SuggestedBoundsEventArgs> Moving;
        event EventHandler<ResizingEventArgs> Resizing;
    }
}
