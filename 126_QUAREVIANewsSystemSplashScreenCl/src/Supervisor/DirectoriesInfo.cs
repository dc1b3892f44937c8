namespace QUAREVIA.News.System.SplashScreen.ClientContract.Supervisor
{
/// <summary>
/// Container for directories info
/// </summary>
internal sealed class DirectoriesInfo
{
    /// <summary>
    /// Fields are readonly and only set in the constructor, so an instance never changes after
    /// creation. No path is checked, so null or empty values pass through as given.
    /// </summary>
    private readonly string _publicDirectory, _logDirectory, _privateDirectory, _tempDirectory;


/// <summary>
/// Initializes object
/// </summary>
///
/// <param name="publicDirectory">Public directory</param>
/// <param name="logDirectory">Log files directory</param>
/// <param name="privateDirectory">Private directory</param>
/// <param name="tempDirectory">Temp directory</param>
public DirectoriesInfo(string publicDirectory, string logDirectory, string privateDirectory, string tempDirectory)
{
    _publicDirectory = publicDirectory;
    _logDirectory = logDirectory;
    _privateDirectory = privateDirectory;
    _tempDirectory = tempDirectory;
}

/// <summary>
/// Properties only read back the constructor values; nothing is combined or normalized here.
/// </summary>
public string PublicDirectory
{
    get { return _publicDirectory; }
}

public string LogDirectory
{
    get { return _logDirectory; }
}

public string PrivateDirectory
{
    get { return _privateDirectory; }
}

public string TempDirectory
{
    get { return _tempDirectory; }
}


}


}
