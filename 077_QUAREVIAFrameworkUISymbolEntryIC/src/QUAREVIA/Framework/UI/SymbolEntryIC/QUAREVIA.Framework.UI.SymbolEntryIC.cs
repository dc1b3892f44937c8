namespace QUAREVIA.Framework.UI.SymbolEntryIC
{
  using System;
  using System.Collections.Generic;
  using System.Diagnostics;
  using System.Drawing;
  using System.Threading;
  using System.Windows.Forms;

  using QUAREVIA.Framework.Core.Utility;
  using QUAREVIA.Framework.UI.Controls.OverlayWindow;
  using QUAREVIA.Framework.UI.Controls.Utility;
  using QUAREVIA.Framework.UI.SymbolEntryContract;

  /// <summary>
  /// This class supplies methods used to show and hide the symbol entry window (popup window for entering a symbol).
  /// It does not keep track of history, so only the currently entered symbol is available.
  /// </summary>
  public class NoHistorySymbolEntryController : ISymbolEntryController
  {
    public void Show(Control owner, Point anchorPoint, HorizontalAlignment horizontalAlign, System.Windows.Forms.VisualStyles.VerticalAlignment verticalAlign, Padding margin, bool commitOnTab, string initialEntry, SymbolEntryResultDelegate processSymbolEntry, bool allowLowerCase = false)
    {
      QUAREVIAUtils.VerifyArgumentNotNull(owner, "owner");
      QUAREVIAUtils.VerifyArgumentNotNull(initialEntry, "initialEntry");
      // The window is always opened with length 50, width 200 and commitOnTab false. This ignores
      // the horizontalAlign, verticalAlign, margin and commitOnTab arguments passed in.
      SymbolEntryIC.Show(owner, anchorPoint, initialEntry, 50, 200, false, processSymbolEntry, allowLowerCase, _symbolAutosuggestProvider);
    }

    /// <summary>
    /// Arguments are only validated here. This controller keeps no history, so a resolution result
    /// is not stored.
    /// </summary>
    public void SymbolResolutionStatus(string originalEntry, bool resolved, string symbolPartOfEntry)
    {
      QUAREVIAUtils.VerifyArgumentNotNull(originalEntry, "originalEntry");
      QUAREVIAUtils.VerifyArgumentNotNull(symbolPartOfEntry, "symbolPartOfEntry");
    }

    public string AddOrUpdate(string originalEntry)
    {
      return originalEntry;
    }

    public string LastSymbol
    {
      get { return string.Empty; }
    }

    public NoHistorySymbolEntryController(QUAREVIA.Framework.UI.SymbolEntryIC.SymbolAutosuggest.ISymbolAutosuggestProvider symbolAutosuggestProvider = null)
    {
      _symbolAutosuggestProvider = symbolAutosuggestProvider;
    }

    private readonly QUAREVIA.Framework.UI.SymbolEntryIC.SymbolAutosuggest.ISymbolAutosuggestProvider _symbolAutosuggestProvider;
  }

  /// <summary>
  /// Provides the logic to enter and show a symbol
  /// </summary>
  public class SymbolEntryIC : OverlayWindow
  {
    private Label _symbolLabel;
    private QUAREVIA.Framework.UI.Controls.Autosuggest.AutosuggestTextEdit _textBoxEntry;
    private Size _default;
    private bool _reposition;

    private readonly int _maxWidth;
    private readonly int _maxLength;
    private int _minWidth;

    private SymbolEntryResultDelegate _processResult;
    private IntPtr _parentHandle;
    private WatchNativeWindow _watch;
    private Keys _modifierKeysOnClose;
    private System.ComponentModel.IContainer components;

    /// <summary>
    /// Gets the maximum length of the symbol that will be entered.
    /// </summary>
    public int MaxLength
    {
      [DebuggerStepThrough]
      get { return _maxLength; }
    }

    /// <summary>
    /// Gets the requested maximum width of the symbol entry window.
    /// </summary>
    public int MaxWidth
    {
      [DebuggerStepThrough]
      get { return _maxWidth; }
    }

    /// <summary>
    /// The symbol text indicated by the user.
    /// </summary>
    public string Symbol
    {
      [DebuggerStepThrough]
      get { return _textBoxEntry.Text; }
    }

    // Singleton to hold requested information for SymbolEntry.
    private static SymbolEntryIC _symbolEntryIC;

    /// <summary>
    /// Hidden SymbolEntryIC constructor.
    /// </summary>
    internal SymbolEntryIC()
      : this(String.Empty, DEFAULT_MAX_LENGTH, DEFAULT_MAX_WIDTH)
    {
    }

    /// <summary>
    /// Hidden, overloaded SymbolEntryIC constructor.
    /// </summary>
    /// <param name="initialEntry"></param>
    /// <param name="maxLength"></param>
    /// <param name="maxWidth"></param>
    /// <param name="symbolAutosuggestProvider"></param>
    internal SymbolEntryIC(string initialEntry, int maxLength, int maxWidth, SymbolAutosuggest.ISymbolAutosuggestProvider symbolAutosuggestProvider = null)
      : base(9, true, false)
    {
      // maxLength must be within 1..50. maxWidth must be at least 77 and narrower than the primary
      // screen's working area, or construction fails.
      var screenWidth = Screen.PrimaryScreen.WorkingArea.Width;
      QUAREVIAUtils.VerifyArgument(maxLength > 0 && maxLength <= DEFAULT_MAX_LENGTH,
        "{0} < maxLength <= {1}", 0, DEFAULT_MAX_LENGTH);
      QUAREVIAUtils.VerifyArgument(maxWidth >= DEFAULT_MIN_WIDTH && maxWidth < screenWidth,
        "{0} <= maxWidth < {1}", DEFAULT_MIN_WIDTH, screenWidth);

      InitializeComponent();

      _maxLength = maxLength;
      _maxWidth = maxWidth;

      createControls(symbolAutosuggestProvider);

      startSymbolEntry(initialEntry);
    }

    /// <summary>
    /// This method is used to show up the symbol entry  window.
    /// </summary>
    /// <param name="parent"> The parent of the symbol entry window.</param>
    /// <param name="anchorPoint">Determines where the window shall show up.</param>
    /// <param name="initialEntry"> The symbol indicated by other means such as keyboard shortcuts.</param>
    /// <param name="maxLength"> Maximum length of the entered symbol.</param>
    /// <param name="maxWidth"> Maximum width of the symbol entry window.</param>
    /// <param name="commitOnTab"> True if Tab acts Enter key.</param>
    /// <param name="allowLowerCase"> True if lower case is allowed.</param>
    /// <param name="processResult"> The delegate procedure, which will process the entered symbol</param>
    public static void Show(IWin32Window parent, Point anchorPoint, string initialEntry, 
                            int maxLength, int maxWidth, bool commitOnTab, SymbolEntryResultDelegate processResult, 
                            bool allowLowerCase = false, SymbolAutosuggest.ISymbolAutosuggestProvider symbolAutosuggestProvider = null)
    {
      string entryType;

      // With lower case allowed, holding Shift alone lower-cases the initial entry. Any other
      // modifier state upper-cases it.
      if (!allowLowerCase)
      {
        entryType = initialEntry.ToUpper();
      }
      else
      {
        if (ModifierKeys == Keys.Shift)
          entryType = initialEntry.ToLower();
        else
          entryType = initialEntry.ToUpper();

      }

      // Double-checked creation of the single shared window. The check inside the lock repeats the
      // first one, because another caller may have created the window in between.
      if (_symbolEntryIC == null || _symbolEntryIC.IsDisposed)
      {
        lock (_syncObject)
        {
          if (_symbolEntryIC == null || _symbolEntryIC.IsDisposed)
          {
            // Create singleton
            _symbolEntryIC = new SymbolEntryIC(entryType, maxLength, maxWidth, symbolAutosuggestProvider);
            _symbolEntryIC._watch = new WatchNativeWindow(_symbolEntryIC, IntPtr.Zero);
            // Properties are set before Show, because showing can run layout and activation code
            // that reads AnchorPoint and _parentHandle.
            _symbolEntryIC.reinitializeProperties(parent, anchorPoint, commitOnTab, allowLowerCase, processResult);

            try
            {
              // Show will activate and show the symbol entry by calling Focus()
              _symbolEntryIC.Show(parent);
            }
            catch (ObjectDisposedException)
            {
              // If showing fails with ObjectDisposedException, the close path still runs, so the
              // result delegate is invoked and the singleton is cleared.
              if (_symbolEntryIC != null)
                _symbolEntryIC.processSymbolEntryClosed();
            }
            return;
          }

          // Reached when another caller created the window between the two checks. That window
          // gets the new settings, and the entry is appended to its text.
          alterSymbolEntryProperties(parent, anchorPoint, entryType, commitOnTab, allowLowerCase, processResult);
        }
      }
      else
      {
        // The object is not disposed, so alter its properties.
        lock (_syncObject)
        {
          alterSymbolEntryProperties(parent, anchorPoint, entryType, commitOnTab, allowLowerCase, processResult);
        }
      }
    }

    /// <summary>
    /// This procedure overrides the base class. It repositions the symbol entry window.
    /// </summary>
    protected override void Reposition()
    {
      textBoxEntryTextChanged(_textBoxEntry, EventArgs.Empty);
    }

    /// <summary>
    /// The form has been closed
    /// </summary>
    /// <param name="e">Form closed optional arguements</param>
    protected override void OnFormClosed(FormClosedEventArgs e)
    {
      base.OnFormClosed(e);
      processSymbolEntryClosed();
    }

    /// <summary>
    /// Process command keys
    /// </summary>
    /// <param name="msg">Message to process</param>
    /// <param name="keyData">Optional keyboard arguements</param>
    /// <returns>Return message process successfuly</returns>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
      // Check for the Shift-Insert key combination, requesting a paste operation
      if (keyData == (Keys.Insert | Keys.Shift))
      {
        _textBoxEntry.Paste();
        return true;
      }
      // Check for the Control-Insert key combination, requesting a copy operation
      if (keyData == (Keys.Insert | Keys.Control))
      {
        _textBoxEntry.Copy();
        return true;
      }
      // Pass other key presses (including tab) to the parent class
      return base.ProcessCmdKey(ref msg, keyData);
    }

    /// <summary>
    /// Alter symbolEntry properties. If we already have an open SymbolEntry window and
    /// a request to adjust something is made and the SymbolEntry window has not been
    /// completed yet, we need to adjust its properties by dispatching this method.
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="anchorPoint"></param>
    /// <param name="initialEntry"></param>
    /// <param name="commitOnTab"></param>
    /// <param name="allowLowerCase"></param>
    /// <param name="processResult"></param>
    private static void alterSymbolEntryProperties(IWin32Window parent, Point anchorPoint, string initialEntry, bool commitOnTab, bool allowLowerCase, SymbolEntryResultDelegate processResult)
    {
      _symbolEntryIC.reinitializeProperties(parent, anchorPoint, commitOnTab, allowLowerCase, processResult);
      // The new entry is appended, not assigned, so keystrokes made while the window was already
      // open are added to the symbol in progress.
      _symbolEntryIC._textBoxEntry.Text += initialEntry;
      _symbolEntryIC._textBoxEntry.Focus();
    }

    /// <summary>
    /// Reinitialize Properties
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="anchorPoint"></param>
    /// <param name="commitOnTab"></param>
    /// <param name="allowLowerCase"></param>
    /// <param name="processResult"></param>
    private void reinitializeProperties(IWin32Window parent, Point anchorPoint, bool commitOnTab, bool allowLowerCase, SymbolEntryResultDelegate processResult)
    {
      _symbolEntryIC.CommitOnTab = commitOnTab;
      _symbolEntryIC.AnchorPoint = anchorPoint;
      _symbolEntryIC._processResult = processResult;
      _symbolEntryIC._parentHandle = parent.Handle;

      if (allowLowerCase)
      {
        _symbolEntryIC._textBoxEntry.Properties.CharacterCasing = CharacterCasing.Normal;
      }
      else
      {
        _symbolEntryIC._textBoxEntry.Properties.CharacterCasing = CharacterCasing.Upper;
      }

#pragma warning disable 618
      // InvertCharacterCasing follows allowLowerCase. Warning 618 is suppressed around this
      // obsolete member.
      _symbolEntryIC._textBoxEntry.Properties.InvertCharacterCasing = allowLowerCase;
#pragma warning restore 618
    }

    /// <summary>
    /// The form has been activated
    /// </summary>
    /// <param name="e">Activation arguments</param>
    protected override void OnActivated(EventArgs e)
    {
      base.OnActivated(e);

      // This is not all that secure, but there isn't a really good way to be sure this is
      // not yet closed.  Even singlets that are not yet closed can create a problem, so
      // as a quick test, don't call these, IF the singleton object does not exist.
      if (_symbolEntryIC == null)
        return;

      // WatchWindow object is already created when the SymbolEntryIC class instance is created
      // that is no handle is really assigned. This is happens when we require the SymbolEntryIC
      // window to move with its parent window. Watch for the hierarchy of this symbol entry
      // IC window.
      IntPtr parent = _symbolEntryIC._parentHandle;

      // The watcher first hooks the direct parent. It then climbs GetParent and re-hooks the first
      // ancestor with the WS_EX_MDICHILD extended style, so the popup reacts to that MDI child
      // closing or being switched away.
      if (parent != IntPtr.Zero)
      {
        _symbolEntryIC._watch.ReleaseHandle();
        _symbolEntryIC._watch.AssignHandle(parent);

        while (parent != IntPtr.Zero)
        {
          // 0x40 is WS_EX_MDICHILD
          if (((long)Win32.GetWindowLong(parent, Win32.GWL_EXSTYLE) & 0x40L) == 0x40L)
          {
            _symbolEntryIC._watch.ReleaseHandle();
            _symbolEntryIC._watch.AssignHandle(parent);
            break;
          }

          parent = Win32.GetParent(parent);
        }
      }
    }

    /// <summary>
    /// A key has been pressed
    /// </summary>
    /// <param name="e">Keyboard arguements</param>
    protected override void OnKeyDown(KeyEventArgs e)
    {
      // The modifiers of the last key press are stored here and passed to the result delegate when
      // the window closes.
      _modifierKeysOnClose = e.Modifiers;

      // While the suggestion list is open, Tab is swallowed and Enter is left to the list, so
      // neither key reaches the base handling that closes the overlay.
      if (_textBoxEntry.IsPopupOpen)
      {
        switch (e.KeyData)
        {
          case Keys.Tab:
            e.Handled = true;
            return;
          case Keys.Enter:
            return;
        }
      }

      base.OnKeyDown(e);
    }

    /// <summary>
    /// The SymbolEntry window is deactivated. We need to release the handle of the parent
    /// window we are watching
    /// </summary>
    /// <param name="e">Symbol entry activation arguments</param>
    protected override void OnDeactivate(EventArgs e)
    {
      // The parent hook is dropped on deactivation. OnActivated hooks it again the next time the
      // window is activated.
      if (_symbolEntryIC != null && _symbolEntryIC._watch != null)
        _symbolEntryIC._watch.ReleaseHandle();

      base.OnDeactivate(e);
    }

    /// <summary>
    /// Process the results of the symbol entry window being closed
    /// </summary>
    private void processSymbolEntryClosed()
    {
      // WM_ACTIVATE with wParam 1 goes to the previously active window. The watcher clears
      // ActivatedHandle before closing on WM_CLOSE or WM_MDIACTIVATE, so no message is posted in
      // those cases.
      if (ActivatedHandle != IntPtr.Zero)
      {
        // It is necessary to post a WM_ACTIVATE notification since there is no guarantee that the
        // target window received one.
        Win32.PostMessage(ActivatedHandle, Win32.WM_ACTIVATE, new IntPtr(1), IntPtr.Zero);
      }

      var handler = _processResult;

      if (handler != null)
      {
        try
        {
          // The delegate receives the dialog result, the current text and the modifiers of the
          // last key. An exception it throws is reported rather than rethrown, so cleanup below
          // still runs.
          handler(DialogResult, _textBoxEntry.Text, _modifierKeysOnClose);
        }
        catch (Exception ex)
        {
          EventsHelper.ReportDelegateInvocationError(handler, ex);
        }
      }

      // The handler is cleared before disposal so it runs at most once per window, even if the
      // close path is entered again.
      _processResult = null;

      if (_symbolEntryIC != null)
      {
        _symbolEntryIC.Dispose();
        _symbolEntryIC = null;
      }
    }

    /// <summary>
    /// The symbol entry text box has received the focus.  Move the cursor to the end.
    /// </summary>
    private void textBoxEntryGotFocus(object sender, EventArgs e)
    {
      // The caret goes to the end with no selection, so typing extends the entry instead of
      // replacing it.
      _textBoxEntry.Select(_textBoxEntry.Text.Length, 0);
    }

    /// <summary>
    /// The symbol entry popup has been closed
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="a"></param>
    private void textBoxEntryPopupClosed(object sender, DevExpress.XtraEditors.Controls.ClosedEventArgs a)
    {
      switch (a.CloseMode)
      {
        // Closing the suggestion list normally commits the overlay as if Enter were pressed.
        // Cancelling closes it as Escape. Other close modes leave the overlay open.
        case DevExpress.XtraEditors.PopupCloseMode.Normal:
          CloseOverlayWindow(Keys.Enter);
          break;
        case DevExpress.XtraEditors.PopupCloseMode.Cancel:
          CloseOverlayWindow(Keys.Escape);
          break;
      }
    }

    /// <summary>
    /// Starts the symbol entry window
    /// </summary>
    /// <param name="initialEntry">Initial symbol entry data</param>
    private void startSymbolEntry(string initialEntry)
    {
      if (!string.IsNullOrEmpty(initialEntry))
      {
        // Initial text is cut to _maxLength. With a length of 50 and an entry of 60 characters,
        // only the first 50 are kept.
        _textBoxEntry.Text = initialEntry.Substring(0, Math.Min(initialEntry.Length, _maxLength));
        _textBoxEntry.Focus();
        _textBoxEntry.ShowPopup();
      }
    }

    /// <summary>
    /// Create child control for the symbol entry window
    /// </summary>
    private void createControls(SymbolAutosuggest.ISymbolAutosuggestProvider symbolAutosuggestProvider)
    {
      SuspendLayout();

      _symbolLabel = new Label
      {
        AutoSize = true,
        Text = "Symbol:",
        Font = new Font(@"Tahoma", 11, FontStyle.Regular, GraphicsUnit.Pixel),
        Location = new Point(4, 5),
        Margin = new Padding(0)
      };
      Controls.Add(_symbolLabel);

      _textBoxEntry = new QUAREVIA.Framework.UI.Controls.Autosuggest.AutosuggestTextEdit
      {
        BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder,
        Font = _symbolLabel.Font,
        Margin = new Padding(0),
        Text = String.Empty
      };

      _textBoxEntry.Properties.MaxLength = _maxLength;
      _textBoxEntry.Properties.AllowHtmlDraw = DevExpress.Utils.DefaultBoolean.True;

      if (symbolAutosuggestProvider != null)
      {
        _textBoxEntry.Properties.AutosuggestManager = symbolAutosuggestProvider.GetAutosuggestManager();
        _textBoxEntry.Properties.CommandItems.AddRange(symbolAutosuggestProvider.CreateCommandItems());
      }

      _textBoxEntry.TextChanged += textBoxEntryTextChanged;
      _textBoxEntry.GotFocus += textBoxEntryGotFocus;
      _textBoxEntry.Closed += textBoxEntryPopupClosed;

      Controls.Add(_textBoxEntry);

      // Adjust size of the window

      var symbolLabelWidth = _symbolLabel.Width;

      _symbolLabel.AutoSize = false;
      _symbolLabel.Size = new Size(symbolLabelWidth + _symbolLabel.Location.X, _textBoxEntry.Height);

      ResumeLayout();

      // _default keeps the designer's size (InitializeComponent) before the first layout pass sets
      // the height from it; _minWidth is the text box width after that pass (0 during it).
      _default = Size;
      textBoxEntryTextChanged(_textBoxEntry, EventArgs.Empty);

      _minWidth = _textBoxEntry.Width;
    }

    /// <summary>
    /// Update the symbol entry window width
    /// </summary>
    /// <param name="sender">The text box being acted on.</param>
    /// <param name="e">Event arguments</param>
    private void textBoxEntryTextChanged(object sender, EventArgs e)
    {
      var proposedTextBoxSize = getProposedTextBoxSize(0);
      // Window width is the text width plus the label width plus three label margins (3 * 4 = 12).
      // Reaching _maxWidth switches to the two-row layout through _reposition.
      int proposedWindowWidth = proposedTextBoxSize.Width + 3 * _symbolLabel.Location.X + _symbolLabel.Width;

      if (proposedWindowWidth >= _maxWidth)
      {
        proposedWindowWidth = _maxWidth;
        _reposition = true;
      }
      else
        _reposition = false;

      updateLayout(proposedWindowWidth);
    }

    /// <summary>
    /// Update the layout of the window
    /// </summary>
    /// <param name="proposedWindowWidth"></param>
    private void updateLayout(int proposedWindowWidth)
    {
      SuspendLayout();

      // The width never drops below the size recorded after the first layout, so short text does
      // not shrink the window.
      Width = (proposedWindowWidth > _default.Width) ? proposedWindowWidth : _default.Width;

      // In the single-row layout the text box sits right of the label at the default height. In
      // the two-row layout it moves under the label, spans the width less both side margins, and
      // the height grows to fit the wrapped text.
      if (!_reposition)
      {
        _textBoxEntry.Location = new Point(_symbolLabel.Location.X + _symbolLabel.Width, _symbolLabel.Location.Y + _symbolLabel.Margin.Top);
        _textBoxEntry.Width = Width - 3 * _symbolLabel.Location.X - _symbolLabel.Width;
      }
      else
      {
        _textBoxEntry.Location = new Point(_symbolLabel.Location.X, _symbolLabel.Location.Y + _symbolLabel.Height);
        _textBoxEntry.Width = Width - 2 * _textBoxEntry.Location.X;
      }

      var proposedTextBoxSize = getProposedTextBoxSize(_textBoxEntry.Width);

      _textBoxEntry.Height = proposedTextBoxSize.Height;

      if (_reposition)
      {
        Height = _textBoxEntry.Location.Y + _textBoxEntry.Height + _symbolLabel.Location.Y;
      }
      else
      {
        Height = _default.Height;
      }

      // The window is centred horizontally on the anchor and placed Padding.Top (5) below it. With
      // anchor X 500 and Width 120, the left edge is 440.
      var point = new Point(AnchorPoint.X - Width / 2, AnchorPoint.Y + Padding.Top);
      var screen = Screen.FromPoint(point);

      // The window is clamped to the working area of the screen holding the proposed point. If it
      // is wider than the working area, Right - Width wins over Left.
      point.X = Math.Min(Math.Max(screen.WorkingArea.Left, point.X), screen.WorkingArea.Right - Width);
      point.Y = Math.Max(screen.WorkingArea.Top, point.Y);

      // If the window would run past the bottom of the working area, it is shifted up so its
      // bottom edge meets the bottom. Its top may then sit above the anchor.
      if (point.Y + Height > screen.WorkingArea.Bottom)
        point = new Point(point.X, screen.WorkingArea.Bottom - Height);

      Location = point;

      ResumeLayout();
    }

    /// <summary>
    /// Calculates width of text box button(s)
    /// </summary>
    /// <returns></returns>
    private int getTextBoxEntryButtonsWidth()
    {
      int buttonsWidth = 0;
      foreach (DevExpress.XtraEditors.Controls.EditorButton button in _textBoxEntry.Properties.Buttons)
      {
        if (button.Visible)
        {
          //add button width iff > SymbolTextBox height, otherwise add button height regardless of width
          var buttonWidth = button.Width;
          // Each visible button counts as at least the text box height, so narrow buttons are
          // treated as square.
          buttonsWidth += Math.Max(buttonWidth, _textBoxEntry.Height);
        }
      }
      return buttonsWidth;
    }

    /// <summary>
    /// Retrieves the dimensions of the text box based on the window width
    /// </summary>
    /// <param name="width">The requested width of the text box</param>
    /// <returns>Proposed text box size</returns>
    private Size getProposedTextBoxSize(int width)
    {
      Size proposedTextBoxSize;
      using (var graphics = _textBoxEntry.CreateGraphics())
      {
        var text = _textBoxEntry.Text;
        // Width 0 measures the text on a single line. A positive width lets MeasureString wrap the
        // text within it, and that wrapped height is used in the two-row layout.
        var sizeWithoutPadding = (width == 0) ? graphics.MeasureString(text, _textBoxEntry.Font) : graphics.MeasureString(text, _textBoxEntry.Font, width);
        // The trailing "W" reserves room for the caret after the last character, so the box widens
        // before the text reaches its edge.
        text += @"W"; // add in a pad for better estimation when cursor is at the end of the line, when at the end also
        var sizeWithPadding = (width == 0) ? graphics.MeasureString(text, _textBoxEntry.Font) : graphics.MeasureString(text, _textBoxEntry.Font, width);

        var proposedWidth = (int)Math.Round((Math.Max(sizeWithPadding.Width, _minWidth)));
        // The smaller of the two heights is used, so the extra "W" cannot add a wrapped line. If
        // the plain text measures 0 high, the padded height is used instead.
        var proposedHeight = (sizeWithoutPadding.Height > 0) ? (int)Math.Round((Math.Min(sizeWithPadding.Height, sizeWithoutPadding.Height))) : (int)sizeWithPadding.Height;

        proposedWidth += getTextBoxEntryButtonsWidth();

        proposedTextBoxSize = new Size(proposedWidth, proposedHeight);
      }
      return proposedTextBoxSize;
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        _textBoxEntry.TextChanged -= textBoxEntryTextChanged;

        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private static readonly object _syncObject = new Object();

    #region Component Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      SuspendLayout();
      AutoScaleMode = AutoScaleMode.None;
      BackColor = Color.White;
      ForeColor = Color.Black;
      ClientSize = new Size(DEFAULT_MIN_WIDTH, 24);
      Name = "SymbolEntryIC";
      Padding = new Padding(0, 5, 0, 0);
      Text = @"SymbolEntryIC";
      ResumeLayout(false);
    }

    #endregion

    private const int DEFAULT_MIN_WIDTH = 77;
    private const int DEFAULT_MAX_WIDTH = 200;
    private const int DEFAULT_MAX_LENGTH = 50;
  }

  public sealed class WatchNativeWindow : NativeWindow
  {
    private readonly OverlayWindow _overlay;

    public WatchNativeWindow(OverlayWindow overlay, IntPtr parentHandle)
    {
      QUAREVIAUtils.VerifyArgumentNotNull(overlay, "overlay");

      _overlay = overlay;
      AssignHandle(parentHandle);
    }

    protected override void WndProc(ref Message m)
    {
      // The parent's own handling runs first, then the overlay closes as if Escape were pressed.
      base.WndProc(ref m);

      switch (m.Msg)
      {
        case 0x0010: // WM_CLOSE
        {
          doCloseOverlayWindow();
        }
        break;

        case 0x0222: // WM_MDIACTIVATE
        {
          doCloseOverlayWindow();

          // On an MDI switch, the frame of the child losing activation (wParam) is drawn inactive
          // and the frame of the child gaining it (lParam) is drawn active.
          Win32.SendMessage(m.WParam, Win32.WM_NCACTIVATE, Win32.FALSE, IntPtr.Zero);
          Win32.SendMessage(m.LParam, Win32.WM_NCACTIVATE, Win32.TRUE, IntPtr.Zero);
        }
        break;
      }
    }

    private void doCloseOverlayWindow()
    {
      _overlay.ActivatedHandle = IntPtr.Zero;
      _overlay.CloseOverlayWindow(Keys.Escape);
    }
  }
}

