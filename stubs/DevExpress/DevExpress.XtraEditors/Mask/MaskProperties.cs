// Stands in for the DevExpress library: the input mask of a text editor.
using System;
using System.Text.RegularExpressions;

namespace DevExpress.XtraEditors.Mask
{
    /// <summary>Kinds of input masks.</summary>
    public enum MaskType { None, RegEx }

    /// <summary>The input mask of a text editor: with <see cref="MaskType.RegEx"/>, typing that would leave text that does not match is refused.</summary>
    public class MaskProperties
    {
        /// <summary>The kind of mask.</summary>
        public MaskType MaskType { get; set; }

        /// <summary>The mask expression.</summary>
        public string EditMask { get; set; } = string.Empty;

        /// <summary>Whether literal characters of the mask are kept in the value.</summary>
        public bool SaveLiteral { get; set; } = true;

        /// <summary>Copies another mask.</summary>
        internal void Assign(MaskProperties source)
        {
            MaskType = source.MaskType;
            EditMask = source.EditMask;
            SaveLiteral = source.SaveLiteral;
        }

        /// <summary>Whether text may stand while typing: empty or a complete match of the mask expression.</summary>
        internal bool IsAcceptable(string text)
        {
            if (MaskType != MaskType.RegEx || string.IsNullOrEmpty(EditMask) || string.IsNullOrEmpty(text))
                return true;
            try
            {
                return Regex.IsMatch(text, "^(?:" + EditMask + ")$");
            }
            catch (ArgumentException)
            {
                return true;
            }
        }
    }
}
