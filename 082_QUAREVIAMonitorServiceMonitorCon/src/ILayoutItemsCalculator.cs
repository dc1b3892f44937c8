namespace QUAREVIA.Monitor.Service.MonitorControllerContract
{
    /// <summary>
    /// Used to calculate data for monitor.
    /// </summary>
    public interface ILayoutItemsCalculator
    {
        /// <summary>
        /// Calculates contracts with charts.
        /// </summary>
        int CalculateContractsWithCharts();
    }
}
