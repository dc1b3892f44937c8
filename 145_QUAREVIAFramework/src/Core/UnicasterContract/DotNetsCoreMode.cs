namespace QUAREVIA.Framework.Core.UnicasterContract
{
    /// <summary>
    /// NETS core mode of a unicaster (the provisioning's mode code).
    /// </summary>
    public enum DotNetsCoreMode
    {
    }
}
