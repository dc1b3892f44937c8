// Stands in for the DevExpress library: paints a text editor.
using System.Drawing;
using DevExpress.Utils;
using DevExpress.XtraEditors.ViewInfo;

namespace DevExpress.XtraEditors.Drawing
{
    /// <summary>Paints a text editor: the background, the display text unless the text box shows it, and the border.</summary>
    public class TextEditPainter : BaseEditPainter
    {
        /// <inheritdoc />
        protected override void DrawContent(ControlGraphicsInfoArgs info)
        {
            base.DrawContent(info);
            var viewInfo = info.ViewInfo as TextEditViewInfo;
            if (viewInfo == null || viewInfo.AllowDrawText)
            {
                var editInfo = (BaseEditViewInfo)info.ViewInfo;
                DrawString(info, editInfo.GetTextBounds(), editInfo.DisplayText, NullTextAppearance(editInfo));
            }
        }

        /// <summary>The appearance of the display text: grey for the null text of an empty value.</summary>
        internal static AppearanceObject NullTextAppearance(BaseEditViewInfo viewInfo)
        {
            if (!viewInfo.Item.IsNullValue(viewInfo.EditValue) || string.IsNullOrEmpty(viewInfo.Item.NullText))
                return viewInfo.Appearance;
            var appearance = new AppearanceObject();
            appearance.Assign(viewInfo.Appearance);
            appearance.ForeColor = SystemColors.GrayText;
            return appearance;
        }

        /// <summary>Draws the display text.</summary>
        protected virtual void DrawString(ControlGraphicsInfoArgs info, Rectangle bounds, string text, AppearanceObject appearance)
        {
            if (string.IsNullOrEmpty(text))
                return;
            var viewInfo = info.ViewInfo as TextEditViewInfo;
            StringFormat format = viewInfo != null
                ? appearance.GetTextOptions().GetStringFormat(viewInfo.DefaultTextOptions)
                : appearance.GetStringFormat();
            var editInfo = (BaseEditViewInfo)info.ViewInfo;
            if (editInfo.State == Utils.Drawing.ObjectState.Disabled)
                info.Graphics.DrawString(text, appearance.GetFont(), info.Cache.GetSolidBrush(SystemColors.GrayText), bounds, format);
            else
                appearance.DrawString(info.Cache, text, bounds, appearance.GetFont(), format);
        }
    }
}
