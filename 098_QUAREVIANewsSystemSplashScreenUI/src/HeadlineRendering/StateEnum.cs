/*
 * Defines an internal enum whose members Common, FadeOut and FadeIn take the default values 0, 1
 * and 2.
 */
using QUAREVIA.News.System.SplashScreen.UI.Controls.VisualComponents;

namespace QUAREVIA.News.System.SplashScreen.UI.Controls.HeadlineRendering
{
    #region internal enums

    internal enum StateEnum
    {
        Common,
        FadeOut,
        FadeIn
    }

    #endregion
}
