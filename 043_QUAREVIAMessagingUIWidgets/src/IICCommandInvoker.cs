using QUAREVIA.IM.Service.ClientContract;

namespace QUAREVIA.Messaging.UI.Widgets
{
    /// <summary>
    /// Opens help topics by identifier.
    /// </summary>
    public interface IICCommandInvoker
    {
        void ShowHelp(HelpId helpId);
    }
}
