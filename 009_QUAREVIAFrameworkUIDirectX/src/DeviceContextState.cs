using System.Drawing;
using SlimDX;
using SlimDX.Direct3D9;
using SlimDX.Windows;
using Font = System.Drawing.Font;
using Point = System.Drawing.Point;
using Rectangle = System.Drawing.Rectangle;

namespace QUAREVIA.Framework.UI.DirectX
{
    /// <summary>
    /// Defines current state of DeviceContext
    /// </summary>
    internal enum DeviceContextState
    {
        /// <summary>
        /// No issues, this is the normal state
        /// </summary>
        Valid,
        
        /// <summary>
        /// Device is lost
        /// </summary>
        Unavailable,

        /// <summary>
        /// Device is lost but reset was failed, this might happen, for instance, on using remote desktop or switching terminals
        /// </summary>
        ShouldBeRecreated
    }
}
