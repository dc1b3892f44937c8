namespace QUAREVIA.Framework.UI.Charting.Collections
{
	// ZOrderManager imports this namespace; it holds no type in this code.
}
