namespace QUAREVIA.Trading.Parameters
{
	/// <summary>
	/// How volumes of a leg's symbol are written: total and fractional digits, and the smallest volume.
	/// </summary>
	public sealed class VolumeFormatInfo
	{
		private readonly int _digitsCount;
		private readonly int _fractDigitsCount;
		private readonly decimal _minSize;

		/// <summary>
		/// Initializes the format.
		/// </summary>
		/// <param name="digitsCount">Number of digits of a volume.</param>
		/// <param name="fractDigitsCount">Number of fractional digits of a volume.</param>
		/// <param name="minSize">Smallest volume.</param>
		public VolumeFormatInfo(int digitsCount, int fractDigitsCount, decimal minSize)
		{
			_digitsCount = digitsCount;
			_fractDigitsCount = fractDigitsCount;
			_minSize = minSize;
		}

		/// <summary>
		/// Number of digits of a volume.
		/// </summary>
		public int DigitsCount
		{
			get { return _digitsCount; }
		}

		/// <summary>
		/// Number of fractional digits of a volume; volumes are rounded to it.
		/// </summary>
		public int FractDigitsCount
		{
			get { return _fractDigitsCount; }
		}

		/// <summary>
		/// Smallest volume.
		/// </summary>
		public decimal MinSize
		{
			get { return _minSize; }
		}
	}
}
