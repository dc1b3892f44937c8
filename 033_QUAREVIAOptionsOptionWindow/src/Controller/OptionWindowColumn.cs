using QUAREVIA.Options.OptionWindow.Controller.Contract;
using QUAREVIA.Options.OptionWindow.Domain;

namespace QUAREVIA.Options.OptionWindow.Controller
{
	/// <summary>
	/// Provides basic functionality and data that corresponds to option window column.
	/// </summary>
	internal sealed class OptionWindowColumn : IOptionWindowColumn
	{
		/// <summary>
		/// Initializes an instance of the <see cref="OptionWindowColumn"/> class that represents a regular (changeable) column of the option window. 
		/// </summary>
		/// <param name="key"> option column semantic. </param>
		/// <param name="bandKey"> option column band key. </param>
		/// <param name="longCaption"> option column actual (long) caption. </param>
		/// <param name="shortCaption"> option column actual (short) caption. </param>
		/// <param name="isSortable"> indicates whether option column should be able to react on sorting. </param>
		public OptionWindowColumn(OptionEntityId key, string bandKey, string longCaption, string shortCaption, bool isSortable)
		{
			OptionEntityId = key;
			// The string key comes from the entity id, so two columns with the same id share a
			// key.
			Key = key.ToString();
			BandKey = bandKey;
			LongCaption = longCaption;
			ShortCaption = shortCaption;
			IsSortable = isSortable;
		}

		public string Key
		{
			get;
			private set;
		}
		public string BandKey
		{
			get;
			private set;
		}
		public string LongCaption
		{
			get;
			private set;
		}
		public string ShortCaption
		{
			get;
			private set;
		}
		public bool IsSortable
		{
			get;
			private set;
		}
		public OptionEntityId OptionEntityId
		{
			get;
			private set;
		}
		/// <summary>
		/// Only captions can change after construction; key, band and sortability stay fixed.
		/// </summary>
		public void SetCaptions(string longCaption, string shortCaption)
		{
			LongCaption = longCaption;
			ShortCaption = shortCaption;
		}
	}
}