namespace QUAREVIA.Framework.UI.SymbolEntryIC.Properties
{
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    internal class SymbolAutosuggestResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal SymbolAutosuggestResources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("QUAREVIA.Framework.UI.SymbolEntryIC.Properties.SymbolAutosuggestResources", typeof(SymbolAutosuggestResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string AddMultipleMonths {
            get {
                return ResourceManager.GetString("AddMultipleMonths", resourceCulture);
            }
        }
        
        internal static string Formula {
            get {
                return ResourceManager.GetString("Formula", resourceCulture);
            }
        }
        
        internal static string SymbolSearchEmptyTerm {
            get {
                return ResourceManager.GetString("SymbolSearchEmptyTerm", resourceCulture);
            }
        }

        internal static string SymbolSearchNonEmptyTermFormat {
            get {
                return ResourceManager.GetString("SymbolSearchNonEmptyTermFormat", resourceCulture);
            }
        }
  }
}

namespace QUAREVIA.Framework.UI.SymbolEntryIC.SymbolAutosuggest
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Threading;

  using QUAREVIA.Framework.Core.Utility;
  using QUAREVIA.Framework.UI.Controls.Autosuggest;

  /// <summary>
  /// Symbol entry which doesn't have any formula/search items and can't be matched by any pattern. Holds only display text and
  /// identifier for autosuggest entries.
  /// </summary>
  internal sealed class MruSymbolEntry : SymbolEntry
  {
    private MruSymbolEntry(string[] fieldValues)
      : base(fieldValues)
    {
    }

