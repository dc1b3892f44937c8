/*
 * Orders an item against a value of another type; ISeries.BinarySearch takes it.
 */
namespace QUAREVIA.Framework.Service.CdpClientContract
{
	public delegate int CompareDelegate<TItem1, TItem2>(TItem1 item1, TItem2 item2);
}
