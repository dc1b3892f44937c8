/*
 * Holds the snapping settings: the snap distance and the modifier keys that pick single-window or
 * cluster moving, single-window or cluster resizing, and proportional resizing. Each setter
 * validates its value before storing it, so invalid settings throw and never reach the fields.
 * Modifier keys may combine only Control, Shift and Alt; Keys.None is allowed and is the default
 * for the single-window actions.
 */
using System;
using System.Windows.Forms;

namespace QUAREVIA.Framework.UI.WindowManagement.Snapping
{
    public class SnappingParameters
    {
        #region Constants
        /// <summary>
        /// Default snap distance, used until the SnappingDistance setter stores another value.
        /// </summary>
        private const int DEFAULT_SNAPPING_DISTANCE = 10;
        private const Keys DEFAULT_SINGLE_WINDOW_MOVING_KEY = Keys.None;
        private const Keys DEFAULT_WINDOW_CLUSTER_MOVING_KEY = Keys.Shift;
        private const Keys DEFAULT_SINGLE_WINDOW_RESIZING_KEY = Keys.None;
        private const Keys DEFAULT_WINDOW_CLUSTER_RESIZING_KEY = Keys.Shift;
        private const Keys DEFAULT_PROPORTIONAL_RESIZING_KEY = Keys.Control;
        #endregion
        #region Fields
        private int _snappingDistance = DEFAULT_SNAPPING_DISTANCE;
        private Keys _singleWindowMovingKey = DEFAULT_SINGLE_WINDOW_MOVING_KEY;
        private Keys _windowClusterMovingKey = DEFAULT_WINDOW_CLUSTER_MOVING_KEY;
        private Keys _singleWindowResizingKey = DEFAULT_SINGLE_WINDOW_RESIZING_KEY;
        private Keys _windowClusterResizingKey = DEFAULT_WINDOW_CLUSTER_RESIZING_KEY;
        private Keys _proportionalResizingKey = DEFAULT_PROPORTIONAL_RESIZING_KEY;
        #endregion

        #region Properties
        /// <summary>
        /// Zero is accepted, and only negative values are rejected, so the stored distance is never
        /// below 0.
        /// </summary>
        public int SnappingDistance
        {
            get { return _snappingDistance; }
            set
            {
                if (value < 0)
                {
                    // The parameter name "value" refers to the setter's implicit argument, not to
                    // a method parameter.
                    throw new ArgumentException(
                        "SnappingDistance must be greater or equal to 0",
                        "value");
                }
                _snappingDistance = value;
            }
        }

        /// <summary>
        /// Every key property goes through checkModifierKey before storing, so a rejected key
        /// leaves the previous setting unchanged.
        /// </summary>
        public Keys SingleWindowMovingKey
        {
            get { return _singleWindowMovingKey; }
            set
            {
                checkModifierKey(value);
                _singleWindowMovingKey = value; 
            }
        }
        public Keys WindowClusterMovingKey
        {
            get { return _windowClusterMovingKey; }
            set
            {
                checkModifierKey(value);
                _windowClusterMovingKey = value;
            }
        }
        public Keys SingleWindowResizingKey
        {
            get { return _singleWindowResizingKey; }
            set
            {
                checkModifierKey(value);
                _singleWindowResizingKey = value;
            }
        }
        public Keys WindowClusterResizingKey
        {
            get { return _windowClusterResizingKey; }
            set
            {
                checkModifierKey(value);
                _windowClusterResizingKey = value;
            }
        }
        public Keys ProportionalResizingKey
        {
            get { return _proportionalResizingKey; }
            set
            {
                checkModifierKey(value);
                _proportionalResizingKey = value;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Throws for any key value that has bits outside the Control, Shift and Alt modifier
        /// flags.
        /// </summary>
        private void checkModifierKey(Keys key)
        {
            // Masks out the three modifier bits and fails if anything remains. Keys.None (0) and
            // Keys.Control | Keys.Shift leave 0 and pass. Keys.Control | Keys.A leaves the
            // key-code bits of A and throws.
            if ((key & ~(Keys.Control | Keys.Shift | Keys.Alt)) != 0)
            {
                throw new ArgumentException(
                    "Only combination of Control, Shift, Alt or None values are allowed",
                    "value");
            }
        }
        #endregion
    }
}
