// Stands in for the DevExpress library: an operation run over the nodes of a tree list.
namespace DevExpress.XtraTreeList.Nodes.Operations
{
    /// <summary>An operation run over nodes by <see cref="TreeListNodesIterator"/>.</summary>
    public abstract class TreeListOperation
    {
        /// <summary>Runs the operation on a node.</summary>
        public abstract void Execute(TreeListNode node);
    }
}
