/*
 * Stores a per-leg proportion-adjustment flag in the settings bag. The key is built from the leg's
 * index, or from its display name when the index is -1. The setter writes only when the value
 * differs and then raises a property change with the full key. False is stored as null, so the bag
 * only holds entries for legs set to true.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls.Utility;
using QUAREVIA.Framework.UI.Controls.VerticalLayout;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.CellFactories;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Rows;
using QUAREVIA.Trading.Parameters;
using QUAREVIA.Trading.Parameters.Spread;
using QUAREVIA.Trading.ParametersContract;
using QUAREVIA.Trading.Presentation.Parameters.RowPresenters;
using QUAREVIA.Framework.UI.Controls.TextBox;
using QUAREVIA.Trading.Presentation.ParametersContract;

namespace QUAREVIA.Trading.Presentation.Parameters {
	#region SpreadModelPresenterSettings
	/// <summary>
	/// Keeps UI related presentation model settings.
	/// </summary>
	public sealed class SpreadModelPresenterSettings : SymbolModelPresenterSettingsBase {
		#region fields

		/// <summary>
		/// Suffix appended to the per-leg key prefix.
		/// </summary>
		private const string ProportionAdjustmentInLotsBool = "ProportionAdjustmentInLots";

		#endregion

		#region public methods

		public SpreadModelPresenterSettings ( ISettingsBag settings)
			: base(settings) {
		}

		public void SetProportionAdjustmentInLots(Leg leg, bool value) {
			string wholeKey = getPropertyKey(QUAREVIAUtils.EnsureArgumentNotNull(leg), ProportionAdjustmentInLotsBool);
			bool oldValue = getProportionAdjustmentInLots(wholeKey);
			if ( value == oldValue ) {
				return;
			}
			// Convert.ToBoolean turns null into false, so a cleared entry reads back as false.
			Settings[ wholeKey ] = value ? true : (object)null;
			RaisePropertyChanged( wholeKey );
		}

		public bool GetProportionAdjustmentInLots(Leg leg) {
			string wholeKey = getPropertyKey(QUAREVIAUtils.EnsureArgumentNotNull(leg), ProportionAdjustmentInLotsBool);
			return getProportionAdjustmentInLots( wholeKey );
		}

		private static string getPropertyKey(Leg leg, string propertyName) {
			int legIndex = leg.Index;
			// Index 2 gives "legs[2].ProportionAdjustmentInLots"; an index of -1 puts the display
			// name between the brackets instead. Invariant culture keeps the digits independent of
			// the user's locale.
			string propertyKeyPrefix = string.Format( "legs[{0}].", legIndex != -1 ? legIndex.ToString( CultureInfo.InvariantCulture ) : leg.DisplayName );
			return propertyKeyPrefix + propertyName;
		}

		private bool getProportionAdjustmentInLots(string propertyKey) {
			// Converts with the invariant culture, so a stored boolean or a "True"/"False" string
			// reads correctly, and a null entry reads as false.
			return Convert.ToBoolean( Settings[propertyKey], CultureInfo.InvariantCulture );
		}

		#endregion
	}
	#endregion
}
