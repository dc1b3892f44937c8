using QUAREVIA.Messaging.Service.ClientContract;

namespace QUAREVIA.Messaging.UI.Widgets
{
    /// <summary>
    /// Lets a caller compute message counts on demand without a model reference.
    /// </summary>
    internal delegate MessageStatistic CalculateStatisticDelegate();

    internal delegate void SelectDelegate();
}
