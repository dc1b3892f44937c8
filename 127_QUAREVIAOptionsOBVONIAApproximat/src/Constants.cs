using System;

namespace QUAREVIA.Options.OBVONIA.Approximation
{
	internal static class Constants
	{
		public const double FT_DEFAULT_MIN_DEGREE = 0;
		public const double FT_DEFAULT_MAX_DEGREE = 12;

		// X values should be multiplied by X_MUL and added X_ADD
		public const double X_MUL = 1;
		/// <summary>
		/// Shared by the encode and decode steps of the shift/scale pair; changing it alters how
		/// previously stored coefficients are interpreted.
		/// </summary>
		public const double X_ADD = 10;

		/// <summary>
		/// Bit flags combined with OR into the mask returned by GetMethodType.
		/// </summary>
		[Flags]
		public enum FittingMethodType : uint
		{
			FMT_NOT_ENABLED = 0x00000001, // not enabled approx. method for using
			FMT_GENERAL     = 0x00000002, // general approx. method (uses 3d coordinates)
			FMT_VOL_CURVE   = 0x00000004, // approx. method for volatility curve (uses x,y coordinates in 2d)
			FMT_OPT_GRAPH   = 0x00000008  // approx. method for option graph (uses interpolated price)
		}
	}
}
