namespace QUAREVIA.Trading.AlgoOrderMonitor
{
    /// <summary>
    /// Strings of the algo order monitor (window title, context menu), read from Resources.resx.
    /// </summary>
    internal static class Resources
    {
        private static global::System.Resources.ResourceManager _resourceManager;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (_resourceManager == null)
                {
                    _resourceManager = new global::System.Resources.ResourceManager("QUAREVIA.Trading.AlgoOrderMonitor.Resources", typeof(Resources).Assembly);
                }
                return _resourceManager;
            }
        }

        internal static string Offline
        {
            get { return ResourceManager.GetString("Offline"); }
        }

        internal static string TitleWorkingNote
        {
            get { return ResourceManager.GetString("TitleWorkingNote"); }
        }

        internal static string AllAccounts
        {
            get { return ResourceManager.GetString("AllAccounts"); }
        }

        internal static string SelectedAccountsTemplate
        {
            get { return ResourceManager.GetString("SelectedAccountsTemplate"); }
        }

        internal static string MenuItemOpenAddColumnDialog
        {
            get { return ResourceManager.GetString("MenuItemOpenAddColumnDialog"); }
        }

        internal static string MenuItemCopyAllToClipboard
        {
            get { return ResourceManager.GetString("MenuItemCopyAllToClipboard"); }
        }

        internal static string MenuItemOpenChartForTcaColumn
        {
            get { return ResourceManager.GetString("MenuItemOpenChartForTcaColumn"); }
        }

        internal static string MenuItemOpenChartForAllTcaColumns
        {
            get { return ResourceManager.GetString("MenuItemOpenChartForAllTcaColumns"); }
        }

        internal static string MenuItemCopyClientOrderIdToClipboard
        {
            get { return ResourceManager.GetString("MenuItemCopyClientOrderIdToClipboard"); }
        }

        internal static string MenuItemCopyOrderGatewayAccountIdToClipboard
        {
            get { return ResourceManager.GetString("MenuItemCopyOrderGatewayAccountIdToClipboard"); }
        }
    }
}
