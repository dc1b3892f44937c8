/*
 * Builds a forest of instructions in which each instruction hangs under the one whose Name equals
 * its Input, matched without regard to case. InstructionTreeNode keeps the parent link and the
 * child list in step through AddDependentNode. InstructionTree collects the nodes that have no
 * parent as roots.
 */
using System;
using System.Collections.Generic;

using QUAREVIA.CustomerExperience.Common.Instructions;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.CustomerExperience.Common
{
	public class InstructionTreeNode
	{
		#region Data members
		private readonly BaseFilterOrAggregationInstruction _instruction;
		private InstructionTreeNode _precedingNode;
		private readonly List<InstructionTreeNode> _dependentNodes = new List<InstructionTreeNode>();
		#endregion

		#region Constructors
		public InstructionTreeNode(BaseFilterOrAggregationInstruction instruction)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(instruction, "instruction");

			_instruction = instruction;
		}
		#endregion

		#region Properties
		/// <summary>
		/// Formula contained with this node.
		/// </summary>
		public BaseFilterOrAggregationInstruction Instruction
		{
			get { return _instruction; }
		}

		/// <summary>
		/// Preceding tree node.
		/// </summary>
		/// <remarks>Equal NULL for the root tree node.</remarks>
		public InstructionTreeNode PrecedingNode
		{
			get { return _precedingNode; }
		}

		/// <summary>
		/// Collection of nodes which depend from the current node.
		/// </summary>
		public IEnumerable<InstructionTreeNode> DependentNodes
		{
			get { return _dependentNodes; }
		}
		#endregion

		#region Methods
		public void AddDependentNode(InstructionTreeNode node)
		{
			// Sets the back link and appends the child. It does not detach the node from an
			// earlier parent.
			node._precedingNode = this;
			_dependentNodes.Add(node);
		}
		#endregion
	}

	/// <summary>
	/// Adjacency tree of instructions with instruction dependency graph, which establishes mutual relationship of the instructions in the collection.
	/// </summary>
	public class InstructionTree
	{
		#region Data fields
		private readonly List<InstructionTreeNode> _rootNodes = new List<InstructionTreeNode>();
		#endregion

		#region Constructors
		public InstructionTree(InstructionTreeNode rootNode)
		{
			this.AddRootNode(rootNode);
		}

		/// <summary>
		/// The first pass links each instruction to an earlier instruction named by its Input, or
		/// else makes it a root. Names must be unique, because Dictionary.Add throws on a repeated
		/// key.
		/// </summary>
		public InstructionTree(IEnumerable<BaseFilterOrAggregationInstruction> instructions)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(instructions, "instructions");

			Dictionary<string, InstructionTreeNode> nodesByName = new Dictionary<string, InstructionTreeNode>(StringComparer.InvariantCultureIgnoreCase);
			foreach (BaseFilterOrAggregationInstruction formula in instructions)
			{
				InstructionTreeNode newNode = new InstructionTreeNode(formula);
				if(nodesByName.ContainsKey(formula.Input) == true)
				{
					nodesByName[formula.Input].AddDependentNode(newNode);
				}
				else
				{
					this.AddRootNode(newNode);
				}
				nodesByName.Add(formula.Name, newNode);
			}

			// The second pass handles inputs that name a later instruction. Example: for [B with
			// Input A, A with Input X], pass one makes both roots because A is not yet seen when B
			// arrives. Here B is then attached under A and removed from the roots, leaving A as
			// the only root.
			foreach(InstructionTreeNode node in nodesByName.Values)
			{
				if (node.PrecedingNode == null && nodesByName.ContainsKey(node.Instruction.Input) == true)
				{
					nodesByName[node.Instruction.Input].AddDependentNode(node);
					_rootNodes.Remove(node);
				}
			}
		}
		#endregion

		#region Properties
		public void AddRootNode(InstructionTreeNode rootNode)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(rootNode, "rootNode");

			_rootNodes.Add(rootNode);
		}

		public IEnumerable<InstructionTreeNode> RootNodes
		{
			get { return _rootNodes; }
		}
		#endregion
	}
}
