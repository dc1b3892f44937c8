using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using AutomationLib;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.AoObjectsFactory;
using QUAREVIA.Market.Service.StudyEngine;

namespace QUAREVIA.Market.UI.StudyEngineUtility
{
    /// <summary>
    /// Mark it shape drawer.
    /// </summary>
    public sealed class MarkItShapeDrawer : IMarkItShapeDrawer, IDisposable
    {
        /// <summary>
        /// The MarkItShape index to the NONE mark.
        /// </summary>
        private const int NONE_MARK_IT_SHAPE_INDEX = 18;

        /// <summary>
        /// Cache of shapes by mark it shape index.
        /// </summary>
        private static readonly IDictionary<int, int> _indexToShapeMap = new Dictionary<Int32, Int32>();

        private ICQGMarkItShapeDrawer _aoMarkItShapeDrawer;
        
        public MarkItShapeDrawer(IAoObjectsFactory aoFactory)
        {
            aoFactory.VerifyArgumentNotNull("aoFactory");
            _aoMarkItShapeDrawer = aoFactory.CreateQuareviaMarkItShapeDrawer();
        }

        /// <summary>
        /// Draw a mark it shape.
        /// </summary>
        /// <param name="g">Target graphics.</param>
        /// <param name="shapeIndex">Mark it shape index (see <see cref="QUAREVIA.Market.Service.StudyEngineContract.IMarketIndicator`1"/>).</param>
        /// <param name="shapeColor">Color of the mark it shape.</param>
        /// <param name="shapeBounds">The bounding rectangle of the shape.</param>
        /// <param name="alignment">Target horizontal alignment for the shape.</param>
        public void Draw(Graphics g, Int32 shapeIndex, Color shapeColor, Rectangle shapeBounds, HorizontalAlignment alignment)
        {
            // ObjectDisposedException is thrown once Dispose has released the COM drawer.
            throwIfDisposed();
            g.VerifyArgumentNotNull("Null reference to the drawing surface!");

            // NOTE: shapeBounds.Height or shapeBounds.Width may be larger, we use the smallest
            // one as the shape size to ensure that the shape fits into the given bounds.
            int scale = Math.Min(shapeBounds.Width, shapeBounds.Height);

            // half of the shape size (shapes are square)
            int halfShapeSize = scale / 2;

            // starting point for the shape (Y-axis)
            int startY = shapeBounds.Top + (shapeBounds.Height / 2) - halfShapeSize;

            // starting point for the shape (X-axis)
            int startX;
            switch (alignment)
            {
                case HorizontalAlignment.Left:
                    // add a bit more space for centering. 
                    startX = shapeBounds.Left + 4;
                    break;
                case HorizontalAlignment.Right:
                    // add a bit more space for centering.
                    startX = shapeBounds.Right - 3 - scale;
                    break;
                case HorizontalAlignment.Center:
                    startX = shapeBounds.Left + (shapeBounds.Width / 2) - halfShapeSize;
                    break;
                default:
                    QUAREVIAUtils.Verify(false, "alignment is not supported: {0}", alignment);
                    return;
            }

            // Negative start coordinates are clamped to 0. This can shift a shape that would have
            // started left of or above the surface origin.
            startX = Math.Max(0, startX);
            startY = Math.Max(0, startY);

            // The container and clip keep drawing inside shapeBounds and restore the Graphics
            // state afterwards. The HDC must be released before EndContainer, because GDI+ calls
            // are not allowed while an HDC is held. An exception from DrawShape leaves the HDC
            // unreleased.
            var containerState = g.BeginContainer();

            g.SetClip(shapeBounds);

            var hdc = g.GetHdc();
            // ToInt32 truncates the handle to 32 bits as the COM signature requires. On a 64-bit
            // process, a handle value outside the int range makes ToInt32 throw OverflowException.
            _aoMarkItShapeDrawer.DrawShape(hdc.ToInt32(), 
                shapeIndex, QUAREVIA.Framework.Core.Utility.ColorConverter.ConvertFromColor(shapeColor),
                startX, startY, scale, scale);
            g.ReleaseHdc();

            g.EndContainer(containerState);
        }

        /// <summary>
        /// Get shape corresponded to mark it shape index.
        /// </summary>
        /// <param name="shapeIndex">Mark it shape index (see <see cref="QUAREVIA.Market.Service.StudyEngineContract.IMarketIndicator`1"/>).</param>
        public Int32 GetMarkItShape(Int32 shapeIndex)
        {
            throwIfDisposed();

            Int32 shape;

            // The cache is static and shared by every instance, so a result survives Dispose and
            // is reused by later drawers. Dictionary is not thread-safe, and Add throws if two
            // callers insert the same index concurrently.
            if (!_indexToShapeMap.TryGetValue(shapeIndex, out shape))
            {
                shape = _aoMarkItShapeDrawer.GetShape(shapeIndex);
                _indexToShapeMap.Add(shapeIndex, shape);
            }

            return shape;
        }

        /// <summary>
        /// Checks the shape given by mark it shape index.
        /// </summary>
        /// <param name="shapeIndex">Mark it shape index (see <see cref="QUAREVIA.Market.Service.StudyEngineContract.IMarketIndicator`1"/>).</param>
        /// <returns>true if the shape given by the shape index is NONE.</returns>
        public bool IsMarkItShapeNone(Int32 shapeIndex)
        {
            // The comparison is made against the mapped shape value, not against the index passed
            // in.
            return GetMarkItShape(shapeIndex) == NONE_MARK_IT_SHAPE_INDEX;
        }

        #region IDisposable implementation
        public void Dispose()
        {
            // The field is nulled through the ref parameter, which is what the disposed check
            // relies on. Repeated Dispose calls pass a null reference.
            AOUtils.ReleaseComObject(ref _aoMarkItShapeDrawer);
        }

        private Boolean disposed
        {
            get { return _aoMarkItShapeDrawer == null; }
        }

        private void throwIfDisposed()
        {
            if (disposed) { throw new ObjectDisposedException("MarkItShapeDrawer is disposed."); }
        }
        #endregion
    }
}
