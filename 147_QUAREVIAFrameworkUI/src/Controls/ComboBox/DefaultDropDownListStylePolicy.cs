using System.Drawing;

using QUAREVIA.Framework.UI.Controls.Types;
using QUAREVIA.Framework.UI.Controls.Utility;

namespace QUAREVIA.Framework.UI.Controls.ComboBox
{
    /// <summary>
    /// The standard colours of drop-down lists: a light grey box with a darker arrow button for
    /// flat styles, a blue-grey one for the skinned and office styles, and a dark one for the
    /// trading styles; the owner's own colours for <see cref="AppearanceStyle.Custom"/>.
    /// </summary>
    public class DefaultDropDownListStylePolicy : BaseComboBoxStylePolicy
    {
        /// <summary>
        /// Creates the policy of <paramref name="owner"/>.
        /// </summary>
        public DefaultDropDownListStylePolicy(DropDownList owner)
            : base(owner)
        {
        }

        /// <inheritdoc/>
        public override void ApplyAppearance(AppearanceStyle style)
        {
            Color box;
            Color thumb;
            Color border;
            switch (style)
            {
                // These styles leave every colour of the owner untouched, so the owner keeps
                // whatever colours it already has.
                case AppearanceStyle.Custom:
                case AppearanceStyle.Inherit:
                case AppearanceStyle.Options:
                    return;

                case AppearanceStyle.Skinned:
                case AppearanceStyle.Office:
                case AppearanceStyle.Office2007:
                case AppearanceStyle.Office2010:
                case AppearanceStyle.Gradient:
                case AppearanceStyle.DoubleGradient:
                case AppearanceStyle.Style1:
                    box = Color.FromArgb(232, 239, 248);
                    thumb = Color.FromArgb(190, 206, 228);
                    border = Color.FromArgb(132, 158, 192);
                    break;

                case AppearanceStyle.Trading:
                case AppearanceStyle.Style2:
                    box = Color.FromArgb(88, 94, 104);
                    thumb = Color.FromArgb(64, 70, 80);
                    border = Color.FromArgb(40, 44, 50);
                    break;

                default:
                    box = Color.FromArgb(226, 226, 226);
                    thumb = Color.FromArgb(180, 180, 180);
                    border = Color.FromArgb(150, 150, 150);
                    break;
            }

            // Every state derives from the three base colours. Hover raises the brightness,
            // pressed lowers it by 12, and inactive blends the base with a fixed grey at weight
            // 0.6.
            Owner.NormalBackgroundGradient = gradient(box);
            Owner.NormalThumbBackgroundGradient = gradient(thumb);
            Owner.MouseOverBackgroundGradient = gradient(box.ChangeBrightness(50, 10));
            Owner.MouseOverThumbBackgroundGradient = gradient(thumb.ChangeBrightness(50, 10));
            Owner.PressedBackgroundGradient = gradient(box.ChangeBrightness(-12));
            Owner.PressedThumbBackgroundGradient = gradient(thumb.ChangeBrightness(-12));
            Owner.InactiveBackgroundGradient = gradient(ColorUtilities.MixColors(box, Color.FromArgb(220, 220, 220), 0.6f));
            Owner.InactiveThumbBackgroundGradient = gradient(ColorUtilities.MixColors(thumb, Color.FromArgb(200, 200, 200), 0.6f));
            Owner.NormalBorderTopLeftColor = border;
        }

        /// <summary>
        /// This turns one colour into a two-colour pair: the first is 8 brighter and the second 4
        /// darker. The result is a slight shading instead of a flat fill.
        /// </summary>
        private static DoubleColor gradient(Color color)
        {
            return new DoubleColor(color.ChangeBrightness(8), color.ChangeBrightness(-4));
        }
    }
}
