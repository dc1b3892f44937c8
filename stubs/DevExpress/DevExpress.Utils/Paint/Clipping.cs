// Stands in for the DevExpress library: narrows the clip of a paint pass and restores it.
using System.Collections.Generic;
using System.Drawing;
using DevExpress.Utils.Drawing;

namespace DevExpress.Utils.Paint
{
    /// <summary>Narrows the clip of a Graphics to a rectangle and restores the previous clip.</summary>
    public class Clipping
    {
        private readonly Stack<Region> _saved = new Stack<Region>();

        /// <summary>Limits painting to the part of <paramref name="bounds"/> inside the current clip.</summary>
        public void SetClipAPI(GraphicsInfoArgs info, Rectangle bounds)
        {
            Graphics g = info.Graphics;
            _saved.Push(g.Clip);
            g.IntersectClip(bounds);
        }

        /// <summary>Restores the clip saved by the last <see cref="SetClipAPI"/>.</summary>
        public void RestoreClipAPI(Graphics g)
        {
            if (_saved.Count == 0)
                return;
            using (Region region = _saved.Pop())
                g.Clip = region;
        }
    }
}
