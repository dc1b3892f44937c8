using System.Runtime.CompilerServices;

// The monitor UI parts show the monitor's strings and images through the generated (internal) resource classes.
[assembly: InternalsVisibleTo("QUAREVIA.Monitor.UI.Domain")]
[assembly: InternalsVisibleTo("QUAREVIA.Monitor.UI.PortfolioMonitor")]
[assembly: InternalsVisibleTo("QUAREVIA.Monitor.UI.InstrumentMonitor")]
// The monitor controller (143) reads the internal resource classes too.
[assembly: InternalsVisibleTo("QUAREVIA.Monitor.Service.MonitorController")]
