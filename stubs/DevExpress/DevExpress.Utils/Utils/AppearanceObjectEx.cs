// Stands in for the DevExpress library: an appearance used by grid and editor options.
namespace DevExpress.Utils
{
    /// <summary>An appearance of a grid column, band or editor; it behaves as <see cref="AppearanceObject"/>.</summary>
    public class AppearanceObjectEx : AppearanceObject
    {
    }
}
