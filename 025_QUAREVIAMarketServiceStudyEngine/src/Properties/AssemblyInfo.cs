using System.Runtime.CompilerServices;

// The study engine utility's dialogs work on the engine's own study manager, study, curve, chart and bar
// build specification classes.
[assembly: InternalsVisibleTo("QUAREVIA.Market.UI.StudyEngineUtility")]
