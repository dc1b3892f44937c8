using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Options.OptionWindow.Controller.Contract;
using QUAREVIA.Options.OptionWindow.Domain;
using QUAREVIA.Options.OptionWindow.Model.Contract;
using QUAREVIA.Market.Domain.Data;

namespace QUAREVIA.Options.OptionWindow.Controller
{
	/// <summary>
	/// Provides basic functionality and data that corresponds to either call or put data set.
	/// </summary>
	internal sealed class OptionWindowBand : IOptionWindowBand
	{
		/// <summary>
		/// Can be swapped by Replace; subscription state is always read from the current output.
		/// </summary>
		private IOptionValueOutput<OptionCalculationParameterData> _output;
		private OptionCalculationParameterData _lastOutputValue;
		private readonly string _caption;

		/// <summary>
		/// Initializes an instance of the <see cref="OptionWindowBand"/> class that represents a band of integrated option window. 
		/// </summary>
		/// <param name="caption"> options set specific band caption. </param>
		/// <param name="output"> options set option calculation parameter output that is used to provide updated values on demand. </param>
		/// <param name="bandType"> options set type. </param>
		public OptionWindowBand(string caption, IOptionValueOutput<OptionCalculationParameterData> output, BandType bandType)
		{
			_caption = caption;
			BandCaptionData = new BandCaptionData(_caption);
			_output = output.EnsureArgumentNotNull("output");
			// Empty stands for "no value yet", so the first non-null value from the output counts
			// as new data.
			_lastOutputValue = OptionCalculationParameterData.Empty;
			BandType = bandType;
			// Starts true so the first render pulls the initial caption.
			HasNewData = true;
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
		public void Subscribe()
		{
			// Subscribed means any state other than NotSubscribed, so repeated calls do not
			// resubscribe.
			if (isSubscribed())
				return;
			_output.Subscribe();
			HasNewData = true;
		}
		public void Unsubscribe()
		{
			if (!isSubscribed())
				return;
			_output.Unsubscribe();
			// Clearing the cached value and caption ensures stale figures are not shown after
			// unsubscribing.
			_lastOutputValue = OptionCalculationParameterData.Empty;
			BandCaptionData = new BandCaptionData(_caption);
			HasNewData = true;
		}
		public void Replace(IOptionValueOutput<OptionCalculationParameterData> output)
		{
			output.VerifyArgumentNotNull("output");
			if (ReferenceEquals(output, _output))
				return;
			// Unsubscribe first so the old output releases its data and the caption resets before
			// the new output subscribes.
			Unsubscribe();
			_output = output;
			Subscribe();
		}
		public ValueRequestState State
		{
			get { return _output.State; }
		}
		public void Refresh()
		{
			if (!isSubscribed())
				return;
			OptionCalculationParameterData actualValue = _output.GetValue() ?? OptionCalculationParameterData.Empty;
			// Change detection is by reference, so a new instance with equal values still marks
			// new data.
			if (ReferenceEquals(actualValue, _lastOutputValue))
				return;
			_lastOutputValue = actualValue;
			BandCaptionData = new BandCaptionData(_caption, _lastOutputValue);
			HasNewData = true;
		}

		private bool isSubscribed()
		{
			return _output.State != ValueRequestState.NotSubscribed;
		}
	}
}
