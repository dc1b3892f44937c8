using System;

namespace QUAREVIA.ICSupportTools.Controls.Wizard
{
    /// <summary>
    /// Buttons a wizard page shows in the form's control panel. Cancel is shown whenever Finish is
    /// not, and Finish hides Next. Every name a page uses for a page that leads on (Back, Cancel,
    /// Continue and their button forms) carries Next, so only None and Finish (End) stop the
    /// wizard; a page that shows Back names it with <see cref="Back"/>.
    /// </summary>
    [Flags]
    public enum WizardControlButtons
    {
        /// <summary>No navigation button: the page moves on by itself (a progress page).</summary>
        None = 0,

        /// <summary>The Next button.</summary>
        Next = 1,

        /// <summary>The Back button, with Next.</summary>
        Back = 2 | Next,

        /// <summary>The Finish button (in place of Cancel and Next).</summary>
        Finish = 4,

        /// <summary>The Cancel button, with Next.</summary>
        Cancel = 8 | Next,

        /// <summary>Same as <see cref="Back"/>.</summary>
        BackButton = Back,

        /// <summary>Same as <see cref="Next"/>.</summary>
        NextButton = Next,

        /// <summary>Same as <see cref="Next"/>.</summary>
        Continue = Next,

        /// <summary>Same as <see cref="Finish"/>.</summary>
        End = Finish
    }
}
