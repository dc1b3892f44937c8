using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.BrandingContract;
using QUAREVIA.Framework.UI.Controls.Utility;
using QUAREVIA.News.System.SplashScreen.UI.Controls.AdvertisementPane;
using QUAREVIA.News.System.SplashScreen.UI.Controls.Properties;
using QUAREVIA.News.System.SplashScreen.UI.Controls.VisualComponents;
using QUAREVIA.News.System.SplashScreen.UI.ControlsContract;
using QUAREVIA.News.Utility;
using Image = QUAREVIA.News.System.SplashScreen.UI.Controls.VisualComponents.Image;
using Label = QUAREVIA.News.System.SplashScreen.UI.Controls.VisualComponents.Label;

namespace QUAREVIA.News.System.SplashScreen.UI.Controls.Controls
{
    public sealed class SplashScreenControl: UserControl, ISplashView
    {
        // Constants declaration
        private static readonly Point BOTTOM_LINES_POSITION = new Point(30, 360);

        /// <summary>
        /// The default Y of 328 is raised by BOTTOM_LINES_HEIGHT to 315 when the powered-by logo is
        /// shown; Y 122 is used once a content layout replaces the large logo.
        /// </summary>
        private static readonly Point CONNECTING_TO_LABEL_POSITION_DEFAULT = new Point(30, 328);
        private static readonly Point CONNECTING_TO_LABEL_POSITION_NEWS = new Point(30, 122);

        /// <summary>
        /// The headline pane spans Y 155 to 358, just above the version line at Y 360; the
        /// advertisement pane shares that band but covers the full 650-pixel width from X 0.
        /// </summary>
        private static readonly PointF HEADLINE_PANE_LOCATION = new PointF(30f, 155f);
        private static readonly SizeF HEADLINE_PANE_SIZE = new SizeF(590f, 203f);

        private static readonly Point ADVERTISEMENT_PANE_LOCATION = new Point(0, 155);
        private static readonly Size ADVERTISEMENT_PANE_SIZE = new Size(650, 203);

        /// <summary>
        /// The first placeholder takes the host and the second the status; both start empty, so the
        /// initial text is "Connecting to Host   .. ".
        /// </summary>
        private const string CONNECTING_TO = "Connecting to Host {0}  .. {1}";
        /// <summary>
        /// Fixed accessible names are used because the displayed text changes with every host,
        /// status or version update.
        /// </summary>
        private const string CONNECTING_TO_ACC_TEXT = "Connecting to Host";

        private const string SOFTWARE_VERSION = "Software version {0}";
        private const string SOFTWARE_VERSION_ACC_TEXT = "Software version"; 
        
        private const string CONTACT_TEXT = "Contact Us";
        private const string TERMS_OF_USE_TEXT = "Term of Use";
        
        /// <summary>
        /// TEXT_MARGIN is the left inset of the text lines and the right margin of the revision
        /// label's width.
        /// </summary>
        private const int TEXT_MARGIN = 30;
        private const int IMAGES_MARGIN = 12;
        private const int NEWS_LAYOUT_PRODUCT_LOGO_MARGIN = 5;

        /// <summary>
        /// Pulls the web-links label 2 pixels left of the X computed from the hold-shift label.
        /// </summary>
        private const int WEB_LINKS_TEXT_CORRECTION = 2;
        private const int BOTTOM_LINES_HEIGHT = 13;
        private const string GENERAL_INFO_TEXT = "Additional Copyright information available in the About Box.";
        private const string HOLD_SHIFT_LABEL_TEXT = "Hold Shift Key Down for a New Page";

        // Data members
        private readonly VisualComponentContainer _stateDecorator;

        /// <summary>
        /// The labels are created in initDefaultLayout, so they are null until the constructor's
        /// layout call has run.
        /// </summary>
        private Label _connectingToLabel;

        private Label _versionLabel;

        private Label _revisionLabel;

        private Label _copyrightLabel;

        private Label _generalInfoLabel;

        private Label _holdShiftLabel;

        /// <summary>
        /// Created only by the first ShowHeadlines call; it stays null before that, which
        /// CreateAccessibilityInstance checks.
        /// </summary>
        private Label _newsProvidedByLabel;

        /// <summary>
        /// Created only when branding asks for web links; otherwise null, which
        /// ShowMessageToHoldShift and CreateAccessibilityInstance check.
        /// </summary>
        private LinkLabel _webLinksLabel;

