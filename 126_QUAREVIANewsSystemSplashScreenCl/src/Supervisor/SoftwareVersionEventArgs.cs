using System;


namespace QUAREVIA.News.System.SplashScreen.ClientContract.Supervisor
{
/// <summary>
/// Software version event args
/// </summary>
public class SoftwareVersionEventArgs : EventArgs
{
    private readonly string _softwareVersion;
    private readonly string _revisionDate;


/// <summary>
/// Initializes object.
/// </summary>
/// <param name="softwareVersion"></param>
/// <param name="revisionDate"></param>
public SoftwareVersionEventArgs(string softwareVersion, string revisionDate)
{
    // Both values are kept as strings exactly as received, so no version or date parsing happens
    // here and null is accepted.
    _softwareVersion = softwareVersion;
    _revisionDate = revisionDate;
}

/// <summary>
/// Read-only access keeps the arguments unchanged while handlers run.
/// </summary>
public string SoftwareVersion
{
    get { return _softwareVersion; }
}

public string RevisionDate
{
    get { return _revisionDate; }
}


}


}
