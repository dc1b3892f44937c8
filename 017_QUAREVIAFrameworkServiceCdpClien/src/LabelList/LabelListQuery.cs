/*
 * Builds the LabelList request text by placing an attributes statement into a one-slot template,
 * either for the caller's attributes or for the whole LabelListRequestMask.
 */
namespace QUAREVIA.Framework.Service.CdpClient.LabelList
{	
	using System;
	using QUAREVIA.Framework.Service.CdpClientContract.LabelList;
    using QUAREVIA.Framework.Core.Utility;

    internal static class LabelListQuery
	{
		#region Static interface

		public static String Build(LabelAttributes labelAttributes)
		{
			return String.Format(LABEL_LIST_REQUEST_TEMPLATE, getRequestedAttributes(labelAttributes));
		}

		public static String Build()
		{
			return String.Format(LABEL_LIST_REQUEST_TEMPLATE, getAllAvailableLabelAttributes());
		}
		#endregion Static interface

		#region Private

		private static String getRequestedAttributes(LabelAttributes labelAttributes)
		{
			// None is rejected for both overloads, because the parameterless one also passes
			// through here.
			QUAREVIAUtils.VerifyArgument(labelAttributes != LabelAttributes.None, "Invalid label attributes.");

			return CdpQueryUtility.GetLabelAttributesStatement(labelAttributes);
		}

		private static String getAllAvailableLabelAttributes()
		{
			return getRequestedAttributes(LabelAttributes.LabelListRequestMask);
		}

		#endregion Private

		#region Constants

		private const String LABEL_LIST_REQUEST_TEMPLATE = "request LabelList {0}";

		#endregion Constants
	}
}
