using System;
using System.Windows.Forms;
using System.Collections.Generic;

namespace QUAREVIA.Framework.UI.WindowManagement.Snapping
{
    public interface ISnappingManager
    {
        SnappingParameters Parameters { get; }
        void AddWindow(Form window);
        void RemoveWindow(Form window);
        void Shutdown();

        /// <summary>
        /// Gets a list of snapped windows.
        /// </summary>
        /// <returns>The list of lists of snapped windows.</returns>
        /// <remarks>
        /// All the windows in the snapped group will be Visual.
        /// The lists are shared and should not be modified by clients.        
        /// </remarks>
        IList<IList<Form>> GetClusters();

        /// <summary>
        /// Corrects a position of snapped windows.
        /// </summary>
        void CorrectPosition();

        /// <summary>
        /// Occurs when the snapping manager requires positioning all the snapped 
        /// windows at the suggested bounds.
        /// </summary>
        event EventHandler<WindowPositioningEventArgs> WindowPositioningRequired;
    }
}