    /// <summary>
    /// Create MRU symbol entry from string
    /// </summary>
    /// <param name="item">String item</param>
    /// <returns>SymbolEntry</returns>
    public static MruSymbolEntry CreateEntry(string item)
    {
      // Only the Symbol field is set. All other field slots stay null.
      string[] fieldValues = new string[SymbolEntry.FieldsInfo.Count];
      fieldValues[(int)SymbolEntryField.Symbol] = item;
      return new MruSymbolEntry(fieldValues);
    }

    /// <summary>
    /// Calculate and return display words.
    /// </summary>
    /// <returns>Autosuggest entry words to display.</returns>
    protected override SymbolEntryWord[] GetDisplayWords()
    {
      return GetFieldValueWords(SymbolEntryField.Symbol).ToArray();
    }
  }

  /// <summary>
  /// The field descriptor of symbol entry which is used to read/compose
  /// symbol entry data.
  /// </summary>
  internal sealed class SymbolEntryFieldInfo
  {
    public SymbolEntryFieldInfo(SymbolEntryField field, string name, bool mandatory = false)
    {
      Field = field;
      Name = QUAREVIAUtils.EnsureArgumentNotNullOrEmpty(name, "name");
      Mandatory = mandatory;
    }

    /// <summary>
    /// Field ID
    /// </summary>
    public SymbolEntryField Field { get; private set; }

