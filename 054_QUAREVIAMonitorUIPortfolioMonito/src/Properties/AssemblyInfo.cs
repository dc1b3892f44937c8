using System.Runtime.CompilerServices;

// The tests fill the portfolio monitor grid through the preview's sample data source and read its band groups.
[assembly: InternalsVisibleTo("Monitor.UI.Tests")]
