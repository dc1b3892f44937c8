using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


namespace QUAREVIA.Trading.Presentation.ParametersContract
    {
    /// <summary>
    /// This interface is common contract for every form dialog. It must
    /// be realised by the form view. Implementation of this interface
    /// is actually a pointer to the view form.
    /// </summary>
    public interface ITradingParametersPresenter : IContextHelpRequestor
        {
        void Show(IWin32Window owner);
        /// <summary>
        /// Shows the dialog modally and reports the outcome as true or false.
        /// </summary>
        bool ShowModal(IWin32Window owner);
        void Activate();
        void Hide();
        void Close();
        /// <summary>
        /// Puts the dialog back to its starting state without closing it.
        /// </summary>
        void Reset();
        bool Visible { get; set; }
        bool Enabled { get; set; }
        bool Modal { get; }
        int Height { get; set; }
        Point Location { get; set; }

        #region Events

        event EventHandler Activated;
        event EventHandler Deactivate;
        event EventHandler Shown;
        /// <summary>
        /// Handlers can set Cancel to keep the dialog open.
        /// </summary>
        event CancelEventHandler Closing;
        event EventHandler Closed;
        #endregion

        #region Properties

        /// <summary>
        /// Instrument settings panel hosted by the dialog; it can be replaced at run time.
        /// </summary>
        ISymbolModelPresenter SymbolModelPresenter { get; set; }

        #endregion
        }
    }
