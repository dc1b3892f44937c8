namespace QUAREVIA.News.Domain.DataContract
{
    /// <summary>
    /// A news headline as the news service delivers it; the splash screen converts it for display.
    /// </summary>
    public interface IHeadline
    {
    }
}
