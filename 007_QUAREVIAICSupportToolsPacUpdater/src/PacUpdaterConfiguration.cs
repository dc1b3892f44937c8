using System;
using System.Collections.Generic;
using QUAREVIA.CustomerExperience.Common;
using QUAREVIA.Framework.Domain.Data;

namespace QUAREVIA.ICSupportTools.PacUpdater
{
	/// <summary>
	/// Defaults are a first check after 10 min, then every hour. Empty PollingIntervals allows
	/// checks at any time. Program replaces these from quarevia.ini.
	/// </summary>
	internal sealed class PacUpdaterConfiguration
	{
		private readonly List<string> _locations = new List<string>();

		public PacUpdaterConfiguration()
		{
			FirstCheckDelay = TimeSpan.FromMinutes(10);
			CheckInterval = TimeSpan.FromHours(1);
			PollingIntervals = new DayTimeFrameCollection();
			DisplayNotifications = true;
		}

		/// <summary>Gets or sets the initial update check delay.</summary>
		public TimeSpan FirstCheckDelay { get; set; }

		/// <summary>Gets or sets the check interval.</summary>
		public TimeSpan CheckInterval { get; set; }

		/// <summary>Gets or sets the polling intervals.</summary>
		public DayTimeFrameCollection PollingIntervals { get; set; }

		/// <summary>Gets or sets a flag indicating whether to display notifications.</summary>
		public bool DisplayNotifications { get; set; }

		/// <summary>Gets a collection of pac locations.</summary>
		public IList<string> Locations
		{
			// Returns the live list. Callers add locations to it directly.
			get { return _locations; }
		}
	}
}
