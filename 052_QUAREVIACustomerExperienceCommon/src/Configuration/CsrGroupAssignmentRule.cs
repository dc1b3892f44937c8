/*
 * Pairs an e-mail To address with a CSR group as one editable collection item. The item counts as
 * valid only when both strings are non-empty, and IsNew is a plain flag stored for the editor
 * interface.
 */
using System;
using System.ComponentModel;

using QUAREVIA.CustomerExperience.Common.ComponentModel;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.CustomerExperience.Common.Configuration
{
	[Editor("QUAREVIA.CustomerExperience.Center.Design.StandardEditableCollectionItemEditor, QUAREVIA.CustomerExperience.Center",
		"QUAREVIA.Framework.UI.WebControls.WebUITypeEditor, QUAREVIA.Framework.UI.WebControls")]
	[Serializable]
	public class CsrGroupAssignmentRule : IEditableCollectionItemValidator
	{
		[DisplayName("E-mail To Address"), Description("E-mail To address.")]
		public string EmailToAddress
		{
			get; 
			set;
		}

		[DisplayName("Group"), Description("CSR assigned group.")]
		public string Group
		{
			get; 
			set;
		}

		#region IEditableCollectionItem Members

		bool IEditableCollectionItemValidator.IsNew
		{ get; set; }

		bool IEditableCollectionItemValidator.IsValid
		{
			// A null or empty value in either property makes the rule invalid.
			get { return !string.IsNullOrEmpty(EmailToAddress) && !string.IsNullOrEmpty(Group); }
		}

		#endregion

		public override string ToString()
		{
			return string.Format("Email[{0}] Group[{1}]", EmailToAddress, Group);
		}
	}
}
