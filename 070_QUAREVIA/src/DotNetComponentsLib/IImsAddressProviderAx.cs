// ReSharper disable InconsistentNaming
namespace DotNetComponentsLib
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary><para>Interface declaration for IImsAddressProviderAx interface</para></summary>
    [
      ComImport,
      Guid("E0F73B83-4E2F-4812-BD87-FB4BD66E9ACE"),
      InterfaceType(ComInterfaceType.InterfaceIsIUnknown)
    ]
    [TypeIdentifier]
    public interface IImsAddressProviderAx
    {
        /// <returns>
        /// <para>Nothing for language neutrality</para>
        /// </returns>
        /// <param name="serverType">
        /// <para>Assuming type VT_I4</para>
        /// </param>
        /// <param name="address">
        /// <para>Assuming type VT_BSTR</para>
        /// </param>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void OnBalanceClientComplete([In] int serverType, [In] [MarshalAs(UnmanagedType.BStr)] string address);

        /// <returns>
        /// <para>Nothing for language neutrality</para>
        /// </returns>
        /// <param name="errorId">
        /// <para>Assuming type VT_I4</para>
        /// </param>
        /// <param name="errorString">
        /// <para>Assuming type VT_BSTR</para>
        /// </param>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void OnLoginServerRequestError([In] int errorId, [In] [MarshalAs(UnmanagedType.BStr)] string errorString);

        /// <returns>
        /// <para>Nothing for language neutrality</para>
        /// </returns>
        /// <param name="callback">
        /// <para>Assuming type VT_UNKNOWN</para>
        /// </param>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetCallback([In] [MarshalAs(UnmanagedType.Interface)] IImsAddressProviderAxCallback callback);

        /// <returns>
        /// <para>Nothing for language neutrality</para>
        /// </returns>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void ResetCallback();
    }
}
// ReSharper restore InconsistentNaming
