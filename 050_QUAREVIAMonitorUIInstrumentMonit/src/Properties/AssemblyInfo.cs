using System.Runtime.CompilerServices;

// The tests read how a click on the grid is classified and fill the grid through the sample virtual table.
[assembly: InternalsVisibleTo("Monitor.UI.Tests")]