        /// <summary>
        /// Null when branding supplies no product logo, so the layout methods check it before
        /// adding or removing.
        /// </summary>
        private Image _quareviaLogo;

        private Image _quareviaSmallLogo;

        private Image _quareviaPoweredByLogo;

        private readonly HeadlinePane _headlinePane;

        private readonly AdvertisementPane.AdvertisementPane _advertisementPane;

        /// <summary>
        /// Host and status are kept separately so that either update can rebuild the whole
        /// connecting-to string from both values.
        /// </summary>
        private string _hostText = string.Empty;

        private string _statusText = string.Empty;

        public SplashScreenControl()
        {
            // InitializeComponent sets the size to 650 x 425 first; initDefaultLayout later
            // positions everything from Width and Height.
            InitializeComponent();
            
            //for transparent background
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true);

            _stateDecorator = new VisualComponentContainer();
            // The pane starts hidden, and its Visible flag is what areHeadlinesHidden reads, so
            // the news layout is applied only on the first headlines.
            _headlinePane = new HeadlinePane(new RectangleF(HEADLINE_PANE_LOCATION, HEADLINE_PANE_SIZE))
            {
                Visible = false
            };

            // Created hidden and not added to Controls until an advertisement has loaded.
            _advertisementPane = new AdvertisementPane.AdvertisementPane
            {
                Bounds = new Rectangle(ADVERTISEMENT_PANE_LOCATION, ADVERTISEMENT_PANE_SIZE),
                Visible = false
            };
            BackgroundImage = BrandingHelper.Instance.SplashScreenBackgroundImage;
            // Runs last because it needs the size, the decorator and the branding image settings
            // already in place.
            initDefaultLayout();
        }

        #region ISplashView Members
        ushort ISplashView.MaxNumOfHeadlines
        {
            get { return _headlinePane.MaxNumOfHeadlines; }
        }
        #endregion

        #region ISplashView Methods
        void ISplashView.Close()
        {
            // Detaches the handlers attached by ShowAdvertisement so advertisement events no
            // longer change the layout once closing starts.
            _advertisementPane.AdvertisementLoaded -= onAdvertisementLoaded;
            _advertisementPane.AdvertisementError -= onAdvertisementError;
            // Without a parent form the control is not hosted in a window, so the failure is
            // logged and nothing is closed.
            if (ParentForm == null)
            {
                Log.Error("[{0}]: Cannot get the parent form.", GetType().Name);
                return;
            }

            ParentForm.Close();
        }

        void ISplashView.Show()
        {
            if (ParentForm == null)
            {
                Log.Error("[{0}]: Cannot get the parent form.", GetType().Name);
                return;
            }

            Log.Debug("[{0}]: Show", GetType().Name);
            ParentForm.Show();
            bringParentWindowToTop();
        }

        void ISplashView.ShowCurrentStatus(string statusText)
        {
            // The guarded status is stored so a later ShowCurrentHost call can rebuild the text
            // with it.
            _statusText = Guard.ArgumentNotNull(statusText, "statusText");
            // For example, host "alpha" and status "OK" give "Connecting to Host alpha  .. OK".
            _connectingToLabel.Text = string.Format(CONNECTING_TO, _hostText, _statusText);

            Invalidate();
        }

        void ISplashView.ShowHeadlines(IEnumerable<IVisualHeadline> headlines)
        {
            Guard.ArgumentNotNull(headlines, "headlines");

            // If first time -> change layout of form for showing headlines
            if (areHeadlinesHidden)
            {
                // The layout switch happens only when the pane is still hidden, because
                // initNewsLayout adds components and a handler each time it runs.
                initNewsLayout();
                Invalidate();
            }

            _headlinePane.SetHeadlines(headlines);
        }

        void ISplashView.ShowCurrentHost(string hostText)
        {
            // The host is not checked; string.Format turns a null host into empty text.
            _hostText = hostText;
            _connectingToLabel.Text = string.Format(CONNECTING_TO, _hostText, _statusText);

            Invalidate();
        }

        void ISplashView.ShowCopyrightYear(int copyrightYear)
        {
            // The branding format string receives the year as its only argument.
            _copyrightLabel.Text = string.Format(BrandingHelper.Instance.CopyrightNoticeFormat, copyrightYear);
            Invalidate();
        }

