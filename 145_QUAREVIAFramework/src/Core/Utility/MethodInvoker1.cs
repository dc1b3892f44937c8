namespace QUAREVIA.Framework.Core.Utility
{
    /// <summary>A method with one argument and no result (for Control.BeginInvoke and the like).</summary>
    public delegate void MethodInvoker1<T>(T argument);
}
