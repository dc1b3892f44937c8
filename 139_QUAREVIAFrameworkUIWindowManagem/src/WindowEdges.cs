/*
 * Bit flags naming window edges, combinable into pairs or all four.
 */
using System;

namespace QUAREVIA.Framework.UI.WindowManagement.Snapping
{
    [Flags()]
    public enum WindowEdges
    {
        None = 0x0,
        Left = 0x1,
        Right = 0x2,
        Top = 0x4,
        Bottom = 0x8,
        Vertical = Left | Right,
        Horizontal = Top | Bottom,
        /// <summary>
        /// All four bits set, 0xF.
        /// </summary>
        All = Vertical | Horizontal
    }
}