    /// <summary>
    /// Field name
    /// </summary>
    public string Name { get; private set; }

    /// <summary>
    /// Indicates if field is mandatory to construct full symbol entry data
    /// </summary>
    public bool Mandatory { get; private set; }
  }

  /// <summary>
  /// This class matches autosuggest items. Use Matches method to search autosuggest items with specified search term.
  /// </summary>
  internal class AutosuggestItemMatcher
  {
    private readonly IEnumerable<SymbolEntry> _entries;

    public AutosuggestItemMatcher(IEnumerable<SymbolEntry> entries)
    {
      QUAREVIAUtils.VerifyArgumentNotNull(entries, "entries");
      _entries = entries;
    }

    /// <summary>
    /// Text markup used to highlight the text of item when it is displayed as autosuggestion.
    /// </summary>
    public AutosuggestItemMarkup DefaultMarkup { get; set; }

    /// <summary>
    /// Return items whose text/value matches specified terms. If searchTerms parameter contains of zero words,
    /// the first itemCount items will be returned with no any distinct formatting rules.
    /// </summary>
    /// <param name="searchTerms">Words to find</param>
    /// <param name="itemCount">Max count of items to return</param>
    /// <param name="cancellationToken">Cancellation token</param>
    /// <exception cref="OperationCanceledException">Thrown when calculation of the matched items is cancelled</exception>
    /// <returns>Matches</returns>
    public AutosuggestTextItem[] Matches(string searchTerms, int itemCount, CancellationToken cancellationToken)
    {
      QUAREVIAUtils.VerifyArgument((itemCount > 0), "Requested max search results count must be positive");

      var userWords = WordSplitter.Split(searchTerms, true).ToList();

      // An empty or blank search returns the first itemCount entries in their stored order, with
      // no highlighting.
      if (userWords.Count == 0)
      {
        // Just return first items sequentially
        return _entries.Take(itemCount).Select(item => new AutosuggestTextItem(item.GetValueFieldValue(), item.DisplayText, DefaultMarkup)).ToArray();
      }

      // Sort user words to find more accurate match
      // If a word is a prefix of another word then longer one must go first
      userWords.Sort((s1, s2) => String.Compare(s2, s1, StringComparison.OrdinalIgnoreCase));

      var matches = new List<AutosuggestTextItem>();

      foreach (var entry in _entries)
      {
        // Checked once per entry, so a cancelled search throws OperationCanceledException between
        // entries rather than returning partial results.
        cancellationToken.ThrowIfCancellationRequested();

        Dictionary<SymbolEntryWord, string> matchingEntryWords;
        if (isEntryMatch(userWords, entry, out matchingEntryWords))
        {
          matches.Add(createAutosuggestTextItem(entry, matchingEntryWords));

          // itemCount counts down only on a match and is checked after every entry. The loop stops
          // once that many matches have been collected, or when the entries run out.
          --itemCount;
        }

        if (itemCount == 0) break;
      }

      return matches.ToArray();
    }

