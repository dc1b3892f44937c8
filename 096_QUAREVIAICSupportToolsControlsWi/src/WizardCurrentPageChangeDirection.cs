namespace QUAREVIA.ICSupportTools.Controls.Wizard
{
    /// <summary>
    /// Direction in which the wizard moves from its current page.
    /// </summary>
    public enum WizardCurrentPageChangeDirection
    {
        /// <summary>To the next page (Next, Finish or a completed page).</summary>
        Forward,

        /// <summary>To the previous page (Back).</summary>
        Backward
    }
}
