// AggregationModelPresenter imports the extension namespace System.Collections.Specialized.CQGExtensions
// but calls none of its methods; nothing else declares that namespace, so it is declared here, empty,
// for the using line to compile.
namespace System.Collections.Specialized.CQGExtensions
{
}
