// Stands in for the DevExpress library: the font settings of text in a rich text document.
namespace DevExpress.XtraRichEdit.API.Native
{
    /// <summary>Font settings of text.</summary>
    public class CharacterProperties
    {
        /// <summary>The font family; null keeps the control's.</summary>
        public string FontName { get; set; }

        /// <summary>The font size in points; null keeps the control's.</summary>
        public float? FontSize { get; set; }
    }
}
