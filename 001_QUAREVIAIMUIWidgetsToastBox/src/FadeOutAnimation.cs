/*
 * Fades a form to full transparency in small opacity steps, then closes it.
 */
using System;
using System.Windows.Forms;
using System.Threading;

namespace QUAREVIA.IM.UI.Widgets.ToastBox
{
    public sealed class FadeOutAnimation : AnimationBase
    {
        public FadeOutAnimation(Form form,
            EventHandler beforeAnimation,
            EventHandler afterAnimation)
            : base(form, beforeAnimation, afterAnimation)
        {
        }

        protected override void PerformAnimation()
        {
            // Each pass lowers opacity by 0.02, pumps messages so the change paints, and sleeps 5
            // ms, about 50 passes from full opacity.
            while (Form.Opacity > 0)
            {
                Form.Opacity -= STEP;
                Application.DoEvents();
                Thread.Sleep(DELAY);
            }

            Form.Close();
        }
        private const double STEP = 0.02;
        private const int DELAY = 5; // ms
    }
}
