namespace QUAREVIA.ICSupportTools.ExportImport.Import
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using System.Windows.Forms;
    using QUAREVIA.Framework.Core.DIOContract;
    using QUAREVIA.Framework.Core.Utility;
    using QUAREVIA.ICSupportTools.Common;
    using QUAREVIA.ICSupportTools.Controls.Wizard;
    using DevExpress.Utils;
    using DevExpress.XtraEditors;
    using DevExpress.XtraEditors.Controls;
    using DevExpress.XtraRichEdit;
    using DevExpress.XtraRichEdit.API.Native;
    using Properties;

    /// <summary>
    /// This state represents the error page of the import PAC wizard.
    /// </summary>
    internal class ImportErrorState : SpecifyPacFileState
    {
        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="ImportErrorState">
        /// <c> ImportErrorState </c>
        /// .</see>
        /// </summary>
        /// <param name="previousState">The previously active state of the wizard state machine.</param>
        /// <param name="error">The error object.</param>
        /// <exception cref="ArgumentException">
        /// Thrown when the wizard state context is missing within the wizard state machine
        /// </exception>
        public ImportErrorState(SpecifyPacFileState previousState, Exception error)
            : base(previousState)
        {
            // The log call and the type checks below both dereference the error, so it must be
            // present.
            error.VerifyArgumentNotNull("error");

            // The full exception goes to the log; the page shows only the short text chosen below.
            Log.Error(error, error.Message);

            var pageControl = (ImportErrorPageControl)GetCurrentPageControl();

            var additionalMessage = string.Empty;
            var exceptionDescription = string.Empty;
            // The first matching type wins. Any other exception type leaves both texts empty, so
            // the page shows only the package details.
            if (error is PacIntegrityCheckException)
            {
                additionalMessage = Resources.PacIntegrityCheckExceptionMessage;
            }
            else if (error is InvalidPacFileException)
            {
                additionalMessage = Resources.InvalidPacFileExceptionMessage;
            }
            else if (error is PacImportException)
            {
                additionalMessage = Resources.PacImportExceptionMessage;
                // Only import failures show the raw exception message to the user. Integrity and
                // invalid-file errors show the resource text alone.
                exceptionDescription = error.Message;
            }

            pageControl.SetErrorInformation(additionalMessage, exceptionDescription);
            pageControl.SetPacGeneralInfo(PacGeneralInfo, PacFilePath);
        }

        /// <summary>
        /// Gets the current page control type.
        /// </summary>
        protected override Type PageControlType => typeof(ImportErrorPageControl);

        /// <summary>
        /// Gets the next state in the machine.
        /// </summary>
        protected override WizardState GetNextStateInternal()
        {
            // No next state, so the error page is the last one the wizard can show.
            return null;
        }
    }

    /// <summary>
    /// This class represents the final state of the import PAC wizard.
    /// </summary>
    internal class FinalState : ViewOverwritingComponentsState
    {
        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="FinalState">
        /// <c> FinalState </c>
        /// .</see>
        /// </summary>
        /// <param name="previousState">The previously active state of the wizard state machine.</param>
        /// <exception cref="ArgumentException">
        /// Thrown when the wizard state context is missing within the wizard state machine
        /// </exception>
        public FinalState(ViewOverwritingComponentsState previousState)
            : base(previousState)
        {
            var pageControl = (FinishPageControl)GetCurrentPageControl();

            pageControl.SetComponentsInformation(getComponentsInformationHtml());
            // The handler closes the wizard, so clicking a page link also ends the wizard.
            pageControl.OpenPageInZallabex += pageControlOpenPageInZallabex;

            // The path is recorded only when this final state is built, not on the error path.
            ICUtil.SetLastImportPacFilePath(PacFilePath);
        }

        /// <summary>
        /// Gets the current page control type.
        /// </summary>
        protected override Type PageControlType => typeof(FinishPageControl);

        /// <summary>
        /// Gets the next state in the machine.
        /// </summary>
        protected override WizardState GetNextStateInternal()
        {
            // No next state, so this is the last page of the wizard.
            return null;
        }

        /// <summary>
        /// Returns display help string of the component.
        /// </summary>
        /// <param name="component">The component.</param>
        private string getComponentDisplayStringHtml(ImportComponentDataItem component)
        {
            component.VerifyArgumentNotNull("component");

            // If the data-source lookup fails, the component is still listed by its package name,
            // just without a link.
            try
            {
                // Convert component data to string representation
                if (component.Info.Type == DIOComponentType.ZALLABEXPage)
                {
                    // The href is the bare page Guid, which the hyperlink handler parses back with
                    // Guid.TryParse. The link text is the name from the data source, HTML-encoded.
                    var pageInfo = Manager.DataSource.GetComponentInfo(component.Id);
                    return string.Format(
                                         "<a href=\"{0}\">{1}</a>",
                                         component.Id,
                                         WebUtility.HtmlEncode(pageInfo.Name));
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Failed to get display name for component {0}", component.Id);
            }

            // Components that are not pages, and pages whose lookup failed, fall back to the
            // encoded name with no link.
            return WebUtility.HtmlEncode(component.Name);
        }

        /// <summary>
        /// Returns information for the components.
        /// </summary>
        /// <returns>The information for the components.</returns>
        private string getComponentsInformationHtml()
        {
            // Holds one entry per component type. Names are appended comma-separated in the order
            // of Components, and each value is already HTML.
            var componentsDictionary = new Dictionary<DIOComponentType, string>();
            foreach (var component in Components)
            {
                if (componentsDictionary.ContainsKey(component.Info.Type))
                {
                    componentsDictionary[component.Info.Type] =
                        $"{componentsDictionary[component.Info.Type]}, {getComponentDisplayStringHtml(component)}";
                }
                else
                {
                    componentsDictionary.Add(component.Info.Type, getComponentDisplayStringHtml(component));
                }
            }

            // For example, A and B of one type and C of another give "<b>T1:</b> A,
            // B<br/><b>T2:</b> C". No components gives an empty string. Only the type description
            // is encoded here, since the values were encoded per item.
            return string.Join(
                               "<br/>",
                               componentsDictionary.Select(
                                                           componentInfo => string.Format(
                                                                                          "<b>{0}:</b> {1}",
                                                                                          WebUtility.HtmlEncode(
                                                                                                                componentInfo.Key.GetEnumDescription()),
                                                                                          componentInfo.Value)));
        }

        /// <summary>
        /// Handles event to open page in QUAREVIA IC.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="OpenPageEventArgs"/> instance.</param>
        private void pageControlOpenPageInZallabex(object sender, OpenPageEventArgs e)
        {
            // The open call is not awaited, so the wizard closes with OK without waiting for the
            // page to open.
            Manager.DataSource.OpenPageInZallabexAsync(e.PageId);

            Manager.Wizard.DialogResult = DialogResult.OK;
            Manager.Wizard.Close();
        }
    }

    /// <summary>
    /// The page control represents the final page of the import PAC wizard.
    /// </summary>
    internal partial class FinishPageControl : WizardPageControl
    {
        private DevExpress.XtraRichEdit.RichEditControl _infoRichEditControl;

        /// <summary>
        /// Occurs when page should be open in QUAREVIA IC.
        /// </summary>
        public event EventHandler<OpenPageEventArgs> OpenPageInZallabex;

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="FinishPageControl">
        /// <c> FinishPageControl </c>
        /// .</see>
        /// </summary>
        public FinishPageControl()
        {
            InitializeComponent();
            VisibleControlButtons = WizardControlButtons.End;
        }

        /// <summary>
        /// Sets the component information for the PAC file.
        /// </summary>
        /// <param name="componentInformation">The PAC component information in HTML format.</param>
        public void SetComponentsInformation(string componentInformation)
        {
            // This appends rather than replaces, so a second call would add the list again.
            _infoRichEditControl.Document.AppendHtmlText(componentInformation);
        }

        /// <summary>
        /// Handles event when hyperlink is clicked.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="HyperlinkClickEventArgs"/> instance.</param>
        private void infoRichEditControlHyperlinkClick(object sender, HyperlinkClickEventArgs e)
        {
            // Every click is marked handled so the editor never follows the link itself. Links
            // that are not a Guid are then simply ignored.
            e.Handled = true;

            // If the hyperlink is a page Id, notify that the page should be open
            if (e.Hyperlink != null && Guid.TryParse(e.Hyperlink.NavigateUri, out Guid pageId))
            {
                onOpenPageInZallabex(new OpenPageEventArgs(pageId));
            }
        }

        private void onOpenPageInZallabex(OpenPageEventArgs eventArgs)
        {
            EventsHelper.InvokeEventHandler(OpenPageInZallabex, this, eventArgs);
        }
    }

    /// <summary>
    /// Event arguments of the OpenPageInZallabex event.
    /// </summary>
    internal sealed class OpenPageEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="OpenPageEventArgs">
        /// <c> OpenPageEventArgs </c>
        /// .</see>
        /// </summary>
        /// <param name="pageId">The page identifier.</param>
        public OpenPageEventArgs(Guid pageId)
        {
            PageId = pageId;
        }

        /// <summary>
        /// Gets the page identifier.
        /// </summary>
        public Guid PageId { get; private set; }
    }
}