        void ISplashView.ShowCurrentZALLABEXVersion(string softwareVersion, string revisionDate)
        {
            Guard.ArgumentNotNull(softwareVersion, "softwareVersion");
            Guard.ArgumentNotNull(revisionDate, "revisionDate");

            _versionLabel.Text = string.Format(SOFTWARE_VERSION, softwareVersion);
            _revisionLabel.Text = revisionDate;

            // The revision text starts right after the version text: a version label at X 30
            // measuring 150 pixels puts the revision at X 180, and its maximum width becomes 650 -
            // 180 - 30 = 440.
            _revisionLabel.Location = new Point(_versionLabel.MeasureTextSize().Width + _versionLabel.Location.X, _revisionLabel.Location.Y);
            _revisionLabel.SetMaxWidth(Width - _revisionLabel.Location.X - TEXT_MARGIN);
                
            Invalidate();
        }

        void ISplashView.ShowMessageToHoldShift(bool show)
        {
            _holdShiftLabel.Visible = show;
            // The web-links label sits after the hold-shift text, so its position and leading
            // separator are rebuilt whenever that text appears or disappears.
            if (_webLinksLabel != null)
                updateWebLinksLabel(show);

            Invalidate();
        }

        void ISplashView.ShowAdvertisement(string url)
        {
            // Handlers are attached here rather than in the constructor, and Close detaches them
            // again.
            Guard.ArgumentNotNullOrEmpty(url, "url");
            _advertisementPane.AdvertisementLoaded += onAdvertisementLoaded;
            _advertisementPane.AdvertisementError += onAdvertisementError;
            _advertisementPane.ShowAdvertisement(url);
        }
        #endregion

        #region UserControl Methods
        /// <summary>
        /// Creates the accessibility object for this control.
        /// </summary>
        /// <returns>The accessibility object for this control.</returns>
        protected override global::System.Windows.Forms.AccessibleObject CreateAccessibilityInstance()
        {
            // The children reflect the labels that exist when this is called; optional labels
            // created later are not in the list.
            var children = new List<global::System.Windows.Forms.AccessibleObject>
            {
                // Only the connecting-to and version entries use fixed names; the others pass an
                // empty override and so report their live text.
                new LabelAcc(_connectingToLabel, this, "ConnectingTo", CONNECTING_TO_ACC_TEXT), 
                new LabelAcc(_versionLabel, this, "Version", SOFTWARE_VERSION_ACC_TEXT),
                new LabelAcc(_revisionLabel, this, "Revision", ""),
                new LabelAcc(_copyrightLabel, this, "Copyright", ""),
                new LabelAcc(_generalInfoLabel, this,  "GeneralInfo", ""),
                new LabelAcc(_holdShiftLabel, this, "HoldShift", "")
            };

            if (_newsProvidedByLabel != null)
                children.Add(new LabelAcc(_newsProvidedByLabel, this, "NewsProvidedBy", ""));

            if (_webLinksLabel != null)
                children.Add(_webLinksLabel.AccessibilityObject);

            // The optional web-links entry is the LinkLabel's own accessibility object, since it
            // is a real control.
            return new GenericControlAccessibleObject(this, children);
        }

        #endregion
        #region Event Handlers

