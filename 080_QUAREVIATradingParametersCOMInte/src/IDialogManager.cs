using System.Runtime.InteropServices;

namespace QUAREVIA.Trading.Parameters.COMInterop
{
	/// <summary>
	/// Dialog manager COM interface.
	/// </summary>
	[ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("ACB63568-C36C-4FD8-8737-A2E8BFDC4CAA")]
	public interface IDialogManager
	{
		/// <summary>
		/// Locates dialog to find out whether there is existing dialog of the same type. Creates a new one if not.
		/// 
		/// </summary>
		/// <remarks>
		/// <para><paramref name="alwaysCreate"/> parameter allows to create a new dialog of the same type unconditionally.</para>
		/// </remarks>
		IDialog FindOrCreate(ModelType modelType, [MarshalAs(UnmanagedType.VariantBool)] bool alwaysCreate);

		/// <summary>
		/// Closes all created dialogs
		/// </summary>
		void CloseAll();
	}
}
