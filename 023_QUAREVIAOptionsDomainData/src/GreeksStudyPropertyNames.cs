#region Using Directives

using System.Collections.Generic;
using System.Collections.ObjectModel;

#endregion

namespace QUAREVIA.Options.Domain.Data
{
	#region GreeksStudyPropertyNames

	/// <summary>
	/// These are const, so their values are compiled into calling assemblies, and changing a value
	/// needs those rebuilt. FullList holds all 18 names in declaration order, and the values are
	/// distinct. A new constant must also be added to FullList, or code that iterates FullList will
	/// not see it. The ReadOnlyCollection wrapper blocks adding, removing or replacing items
	/// through FullList. The names ending in NC are separate entries from their plain counterparts,
	/// not aliases.
	/// </summary>
	public static class GreeksStudyPropertyNames
	{
		#region PriceNC

		/// <summary>
		/// Defines the property name for the PriceNC property of the metadata study.
		/// </summary>
		public const string PRICENC_PROPERTY_NAME = "PriceNC";

		#endregion PriceNC

		#region Price

		/// <summary>
		/// Defines the property name for the Price property of the metadata study.
		/// </summary>
		public const string PRICE_PROPERTY_NAME = "Price";

		#endregion Price

		#region PriceTime

		/// <summary>
		/// Defines the property name for the PriceTime property of the metadata study.
		/// </summary>
		public const string PRICE_TIME_PROPERTY_NAME = "PriceTime";

		#endregion PriceTime

		#region Volatility

		/// <summary>
		/// Defines the property name for the Volatility property of the metadata study.
		/// </summary>
		public const string VOLATILITY_PROPERTY_NAME = "Volatility";

		#endregion Volatility

		#region VolatilityNC

		/// <summary>
		/// Defines the property name for the VolatilityNC property of the metadata study.
		/// </summary>
		public const string VOLATILITYNC_PROPERTY_NAME = "VolatilityNC";

		#endregion VolatilityNC

		#region Delta

		/// <summary>
		/// Defines the property name for the Delta property of the metadata study.
		/// </summary>
		public const string DELTA_PROPERTY_NAME = "Delta";

		#endregion Delta

		#region DeltaNC

		/// <summary>
		/// Defines the property name for the DeltaNC property of the metadata study.
		/// </summary>
		public const string DELTANC_PROPERTY_NAME = "DeltaNC";

		#endregion DeltaNC

		#region Gamma

		/// <summary>
		/// Defines the property name for the Gamma property of the metadata study.
		/// </summary>
		public const string GAMMA_PROPERTY_NAME = "Gamma";

		#endregion Gamma

		#region GammaNC

		/// <summary>
		/// Defines the property name for the GammaNC property of the metadata study.
		/// </summary>
		public const string GAMMANC_PROPERTY_NAME = "GammaNC";

		#endregion GammaNC

		#region Theta

		/// <summary>
		/// Defines the property name for the Theta property of the metadata study.
		/// </summary>
		public const string THETA_PROPERTY_NAME = "Theta";

		#endregion Theta

		#region ThetaNC

		/// <summary>
		/// Defines the property name for the ThetaNC property of the metadata study.
		/// </summary>
		public const string THETANC_PROPERTY_NAME = "ThetaNC";

		#endregion ThetaNC

		#region Vega

		/// <summary>
		/// Defines the property name for the Vega property of the metadata study.
		/// </summary>
		public const string VEGA_PROPERTY_NAME = "Vega";

		#endregion Vega

		#region VegaNC

		/// <summary>
		/// Defines the property name for the VegaNC property of the metadata study.
		/// </summary>
		public const string VEGANC_PROPERTY_NAME = "VegaNC";

		#endregion VegaNC

		#region Rho

		/// <summary>
		/// Defines the property name for the Rho property of the metadata study.
		/// </summary>
		public const string RHO_PROPERTY_NAME = "Rho";

		#endregion Rho

		#region Rho NC

		/// <summary>
		/// Defines the property name for the RhoNC property of the metadata study.
		/// </summary>
		public const string RHONC_PROPERTY_NAME = "RhoNC";

		#endregion Rho NC

		#region TheoV

		/// <summary>
		/// Defines the property name for the TheoV property of the metadata study.
		/// </summary>
		public const string THEOV_PROPERTY_NAME = "TheoV";

		#endregion TheoV

		#region TheoVNC

		/// <summary>
		/// Defines the property name for the TheoVNC property of the metadata study.
		/// </summary>
		public const string THEOVNC_PROPERTY_NAME = "TheoVNC";

		#endregion TheoVNC
		#region PriceMinusTheoV

		/// <summary>
		/// Defines the property name for the PriceMinusTheoV property of the metadata study.
		/// </summary>
		public const string PRICE_MINUS_THEOV_PROPERTY_NAME = "PriceMinusTheoV";

		#endregion PriceMinusTheoV

		#region Full List

		/// <summary>
		/// Lists all the property names defined in this class.
		/// </summary>
		public static ReadOnlyCollection<string> FullList = new ReadOnlyCollection<string>(
			new string[] {
				PRICENC_PROPERTY_NAME,
				PRICE_PROPERTY_NAME,
				PRICE_TIME_PROPERTY_NAME,
				VOLATILITY_PROPERTY_NAME,
				VOLATILITYNC_PROPERTY_NAME,
				DELTA_PROPERTY_NAME,
				DELTANC_PROPERTY_NAME,
				GAMMA_PROPERTY_NAME,
				GAMMANC_PROPERTY_NAME,
				THETA_PROPERTY_NAME,
				THETANC_PROPERTY_NAME,
				VEGA_PROPERTY_NAME,
				VEGANC_PROPERTY_NAME,
				RHO_PROPERTY_NAME,
				RHONC_PROPERTY_NAME,
				THEOV_PROPERTY_NAME,
				THEOVNC_PROPERTY_NAME,
				PRICE_MINUS_THEOV_PROPERTY_NAME,
				} );

		#endregion Full List
	}

	#endregion
}
