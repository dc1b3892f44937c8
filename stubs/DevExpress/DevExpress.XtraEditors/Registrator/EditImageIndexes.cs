// Stands in for the DevExpress library: the toolbox images of the editor kinds.
namespace DevExpress.XtraEditors
{
    /// <summary>The toolbox image of an editor kind.</summary>
    public enum EditImageIndexes { TextEdit, ButtonEdit, SpinEdit, CheckEdit, PictureEdit }
}

namespace DevExpress.Accessibility
{
    /// <summary>The accessibility object type of a text editor.</summary>
    public class TextEditAccessible
    {
    }
}
