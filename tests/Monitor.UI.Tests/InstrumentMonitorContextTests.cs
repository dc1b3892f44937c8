/*
 * Checks ViewAreaInfoProvider.GetContext on the preview's sample virtual table: a hit type, a
 * column and a row go in, and a MonitorContext comes out.
 */
using DevExpress.XtraTreeList;
using NUnit.Framework;
using QUAREVIA.Monitor.Service.MonitorControllerContract;
using QUAREVIA.Monitor.UI.InstrumentMonitor.Preview;
using QUAREVIA.Monitor.UI.InstrumentMonitor.Utility;

namespace Monitor.UI.Tests
{
    /// <summary>
    /// A click on the instrument monitor grid is classified by what lies under it; the control's
    /// menu switch reads the same contexts under its own names.
    /// </summary>
    [TestFixture]
    public class InstrumentMonitorContextTests
    {
        private VirtualTable _table;

        [SetUp]
        public void SetUp()
        {
            // A fresh table is built for each test, since the condition test changes row 0.
            _table = PreviewDataProvider.CreatePreviewVirtualTable();
        }

        [Test]
        public void CellOfAnOutputRow_IsACellWithPeriodicOutput()
        {
            // Column 1 and row 0 of the sample table; a row not flagged as a condition gives
            // CellWithPeriodicOutput.
            var context = ViewAreaInfoProvider.GetContext(HitInfoType.Cell, _table.GetColumn(1), _table.GetRow(0));

            Assert.AreEqual(MonitorContext.CellWithPeriodicOutput, context);
        }

        [Test]
        public void CellOfAConditionRow_IsACellWithCondition()
        {
            var row = _table.GetRow(0);
            // The flag alone turns the same cell into a CellWithCondition.
            row.IsCondition = true;

            var context = ViewAreaInfoProvider.GetContext(HitInfoType.Cell, _table.GetColumn(1), row);

            Assert.AreEqual(MonitorContext.CellWithCondition, context);
        }

        [Test]
        public void HeaderAboveNoColumn_IsABlankColumnHeader_AndACellWithoutRowIsUnknown()
        {
            Assert.AreEqual(MonitorContext.BlankColumnHeader, ViewAreaInfoProvider.GetContext(HitInfoType.Column, null, null));
            // A cell hit with a column but a null row gives Undefined, while a column hit with
            // neither a column nor a row gives BlankColumnHeader.
            Assert.AreEqual(MonitorContext.Undefined, ViewAreaInfoProvider.GetContext(HitInfoType.Cell, _table.GetColumn(1), null));
        }
    }
}
