using System;

namespace QUAREVIA.ICSupportTools.Controls.Wizard
{
    /// <summary>
    /// Buttons a wizard page shows in the form's control panel. Cancel is shown whenever Finish is
    /// not; the other names are the pages' own words for the same buttons.
    /// </summary>
    [Flags]
    public enum WizardControlButtons
    {
        /// <summary>No navigation button.</summary>
        None = 0,

        /// <summary>The Back button.</summary>
        Back = 1,

        /// <summary>The Next button.</summary>
        Next = 2,

        /// <summary>The Finish button (in place of Cancel).</summary>
        Finish = 4,

        /// <summary>The Cancel button.</summary>
        Cancel = 8,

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
