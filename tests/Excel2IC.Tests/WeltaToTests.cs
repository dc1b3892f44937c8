using System.Windows.Forms;
using NUnit.Framework;
using OfficeHostStandIn;

namespace Excel2IC.Tests
{
    /// <summary>
    /// The range picker (048) on a form over the running Excel (the in-memory Excel of
    /// stubs/OfficeHost): a range typed in it stays as typed and is selected in Excel, other text
    /// is quoted.
    /// </summary>
    [TestFixture]
    [Apartment(System.Threading.ApartmentState.STA)]
    public class WeltaToTests
    {
        [Test]
        public void ARangeStaysAsTypedAndIsSelectedWhileOtherTextIsQuoted()
        {
            var excel = new ExcelApplication();
            excel.AddWorkbook("Book1", "Prices");
            using (var form = new Form { ShowInTaskbar = false })
            {
                var picker = new WeltaTo.WeltaTo { ExcelApplication = excel };
                form.Controls.Add(picker);
                form.Show();

                picker.Text = "B2:C7";
                Assert.AreEqual("B2:C7", picker.Text);
                Assert.IsTrue(picker.GetIsRange());
                var selection = (ExcelRange)excel.Selection;
                Assert.AreEqual(new[] { 2, 2, 12 }, new[] { selection.Row, selection.Column, selection.Count });

                picker.Text = "Crude oil";
                Assert.AreEqual("\"Crude oil\"", picker.Text);
                Assert.IsFalse(picker.GetIsRange());
            }
        }
    }
}
