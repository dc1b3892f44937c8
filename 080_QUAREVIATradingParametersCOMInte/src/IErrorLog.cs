using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace QUAREVIA.Trading.Parameters.COMInterop
{
	/// <summary>
	/// IErrorLog provides error logging support for the 'Save' method of an IPropertyBag.
	/// </summary>
	[ComImport]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("3127CA40-446E-11CE-8135-00AA004BB851")]
	[ComVisible(false)]
	public interface IErrorLog
	{
		/// <summary>
		/// This method records the given error information in the error log. The object passed by
		/// the container can contain optional extra error information--a short string describing
		/// the error. When this method returns, the object checks the exception information and
		/// if a string is present, releases the string.
		/// </summary>
		/// <param name="pszPropName">Name of the offending property.</param>
		/// <param name="pExcepInfo">Exception information.</param>
		void AddError(string pszPropName, ref System.Runtime.InteropServices.ComTypes.EXCEPINFO pExcepInfo);
	}
}
