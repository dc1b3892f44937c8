/*
 * Names the four states an operation can be in: started, completed, cancelled or failed.
 */
namespace QUAREVIA.SymbolSearch.Client
{
	internal enum OperationState
	{
		Started,
		Completed,
		Cancelled,
		Failed
	};
}
