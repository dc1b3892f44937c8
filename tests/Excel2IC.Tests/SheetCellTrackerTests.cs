using System;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel;
using Excel2IC;
using NUnit.Framework;
using OfficeHostStandIn;

namespace Excel2IC.Tests
{
    /// <summary>
    /// The add-in (112) serving a worksheet's cells to a client of the book service: its tracker of
    /// the sheet, attached to the sheet as the book service attaches it, sends a subscribed cell's
    /// value and a subscribed range's rows as the user enters them in Excel (the in-memory Excel of
    /// stubs/VSTO). The WCF duplex pipe between the add-in and the client (062) does not run under
    /// Mono, so the client is the recording callback the service would hand the tracker.
    /// </summary>
    [TestFixture]
    public class SheetCellTrackerTests
    {
        private ExcelWorksheet _sheet;
        private SheetCellTracker _tracker;
        private RecordingBookServiceCallback _client;

        [SetUp]
        public void SetUp()
        {
            var excel = new ExcelApplication();
            ExcelWorkbook book = excel.AddWorkbook("Book1", "Prices");
            _sheet = book["Prices"];
            Globals.ThisAddIn = new ThisAddIn(excel);
            _sheet.Select("A1");

            // The book service the tracker reports its errors to. The service's own start (over
            // Excel's COM objects, which it releases with Marshal.ReleaseComObject) does not run on
            // Mono, which releases COM objects only.
            var bookService = (BookService)FormatterServices.GetUninitializedObject(typeof(BookService));
            _tracker = new SheetCellTracker(bookService, "Prices");
            _tracker.Sheet = _sheet;
            _client = new RecordingBookServiceCallback();
        }

        #region Runs

        [Test]
        public void ACellsValueIsSentAsItIsEntered()
        {
            _sheet.SetNumberFormat("B2", "#,##0.000");
            _sheet.Enter("B2", new object[] { 42.5 });

            _tracker.AddCellSubscription(1, _client, "b2");
            _sheet.Enter("B2", new object[] { 43 });
            _sheet.Enter("C7", new object[] { 1 });

            CollectionAssert.AreEqual(new[] { "format 1 3/0", "value 1 42.5", "value 1 43" }, _client.Calls);
        }

        [Test]
        public void ARangesRowsAreSentAsTheyAreEntered()
        {
            _sheet.Enter("A1",
                new object[] { new DateTime(2024, 1, 2, 10, 0, 0), 1.5, 2.5 },
                new object[] { new DateTime(2024, 1, 2, 10, 1, 0), 1.6, 2.6 });

            _tracker.AddRangeSubscription(2, _client, "A1:C10", false);
            _sheet.Enter("A3", new object[] { new DateTime(2024, 1, 2, 10, 2, 0), 1.7, 2.7 });

            CollectionAssert.AreEqual(new[]
            {
                "format 2 2/0 2/0",
                "range 2 0 2024-01-02T10:00 1.5;2.5 | 2024-01-02T10:01 1.6;2.6",
                "range 2 2 2024-01-02T10:02 1.7;2.7",
            }, _client.Calls);
        }

        #endregion

        #region Rules

        [Test]
        public void RowsEnteredNewestFirstAreSentOldestFirst()
        {
            _sheet.Enter("A1",
                new object[] { new DateTime(2024, 1, 2, 10, 1, 0), 1.6 },
                new object[] { new DateTime(2024, 1, 2, 10, 0, 0), 1.5 });

            _tracker.AddRangeSubscription(3, _client, "A1:B10", false);

            CollectionAssert.AreEqual(new[] { "format 3 2/0", "range 3 0 2024-01-02T10:00 1.5 | 2024-01-02T10:01 1.6" }, _client.Calls);
        }

        [Test]
        public void StampsOutOfOrderAreReportedToTheClient()
        {
            _sheet.Enter("A1",
                new object[] { new DateTime(2024, 1, 2, 10, 0, 0), 1.5 },
                new object[] { new DateTime(2024, 1, 2, 10, 2, 0), 1.7 },
                new object[] { new DateTime(2024, 1, 2, 10, 1, 0), 1.6 });

            _tracker.AddRangeSubscription(4, _client, "A1:B10", false);

            CollectionAssert.AreEqual(new[] { "format 4 2/0", "error 4 Date/Times values should be ordered" }, _client.Calls);
        }

        [Test]
        public void AClientWhoseChannelBrokeIsDropped()
        {
            _tracker.AddCellSubscription(5, _client, "B2");
            _client.Failure = new CommunicationObjectAbortedException("the client is gone");

            _sheet.Enter("B2", new object[] { 7 });

            CollectionAssert.IsEmpty(_tracker.Subscriptions);
        }

        [Test]
        public void TwoClientsUsingTheSameIdBothGetTheCell()
        {
            var other = new RecordingBookServiceCallback();
            _tracker.AddCellSubscription(1, _client, "B2");
            _tracker.AddCellSubscription(1, other, "B2");

            _sheet.Enter("B2", new object[] { 7 });

            CollectionAssert.Contains(other.Calls, "value 1 7");
        }

        [Test]
        public void AClearedStampCutsTheRowsBelowItAtTheClient()
        {
            _sheet.Enter("A1",
                new object[] { new DateTime(2024, 1, 2, 10, 0, 0), 1.5 },
                new object[] { new DateTime(2024, 1, 2, 10, 1, 0), 1.6 },
                new object[] { new DateTime(2024, 1, 2, 10, 2, 0), 1.7 });
            _tracker.AddRangeSubscription(6, _client, "A1:B10", false);

            _sheet.Enter("A2", new object[] { null });

            Assert.AreEqual("range 6 1 ", _client.Calls.Last());
        }

        #endregion
    }
}
