// Stands in for the DevExpress library: data of the event raised when the selected rows change.
using System;
using System.ComponentModel;

namespace DevExpress.Data
{
    /// <summary>Tells how the selection changed.</summary>
    public class SelectionChangedEventArgs : EventArgs
    {
        /// <summary>Creates the data of a selection change; <paramref name="controllerRow"/> is the row handle changed, or an invalid handle for several rows.</summary>
        public SelectionChangedEventArgs(CollectionChangeAction action, int controllerRow)
        {
            Action = action;
            ControllerRow = controllerRow;
        }

        /// <summary>Whether rows were added, removed or the selection was refreshed.</summary>
        public CollectionChangeAction Action { get; }

        /// <summary>The row handle that changed.</summary>
        public int ControllerRow { get; }
    }

    /// <summary>Handles a selection change.</summary>
    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);
}
