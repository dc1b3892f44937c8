#region Using Directives

#endregion

namespace QUAREVIA.Market.Service.StudyEngineContract
{
	/// <summary>
	/// Defines common curve types which indicates the manner 
	/// how the study output series should be shown on the chart.
	/// </summary>
	/// <remarks>
	/// This is copied from the old study engine, in order to avoid the access to study engine source.
	/// </remarks>
	public enum CurveType
	{
		/// <summary>
		/// Bar curve type.
		/// </summary> 
		Bar								= 1,				
		/// <summary>
		/// Line curve type. 
		/// </summary>
		Line							= 2,				
		/// <summary>
		/// Histogram curve type.
		/// </summary> 
		Histogram						= 3,
		/// <summary>
		/// Elliott curve type.
		/// </summary>
		Elliott							= 4,
		/// <summary> 
		/// Candlestick curve type.
		/// </summary> 
		Candlestick						= 5,
		/// <summary>
		/// Dash curve type. 
		/// </summary>
		Dash							= 6,
		/// <summary> 
		/// Chart tool curve type.
		/// </summary> 
		ChartTool						= 7,
		/// <summary>
		/// Number label curve type. 
		/// </summary>
		NumberLabel						= 8,
		/// <summary> 
		/// Point and Figure curve type.
		/// </summary> 
		PointAndFigure					= 9,
		/// <summary>
		/// Null curve type.
		/// </summary>
		Null							= 10,
		/// <summary>
		/// Cloud curve type.
		/// </summary>
		Cloud							= 11,
	}
}
