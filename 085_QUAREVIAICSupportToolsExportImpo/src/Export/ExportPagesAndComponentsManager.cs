using QUAREVIA.ICSupportTools.Controls.Wizard;

namespace QUAREVIA.ICSupportTools.ExportImport.Export
{
    /// <summary>
    /// Implements the manager of the components wizard form.
    /// </summary>
    /// <threadsafety static="true" instance="false"/>
    /// <filterpriority>2</filterpriority>
    internal sealed class ExportPagesAndComponentsManager : PagesAndComponentsManager
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ExportPagesAndComponentsManager" /> class.
        /// </summary>
        /// <param name="wizard">The wizard this manager works with.</param>
        /// <param name="dataSource">The underlying <see cref="ExportImportDataSource"/>.</param>
        public ExportPagesAndComponentsManager(WizardForm wizard, ExportImportDataSource dataSource)
            : base(wizard, dataSource)
        {
        }

        /// <summary>
        /// Returns the initial state of the wizard.
        /// </summary>
        /// <returns>The initial state of the wizard.</returns>
        protected override ICSupportTools.Controls.Wizard.WizardState GetStartState()
        {
            // Every run starts at the PAC information state. EnablePacReExport casts the current
            // State to SpecifyPacInformationState, so it must be called while the current state is
            // that type or derived from it.
            return new SpecifyPacInformationState(this);
        }

        /// <summary>
        /// Enables behaviour for the re-exporting state.
        /// The component data must be selected for the PAC that has the passed guid.
        /// </summary>   
        /// <param name="pacGuidString">String that represents the PAC guid.</param>
        public void EnablePacReExport(string pacGuidString)
        {
            (State as SpecifyPacInformationState).EnablePacReExport(pacGuidString);
        }

        #endregion
    }
}
