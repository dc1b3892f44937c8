/*
 * Reads cell states from MonitorUtils.GetMonitorCellState and checks their status and description
 * texts. The first test also checks that asking twice for the same status returns the same
 * instance; the second covers a status whose details contain the status name and one whose long
 * description and details are both empty.
 */
using NUnit.Framework;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Service.Resources;

namespace Monitor.Tests
{
    /// <summary>
    /// 011's monitor cell states, as the monitors' cells take them for their status: the part's texts
    /// for each status, one shared state per status.
    /// </summary>
    [TestFixture]
    public class MonitorCellStateTests
    {
        [Test]
        public void CellStatus_GetsTheTextsOfItsState()
        {
            MonitorCellState state = MonitorUtils.GetMonitorCellState(MonitorCellStatus.ContractUnavailable);

            Assert.AreEqual(MonitorCellStatus.ContractUnavailable, state.Status);
            Assert.AreEqual("N/A", state.ShortDescription);
            Assert.AreEqual("Information is unavailable.", state.LongDescription);
            Assert.AreEqual("Contract is unavailable.", state.DescriptionDetails);
            // AreSame checks reference identity, not just equal texts.
            Assert.AreSame(state, MonitorUtils.GetMonitorCellState(MonitorCellStatus.ContractUnavailable));
        }

        [Test]
        public void StatusWithoutTexts_IsNamedInItsDetails()
        {
            MonitorCellState unsupported = MonitorUtils.GetMonitorCellState(MonitorCellStatus.DataNotApplicable);
            MonitorCellState formula = MonitorUtils.GetMonitorCellState(MonitorCellStatus.FormulaEvalProcessing);

            // Only containment is checked, so the details may hold more than the status name.
            StringAssert.Contains("DataNotApplicable", unsupported.DescriptionDetails);
            Assert.AreEqual("Information is unavailable.", unsupported.LongDescription);
            Assert.AreEqual(string.Empty, formula.LongDescription);
            Assert.AreEqual(string.Empty, formula.DescriptionDetails);
        }
    }
}