    /// <summary>
    /// Each user word must claim a different searchable entry word that starts with it. A second
    /// pass then marks any still-unclaimed entry words that some user word prefixes, so they are
    /// highlighted too. The out dictionary maps each claimed entry word to the user word that
    /// matched it.
    /// </summary>
    private static bool isEntryMatch(ICollection<string> userWords, SymbolEntry entry, out Dictionary<SymbolEntryWord, string> matchingEntryWords)
    {
      matchingEntryWords = new Dictionary<SymbolEntryWord, string>();

      var entryWords = entry.Words.Where(word => word.Searchable).ToArray();

      // For each word in user word list, try to find a match in entry words.
      // As user words are sorted in descending order, a longer word is matched before its prefix
      foreach (var userWord in userWords)
      {
        var found = false;
        foreach (var entryWord in entryWords)
        {
          // An entry word already claimed by an earlier (longer) user word is skipped, so two user
          // words never share one entry word. "a a" therefore needs two entry words beginning with
          // "a".
          if (matchingEntryWords.ContainsKey(entryWord)) continue;
          if (!isWordMatch(userWord, entryWord)) continue;

          matchingEntryWords.Add(entryWord, userWord);
          found = true;
          break;
        }
        // All user words must match
        if (!found) return false;
      }

      // Register remaining matching words in entry
      foreach (var userWord in userWords)
      {
        foreach (var entryWord in entryWords)
        {
          if (matchingEntryWords.ContainsKey(entryWord)) continue;
          if (!isWordMatch(userWord, entryWord)) continue;

          matchingEntryWords.Add(entryWord, userWord);
        }
      }

      // All user words match
      return true;
    }

