/*
 * Renders mark-it shapes through the automation drawer into white-on-transparent bitmaps at 16, 24
 * and 36 pixels and caches them per shape index. CachePredefinedShapeIndices fills indices 0 to
 * 64, and CreateConditionShapesIfNeeded adds other indices on demand. GetConditionShape returns
 * the variant for a requested size and falls back to the none shape (18) for unknown indices.
 * Index-to-shape lookups from the drawer are memoized in a static map. Dispose releases the COM
 * drawer that all rendering uses.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;

using AutomationLib;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.AoObjectsFactory;
using QUAREVIA.Market.Service.StudyEngine;

namespace QUAREVIA.Market.UI.StudyEngineUtility.ConditionImageProvider
{
	public sealed class ConditionShapeProvider
	{
		#region Constructors

		public ConditionShapeProvider(IAoObjectsFactory aoFactory)
		{
			_shapeSizeToImageMap = new Dictionary<int, IList<Tuple<int, Bitmap>>>();
			QUAREVIAUtils.VerifyArgumentNotNull(aoFactory, "aoFactory");
			_aoMarkItShapeDrawer = aoFactory.CreateQuareviaMarkItShapeDrawer();
		}

		#endregion

		#region Public operations

		public void CachePredefinedShapeIndices()
		{
			const int firstPredefinedShapeIndex = 0;
			// Uses Add, so a second call throws on the duplicate keys.
			for (int shape = firstPredefinedShapeIndex; shape <= LAST_PREDEFINED_SHAPE_INDEX; ++shape)
				_shapeSizeToImageMap.Add(shape, createShapeImages(shape));
		}

		public Bitmap GetConditionShape(int shapeIndex, int size)
		{
			IList<Tuple<int, Bitmap>> images;
			if (!_shapeSizeToImageMap.TryGetValue(shapeIndex, out images))
			{
				// This fallback needs the predefined cache to be filled first; before that, the
				// lookup for index 18 throws.
				images = _shapeSizeToImageMap[NONE_MARK_IT_SHAPE_INDEX];
				Log.Error("[ConditionShapeProvider.GetConditionShape] Static cache doesn't contain shape with index {0}. Return default shape.",
						  shapeIndex);
			}

			return findMaxSizeShape(images, size);
		}

		public void CreateConditionShapesIfNeeded(int shapeIndex)
		{
			// Predefined indices 0 to 64, which include 18, are already present after startup, so
			// only other unseen indices are rendered here.
			if (shapeIndex == NONE_MARK_IT_SHAPE_INDEX || shapeIndex >= 0 && shapeIndex <= LAST_PREDEFINED_SHAPE_INDEX)
				return;
			else if (_shapeSizeToImageMap.ContainsKey(shapeIndex))
				return;

			_shapeSizeToImageMap.Add(shapeIndex, createShapeImages(shapeIndex));
		}

		public bool IsMarkItShapeNone(int shapeIndex)
		{
			return getMarkItShape(shapeIndex) == NONE_MARK_IT_SHAPE_INDEX;
		}

		#endregion

		#region IDisposable

		public void Dispose()
		{
			AOUtils.ReleaseComObject(ref _aoMarkItShapeDrawer);
		}

		#endregion

		#region Fields

		private const int NONE_MARK_IT_SHAPE_INDEX = 18;
		private AutomationLib.ICQGMarkItShapeDrawer _aoMarkItShapeDrawer;
		private readonly IDictionary<int, IList<Tuple<int, Bitmap>>> _shapeSizeToImageMap;

		#endregion

		#region Operations

		private IList<Tuple<int, Bitmap>> createShapeImages(int shapeIndex)
		{
			// Variants are listed in ascending size order, which findMaxSizeShape depends on.
			var shapeImages = new List<int> { 16, 24, 36 }.Select(
				size => new Tuple<int, Bitmap>(size, createShapeImage(shapeIndex, size))).ToList();
			return shapeImages;
		}

		//size for image should be 16, 24 or 36 pixels - always integer
		private Bitmap createShapeImage(int shapeIndex, int size)
		{
			var result = drawRawShapeImage(size, shapeIndex);
			correctShapeImageAlpha(result);
			return result;
		}

		private static Bitmap findMaxSizeShape(IList<Tuple<int, Bitmap>> images, int size)
		{
			// Returns the largest variant strictly smaller than size, or the first variant when
			// none is. For example, size 20 gives 16, 36 gives 24, 50 gives 36 and 10 gives 16.
			var resultWindowForShape = images[0];
			foreach (var currentResolutionAndShape in images)
			{
				if (currentResolutionAndShape.Item1 >= size)
					break;

				resultWindowForShape = currentResolutionAndShape;
			}

			return resultWindowForShape.Item2;
		}

		private Bitmap drawRawShapeImage(int size, int shapeIndex)
		{
			//we should not use System.Windows.Forms.Image functionality for creating image
			//because we need transparent background.
			var bitmap = new Bitmap(size, size, PixelFormat.Format32bppArgb);
			using (Graphics cGraphics = Graphics.FromImage(bitmap))
			{
				// The HDC must be released before Graphics is disposed, and no GDI+ drawing may
				// happen on cGraphics while the HDC is held.
				var hdc = cGraphics.GetHdc();
				_aoMarkItShapeDrawer.DrawShape(hdc.ToInt32(), shapeIndex, QUAREVIA.Framework.Core.Utility.ColorConverter.ConvertFromColor(Color.White), 0, 0, size, size);
				cGraphics.ReleaseHdc(hdc);
			}

			return bitmap;
		}

		private static void correctShapeImageAlpha(Bitmap shapeImage)
		{
			using (var rawData = new BitmapDataAccessor(shapeImage))
			{
				const int oneIterationInBytes = 4;
				// Starting at 3 visits each alpha byte and copies into it the red byte just before
				// it (BGRA order). As a result, the white shape becomes opaque and untouched zero
				// pixels stay transparent.
				for (int i = 3; i < rawData.BitmapDataArray.Length; i = i + oneIterationInBytes)
				{
					rawData.BitmapDataArray[i] = rawData.BitmapDataArray[i - 1];
				}
			}
		}

		private int getMarkItShape(int shapeIndex)
		{
			int markItShape;
			if (!_indexToShapeMap.TryGetValue(shapeIndex, out markItShape))
			{
				markItShape = _aoMarkItShapeDrawer.GetShape(shapeIndex);
				_indexToShapeMap.Add(shapeIndex, markItShape);
			}

			return markItShape;
		}

		#endregion

		#region Constants

		/// <summary>
		/// Static, so a mapping fetched through one instance's drawer serves every instance.
		/// </summary>
		private static readonly IDictionary<int, int> _indexToShapeMap = new Dictionary<int, int>();

		private const int FIRST_PREDEFINED_SHAPE_INDEX = 0;
		private const int LAST_PREDEFINED_SHAPE_INDEX = 64;

		#endregion
	}
}
