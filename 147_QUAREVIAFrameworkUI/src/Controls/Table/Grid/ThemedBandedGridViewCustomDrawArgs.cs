using System;

namespace QUAREVIA.Framework.UI.Controls.Table.Grid
{
    /// <summary>
    /// Lets a handler paint a part of a themed view: <see cref="Data"/> holds what the part is drawn
    /// with, and <see cref="DefaultDraw"/> paints it as the view would, once, so the handler can
    /// draw over it.
    /// </summary>
    /// <typeparam name="T">The drawing data of the part.</typeparam>
    public class ThemedBandedGridViewCustomDrawArgs<T> : EventArgs
    {
        private readonly Action _defaultDraw;
        private bool _isDefaultDrawn;

        /// <summary>Creates the arguments for drawing with <paramref name="data"/>; <paramref name="defaultDraw"/> paints the part.</summary>
        public ThemedBandedGridViewCustomDrawArgs(T data, Action defaultDraw)
        {
            Data = data;
            _defaultDraw = defaultDraw;
        }

        /// <summary>What the part is drawn with.</summary>
        public T Data { get; }

        /// <summary>Whether the part has been painted as the view paints it.</summary>
        public bool IsDefaultDrawn
        {
            get { return _isDefaultDrawn; }
        }

        /// <summary>Paints the part as the view would; later calls do nothing.</summary>
        public void DefaultDraw()
        {
            if (_isDefaultDrawn)
            {
                return;
            }
            _isDefaultDrawn = true;
            _defaultDraw?.Invoke();
        }
    }
}
