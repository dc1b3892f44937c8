#region Using Directives

using System;

using QUAREVIA.Framework.Domain.Data.TimeSeries;

#endregion

namespace QUAREVIA.Market.Service.StudyEngineContract
{
	/// <summary>
	/// This specification is used to specify:
	/// - chart type (root study type)
	/// This specification can be built with CreateChartSpecification method of the IStudyFactory object. 
	/// This specification also can be obtained from IStudyManager by calling BuildChartSpecification method.
	/// IChartSpecification doesn't contain a symbol.
	/// </summary>
	public interface IChartSpecification : IEquatable<IChartSpecification>
	{
		/// <summary>
		/// Gets study which is used as a root study type ID.
		/// This study type ID will be used as a root study for 
		/// chart recreation (RootStudy creation before adding all the Derived studies).
		/// </summary>
		Guid RootStudyTypeId { get; }

		/// <summary>
		/// Gets a flag indicating whether conditions can be applied to the study.
		/// </summary>
		bool AreConditionsSupported { get; }

		/// <summary>
		/// Gets or sets the recalculation mode.
		/// </summary>
		/// <value>The recalculation mode.</value>
		RecalculationMode RecalculationMode { get; set; }

		/// <summary>
		/// Gets short study name caption, used in study subgraph header.
		/// </summary>
		/// <param name="toConsiderSymbol">If set to <c>true</c> to consider symbol.</param>
		/// <returns>short name caption string</returns>
		string GetShortCaption(bool toConsiderSymbol);

		/// <summary>
		/// Gets long study name caption, used in study subgraph name splitter's caption.
		/// </summary>
		/// <param name="toConsiderSymbol">If set to <c>true</c> to consider symbol.</param>
		/// <returns>long name caption string</returns>
		string GetLongCaption(bool toConsiderSymbol);

		/// <summary>
		/// Builds a chart specification that can be used to recreate current chart chart specification.
		/// </summary>
		/// <returns>chart specification that can be used to recreate current chart chart specification</returns>
		IBarBuildSpecification BuildBarBuildSpecification();

		/// <summary>
		/// Updates current chart specification with data from new chart specification.
		/// Label number and splitters are kept as is.
		/// </summary>
		/// <param name="chartSpecification">Chart specification containing new customization information or default values.</param>
		void UpdateFrom(IChartSpecification chartSpecification);

		/// <summary>
		/// Updates current chart specification bar build specification with data from <paramref name="barBuildSpecification"/>.
		/// </summary>
		/// <param name="barBuildSpecification">Bar build specification to update from.</param>
		void UpdateFrom(IBarBuildSpecification barBuildSpecification);

		/// <summary>
		/// Clones chart specification.
		/// </summary>
		/// <returns>Chart specification that is a deep copy of the current one.</returns>
		IChartSpecification Clone();
	}
}
