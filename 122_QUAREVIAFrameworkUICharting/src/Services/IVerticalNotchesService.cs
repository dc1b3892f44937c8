namespace QUAREVIA.Framework.UI.Charting.Services
{
	/// <summary>
	/// Defines the <see cref="QUAREVIA.Framework.UI.Charting.Scales.Scale">scale</see> notches for the vertical axis.
	/// </summary>
	public interface IVerticalNotchesService : IScaleNotchesProvider
	{
	}
}
