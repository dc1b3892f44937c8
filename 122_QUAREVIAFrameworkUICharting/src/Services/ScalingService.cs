using QUAREVIA.Framework.UI.Charting.Scales;
using System.Xml.Serialization;

namespace QUAREVIA.Framework.UI.Charting.Services
{
	/// <summary>
	/// Defines a set of panning modes.
	/// </summary>
	public enum PanningMode
	{
		/// <summary>Specifies that the panning mode is auto.</summary>
		[XmlEnum(Name = "auto")]
		Auto,
		/// <summary>Specifies that the panning mode is manual.</summary>
		[XmlEnum(Name = "manual")]
		Manual,
		/// <summary>The curve control's names: panning on (by hand), off (automatic), and an instant
		/// pan by hand.</summary>
		On = Manual,
		Off = Auto,
		Instant = Manual
	};

	/// <summary>
	/// Defines a set of zooming modes.
	/// </summary>
	public enum ZoomingMode
	{
		/// <summary>Specifies that the zooming mode is auto.</summary>
		[XmlEnum(Name = "auto")]
		Auto,
		/// <summary>Specifies that the zooming mode is manual.</summary>
		[XmlEnum(Name = "manual")]
		Manual,
		/// <summary>The curve control's name of the automatic zoom.</summary>
		Off = Auto
	};

	/// <summary>
	/// Provides interface for scalings service.
	/// </summary>
	public interface IScalingService
  {
    /// <summary>Sets panning mode for the specified scale.</summary>
    /// <param name="scale">A scale to set panning to.</param>
    /// <param name="mode">A panning mode to be set.</param>
    void SetPanningMode (Scale scale, PanningMode mode);
		/// <summary>Sets panning mode.</summary>
		/// <param name="mode">A panning mode to be set.</param>
		void SetPanningMode(PanningMode mode);
		/// <summary>Sets zooming mode for the specified scale.</summary>
		/// <param name="scale">A scale to set zooming to.</param>
		/// <param name="mode">A zooming mode to be set.</param>
    void SetZoomingMode (Scale scale, ZoomingMode mode);
		/// <summary>Sets zooming mode.</summary>
		/// <param name="mode">A panning mode to be set.</param>
		void SetZoomingMode(ZoomingMode mode);
		/// <summary>Pans specified scale by the specified number of points.</summary>
		/// <param name="scale">A scale to pan.</param>
		/// <param name="shift">Date shift to use during panning.</param>
		void Pan(Scale scale, double shift);
		/// <summary>Zooms specified scale using the specified magnification factor (in magnification points) as O(-2) ? 1/magnification.</summary>
		/// <param name="scale">A scale to apply zooming.</param>
		/// <param name="magnification">Magnification factor in magnification points.</param>
		void ZoomAbsolute(Scale scale, double magnification);
		/// <summary>Zooms specified scale using the specified magnification factor value O((1 / 2) ^ magnification).</summary>
		/// <param name="scale">A scale to apply zooming.</param>
		/// <param name="magnification">Magnification factor value.</param>
		void ZoomRelative(Scale scale, double magnification);
  }
}