        /// <summary>
        /// This method triggers repaint in response to invalidation request from a headline pane instance.
        /// </summary>
        private void headlinePane_OnInvalidationNeeded(object sender, EventArgs e)
        {
            Invalidate();
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Reads the pane's Visible flag, which only initNewsLayout sets to true.
        /// </summary>
        private bool areHeadlinesHidden { get { return !_headlinePane.Visible; } }

        private void bringParentWindowToTop()
        {
            // Setting TopMost on and then off brings the window to the front while it activates
            // without leaving it always on top.
            ParentForm.TopMost = true;
            ParentForm.Activate();
            ParentForm.TopMost = false;
        }

        private void createWebLinksLabel()
        {
            // A real LinkLabel child control, unlike the drawn labels, so it can receive clicks.
            _webLinksLabel = new LinkLabel();
            _webLinksLabel.AutoSize = true;
            // Width is capped at the client width (Width - 60), and the existing maximum height is
            // kept.
            _webLinksLabel.MaximumSize = new Size(getClientWidth(), _webLinksLabel.MaximumSize.Height);
            _webLinksLabel.BackColor = Color.Transparent;
            _webLinksLabel.ForeColor = BrandingHelper.Instance.SplashScreenTextColor;
            _webLinksLabel.LinkColor = BrandingHelper.Instance.SplashScreenLinkColor;
            _webLinksLabel.Font = Preferences.REGULAR_LABEL_FONT;

            _webLinksLabel.LinkClicked += webLinksLabelClicked;
            // The initial text is built as if the hold-shift message were hidden, matching that
            // label's starting state.
            updateWebLinksLabel(false);
            _webLinksLabel.Visible = true;
            // Setting Parent adds the label to this control's child controls.
            _webLinksLabel.Parent = this;
        }

        private void updateWebLinksLabel(bool hasHoldShift)
        {
            BrandingHelper brandingHelper = BrandingHelper.Instance;

            // Text and links are cleared first so repeated calls rebuild rather than accumulate.
            _webLinksLabel.Text = string.Empty;
            _webLinksLabel.Links.Clear();

            // With the hold-shift message shown, the links start after its measured width on the
            // same line; otherwise they start at that label's X.
            int newTextX = _holdShiftLabel.Location.X + (hasHoldShift ? _holdShiftLabel.MeasureTextSize().Width : 0);
            _webLinksLabel.Location = new Point(newTextX - WEB_LINKS_TEXT_CORRECTION, _holdShiftLabel.Location.Y);

            // Without both company name and website nothing is appended, leaving the label empty
            // but positioned.
            if (String.IsNullOrEmpty(brandingHelper.CompanyName) || String.IsNullOrEmpty(brandingHelper.CompanyWebsite))
                return;

            // The separator divides the links from the hold-shift text when both are shown.
            if (hasHoldShift)
                _webLinksLabel.Text += "|  ";
            appendLink(_webLinksLabel, brandingHelper.CompanyName, brandingHelper.CompanyWebsite);

            if (!String.IsNullOrEmpty(brandingHelper.CompanyEmail))
            {
                _webLinksLabel.Text += "/";
                // The "mailto:" prefix makes the stored link data a mail URI.
                appendLink(_webLinksLabel, CONTACT_TEXT, brandingHelper.CompanyEmail.Insert(0, "mailto:"));
            }

            if (!String.IsNullOrEmpty(brandingHelper.TermsOfUseWebsite))
            {
                _webLinksLabel.Text += "/";
                appendLink(_webLinksLabel, TERMS_OF_USE_TEXT, brandingHelper.TermsOfUseWebsite);
            }
        }

        private static void appendLink(LinkLabel label, string text, string link)
        {
            // The link range starts where the text ended: after "|  " (3 characters), a
            // 4-character name gets a link from 3 with length 4.
            int startPos = label.Text.Length;
            label.Text += text;
            label.Links.Add(startPos, text.Length, link);
        }

        private static void webLinksLabelClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            e.Link.Visited = true;
            // Link data set by appendLink is a string; other values are ignored.
            var url = e.Link.LinkData as string;
            if (url != null)
            {
                try
                {
                    // Any exception from launching the link is caught and ignored, so a click
                    // never raises an error.
                    global::System.Diagnostics.Process.Start(url);
                }
                catch
                {
                }
            }
        }

        private int getClientWidth()
        {
            // 60 is twice TEXT_MARGIN, leaving a 30-pixel margin on each side.
            return Width - 60;
        }

        private void onAdvertisementLoaded(object sender, EventArgs e)
        {
            Log.Info("[{0}]: onAdvertisementLoaded.", GetType().Name);
            // Switching layouts only after the pane reports a loaded advertisement keeps the
            // default layout in place while it loads.
            initAdvertisementLayout();
            Invalidate();
        }

