// Stands in for the DevExpress library: lets the grid and tree list stand-ins host these editors in their cells.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("DevExpress.XtraGrid")]
[assembly: InternalsVisibleTo("DevExpress.XtraTreeList")]
[assembly: InternalsVisibleTo("DevExpress.XtraPrinting")]
