/// <summary>
/// Selects whether resolution targets intra-commodity strategies or calendar spreads.
/// </summary>
internal enum ResolutionMode { IntraCommodityStrategies = 0, CalendarSpreads = 1}