        private void onAdvertisementError(object sender, EventArgs e)
        {
            Log.Info("[{0}]: onAdvertisementError.", GetType().Name);
            // Restores the default layout because the pane could not show the advertisement.
            initDefaultFromAdvertisementLayout();
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // The base call paints the background image, and the decorator then draws the visual
            // components over it.
            base.OnPaint(e);
            _stateDecorator.Draw(e.Graphics);
        }
        #endregion
        #region Auto-generated Methods
        private void InitializeComponent()
        {
            SuspendLayout();
            BackgroundImageLayout = ImageLayout.Stretch;
            DoubleBuffered = true;
            Name = "SplashScreenControl";
            Size = new Size(650, 425);
            ResumeLayout(false);
            PerformLayout();
        }
        #endregion
        #region Layout Initialization
        private void initDefaultLayout()
        {
            int clientWidth = getClientWidth();
            var center = new Point(Width / 2, Height / 2);
            global::System.Drawing.Image productLogo = BrandingHelper.Instance.SplashScreenProductLogo;
            if (productLogo != null)
            {
                // The logo is centered: with a 650 x 425 control and a 200 x 100 logo it is placed
                // at (225, 162).
                _quareviaLogo = new Image(productLogo, new Rectangle(new Point(center.X - productLogo.Width / 2, center.Y - productLogo.Height / 2), productLogo.Size));
                _stateDecorator.Add(_quareviaLogo);
            }

            int bottomLineY = BOTTOM_LINES_POSITION.Y;

            Point connectingToLabelLocationDefault = calculateConnectingToLabelDefaultLocation();
            Color textColor = BrandingHelper.Instance.SplashScreenTextColor;

            _connectingToLabel = new Label(string.Format(CONNECTING_TO, _hostText, _statusText), 
                                           connectingToLabelLocationDefault, 
                                           clientWidth, 
                                           Preferences.REGULAR_LABEL_FONT,
                                           textColor);
            _stateDecorator.Add(_connectingToLabel);

            _versionLabel = new Label(string.Empty, new Point(TEXT_MARGIN, bottomLineY), clientWidth, 
                                      Preferences.BOLD_LABEL_FONT, 
                                      textColor);
            _stateDecorator.Add(_versionLabel);

            // The version text is empty at this point, so the measured width is whatever
            // MeasureTextSize returns for an empty string; ShowCurrentZALLABEXVersion repositions the
            // label later.
            int widthTextVersion = _versionLabel.MeasureTextSize().Width;
            // The width left for the revision is what remains to the right of the version text
            // minus the right margin.
            _revisionLabel = new Label(string.Empty, new Point(widthTextVersion + _versionLabel.Location.X, bottomLineY),
                Width - widthTextVersion - _versionLabel.Location.X - TEXT_MARGIN,
                Preferences.REGULAR_LABEL_FONT,
                textColor);
            _stateDecorator.Add(_revisionLabel);

            // Each following line is placed BOTTOM_LINES_HEIGHT below the previous one.
            _copyrightLabel = new Label(string.Empty, new Point(TEXT_MARGIN, _versionLabel.Location.Y + BOTTOM_LINES_HEIGHT),
                clientWidth, 
                Preferences.REGULAR_LABEL_FONT,
                textColor);
            _stateDecorator.Add(_copyrightLabel);

            _generalInfoLabel = new Label(GENERAL_INFO_TEXT, new Point(TEXT_MARGIN, _copyrightLabel.Location.Y + BOTTOM_LINES_HEIGHT),
                clientWidth,
                Preferences.REGULAR_LABEL_FONT,
                textColor);
            _stateDecorator.Add(_generalInfoLabel);

            _holdShiftLabel = new Label(HOLD_SHIFT_LABEL_TEXT, new Point(TEXT_MARGIN, _generalInfoLabel.Location.Y + BOTTOM_LINES_HEIGHT), 
                clientWidth,
                Preferences.BOLD_LABEL_FONT,
                textColor);
            // Hidden until ShowMessageToHoldShift(true).
            _holdShiftLabel.Visible = false;
            _stateDecorator.Add(_holdShiftLabel);

            if (BrandingHelper.Instance.ShowWebLinksOnSplashForm)
                createWebLinksLabel();

            if (BrandingHelper.Instance.ShowPoweredByLogo)
            {
                global::System.Drawing.Image poweredByLogo = BrandingHelper.Instance.PoweredByLogo;
                if(poweredByLogo != null)
                {
                    // Placed in the bottom-right corner, IMAGES_MARGIN in from both edges.
                    _quareviaPoweredByLogo = new Image(poweredByLogo, new Rectangle(new Point(Width - IMAGES_MARGIN - poweredByLogo.Width, Height - IMAGES_MARGIN - poweredByLogo.Height), poweredByLogo.Size));
                    _stateDecorator.Add(_quareviaPoweredByLogo);
                }
            }
        }

