// Stand-in for the native host application (not part of this code and not rebuilt): its portfolios
// (IPortfolioManager), kept in Portfolios.ini of the user's folder, and its portfolio editor.

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using QUAREVIA.Framework.Core.PortfolioContract;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.HostStandIn
{
    /// <summary>
    /// The user's portfolios: the [Portfolios] section of the file holds one key per portfolio with
    /// its symbols separated by commas, in the order the user gave them.
    /// </summary>
    public sealed class HostPortfolioManager : IPortfolioManager
    {
        private const string PORTFOLIOS_SECTION = "Portfolios";

        private readonly IniFile _file;

        /// <summary>Keeps the portfolios in <paramref name="fileName"/>.</summary>
        public HostPortfolioManager(string fileName)
        {
            _file = new IniFile(QUAREVIAUtils.EnsureArgumentNotNullOrEmpty(fileName, "fileName"));
        }

        /// <inheritdoc />
        public IList<string> GetPortfolios()
        {
            return _file.GetKeysAndValues(PORTFOLIOS_SECTION).Keys.ToList();
        }

        /// <summary>The portfolio's symbols; an unknown portfolio is refused.</summary>
        public IList<string> GetPortfolioSymbols(string portfolioName)
        {
            string symbols = _file.ReadValue(PORTFOLIOS_SECTION, portfolioName, null);
            if (symbols == null)
            {
                throw new PortfolioException(string.Format("There is no portfolio '{0}'.", portfolioName));
            }

            return symbols.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()).ToList();
        }

        /// <summary>Saves a portfolio under that name with those symbols.</summary>
        public void SavePortfolio(string portfolioName, IList<string> symbols)
        {
            QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(portfolioName, "portfolioName");
            _file.WriteValue(PORTFOLIOS_SECTION, portfolioName.Trim(), string.Join(",", symbols.Select(s => s.Trim())));
            Log.Info("[HostPortfolioManager.SavePortfolio] Portfolio '{0}' saved with {1} symbols.", portfolioName, symbols.Count);
        }

        /// <summary>
        /// Shows the host's portfolio editor with the symbols; the portfolio is saved under the name
        /// the user enters when the user confirms.
        /// </summary>
        public void CreatePortfolioInPortfolioEditor(IList<string> symbols)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(symbols, "symbols");
            using (var editor = new PortfolioEditor(symbols, "Portfolio " + (GetPortfolios().Count + 1)))
            {
                if (editor.ShowDialog() == DialogResult.OK)
                {
                    SavePortfolio(editor.PortfolioName, editor.Symbols);
                }
            }
        }

        /// <summary>The host's portfolio editor: the portfolio's name and its symbols, one a line.</summary>
        private sealed class PortfolioEditor : Form
        {
            private readonly TextBox _name = new TextBox { Dock = DockStyle.Top };
            private readonly TextBox _symbols = new TextBox { Dock = DockStyle.Fill, Multiline = true, ScrollBars = ScrollBars.Vertical };

            public PortfolioEditor(IList<string> symbols, string proposedName)
            {
                Text = "New portfolio";
                ClientSize = new Size(320, 280);
                StartPosition = FormStartPosition.CenterScreen;
                _name.Text = proposedName;
                _symbols.Lines = symbols.ToArray();

                var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 34 };
                var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
                var ok = new Button { Text = "Save", DialogResult = DialogResult.OK };
                buttons.Controls.Add(cancel);
                buttons.Controls.Add(ok);
                AcceptButton = ok;
                CancelButton = cancel;

                Controls.Add(_symbols);
                Controls.Add(_name);
                Controls.Add(buttons);
            }

            public string PortfolioName
            {
                get { return _name.Text.Trim(); }
            }

            public IList<string> Symbols
            {
                get { return _symbols.Lines.Select(l => l.Trim()).Where(l => l.Length > 0).ToList(); }
            }

            protected override void OnFormClosing(FormClosingEventArgs e)
            {
                base.OnFormClosing(e);
                if (DialogResult == DialogResult.OK && PortfolioName.Length == 0)
                {
                    e.Cancel = true;
                }
            }
        }
    }
}
