namespace QUAREVIA.Framework.UI.Controls.Button
{
    /// <summary>
    /// A button drawn inside a table or a nugget by its owner (through <see cref="Button.Draw"/>):
    /// it takes no focus and shows no focus cues; its state is set by the owner.
    /// </summary>
    public class InTableButton : Button
    {
        /// <summary>
        /// Creates the button.
        /// </summary>
        public InTableButton()
        {
            ShowDefaultCues = false;
            TabStop = false;
            AutoHeight = false;
        }
    }
}
