// Stands in for the DevExpress library: an appearance handed to an editor button.
namespace DevExpress.Utils
{
    /// <summary>An appearance that an editor button carries; it behaves as <see cref="AppearanceObject"/>.</summary>
    public class SerializableAppearanceObject : AppearanceObject
    {
    }
}
