/*
 * Covers a wizard form used in two ways. In the first, PageControlTypes is filled in order and
 * SwitchPage moves along that list. In the second, a WizardManager's states each name a page type
 * and the next state. TestWizard hooks OnCurrentPageChanging: after the base handling, if a
 * manager is set and nothing has cancelled the move, it asks the manager to switch state and shows
 * that state's page, or cancels the move. The two page classes let a test refuse validation or
 * raise a page failure. SetUp initializes branding before each new wizard is created.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using NUnit.Framework;
using QUAREVIA.Framework.UI.Branding;
using QUAREVIA.Framework.UI.BrandingContract;
using QUAREVIA.ICSupportTools.Controls.Wizard;

namespace FrameworkUI.Tests.Wizard
{
    /// <summary>
    /// The support tools' wizard frame: pages in the form's order, Next/Back/Finish as the page
    /// order gives them, forward moves vetoed by the page, a failing page replaced by the error
    /// page; and the state-driven wizards, where each state names its page and its successor.
    /// </summary>
    [TestFixture]
    public class WizardFormTests
    {
        public class FirstPage : WizardPageControl
        {
            /// <summary>
            /// A public field a test flips; ValidatePage returns it, so false vetoes forward moves.
            /// </summary>
            public bool IsValid = true;

            public override bool ValidatePage()
            {
                return IsValid;
            }
        }

        public class SecondPage : WizardPageControl
        {
            public void Fail(string message)
            {
                // The failure carries an exception with the given message; the tests look for that
                // text on the error page that replaces this one.
                OnPageFailed(new WizardPageFailedEventArgs(new InvalidOperationException(message)));
            }
        }

        private sealed class TestWizard : WizardForm
        {
            public WizardManager Manager;

            public Button[] VisibleButtons
            {
                // Only visible buttons count; hidden Back, Next or Finish buttons are left out.
                get { return ControlPanel.Controls.OfType<Button>().Where(b => b.Visible).ToArray(); }
            }

            /// <summary>
            /// Must be called before Show in the manager test so the start state's page is current
            /// when the form appears.
            /// </summary>
            public void Start()
            {
                // As the file manager's wizards do before showing: the start state's page first.
                SetCurrentPageControl(Manager.GetCurrentPageControl());
            }

            protected override void OnCurrentPageChanging(WizardCurrentPageChangingEventArgs args)
            {
                // Base runs first; the manager switches state only when nothing has set Cancel, so
                // a vetoed move leaves the state where it was.
                base.OnCurrentPageChanging(args);
                // As the file manager's wizards do: with a manager, the states choose the page.
                if (Manager != null && !args.Cancel)
                {
                    // When SwitchState returns false the move is cancelled and the current page
                    // stays.
                    if (Manager.SwitchState(args.Direction))
                    {
                        SetCurrentPageControl(Manager.GetCurrentPageControl());
                    }
                    else
                    {
                        args.Cancel = true;
                    }
                }
            }
        }

        private sealed class TestManager : WizardManager
        {
            public TestManager(WizardForm wizard) : base(wizard)
            {
            }

            /// <summary>
            /// Each manager begins at FirstState, whose page is FirstPage.
            /// </summary>
            protected override WizardState GetStartState()
            {
                return new FirstState(this);
            }
        }

        private sealed class FirstState : WizardState
        {
            public FirstState(WizardManager manager) : base(manager)
            {
            }

            protected override Type PageControlType
            {
                get { return typeof(FirstPage); }
            }

            protected override WizardState GetNextStateInternal()
            {
                // The next state is built from this one, which links it back; the Backward move in
                // the state test returns to FirstPage.
                return new SecondState(this);
            }
        }

        private sealed class SecondState : WizardState
        {
            public SecondState(WizardState previousState) : base(previousState)
            {
            }

            protected override Type PageControlType
            {
                get { return typeof(SecondPage); }
            }

            protected override WizardState GetNextStateInternal()
            {
                // No state follows, so SecondState is the last.
                return null;
            }
        }

        private TestWizard _wizard;

        [SetUp]
        public void SetUp()
        {
            // Branding is initialized before each wizard is created.
            BrandingHelper.Instance.Initialize(new OBVONIABrandInfo());
            _wizard = new TestWizard();
        }

        [TearDown]
        public void TearDown()
        {
            // Close, then Dispose, releases the form shown by each test.
            _wizard.Close();
            _wizard.Dispose();
        }

        private static string[] texts(Button[] buttons)
        {
            // Sorting by text makes the check independent of the buttons' order in the panel; the
            // expected arrays are alphabetical.
            return buttons.Select(b => b.Text).OrderBy(t => t).ToArray();
        }

        [Test]
        public void PagesFollowTheFormOrderAndAFailingPageShowsTheErrorPage()
        {
            _wizard.PageControlTypes.Add(typeof(FirstPage));
            _wizard.PageControlTypes.Add(typeof(SecondPage));
            _wizard.Show();

            Assert.IsInstanceOf<FirstPage>(_wizard.CurrentPageControl);
            // On the first page there is Next but no Back or Finish.
            CollectionAssert.AreEqual(new[] { "Cancel", "Contact Support", "Next >" }, texts(_wizard.VisibleButtons));

            _wizard.SwitchPage(WizardCurrentPageChangeDirection.Forward);
            Assert.IsInstanceOf<SecondPage>(_wizard.CurrentPageControl);
            // On the last page Finish replaces Next and Back appears.
            CollectionAssert.AreEqual(new[] { "< Back", "Contact Support", "Finish" }, texts(_wizard.VisibleButtons));

            ((SecondPage)_wizard.CurrentPageControl).Fail("The log folder could not be read.");

            // The error page replaces the failing page even though it is not in PageControlTypes.
            Assert.IsInstanceOf<ErrorPageControl>(_wizard.CurrentPageControl);
            // Searches two levels of child controls for the message text.
            Assert.IsTrue(_wizard.CurrentPageControl.Controls.Cast<Control>()
                .SelectMany(c => c.Controls.Cast<Control>())
                .Any(c => c.Text == "The log folder could not be read."));
            // The error page leaves no Back and no Cancel.
            CollectionAssert.AreEqual(new[] { "Contact Support", "Finish" }, texts(_wizard.VisibleButtons));
        }

        [Test]
        public void AnInvalidPageBlocksNextButNotBack()
        {
            // SecondPage is listed first: the list's order, not the type names, sets the page
            // order. ErrorPageControl follows FirstPage as an ordinary page.
            _wizard.PageControlTypes.Add(typeof(SecondPage));
            _wizard.PageControlTypes.Add(typeof(FirstPage));
            _wizard.PageControlTypes.Add(typeof(ErrorPageControl));
            _wizard.Show();
            _wizard.SwitchPage(WizardCurrentPageChangeDirection.Forward);
            var first = (FirstPage)_wizard.CurrentPageControl;
            first.IsValid = false;

            // FirstPage refuses validation, so the forward move is vetoed and the same instance
            // stays current.
            _wizard.SwitchPage(WizardCurrentPageChangeDirection.Forward);
            Assert.AreSame(first, _wizard.CurrentPageControl);

            // Backward is not blocked by the invalid page.
            _wizard.SwitchPage(WizardCurrentPageChangeDirection.Backward);
            Assert.IsInstanceOf<SecondPage>(_wizard.CurrentPageControl);
        }

        [Test]
        public void StatesChooseThePagesAndAFailingStatePageLeadsToTheErrorState()
        {
            // With a manager set, the states choose the pages; Start must come before Show.
            _wizard.Manager = new TestManager(_wizard);
            _wizard.Start();
            _wizard.Show();
            Assert.IsInstanceOf<FirstPage>(_wizard.CurrentPageControl);

            _wizard.SwitchPage(WizardCurrentPageChangeDirection.Forward);
            Assert.IsInstanceOf<SecondPage>(_wizard.CurrentPageControl);

            _wizard.SwitchPage(WizardCurrentPageChangeDirection.Backward);
            Assert.IsInstanceOf<FirstPage>(_wizard.CurrentPageControl);

            _wizard.SwitchPage(WizardCurrentPageChangeDirection.Forward);
            ((SecondPage)_wizard.CurrentPageControl).Fail("Upload refused.");

            Assert.IsInstanceOf<ErrorPageControl>(_wizard.CurrentPageControl);
            // The manager's own current page is the error page too, so its state moved along with
            // the form.
            Assert.IsInstanceOf<ErrorPageControl>(_wizard.Manager.GetCurrentPageControl());
        }
    }
}
