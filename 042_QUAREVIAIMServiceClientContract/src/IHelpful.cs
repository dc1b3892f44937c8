/*
 * Lets a type report the help topic that belongs to it.
 */
namespace QUAREVIA.IM.Service.ClientContract
{
	public interface IHelpful
	{
		HelpId HelpId { get; }
	}
}
