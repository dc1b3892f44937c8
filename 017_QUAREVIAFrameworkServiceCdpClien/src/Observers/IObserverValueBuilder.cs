/*
 * Builder contract that turns recordset grids and a completion flag into a typed value.
 */
namespace QUAREVIA.Framework.Service.CdpClient.Observers
{
	internal interface IObserverValueBuilder<TData>
	{
		TData BuiltValue { get; }

		void Reset();

		void Update(object[,] data, bool isCompleted);
	}
}
