using System.Runtime.CompilerServices;

// The order model of the monitor is internal; its tests reach it.
[assembly: InternalsVisibleTo("Trading.Tests")]
