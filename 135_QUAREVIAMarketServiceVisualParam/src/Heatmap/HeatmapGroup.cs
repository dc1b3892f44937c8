/*
 * Holds an ordered list of heatmap thresholds and round-trips it through a bit archive after the
 * base data and a version byte of 0. The list order matters: HeatmapMatcher uses positions in it
 * to break ties between matching thresholds.
 */
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;

namespace QUAREVIA.Market.Service.VisualParametersContract.Heatmap {
	public sealed class HeatmapGroup : VisualParametersGroupBase {
		#region Properties

		public IList<HeatmapThreshold> Thresholds {
			get { return _thresholds; }
		}
		#endregion

		#region Overrides

		public override bool IsEmpty {
			get { return Thresholds.Count == 0; }
		}

		public override void Serialize(IBitWriter archive) {
			base.Serialize(archive);
			archive.WriteByte(_serializationVersion);
			// Deserialization must read the list at this position, right after the version byte.
			archive.WriteListOfT(Thresholds);
		}

		public override void Deserialize(IBitReader archive) {
			QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");
			base.Deserialize(archive);
			byte serializationVersion = archive.ReadByte();
			if (serializationVersion == _serializationVersion) {
				deserializeVersion0(archive);
			} else {
				QUAREVIAUtils.Verify(false, "Not supported serialization version {0} of the type {1}.",
					serializationVersion, typeof (HeatmapGroup));
			}
		}

		public override bool Equals(VisualParametersGroupBase other) {
			return Equals(this, other as HeatmapGroup);
		}

		public override object Clone() {
			return Copy(this);
		}
		#endregion

		#region Implementation

		private void deserializeVersion0(IBitReader archive) {
			// Clearing first replaces, rather than appends to, thresholds already in the instance.
			_thresholds.Clear();
			_thresholds.AddRange(archive.ReadListOfT<HeatmapThreshold>());
		}

		private const byte _serializationVersion = 0x0;

		private readonly List<HeatmapThreshold> _thresholds = new List<HeatmapThreshold>();
		#endregion
	}
}
