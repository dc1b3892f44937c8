/*
 * Produces colored, aligned condition images for shape indices and memoizes them per key. Shape
 * bitmaps come from ConditionShapeProvider: Start fills it with indices 0 to 64, and
 * CacheConditionShapes extends it for other indices. GetConditionImage must follow Start, since
 * even the fallback shape lives in that cache. Each new image picks a shape variant, recolors a
 * copy of it and draws it into a transparent bitmap of the requested size. Stop releases the shape
 * drawer.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

using QUAREVIA.Framework.Core.ComponentsContract;
using QUAREVIA.Framework.Service.AoObjectsFactory;

using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Market.UI.StudyEngineUtility.ConditionImageProvider
{
	public sealed class ConditionImageProvider : IConditionImageProvider, IRunnableComponent
	{
		#region Constructor

		public ConditionImageProvider(IAoObjectsFactory aoFactory)
		{
			_conditionShapeProvider = new ConditionShapeProvider(aoFactory);
			_conditionImageCache = new Dictionary<ConditionImageCacheKey, Image>();
		}

		#endregion

		#region IConditionImageProvider Members

		public Image GetConditionImage(int shapeIndex, Size size, Color conditionColor, HorizontalAlignment alignment)
		{
			var key = new ConditionImageCacheKey(shapeIndex, size, conditionColor, alignment);
			Image image;
			// Cache entries are added and never removed here, and the same Image instance is
			// returned for every equal key.
			if (!_conditionImageCache.TryGetValue(key, out image))
			{
				image = createConditionImage(shapeIndex, size, conditionColor, alignment);
				_conditionImageCache.Add(key, image);
			}

			return image;
		}

		public bool NeedToDrawShape(int shapeIndex)
		{
			// True unless the drawer maps the index to the none shape.
			return !_conditionShapeProvider.IsMarkItShapeNone(shapeIndex);
		}

		public void CacheConditionShapes(int shapeIndex)
		{
			_conditionShapeProvider.CreateConditionShapesIfNeeded(shapeIndex);
		}

		#endregion

		#region IRunnableComponent Members

		public void Start()
		{
			_conditionShapeProvider.CachePredefinedShapeIndices();
		}

		public void Stop()
		{
			_conditionShapeProvider.Dispose();
		}

		#endregion

		#region Operations

		private static Image createColoredShapeImage(Image shapeImage, Color colorToPaintShape)
		{
			// Works on a copy, so the cached shape bitmap keeps its white pixels for later
			// colorings.
			Bitmap cShapeImage = new Bitmap(shapeImage);
			using (BitmapDataAccessor rawData = new BitmapDataAccessor(cShapeImage))
			{
				byte tR = colorToPaintShape.R;
				byte tG = colorToPaintShape.G;
				byte tB = colorToPaintShape.B;

				// Each pass writes B, G and R at i, i+1 and i+2, and the loop's own ++i then steps
				// over alpha. For example, i=0 writes bytes 0 to 2, reaches 3, then moves on to 4.
				for (int i = 0; i < rawData.BitmapDataArray.Length; ++i)
				{
					rawData.BitmapDataArray[i++] = tB;
					rawData.BitmapDataArray[i++] = tG;
					rawData.BitmapDataArray[i++] = tR;
					//PixelFormat is Format32bppArgb, so last byte is alpha channel.
				}
			}
			//we should not change bitmap's pixel format, because .NET graphics functions can't work with this properly
			return cShapeImage;
		}

		private Image createConditionImage(int shapeIndex, Size size, Color conditionColor, HorizontalAlignment alignment)
		{
			// The shape variant is picked from the smaller side. For 40x20, a value of 20 selects
			// the 16-pixel bitmap, and shapeX=(20-16)/2=2 centers it vertically.
			var roundedSize = Math.Min(size.Width, size.Height);
			Image shapeImage = createColoredShapeImage(_conditionShapeProvider.GetConditionShape(shapeIndex, roundedSize), conditionColor);

			var conditionImage = new Bitmap(size.Width, size.Height, PixelFormat.Format32bppArgb);

			var halfShapeWidth = roundedSize / 2;

			int shapeX = (size.Height - shapeImage.Height) / 2;

			var shapeY = 0;
			// shapeY is the horizontal offset passed as DrawImage's x. For width 40 and
			// roundedSize 20, Left gives 4, Right gives 40-3-20=17 and Center gives 20-10=10.
			// Math.Max below clamps negative results to 0.
			switch (alignment)
			{
				case HorizontalAlignment.Left:
					{
						shapeY = 4;
						break;
					}
				case HorizontalAlignment.Right:
					{
						shapeY = size.Width - 3 - roundedSize;
						break;
					}
				case HorizontalAlignment.Center:
					{
						shapeY = (size.Width / 2) - (halfShapeWidth);
						break;
					}
				default:
					{
						QUAREVIAUtils.Verify(false, "alignment is not supported: {0}.", alignment);
						break;
					}
			}
			shapeY = Math.Max(0, shapeY);
			shapeX = Math.Max(0, shapeX);

			using (var graphics = Graphics.FromImage(conditionImage))
			{
				graphics.SetClip(new Rectangle(new Point(0, 0), size));
				graphics.DrawImage(shapeImage, shapeY, shapeX);
			}
			return conditionImage;
		}

		#endregion

		#region Fields

		private readonly ConditionShapeProvider _conditionShapeProvider;
		private readonly IDictionary<ConditionImageCacheKey, Image> _conditionImageCache;

		#endregion
	}
}
