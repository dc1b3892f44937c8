/*
 * Checks ColorUtilities with exact channel values worked out by hand. Covers perceived brightness
 * in percent, shading towards white or black by a share, clamped mixing by opacity, and choosing a
 * text colour that contrasts with its background. ChangeBrightness is called as an extension
 * method, and GetBrightness as a static method.
 */
using System.Drawing;
using NUnit.Framework;
using QUAREVIA.Framework.UI.Controls.Utility;

namespace FrameworkUI.Tests.Controls
{
    /// <summary>
    /// The colour arithmetic the themed controls paint with: shades must move towards white or
    /// black by the stated share, and text colours must stay readable on their background.
    /// </summary>
    [TestFixture]
    public class ColorUtilitiesTests
    {
        [Test]
        public void BrightnessIsPerceivedLuminanceInPercent()
        {
            // Called as a static method, as the painters do: Color has an instance GetBrightness
            // (HSL lightness) that would win over the extension.
            Assert.AreEqual(0, ColorUtilities.GetBrightness(Color.Black));
            Assert.AreEqual(100, ColorUtilities.GetBrightness(Color.White));
            // Green weighs most, blue least: 0.587 and 0.114 of full brightness.
            Assert.AreEqual(59, ColorUtilities.GetBrightness(Color.FromArgb(0, 255, 0)));
            // Pure blue gives 11.4 and pure green 58.7, so the percentages are rounded to the
            // nearest whole number.
            Assert.AreEqual(11, ColorUtilities.GetBrightness(Color.FromArgb(0, 0, 255)));
        }

        [Test]
        public void PositiveChangeMovesEachChannelTowardsWhiteByThatShare()
        {
            Color lighter = Color.FromArgb(100, 0, 55, 255).ChangeBrightness(20);

            // 0 + 255 * 0.2 = 51; 55 + 200 * 0.2 = 95; 255 stays; alpha is kept.
            Assert.AreEqual(Color.FromArgb(100, 51, 95, 255), lighter);
        }

        [Test]
        public void NegativeChangeMovesEachChannelTowardsBlackByThatShare()
        {
            Color darker = Color.FromArgb(200, 100, 0).ChangeBrightness(-50);

            // Each channel loses half its value: 200 becomes 100, 100 becomes 50, and 0 stays 0.
            Assert.AreEqual(Color.FromArgb(100, 50, 0), darker);
        }

        [Test]
        public void ChangesBeyondAHundredPercentStopAtWhiteOrBlack()
        {
            // 10 + 245 × 2.5 would pass 255, so each channel stops at 255. Going the other way,
            // each channel stops at 0.
            Assert.AreEqual(Color.FromArgb(255, 255, 255), Color.FromArgb(10, 20, 30).ChangeBrightness(250));
            Assert.AreEqual(Color.FromArgb(0, 0, 0), Color.FromArgb(10, 20, 30).ChangeBrightness(-250));
        }

        /// <summary>
        /// The first argument is the brightness threshold and the second the share: 255 − 255 × 0.4
        /// = 153, and 0 + 255 × 0.4 = 102.
        /// </summary>
        [Test]
        public void ThresholdChangeDarkensBrightColoursAndLightensDarkOnes()
        {
            // Brightness 100 >= 50: darkened by 40%.
            Assert.AreEqual(Color.FromArgb(153, 153, 153), Color.White.ChangeBrightness(50, 40));
            // Brightness 0 < 50: lightened by 40%.
            Assert.AreEqual(Color.FromArgb(102, 102, 102), Color.Black.ChangeBrightness(50, 40));
        }

        [Test]
        public void MixingWeighsTheOverlayByItsOpacity()
        {
            Color mixed = ColorUtilities.MixColors(Color.FromArgb(0, 0, 0), Color.FromArgb(200, 100, 52), 0.25f);

            // Each channel moves a quarter of the way from the base to the overlay: 200 × 0.25 =
            // 50, 100 × 0.25 = 25, 52 × 0.25 = 13.
            Assert.AreEqual(Color.FromArgb(50, 25, 13), mixed);
            // An opacity of 3 gives exactly the overlay, the same result as an opacity of 1.
            Assert.AreEqual(Color.Red.ToArgb(), ColorUtilities.MixColors(Color.Blue, Color.Red, 3f).ToArgb());
        }

        [Test]
        public void BlackOrWhiteTextFollowsTheBackgroundBrightness()
        {
            // (20, 40, 80) has a perceived brightness of about 15%, which falls on the white-text
            // side.
            Assert.AreEqual(Color.Black, ColorUtilities.GetBlackWhiteActiveTextColor(Color.FromArgb(240, 240, 240)));
            Assert.AreEqual(Color.White, ColorUtilities.GetBlackWhiteActiveTextColor(Color.FromArgb(20, 40, 80)));
        }

        [Test]
        public void ReadableForeColourIsKept()
        {
            // Navy already contrasts with white, so the fore colour is returned unchanged. It is
            // compared through ToArgb because the result need not be a named colour.
            Color text = ColorUtilities.CalculateAutoContrastTextColor(Color.FromArgb(0, 0, 128), Color.White);

            Assert.AreEqual(Color.FromArgb(0, 0, 128).ToArgb(), text.ToArgb());
        }

        [Test]
        public void UnreadableForeColourIsShadedUntilItContrasts()
        {
            Color back = Color.FromArgb(230, 230, 230);
            Color text = ColorUtilities.CalculateAutoContrastTextColor(Color.FromArgb(200, 200, 200), back);

            // The test requires the background to be brighter than the text by at least 0.45 on
            // CalculateBrightness's scale.
            double contrast = ColorUtilities.CalculateBrightness(back) - ColorUtilities.CalculateBrightness(text);
            Assert.GreaterOrEqual(contrast, 0.45, "a light background gets a darker shade of the text colour");
            // The shade keeps the hue: still a grey.
            Assert.AreEqual(text.R, text.G);
            Assert.AreEqual(text.G, text.B);
        }

        [Test]
        public void OnDarkBackgroundsTheTextIsLightened()
        {
            Color back = Color.FromArgb(30, 30, 30);
            Color text = ColorUtilities.CalculateAutoContrastTextColor(Color.FromArgb(60, 0, 0), back);

            Assert.GreaterOrEqual(ColorUtilities.CalculateBrightness(text) - ColorUtilities.CalculateBrightness(back), 0.45);
            // Lightening must keep the hue, so red stays the strongest channel.
            Assert.Greater(text.R, text.G, "the red hue survives the lightening");
        }
    }
}
