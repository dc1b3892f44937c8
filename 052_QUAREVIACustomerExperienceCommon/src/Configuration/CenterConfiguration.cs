/*
 * Holds the Center-wide settings as one serializable object whose defaults come from field
 * initializers, property initializers and the constructor body, and whose attributes drive the
 * properties dialog: Category groups, DisplayName and Description label, PasswordPropertyText
 * masks and Browsable(false) hides. Several setters guard their input, requiring positive
 * intervals or non-empty strings, while the rest store whatever they are given. AgentConfiguration
 * reads the BITS settings and the four agent intervals from an instance of this class, and picks
 * the external or internal upload URL by connection class. Equals compares instances through
 * ObjectUtil, and GetHashCode returns a constant.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Core.Utility.Threading.Jobs;
using QUAREVIA.Framework.Domain.Data.ComponentModel;
using QUAREVIA.Framework.Domain.DataContract;

namespace QUAREVIA.CustomerExperience.Common.Configuration
{
	/// <summary>
	/// Represents global configuration for Customer Experience Center.
	/// It has links/addresses/settings of the Center's components.
	/// </summary>
	/// <remarks>
	///	This class supports <see cref="ComponentPropertyAttribute"/>, so it will be displayed on the properties dialogs.
	/// </remarks>
	[Serializable()]
	public class CenterConfiguration : JobManagerConfiguration, IGlobalConfiguration
	{
		#region Private Fields
		/// <summary>
		/// <see cref="DEFAULT_TIME_ZONE_ID"/>
		/// </summary>
		public const string DEFAULT_TIME_ZONE_ID = @"Central Standard Time";

		/// <summary>
		/// Backs LastUpdateUtcTimestamp and has no initializer, so a new instance reports
		/// DateTime.MinValue until a caller sets it.
		/// </summary>
		private DateTime _lastUpdateTimestamp;

		/// <summary>
		/// Marks this object as the Center entry among global configurations; because ID carries
		/// XmlIgnore, an instance built by XML deserialization keeps this initial value unless code
		/// sets it.
		/// </summary>
		private GlobalConfigurationId _id = GlobalConfigurationId.CenterConfiguration;
		/// <summary>
		/// The internal and external ports both start at 2823, and their setters accept any int,
		/// including zero or negative values.
		/// </summary>
		private int _customerExperienceCenterInternalPort = 2823;
		private string _customerExperienceCenterExternalAddress = "ce.center.example";
		private int _customerExperienceCenterExternalPort = 2823;
		private string _customerExperienceWebsiteUrl = string.Format("http://{0}/CustomerExperience/", Environment.MachineName);

		/// <summary>
		/// Both upload URLs start identical and are stored verbatim, since nothing in this class
		/// replaces the $(SERVERNAME) token. AgentConfiguration takes this one for
		/// ConnectionClass.External and the internal one for ConnectionClass.Internal.
		/// </summary>
		private string _bitsExternalUploadUrl = @"http://$(SERVERNAME)/CustExpBitsUploads/";
		private string _bitsInternalUploadUrl = @"http://$(SERVERNAME)/CustExpBitsUploads/";
		/// <summary>
		/// A local directory path rather than a URL, and its setter only checks that it is
		/// non-empty.
		/// </summary>
		private string _bitsInternalPath = @"C:\Inetpub\wwwroot\CustExpBitsUploads";

		/// <summary>
		/// The network login, password and test path have setters without validation, so null or
		/// empty values are stored as given.
		/// </summary>
		private string _networkLogin = "svcuser@corp.example";
		private string _networkPassword = "<network-password>";
		private string _networkTestFileFullPath = @"\\fileserver.example\Share\sync.bat";

		/// <summary>
		/// The initializer bypasses the setter's positivity check, although 500 satisfies it
		/// anyway.
		/// </summary>
		private int _actionHistoryGridTopLimit = 500;
		/// <summary>
		/// SerializableTimeSpan fields here are assigned plain TimeSpan values, which relies on a
		/// conversion from TimeSpan. AgentConfiguration stores these values back into TimeSpan
		/// fields, which relies on the opposite conversion.
		/// </summary>
		private SerializableTimeSpan _agentActivityMonitorInterval = TimeSpan.FromMinutes(1);

		private string _emailFromAddress = "ce-center@mail.example";

		private string _bitsUploadUserLogin = "BitsUploadAccount";
		private string _bitsUploadUserPassword = "<bits-upload-password>";
		/// <summary>
		/// Per the property description, payload sizes are compared against this threshold: with
		/// 40000, a 50000-byte payload goes through the file transfer service and a 30000-byte one
		/// goes through the remote call interface.
		/// </summary>
		private long _bitsUsageThresholdBytes = 40000;
		/// <summary>
		/// Fourteen days by default. Unlike the agent interval setters, its setter performs no
		/// positivity check.
		/// </summary>
		private SerializableTimeSpan _bitsFilesExpirationPeriod = TimeSpan.FromDays(14);

		/// <summary>
		/// These three defaults (5 min, 5 min and 10 s) equal the initializers and getter fallbacks
		/// in AgentConfiguration, so both classes report the same values when nothing is changed.
		/// </summary>
		private SerializableTimeSpan _agentConfigurationRenewalInterval = TimeSpan.FromMinutes(5);
		private SerializableTimeSpan _agentDataRequestPollingInterval = TimeSpan.FromMinutes(5);
		private SerializableTimeSpan _agentProcessingInterval = TimeSpan.FromSeconds(10);

		/// <summary>
		/// Defaults to the DEFAULT_TIME_ZONE_ID constant, and the setter accepts any string,
		/// including null.
		/// </summary>
		private string _timeZoneId = DEFAULT_TIME_ZONE_ID;
		#endregion


		/// <summary>
		/// <see cref="WebGenieBaseUrl"/>
		/// </summary>
		[Category("Misc")]
		[DisplayName("Web-genie base URL")]
		[Description("Base URL where web-genie is hosted, e.g. http://webgenie.example/")]
		public string WebGenieBaseUrl
		{
			get;
			set;
		} = "http://webgenie.example/";

		/// <summary>
		/// <see cref="JiraBaseUrl"/>
		/// </summary>
		[Category("Jira")]
		[DisplayName("Jira base URL")]
		[Description("Base URL where jira is hosted, e.g. https://jira.example/")]
		public string JiraBaseUrl
		{
			get;
			set;
		} = "https://jira.example/";

		/// <summary>
		/// <see cref="JiraUsername"/>
		/// </summary>
		[Category("Jira")]
		[DisplayName("Jira Username")]
		[Description("Auxiliry jira user name used for getting list of projects, issue types and etc.")]
		public string JiraUsername
		{
			get;
			set;
		} = "jirauser";

		/// <summary>
		/// <see cref="JiraPassword"/>
		/// </summary>
		[Category("Jira")]
		[DisplayName("Jira Password")]
		[Description("Password for auxiliry jira user.")]
		[PasswordPropertyText(true)]
		public string JiraPassword
		{
			// PasswordPropertyText masks this value in the properties dialog. As with the other
			// three properties above, the setter stores any string.
			get;
			set;
		} = "<jira-password>";

		/// <summary>
		/// Initializes a new instance of the <see cref="CenterConfiguration"/> class.
		/// </summary>
		public CenterConfiguration()
		{
			// Auto-properties that have no initializer get their defaults here, after all field
			// and property initializers have run.
			SmtpServerAddress = "mail.example";
			SmtpServerPassword = "<smtp-password>";
			// Written as an escaped C# string, so the stored value holds a single backslash
			// between the domain and the user name.
			SmtpServerUserName = "domain\\mailuser";
			CommonDataExpirationAge = TimeSpan.FromDays(90);
			BitsFilesInteractiveUploadTimeout = TimeSpan.FromMinutes(5);
			// The masks are separated by CR LF, which gives two masks here: ordint*.log and
			// orderxml*.log.
			FilesToPreserve = "ordint*.log\r\norderxml*.log";
			// Fifteen minutes by default. Unlike the other three agent intervals, this
			// auto-property has no positivity guard, and AgentConfiguration copies the value as it
			// is.
			ZallabexUserMessagePollingInterval = TimeSpan.FromMinutes(15);
		}

		/// <summary>
		/// <see cref="AgentConfigurationRenewalInterval"/>
		/// </summary>
		[Category("Agent Configuration")]
		[DisplayName("Data Processing Interval")]
		[Description("Determines how ofter agent will pre-process collected data (filter, aggregate) and send it to Action Expert (actions will be taken as instructed).")]
		public SerializableTimeSpan AgentProcessingInterval
		{
			get
			{
				return _agentProcessingInterval;
			}
			set
			{
				// The guard needs a value above TimeSpan.Zero, so 00:00:00 fails it and 00:00:01
				// passes. The field is assigned only after the check.
				QUAREVIAUtils.VerifyArgument(value > TimeSpan.Zero, "Value must be greater than zero!");

				_agentProcessingInterval = value;
			}
		}

		/// <summary>
		/// <see cref="AgentDataRequestPollingInterval"/>
		/// </summary>
		[Category("Agent Configuration")]
		[DisplayName("Polling Interval for Data Requests")]
		[Description("Determines how ofter Agent will poll Center for available data requests for execution.")]
		public SerializableTimeSpan AgentDataRequestPollingInterval
		{
			get
			{
				return _agentDataRequestPollingInterval;
			}
			set
			{
				// Uses the same positivity guard as AgentProcessingInterval, and
				// AgentConfiguration copies the result into its data-request polling interval.
				QUAREVIAUtils.VerifyArgument(value > TimeSpan.Zero, "Value must be greater than zero!");

				_agentDataRequestPollingInterval = value;
			}
		}

		/// <summary>
		/// <see cref="AgentConfigurationRenewalInterval" />
		/// </summary>
		[Category("Agent Configuration")]
		[DisplayName("Configuration Renewal Interval")]
		[Description(
			"Determines how ofter Agent will check for configuration changes (what data to collect, how to filter, aggregate/build studies, what actions undertake).")]
		public SerializableTimeSpan AgentConfigurationRenewalInterval
		{
			get
			{
				return _agentConfigurationRenewalInterval;
			}
			set
			{
				// The same positivity guard applies here. AgentConfiguration always returns its
				// copied value, because its HasValue flag is initialized to true and never
				// changed.
				QUAREVIAUtils.VerifyArgument(value > TimeSpan.Zero, "Value must be greater than zero!");

				_agentConfigurationRenewalInterval = value;
			}
		}
		
		/// <summary>
		/// <see cref="ZallabexUserMessagePollingInterval" />
		/// </summary>
		[Category("Agent Configuration")]
		[DisplayName("ZALLABEX User Message Polling Interval")]
		[Description("Determines how ofter Agent will check for ZALLABEX user messages.")]
		public SerializableTimeSpan ZallabexUserMessagePollingInterval { get; set; }

		/// <summary>
		/// <see cref="IGlobalConfiguration"/>.
		/// </summary>
		[XmlIgnore()]
		[Browsable(false)]
		public GlobalConfigurationId ID
		{
			// XmlIgnore keeps ID out of XML output and Browsable(false) hides it from the
			// properties dialog, yet the public setter still lets code change it.
			get
			{
				return _id;
			}
			set
			{
				_id = value;
			}
		}

		/// <summary>
		/// <see cref="NetworkLogin"/>
		/// </summary>
		[Category("Misc")]
		[DisplayName("Network Login")]
		[Description(
			"This login (User principal name, e.g. 'svcuser@corp.example') will be used for accessing network shares located on other computers. For more information see: http://msdn.microsoft.com/en-us/library/aa380525(VS.85).aspx. Resart of CE Center required to take changes into effect.")]
		public string NetworkLogin
		{
			get
			{
				return _networkLogin;
			}
			set
			{
				_networkLogin = value;
			}
		}

		/// <summary>
		/// <see cref="NetworkPassword"/>
		/// </summary>
		[Category("Misc")]
		[DisplayName("Network Password")]
		[Description("Password for network login. Resart of CE Center required to take changes into effect.")]
		[PasswordPropertyText(true)]
		public string NetworkPassword
		{
			get
			{
				return _networkPassword;
			}
			set
			{
				_networkPassword = value;
			}
		}

		/// <summary>
		/// <see cref="NetworkTestFileFullPath"/>.
		/// </summary>
		[Category("Misc")]
		[DisplayName("Network Test File Path")]
		[Description("File path to network share to test whether it is accessable.")]
		public string NetworkTestFileFullPath
		{
			get
			{
				return _networkTestFileFullPath;
			}
			set
			{
				_networkTestFileFullPath = value;
			}
		}


		/// <summary>
		/// <see cref="CustomerExperienceCenterExternalAddress"/>.
		/// </summary>
		[Browsable(false)]
		[XmlIgnore()]
		public string CustomerExperienceCenterInternalAddress
		{
			get
			{
				// Always returns localhost. With no setter and no backing field, the value can't
				// be edited and is not written to XML.
				return "localhost";
			}
		}

		/// <summary>
		/// <see cref="CustomerExperienceCenterInternalPort"/>
		/// </summary>
		[Category("Misc")]
		[DisplayName("Customer Experience Center Internal Port")]
		[Description(
			"Port under which Customer Experience Center will be available inside the QUAREVIA network.")]
		public int CustomerExperienceCenterInternalPort
		{
			get
			{
				return _customerExperienceCenterInternalPort;
			}
			set
			{
				_customerExperienceCenterInternalPort = value;
			}
		}

		/// <summary>
		/// <see cref="CustomerExperienceCenterExternalAddress"/>
		/// </summary>
		[Category("Misc")]
		[DisplayName("Customer Experience Center External Address")]
		[Description(
			"Address under which Customer Experience Center will be available outside of the QUAREVIA network.")]
		public string CustomerExperienceCenterExternalAddress
		{
			get
			{
				return _customerExperienceCenterExternalAddress;
			}
			set
			{
				// The value is checked with VerifyArgumentNotNullOrEmpty. The same check guards
				// the website URL, the e-mail sender address and all five BITS string settings,
				// while the network and SMTP strings have none.
				QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(value, "value");

				_customerExperienceCenterExternalAddress = value;
			}
		}

		/// <summary>
		/// <see cref="CustomerExperienceCenterExternalPort"/>
		/// </summary>
		[Category("Misc")]
		[DisplayName("Customer Experience Center External Port")]
		[Description(
			"Port under which Customer Experience Center will be available outside of the QUAREVIA network.")]
		public int CustomerExperienceCenterExternalPort
		{
			get
			{
				return _customerExperienceCenterExternalPort;
			}
			set
			{
				_customerExperienceCenterExternalPort = value;
			}
		}

		/// <summary>
		/// <see cref="CustomerExperienceWebsiteUrl"/>
		/// </summary>
		[Category("Misc")]
		[DisplayName("Customer Experience Website Url")]
		[Description(
			"Web address under which Customer Experience WebUI will be available outside. This link will be specified in Notification e-mails for easy access to collected data.")]
		public string CustomerExperienceWebsiteUrl
		{
			get
			{
				return _customerExperienceWebsiteUrl;
			}
			set
			{
				// Per its description, this URL becomes the link in notification e-mails, and its
				// default embeds the Center machine name.
				QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(value, "value");

				_customerExperienceWebsiteUrl = value;
			}
		}

		/// <summary>
		/// <see cref="LastUpdateUtcTimestamp"/>
		/// </summary>
		[Category("Misc")]
		[ReadOnly(true)]
		[DisplayName("Last Modification Time")]
		[Description("Displays when configuration was updated last time. Time displayed in UTC.")]
		public DateTime LastUpdateUtcTimestamp
		{
			// ReadOnly(true) affects only the properties dialog: the public setter still lets code
			// update the timestamp, and nothing in this class sets it.
			get
			{
				return _lastUpdateTimestamp;
			}
			set
			{
				_lastUpdateTimestamp = value;
			}
		}

		/// <summary>
		/// <see cref="ActionHistoryGridTopLimit"/>.
		/// </summary>
		[Category("Misc")]
		[DisplayName("Action History Grid Top Limit")]
		[Description("Determines how many action history records will be displayed on the customer history page.")]
		public int ActionHistoryGridTopLimit
		{
			get { return _actionHistoryGridTopLimit; }
			set
			{
				// Uses Verify rather than VerifyArgument, so zero or a negative count fails the
				// check and 1 passes.
				QUAREVIAUtils.Verify(value > 0, "must be positive.");

				_actionHistoryGridTopLimit = value;
			}
		}

		/// <summary>
		/// <see cref="AgentActivityMonitorInterval"/>
		/// </summary>
		[Category("Misc")]
		[DisplayName("Agent Activity Monitor Interval")]
		[Description("Configures how often agent activity is checked.")]
		public SerializableTimeSpan AgentActivityMonitorInterval
		{
			get
			{
				return _agentActivityMonitorInterval;
			}
			set
			{
				QUAREVIAUtils.VerifyArgumentNotNull(value, "value");
				// Checked for null first and then for a value above TimeSpan.Zero; the one-minute
				// default passes both checks.
				QUAREVIAUtils.VerifyArgument(value > TimeSpan.Zero, "Value must be greater than zero!");

				_agentActivityMonitorInterval = value;
			}
		}

		/// <summary>
		/// <see cref="EmailFromAddress"/>
		/// </summary>
		[Category("E-mail Sender")]
		[DisplayName("Email From Address")]
		[Description(
			"The email from address. This address will be used as 'from' address that Customer Experience Center will send (e.g. notification alerts).")]
		public string EmailFromAddress
		{
			get
			{
				return _emailFromAddress;
			}
			set
			{
				QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(value, "value");

				_emailFromAddress = value;
			}
		}

		/// <summary>
		/// <see cref="SmtpServerUseAuthentication"/>
		/// </summary>
		[Category("E-mail Sender")]
		[DisplayName("Smtp Server Use Auth.")]
		[Description("True if SMTP server use authentication; otherwise, false.")]
		public bool SmtpServerUseAuthentication
		{
			// With no initializer and no assignment in the constructor, this starts false. Per
			// their descriptions, SmtpServerUserName and SmtpServerPassword matter only when it is
			// true.
			get;
			set;
		}

		/// <summary>
		/// <see cref="SmtpServerAddress"/>.
		/// </summary>
		[Category("E-mail Sender")]
		[DisplayName("Smtp Server Address")]
		[Description(
			"The address of SMPT server. This server is used for sending e-mails (e.g. notification alerts).")]
		public string SmtpServerAddress
		{
			// The SMTP address, user name and password are plain auto-properties with no
			// validation, and their defaults come from the constructor.
			get;
			set;
		}

		/// <summary>
		/// <see cref="SmtpServerUserName" />
		/// </summary>
		[Category("E-mail Sender")]
		[DisplayName("Smtp Server User Name")]
		[Description("Used for authorization in SMTP server if 'Smtp Server Use Auth.' is turned on.")]
		public string SmtpServerUserName
		{
			get;
			set;
		}

		/// <summary>
		/// <see cref="SmtpServerPassword"/>
		/// </summary>
		[Category("E-mail Sender")]
		[DisplayName("Smtp Server Password")]
		[Description("Password for SMTP server User Name.")]
		[PasswordPropertyText(true)]
		public string SmtpServerPassword
		{
			get;
			set;
		}

		/// <summary>
		/// <see cref="BitsExternalUploadUrl"/>.
		/// </summary>
		[Category("File Transfer Service")]
		[DisplayName("BITS External Upload Url")]
		[Description(
			"URL of external virtual directory for BITS where to upload long binary data from clients. Temporary location. Files will be deleted soon after processing or when they expired. The data will be later imported into Customer Experience database.")]
		public string BitsExternalUploadUrl
		{
			get
			{
				return _bitsExternalUploadUrl;
			}
			set
			{
				QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(value, "value");

				_bitsExternalUploadUrl = value;
			}
		}

		/// <summary>
		/// <see cref="BitsInternalUploadUrl"/>
		/// </summary>
		[Category("File Transfer Service")]
		[DisplayName("BITS Internal Upload Url")]
		[Description(
			"URL of internal virtual directory for BITS where to upload long binary data from clients. Temporary location. Files will be deleted soon after processing or when they expired. The data will be later imported into Customer Experience database.")]
		public string BitsInternalUploadUrl
		{
			get
			{
				return _bitsInternalUploadUrl;
			}
			set
			{
				QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(value, "value");

				_bitsInternalUploadUrl = value;
			}
		}

		/// <summary>
		/// <see cref="BitsInternalPath"/>
		/// </summary>
		[Category("File Transfer Service")]
		[DisplayName("BITS Internal Path")]
		[Description(
			"Local path to directory where BITS uploads long binary data from clients.")]
		public string BitsInternalPath
		{
			get
			{
				return _bitsInternalPath;
			}
			set
			{
				QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(value, "value");

				_bitsInternalPath = value;
			}
		}

		/// <summary>
		/// <see cref="BitsUploadUserLogin"/>
		/// </summary>
		[Category("File Transfer Service")]
		[DisplayName("BITS Upload User Login")]
		[Description(
			"This login will be used for uploading data via BITS technology to a specified BITS virtual directory. This data will be later imported into Customer Experience database.")]
		public string BitsUploadUserLogin
		{
			get
			{
				return _bitsUploadUserLogin;
			}
			set
			{
				QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(value, "value");

				_bitsUploadUserLogin = value;
			}
		}

		/// <summary>
		/// <see cref="BitsUploadUserPassword"/>
		/// </summary>
		[Category("File Transfer Service")]
		[PasswordPropertyText(true)]
		[DisplayName("BITS Upload User Password")]
		[Description(
			"The Password for BITS Upload User Login. This login will be used for uploading data via BITS technology to a specified BITS virtual directory. This data will be lated imported into Customer Experience database.")]
		public string BitsUploadUserPassword
		{
			get
			{
				return _bitsUploadUserPassword;
			}
			set
			{
				QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(value, "value");

				_bitsUploadUserPassword = value;
			}
		}

		/// <summary>
		/// <see cref="BitsUsageThresholdBytes"/>
		/// </summary>
		[Category("File Transfer Service")]
		[DisplayName("FTS Usage Threshold (bytes)")]
		[Description(
			"Data exceeding this size will be transmitted to CE Center using a File Transfer Service. " +
			"If binary data has size less than specified threshold then data will be transmitted via Customer Experience remote call interface.")]
		public long BitsUsageThresholdBytes
		{
			get
			{
				return _bitsUsageThresholdBytes;
			}
			set
			{
				// There is no range check, so zero or a negative threshold is stored as given.
				_bitsUsageThresholdBytes = value;
			}
		}

		/// <summary>
		/// <see cref="BitsFilesExpirationPeriod"/>
		/// </summary>
		[Category("File Transfer Service")]
		[DisplayName("BITS Files Expiration Period")]
		[Description(
			"If file will not be processed within specified period it will be cancelled.")]
		public SerializableTimeSpan BitsFilesExpirationPeriod
		{
			get
			{
				return _bitsFilesExpirationPeriod;
			}
			set
			{
				_bitsFilesExpirationPeriod = value;
			}
		}

		/// <summary>
		/// <see cref="BitsFilesInteractiveUploadTimeout"/>
		/// </summary>
		[Category("File Transfer Service")]
		[DisplayName("BITS Files Interactive Upload Timeout")]
		[Description("If the file is not uploaded during specified time, it will be cancelled.")]
		public SerializableTimeSpan BitsFilesInteractiveUploadTimeout
		{
			// Unlike BitsFilesExpirationPeriod, this value is not copied into AgentConfiguration.
			// Its five-minute default comes from the constructor.
			get;
			set;
		}

		/// <summary>
		/// <see cref="TimeZoneId"/>
		/// </summary>
		[Category("Web Site")]
		[DisplayName("Time Zone")]
		[Description("Time zone used to display date/time on the web site.")]
		[Editor("QUAREVIA.CustomerExperience.Center.Design.TimeZoneInfoEditor, QUAREVIA.CustomerExperience.Center", "QUAREVIA.Framework.UI.WebControls.WebUITextControlEditor, QUAREVIA.Framework.UI.WebControls")]
		public string TimeZoneId
		{
			// The Editor attribute names its editor types by assembly-qualified string, so they
			// are resolved by name when the editor is requested rather than referenced by this
			// assembly.
			get
			{
				return _timeZoneId;
			}
			set
			{
				_timeZoneId = value;
			}
		}

		/// <summary>
		/// <see cref="CommonDataExpirationAge"/>
		/// </summary>
		[Category("Cleaner")]
		[DisplayName("Common Data Expiration Age")]
		[Description("The age at which data collected by the component expires and should be deleted by the Cleaner job. This value is used for components that don't have their own configuration for this.")]
		public SerializableTimeSpan CommonDataExpirationAge
		{
			// Ninety days by default, set in the constructor. ExternalComponentConfiguration
			// defines its own DataExpirationAge of 180 days, so per the description this shared
			// value applies only to components that lack such a setting.
			get;
			set;
		}

		/// <summary>
		/// <see cref="FilesToPreserve"/>
		/// </summary>
		[Category("Cleaner")]
		[DisplayName("Files To Preserve")]
		[Description("Name masks of files inside zip archives that should not be deleted during cleanup.")]
		[EditorAppearance(Height = 50, TextMode = TextBoxMode.MultiLine)]
		public string FilesToPreserve
		{
			// Holds several masks in one string, one per line, and the EditorAppearance attribute
			// gives it a multi-line text box with a height of 50.
			get;
			set;
		}

		/// <summary>
		/// <see cref="object.GetHashCode"/>
		/// </summary>
		/// <returns>Not implemented.</returns>
		public override int GetHashCode()
		{
			// Returns the same value for every instance, so it stays consistent with the
			// property-wise Equals even after properties change. Hash-based collections then put
			// every instance in one bucket and rely on Equals to tell them apart.
			return 0;
		}

		/// <summary>
		/// <see cref="object.Equals"/>
		/// </summary>
		/// <param name="obj"><see cref="object.Equals"/>.</param>
		/// <returns>True if all properties are equal; otherwise false.</returns>
		public override bool Equals(object obj)
		{
			// The as-cast turns an argument of any unrelated type into null before it reaches
			// AreEqual. What counts as equal is decided by ObjectUtil in PublicFieldsAndProperties
			// mode.
			return ObjectUtil.AreEqual(this, obj as CenterConfiguration, ObjectEqualityMode.PublicFieldsAndProperties);
		}

		/// <summary>
		/// <see cref="object.ToString"/>
		/// </summary>
		/// <returns>The string representation of the configuration.</returns>
		public override string ToString()
		{
			// The format is decided by ObjectUtil, unlike AgentConfiguration.ToString, which lists
			// only three intervals.
			return ObjectUtil.ToString(this);
		}

		/// <summary>
		/// Identifier of the Center (the machine name).
		/// </summary>
		public static readonly string CenterIdentifier = Environment.MachineName;
	}
}
