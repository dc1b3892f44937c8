// Stands in for the DevExpress library: the layout of a spin editor.
using System.Drawing;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors.ViewInfo
{
    /// <summary>The layout of a spin editor: a button editor with up and down arrows at the right.</summary>
    internal class BaseSpinEditViewInfo : ButtonEditViewInfo
    {
        internal static readonly EditorButton UpButton = new EditorButton(ButtonPredefines.Glyph);
        internal static readonly EditorButton DownButton = new EditorButton(ButtonPredefines.Glyph);

        public BaseSpinEditViewInfo(RepositoryItem item)
            : base(item)
        {
        }

        internal override void CalcExtraButtons(ref int right, Rectangle content)
        {
            int width = DefaultButtonWidth - 2;
            right -= width;
            var spin = new SpinButtonObjectInfoArgs(this, UpButton, DownButton)
            {
                Bounds = new Rectangle(right, content.Top, width, content.Height),
                Appearance = Appearance,
                BackAppearance = Appearance
            };
            int half = content.Height / 2;
            spin.UpButtonInfo.Bounds = new Rectangle(right, content.Top, width, half);
            spin.DownButtonInfo.Bounds = new Rectangle(right, content.Top + half, width, content.Height - half);
            spin.UpButtonInfo.Appearance = spin.DownButtonInfo.Appearance = Appearance;
            spin.UpButtonInfo.BackAppearance = spin.DownButtonInfo.BackAppearance = Appearance;
            RightButtons.Add(spin);
        }
    }
}
