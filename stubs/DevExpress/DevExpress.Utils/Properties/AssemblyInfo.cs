// Stands in for the DevExpress library: lets the other stand-in assemblies share the plumbing
// (appearance change notification, tooltip attachment) without adding public members.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("DevExpress.XtraEditors")]
[assembly: InternalsVisibleTo("DevExpress.XtraGrid")]
[assembly: InternalsVisibleTo("DevExpress.XtraTreeList")]
[assembly: InternalsVisibleTo("DevExpress.XtraPrinting")]
