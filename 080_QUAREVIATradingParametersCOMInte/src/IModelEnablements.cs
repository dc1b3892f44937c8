using System.Runtime.InteropServices;

namespace QUAREVIA.Trading.Parameters.COMInterop
{
	/// <summary>
	/// Model enablements interface shared by the spread and aggregation models; callers cast it
	/// to the spread or aggregation enablements type matching the model.
	/// </summary>
	[ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid(TypeInfo.Guids.IModelEnablements)]
	public interface IModelEnablements
	{
	}
}
