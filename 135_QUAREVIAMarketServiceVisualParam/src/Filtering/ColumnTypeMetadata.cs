/*
 * Holds the display data for one column type: a required caption, a required tree display index
 * and an optional group caption, all fixed after construction.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;

namespace QUAREVIA.Market.Service.VisualParametersContract.Filtering {
	public sealed class ColumnTypeMetadata {
		#region Construction and Destruction

		public ColumnTypeMetadata(string caption, string groupCaption, TreeIndex displayIndex) {
			Caption = caption.EnsureArgumentNotNullOrEmpty("caption");
			DisplayIndex = displayIndex.EnsureArgumentNotNull("displayIndex");
			// Not checked, so it may be null.
			GroupCaption = groupCaption;
		}
		#endregion

		#region Public Methods

		public string Caption { get; private set; }

		public string GroupCaption { get; private set; }

		public TreeIndex DisplayIndex { get; private set; }
		#endregion
	}
}
