using QUAREVIA.Options.OptionWindow.Controller.Contract;

namespace QUAREVIA.Options.OptionWindow.Controller
{
	/// <summary>
	/// Provides basic functionality and data that corresponds to non-changed band.
	/// </summary>
	internal sealed class OptionWindowConstantBand : IOptionWindowBand
	{
		/// <summary>
		/// Initializes an instance of the <see cref="OptionWindowConstantBand"/> class that represents a band of integrated option window. 
		/// </summary>
		/// <param name="caption"> band specific caption. </param>
		/// <param name="bandType"> band type. </param>
		public OptionWindowConstantBand(string caption, BandType bandType)
		{
			// A constant band's caption never changes, so HasNewData is only true until a consumer
			// clears it.
			BandCaptionData = new BandCaptionData(caption);
			HasNewData = true;
			BandType = bandType;
		}

		public bool HasNewData
		{
			get;
			set;
		}
		public BandCaptionData BandCaptionData
		{
			get;
			private set;
		}
		public BandType BandType
		{
			get;
			private set;
		}
	}
}
