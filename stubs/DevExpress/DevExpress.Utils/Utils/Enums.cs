// Stands in for the DevExpress library: the enumerations of DevExpress.Utils the code uses.
namespace DevExpress.Utils
{
    /// <summary>A three-state boolean option; Default leaves the choice to the control.</summary>
    public enum DefaultBoolean { Default, True, False }

    /// <summary>When a grid opens its in-place editor.</summary>
    public enum EditorShowMode { Default, MouseDown, MouseUp, Click }

    /// <summary>How a <see cref="FormatInfo"/> formats a value.</summary>
    public enum FormatType { None, Numeric, DateTime, Custom }

    /// <summary>Horizontal text alignment.</summary>
    public enum HorzAlignment { Default, Near, Center, Far }

    /// <summary>Vertical text alignment.</summary>
    public enum VertAlignment { Default, Top, Center, Bottom }

    /// <summary>Whether text wraps to several lines.</summary>
    public enum WordWrap { Default, Wrap, NoWrap }

    /// <summary>How text that does not fit is cut.</summary>
    public enum Trimming { Default, None, Character, Word, EllipsisCharacter, EllipsisWord, EllipsisPath }

    /// <summary>The look of a tooltip window.</summary>
    public enum ToolTipStyle { Default, WindowsXP, Windows7 }
}