        private void initContentLayout()
        {
            // Content layouts replace the large centered logo with a small logo at the top left.
            if (_quareviaLogo != null)
                _stateDecorator.Remove(_quareviaLogo);

            _connectingToLabel.Location = CONNECTING_TO_LABEL_POSITION_NEWS;

            global::System.Drawing.Image smallLogo = BrandingHelper.Instance.SplashScreenSmallProductLogo;
            if (smallLogo != null)
            {
                // The small logo sits just above the connecting-to line: X 12 and Y 122 - logo
                // height - 5.
                _quareviaSmallLogo = new Image(smallLogo,
                    new Rectangle(new Point(IMAGES_MARGIN, CONNECTING_TO_LABEL_POSITION_NEWS.Y - smallLogo.Height - NEWS_LAYOUT_PRODUCT_LOGO_MARGIN),
                        smallLogo.Size));

                _stateDecorator.Add(_quareviaSmallLogo);
            }
        }

        private void initNewsLayout()
        {
            initContentLayout();
            _newsProvidedByLabel = new Label("News provided by", new Point(0,0),
                getClientWidth(),
                Preferences.REGULAR_LABEL_FONT,
                BrandingHelper.Instance.SplashScreenTextColor);

            var providerLogo = new Image(Resources.ProviderLogo,
                                         new Rectangle(new Point(0, 0), Resources.ProviderLogo.Size));

            // The label and provider logo sit side by side, so their widths add and the taller one
            // sets the line height.
            int lines_width = Resources.ProviderLogo.Width + _newsProvidedByLabel.MeasureTextSize().Width;
            int lines_height = Math.Max(Resources.ProviderLogo.Height, _newsProvidedByLabel.MeasureTextSize().Height);
            // The line's top is set so its bottom ends IMAGES_MARGIN above the control's bottom
            // edge.
            int topY = Height - IMAGES_MARGIN - lines_height;
            if(BrandingHelper.Instance.ShowPoweredByLogo && _quareviaPoweredByLogo != null)
            {
                int x = Width - IMAGES_MARGIN - Math.Max(_quareviaPoweredByLogo.Size.Width, lines_width);

                _newsProvidedByLabel.Location = new Point(x, topY);
                providerLogo.Location = new Point(x + _newsProvidedByLabel.MeasureTextSize().Width, topY);
                // The powered-by logo moves up to sit directly above the news-provided-by line.
                _quareviaPoweredByLogo.Location = new Point(x, _newsProvidedByLabel.Location.Y - _quareviaPoweredByLogo.Size.Height);
            }
            else
            {
                // Without the powered-by logo the line is right-aligned: the label ends where the
                // provider logo begins, and the logo ends at the right margin.
                _newsProvidedByLabel.Location = new Point(Width - IMAGES_MARGIN - lines_width, topY);
                providerLogo.Location = new Point(Width - IMAGES_MARGIN - Resources.ProviderLogo.Width, topY);
            }

            _stateDecorator.Add(_newsProvidedByLabel);
            _stateDecorator.Add(providerLogo);

            // Making the pane visible flips areHeadlinesHidden, so ShowHeadlines does not rerun
            // this layout.
            _headlinePane.Visible = true;
            _stateDecorator.Add(_headlinePane);
            // The pane raises this event to ask the control to repaint.
            _headlinePane.InvalidationNeeded += headlinePane_OnInvalidationNeeded;
        }

        private void initAdvertisementLayout()
        {
            initContentLayout();
            _advertisementPane.TabStop = false;
            // The pane is added to Controls here, when an advertisement has loaded.
            Controls.Add(_advertisementPane);
            _advertisementPane.Visible = true;
        }

        private void initDefaultFromAdvertisementLayout()
        {
            // Reverses initContentLayout: the large logo is added back, the connecting-to line
            // returns to its default position and the small logo is removed.
            if (_quareviaLogo != null)
                _stateDecorator.Add(_quareviaLogo);

            _connectingToLabel.Location = calculateConnectingToLabelDefaultLocation();

            if (_quareviaSmallLogo != null)
                _stateDecorator.Remove(_quareviaSmallLogo);

            // The pane is hidden but remains in Controls.
            _advertisementPane.Visible = false;
        }

        private Point calculateConnectingToLabelDefaultLocation()
        {
            // With the powered-by logo shown, the line moves up one step (328 - 13 = 315) above
            // its default Y.
            return new Point(TEXT_MARGIN, BrandingHelper.Instance.ShowPoweredByLogo ? 
                                                CONNECTING_TO_LABEL_POSITION_DEFAULT.Y - BOTTOM_LINES_HEIGHT :
                                                CONNECTING_TO_LABEL_POSITION_DEFAULT.Y);
        }
        #endregion

    }
}
