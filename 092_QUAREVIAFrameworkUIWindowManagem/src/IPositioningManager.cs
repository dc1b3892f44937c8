/*
 * Declares position correction for one form, with its own or given rectangles, or for a cluster of
 * forms moved together, plus Suspend and Resume to pause it.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace QUAREVIA.Framework.UI.WindowManagement.WindowPositioning
{
    public interface IPositioningManager
    {
        void CorrectPosition(Form window, Rectangle testRectangle, Rectangle visibleRectangle);

        void CorrectPosition(Form window);

        void CorrectPosition(IList<Form> cluster);

        void Suspend();
        
        void Resume();
    }
}
