/*
 * Exposes a bitmap's pixels as a managed byte array. The constructor locks the bitmap and copies
 * the pixels out, and Dispose copies the array back and unlocks, so any edits belong inside a
 * using block.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Market.UI.StudyEngineUtility.ConditionImageProvider
{
	// we are working with raw bytes array but we are allowed to write image data to this structure directly
	// so BGRA 4 bytes data should be expected
	internal sealed class BitmapDataAccessor : IDisposable
	{
		#region Constructor

		public BitmapDataAccessor(Bitmap bitmap)
		{
			_bitmap = bitmap.EnsureArgumentNotNull("bitmap");
			var rect = new Rectangle(0, 0, _bitmap.Width, _bitmap.Height);
			try
			{
				_bitmapData = bitmap.LockBits(rect, ImageLockMode.ReadWrite, bitmap.PixelFormat);

				// Math.Abs covers bottom-up bitmaps, whose stride is negative. For example, 16
				// pixels at 4 bytes give a stride of 64, and 16 rows give 1024 bytes.
				int size = Math.Abs(_bitmapData.Stride) * _bitmap.Height;
				BitmapDataArray = new byte[size];
				Marshal.Copy(_bitmapData.Scan0, BitmapDataArray, 0, size);
			}
			catch (Exception)
			{
				// On failure the lock is released and _bitmapData is cleared, so Dispose does
				// nothing. The exception is swallowed here.
				if (_bitmapData != null)
					_bitmap.UnlockBits(_bitmapData);
				_bitmapData = null;
			}
		}

		#endregion

		#region Properties

		public byte[] BitmapDataArray { get; private set; }

		#endregion

		#region IDisposable

		public void Dispose()
		{
			if (_bitmapData == null)
				return;

			// This must run before UnlockBits, while Scan0 is still valid; it is the only way
			// edits to the array reach the bitmap.
			Marshal.Copy(BitmapDataArray, 0, _bitmapData.Scan0, BitmapDataArray.Length);
			_bitmap.UnlockBits(_bitmapData);
			_bitmapData = null;
		}

		#endregion

		#region Fields

		private readonly Bitmap _bitmap;
		private BitmapData _bitmapData;

		#endregion
	}
}