    private static bool isWordMatch(string userWord, SymbolEntryWord entryWord)
    {
      // Only a prefix match counts. A user word found inside an entry word at a later position
      // does not match.
      return findUserWord(userWord, entryWord) == 0;
    }

    private static int findUserWord(string userWord, SymbolEntryWord entryWord)
    {
      return entryWord.Text.IndexOf(userWord, StringComparison.OrdinalIgnoreCase);
    }

    private AutosuggestTextItem createAutosuggestTextItem(SymbolEntry entry, Dictionary<SymbolEntryWord, string> matchingEntryWords)
    {
      var item = new AutosuggestTextItem(entry.GetValueFieldValue());

      foreach (var entryWord in entry.DisplayWords)
      {
        string token;
        if (matchingEntryWords.TryGetValue(entryWord, out token))
        {
          // Build fragments from highlighted and non-highlighted segments in this word (if any)
          foreach (var fragment in tokenizeWord(entryWord, token))
          {
            item.AddFragment(fragment);
          }
        }
        else
        {
          // Add a whole non-highlighted word
          var fragment = new AutosuggestItemFragment(entryWord.Text, DefaultMarkup);
          item.AddFragment(fragment);
        }
      }

      return item;
    }

    /// <summary>
    /// Splits a word into up to three fragments: the text before the token, the token highlighted,
    /// and the text after it. With the word "MSFT" and the token "ms", index is 0, so this yields
    /// "MS" highlighted followed by "FT". If the token is not found, the whole word is returned
    /// unhighlighted.
    /// </summary>
    private IEnumerable<AutosuggestItemFragment> tokenizeWord(SymbolEntryWord word, string token)
    {
      var index = findUserWord(token, word);

      if (index < 0)
      {
        yield return new AutosuggestItemFragment(word.Text, DefaultMarkup);
        yield break;
      }

      if (index > 0)
      {
        yield return new AutosuggestItemFragment(word.Text.Substring(0, index), DefaultMarkup);
      }

      // Substring uses token.Length, so this relies on the token sitting wholly inside the word.
      // That holds whenever IndexOf found it at or after index.
      yield return new AutosuggestItemFragment(word.Text.Substring(index, token.Length),
        DefaultMarkup | AutosuggestItemMarkup.Highlighted);

      if (index + token.Length < word.Text.Length)
      {
        yield return new AutosuggestItemFragment(word.Text.Substring(index + token.Length), DefaultMarkup);
      }
    }
  }
}
