using System;
using QUAREVIA.Framework.Domain.DataContract.Observers;

namespace QUAREVIA.Market.UI.AccessoriesContract.Preferences
{
	/// <summary>
	/// Interface defining contract for radio button group which allows to select from set of enum items
	/// </summary>
	/// <typeparam name="TEnum">all items defined in provided enum types are considered as possible values to choose from</typeparam>
	public interface IRadioButtonGroup<TEnum> where TEnum : struct
	{
		/// <summary>
		/// Event to track whether selected value has been changed
		/// </summary>
		event EventHandler<EventArgs> ValueChanged;

		/// <summary>
		/// Event to track whether item's state did change
		/// </summary>
		event EventHandler<DataEventArgs<TEnum>> EnabledChanged;

		/// <summary>
		/// Gets or sets value of item key under focus, or null if no item is currently selected
		/// </summary>
		TEnum? Value { get; set; }

		/// <summary>
		/// Sets state of items to be enabled or disabled
		/// </summary>
		/// <param name="isEnabled">true to make item enabled, false to block it from selecting</param>
		/// <param name="radioButtonKeys">key of item in the radio group</param>
		void SetEnabledState(bool isEnabled, params TEnum[] radioButtonKeys);

		/// <summary>
		/// Gets true if the item is enabled, false if it is blocked from selecting
		/// </summary>
		/// <param name="radioButtonKey">key of item in the radio group</param>
		bool IsEnabled(TEnum radioButtonKey);
	}
}
