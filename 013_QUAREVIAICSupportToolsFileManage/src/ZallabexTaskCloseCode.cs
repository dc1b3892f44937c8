namespace QUAREVIA.ICSupportTools.FileManager
{
	/// <summary>
	/// The close code the platform sends with its terminate message (as lParam): a task that is
	/// asked to close only when it is not busy keeps running.
	/// </summary>
	public enum ZallabexTaskCloseCode
	{
		NotBusy = 1
	}
}
