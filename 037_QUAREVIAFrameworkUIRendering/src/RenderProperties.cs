namespace QUAREVIA.Framework.UI.Rendering
{
	/// <summary>
	/// The render properties a frame used, as handed to an <see cref="IRenderMeasureInstrument"/>.
	/// </summary>
	public class RenderProperties
	{
	}
}
