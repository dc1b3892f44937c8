// Stands in for the DevExpress library: the enumerations of DevExpress.XtraEditors.Controls the code uses.
namespace DevExpress.XtraEditors.Controls
{
    /// <summary>Border of an editor or panel.</summary>
    public enum BorderStyles { Default, NoBorder, Simple, Flat, HotFlat, UltraFlat, Style3D }

    /// <summary>What an editor button shows.</summary>
    public enum ButtonPredefines { Glyph, Ellipsis }

    /// <summary>Whether a button edit's text box is shown and editable.</summary>
    public enum TextEditStyles { Standard, DisableTextEditor, HideTextEditor }

    /// <summary>The glyph of a check editor.</summary>
    public enum CheckStyles { Standard, Radio }

    /// <summary>How a check editor shows a null value.</summary>
    public enum StyleIndeterminate { Grayed, Unchecked }

    /// <summary>What an editor does with an invalid value.</summary>
    public enum ExceptionMode { DisplayError, NoAction }
}

namespace DevExpress.XtraEditors
{
    /// <summary>Where an editor button's image goes.</summary>
    public enum ImageLocation { Default, MiddleCenter }

    /// <summary>How a popup closed.</summary>
    public enum PopupCloseMode { Normal, Cancel, Immediate }
}
