using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.ICSupportTools.Common
{
	/// <summary>
	/// Defines the method of substituting macros with their catual values used by 
	/// the QUAREVIA Customer Experience Program.
	/// </summary>
	/// <remarks>
	/// <para>
	/// Note that the <see cref="MacroInterpreter.SectionName"/> serves merely as a key in 
	/// a dictionary of macro interpreters. It doesn't need to match an actual section in a Paths.xml file.
	/// </para>
	/// <para>
	/// The primitives that this interpreter is build off of are described in its individual components documentation.
	/// </para>
	/// </remarks>
	public class CustExpMacroInterpreter : MacroInterpreter
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="CustExpMacroInterpreter"/> class.
		/// </summary>
		public CustExpMacroInterpreter()
		{
			// Each primitive is registered under its own SectionName, so those names must stay
			// distinct.
			Add(new ZallabexPathFinder());
			Add(new QuareviaDataServerPathFinder());
			Add(new ZallabexPropMacroInterpreter());
		}
	}
}
