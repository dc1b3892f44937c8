#region Using Directives

using System;

using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.Data.TimeSeries;

#endregion

namespace QUAREVIA.Market.Service.StudyEngineContract
{
	/// <summary>
	/// Contains bar build specification.
	/// Bar build specification contains TimeSeriesSpecification and PriceSource.
	/// Also, bar build specification can have some additional settings specified by user.
	/// </summary>
	public interface IBarBuildSpecification : IEquatable<IBarBuildSpecification>
	{
		/// <summary>
		/// Gets the TimeSeries specification.
		/// </summary>
		/// <value>The time series specification.</value>
		TimeSeriesSpecification TimeSeriesSpecification { get; }

		/// <summary>
		/// Gets trading session attributes such as time zone and actual long and short day sessions.
		/// </summary>
		SessionGroup SessionGroup { get; }

		/// <summary>
		/// Gets or sets the recalculation mode.
		/// </summary>
		/// <value>The recalculation mode.</value>
		RecalculationMode RecalculationMode { get; set; }

		/// <summary>
		/// Update chart settings bar build specification with specified barBuildSpecification.
		/// </summary>
		/// <param name="barBuildSpecification">The bar build specification.</param>
		void UpdateChartSettingsFrom(IBarBuildSpecification barBuildSpecification);

		/// <summary>
		/// Update symbol settings bar build specification with specified barBuildSpecification.
		/// </summary>
		/// <param name="barBuildSpecification">The bar build specification.</param>
		void UpdateSymbolSettingsFrom(IBarBuildSpecification barBuildSpecification);

		/// <summary>
		/// Resets the custom session.
		/// </summary>
		void ResetCustomSession();

		/// <summary>
		/// Sets the default symbol session.
		/// </summary>
		void SetDefaultSymbolSession(string symbol);

		/// <summary>
		/// Sets the custom session name.
		/// </summary>
		void SetSessionName(string sessionName);

		/// <summary>
		/// Forces refresh of all the parameters according to study customizations.
		/// </summary>
		void RefreshParameters();

		/// <summary>
		/// Clone this instance.
		/// </summary>
		/// <returns>The clone instance of this instance.</returns>
		IBarBuildSpecification Clone();
	}
}
