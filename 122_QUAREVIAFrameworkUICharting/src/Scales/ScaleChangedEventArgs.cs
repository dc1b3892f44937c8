/*
 * Event data for a scale's change event, carrying only the scale's identifier, which is set once
 * at construction and read-only afterwards.
 */
using System;

namespace QUAREVIA.Framework.UI.Charting.Scales
{
    public class ScaleChangedEventArgs : EventArgs
    {
        private Guid _scaleID;

        /// <summary>
        /// scale identifier
        /// </summary>
        public Guid ScaleID
        {
            get { return _scaleID; }
        }

        public ScaleChangedEventArgs(Guid scaleID)
        {
            _scaleID = scaleID;
        }
    }
}
