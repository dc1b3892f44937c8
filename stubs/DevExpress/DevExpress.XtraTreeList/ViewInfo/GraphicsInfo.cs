// Stands in for the DevExpress library: a Graphics lent for measuring outside painting.
using System;
using System.Drawing;
using DevExpress.Utils.Drawing;

namespace DevExpress.XtraTreeList.ViewInfo
{
    /// <summary>
    /// A Graphics lent for measuring outside painting. <see cref="AddGraphics"/> and
    /// <see cref="ReleaseGraphics"/> nest; the Graphics lives until the outermost release.
    /// </summary>
    public class GraphicsInfo
    {
        private static readonly Bitmap MeasureBitmap = new Bitmap(1, 1);
        private readonly TreeList _treeList;
        private int _count;
        private Graphics _graphics;
        private bool _ownsGraphics;
        private GraphicsCache _cache;

        internal GraphicsInfo(TreeList treeList)
        {
            _treeList = treeList;
        }

        /// <summary>The Graphics lent, or null outside an <see cref="AddGraphics"/>.</summary>
        public Graphics Graphics => _graphics;

        /// <summary>A cache over the Graphics lent.</summary>
        internal GraphicsCache Cache => _cache;

        /// <summary>Takes a Graphics; null creates one that measures like the screen.</summary>
        public void AddGraphics(Graphics g)
        {
            if (_count++ > 0)
                return;
            _ownsGraphics = g == null;
            _graphics = g ?? Graphics.FromImage(MeasureBitmap);
            _cache = new GraphicsCache(_graphics);
        }

        /// <summary>Releases the Graphics taken.</summary>
        public void ReleaseGraphics()
        {
            if (_count == 0)
                throw new InvalidOperationException("ReleaseGraphics without AddGraphics.");
            if (--_count > 0)
                return;
            _cache.Dispose();
            _cache = null;
            if (_ownsGraphics)
                _graphics.Dispose();
            _graphics = null;
        }
    }
}
