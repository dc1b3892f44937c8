/*
 * Hosts an IDialogView control in a modal form that is built for each showing. The constructor
 * creates the view once and subscribes to its CloseDialog event. ShowDialog picks a WindowFrame
 * when the owner is one, or else a plain Form owned by the process's main window. It copies the
 * title, size and accept and cancel buttons from the view, blocks until the form closes, then
 * detaches the view and disposes the form. The same view, and the state it holds, therefore
 * survives from one showing to the next.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using QUAREVIA.Framework.UI.BrandingContract;
using QUAREVIA.Framework.UI.Controls.WindowFrame;

namespace QUAREVIA.Market.UI.Widget.SpreadMatrix.ColumnPicker
{
  internal class DialogWrapper<TDialogView> where TDialogView : UserControl, IDialogView, new()
  {
    public DialogWrapper()
    {
      _dialogView = new TDialogView();
      _dialogView.CloseDialog += view_CloseDialog;
    }

    public TDialogView View
    {
      [DebuggerStepThrough]
      get
      {
        return _dialogView;
      }
    }

    public void ShowSizableDialog(IWin32Window owner)
    {
      ShowDialog(owner, FormBorderStyle.Sizable);
    }

    public void ShowFixedDialog(IWin32Window owner)
    {
      ShowDialog(owner, FormBorderStyle.FixedDialog);
    }

    public void ShowDialog(IWin32Window owner, FormBorderStyle formBorderStyle)
    {
      // In this branch the owner passed in is dropped and replaced by a wrapper that finds the
      // main window handle.
      if(!(owner is WindowFrame))
      {
        _form = new Form();
        owner = new MainWindowWrapper();
      }
      else
      {
        _form = new WindowFrame();
      }

      _form.SuspendLayout();
      _form.Icon = BrandingHelper.Instance.Icon;
      _form.ShowInTaskbar = false;
      _form.Text = _dialogView.Title;
      _form.ClientSize = _dialogView.Size;
      _form.AcceptButton = _dialogView.AcceptButton;
      _form.CancelButton = _dialogView.CancelButton;
      _form.FormBorderStyle = formBorderStyle;
      _form.MaximizeBox = false;
      _form.MinimizeBox = false;
      // Read after the client size and border style are set, so the user can't shrink the form
      // below the view's designed size.
      _form.MinimumSize = _form.Size;
      _form.StartPosition = FormStartPosition.CenterParent;

      _dialogView.Dock = DockStyle.Fill;
      _dialogView.Location = new System.Drawing.Point(0, 0);

      _form.Controls.Add(_dialogView);
      _form.ResumeLayout(false);
      // Blocks until the form closes, normally through view_CloseDialog when the view raises
      // CloseDialog.
      _form.ShowDialog(owner);
      // Removed before Dispose so that disposing the form does not also dispose the view, which is
      // reused on the next showing.
      _form.Controls.Remove(_dialogView);
      _form.Dispose();
      // Cleared so that a CloseDialog raised while no form is open is ignored.
      _form = null;
    }

    void view_CloseDialog(object sender, EventArgs e)
    {
      if(_form != null)
      {
        _form.Close();
      }
    }

    private TDialogView _dialogView;
    private Form _form;

    private class MainWindowWrapper : IWin32Window
    {
      [SuppressMessage("Microsoft.Globalization", "CA1300:SpecifyMessageBoxOptions", Justification = "Not popping up dialogs")]
      IntPtr IWin32Window.Handle
      {
        get
        {
          // Mono reports no main window handle; there the process's first visible form is its main window.
          IntPtr handle = Process.GetCurrentProcess().MainWindowHandle;
          // The loop can only return early when the main window handle is zero. With a nonzero
          // handle, or when no open form is visible, the main window handle is returned, and that
          // may be zero.
          foreach(Form form in Application.OpenForms)
            if(handle == IntPtr.Zero && form.Visible)
              return form.Handle;
          return handle;
        }
      }
    }
  }
}
