/*
 * Holds market depth gradient colors, deriving the gradient's end color from a start color and a
 * direction, and stores them in a versioned bit archive. Setting StartColor or changing Direction
 * recomputes EndColor. EndColor is never written itself and is rebuilt through those setters on
 * Deserialize. Version 1 archives add the fore color fields after the version 0 layout, so older
 * data loads with default fore color settings.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.UI.Controls.Theming;
using QUAREVIA.Framework.UI.Controls.Utility;

namespace QUAREVIA.Market.Service.VisualParametersContract.MarketDepthColoring
{
	public sealed class MarketDepthColoringGroup : VisualParametersGroupBase
	{
		#region MarketDepth Coloring parameters

		public Color StartColor
		{
			[DebuggerStepThrough]
			get => _startColor;
			set
			{
				_startColor = value;
				// EndColor depends on the start color, so it is refreshed on every assignment,
				// even one that leaves the color unchanged.
				refreshEndColor();
			}
		}

		public Color EndColor { get; private set; }

		public MarketDepthColoringGradientDirection Direction
		{
			[DebuggerStepThrough]
			get => _gradientDirection;
			[DebuggerStepThrough]
			set
			{
				// Reassigning the current direction does nothing, since EndColor already matches
				// it.
				if (_gradientDirection == value)
					return;
				_gradientDirection = value;
				refreshEndColor();
			}
		}

		public Color ForeColor { get; set; }

		public bool IsForeColorUsed { get; set; }

		public override void Serialize(IBitWriter archive)
		{
			base.Serialize(archive);
			archive.WriteByte(SERIALIZATION_VERSION);
			ArchiveUtils.WriteColor(archive, StartColor);
			// The field order must match deserializeVersion0 followed by deserializeVersion1:
			// start color, direction, then IsForeColorUsed before ForeColor.
			archive.WriteByte((byte)Direction);
			archive.WriteBool(IsForeColorUsed);
			ArchiveUtils.WriteColor(archive, ForeColor);
		}

		public override void Deserialize(IBitReader archive)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");
			base.Deserialize(archive);
			var version = (int)archive.ReadByte();
			switch (version)
			{
				case 0:
					deserializeVersion0(archive);
					break;
				// SERIALIZATION_VERSION is 1 and must stay distinct from the literal 0 case above,
				// or the switch would have duplicate labels.
				case SERIALIZATION_VERSION:
					deserializeVersion1(archive);
					break;
				default:
					QUAREVIAUtils.Verify(false, "Not supported serialization version {0} of the type {1}.", version, typeof(MarketDepthColoringGroup));
					break;
			}
		}

		public override bool Equals(VisualParametersGroupBase other)
		{
			return Equals(this, other as MarketDepthColoringGroup);
		}

		#endregion

		#region ICloneable

		public override object Clone()
		{
			return Copy(this);
		}

		#endregion

		private void deserializeVersion0(IBitReader archive)
		{
			// Setting StartColor first refreshes EndColor with the current direction. The
			// Direction setter then refreshes it again only if the direction read differs.
			StartColor = ArchiveUtils.ReadColor(archive);
			Direction = (MarketDepthColoringGradientDirection)archive.ReadByte();
			// Version 0 archives carry no fore color, so defaults are assigned here; a version 1
			// read overwrites them right after.
			ForeColor = DefaultColors.TEXT_GLOBAL_COLOR;
			IsForeColorUsed = false;
		}

		private void deserializeVersion1(IBitReader archive)
		{
			deserializeVersion0(archive);
			IsForeColorUsed = archive.ReadBool();
			ForeColor = ArchiveUtils.ReadColor(archive);
		}

		#region properties

		private Color _startColor;

		private MarketDepthColoringGradientDirection _gradientDirection;

		private const byte SERIALIZATION_VERSION = 1;

		private void refreshEndColor()
		{
			// Descending darkens the start color by 20 and any other direction brightens it by 20,
			// through ColorUtilities.ChangeBrightness.
			EndColor = Direction == MarketDepthColoringGradientDirection.Descending ? ColorUtilities.ChangeBrightness(_startColor, -20) : ColorUtilities.ChangeBrightness(_startColor, 20);
		}

		#endregion
	}
}
