namespace QUAREVIA.Framework.Core.UnicasterContract
{
    /// <summary>
    /// Marks the component that answers the unicaster's session-info requests
    /// (<see cref="IUnicaster.SessionInfoRequest"/>).
    /// </summary>
    public interface IUnicasterSessionInfoProvider
    {
    }
}
