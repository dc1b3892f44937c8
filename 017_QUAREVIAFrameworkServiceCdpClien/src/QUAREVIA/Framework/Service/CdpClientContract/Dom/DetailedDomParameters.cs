namespace QUAREVIA.Framework.Service.CdpClientContract.Dom
{
	/// <summary>
	/// Depth-of-market detail level: none, actual entries only, or any.
	/// </summary>
	internal enum DetailedDomParameters
	{
		None,
		ActualOnly,
		Any
	}
}
