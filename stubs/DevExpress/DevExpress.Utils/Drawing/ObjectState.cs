// Stands in for the DevExpress library: the state a painted element is drawn in.
using System;

namespace DevExpress.Utils.Drawing
{
    /// <summary>The state of a painted element; the values combine.</summary>
    [Flags]
    public enum ObjectState
    {
        Normal = 0,
        Hot = 1,
        Pressed = 2,
        Disabled = 4,
        Selected = 8
    }
}
