// Stands in for the DevExpress library: the data a painter draws one element from.
using System.Drawing;
using DevExpress.Utils.Paint;

namespace DevExpress.Utils.Drawing
{
    /// <summary>Where to paint: the cache of the paint pass and the bounds.</summary>
    public class GraphicsInfoArgs
    {
        /// <summary>Creates empty data.</summary>
        public GraphicsInfoArgs()
        {
        }

        /// <summary>Creates data for a cache and bounds.</summary>
        public GraphicsInfoArgs(GraphicsCache cache, Rectangle bounds)
        {
            Cache = cache;
            Bounds = bounds;
        }

        /// <summary>The cache of the paint pass.</summary>
        public GraphicsCache Cache { get; set; }

        /// <summary>The Graphics painted on.</summary>
        public Graphics Graphics => Cache?.Graphics;

        /// <summary>Text measuring and drawing helpers.</summary>
        public XPaint Paint => XPaint.Graphics;

        /// <summary>The bounds of the element.</summary>
        public Rectangle Bounds { get; set; }
    }

    /// <summary>Paint data of an element that has a state.</summary>
    public class ObjectInfoArgs : GraphicsInfoArgs
    {
        /// <summary>The state the element is drawn in.</summary>
        public ObjectState State { get; set; }
    }

    /// <summary>Paint data of an element drawn with an appearance.</summary>
    public class StyleObjectInfoArgs : ObjectInfoArgs
    {
        private AppearanceObject _appearance = new AppearanceObject();

        /// <summary>The appearance of the element's content.</summary>
        public AppearanceObject Appearance { get => _appearance; set => _appearance = value ?? new AppearanceObject(); }

        /// <summary>The appearance of the element's background.</summary>
        public AppearanceObject BackAppearance { get; set; } = new AppearanceObject();
    }

    /// <summary>Paint data of a column or band header.</summary>
    public class HeaderObjectInfoArgs : StyleObjectInfoArgs
    {
        /// <summary>The header caption.</summary>
        public string Caption { get; set; }
    }

    /// <summary>Paint data of a framed group, such as a card.</summary>
    public class GroupObjectInfoArgs : StyleObjectInfoArgs
    {
        /// <summary>The group caption.</summary>
        public string Caption { get; set; }
    }
}
