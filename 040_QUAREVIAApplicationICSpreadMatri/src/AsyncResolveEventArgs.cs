/*
 * Carries the result of one asynchronous resolution to its callback. A failed result has a
 * non-empty reason, a successful one has a non-null result, and both record the proposed value
 * that was being resolved.
 */
using System;
using System.Diagnostics;

using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Application.IC.SpreadMatrixWrapper
{
	[DebuggerDisplay("Is resolved: { IsResolutionSuccessful }")]
	internal class AsyncResolveEventArgs<TData> :
		EventArgs
		where TData : class
	{
		/// <summary>
		/// Only the data constructor sets this to true; on failure ResolutionResult stays null and
		/// ResolutionFailReason holds the reason.
		/// </summary>
		public readonly bool IsResolutionSuccessful = false;
		public TData ResolutionResult = null;
		public readonly string ResolutionFailReason = string.Empty;
		public readonly string ProposedValue = string.Empty;

		public AsyncResolveEventArgs(string proposedValue, string resolutionFailReason)
		{
			QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(proposedValue, "proposedValue");
			QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(resolutionFailReason, "resolutionFailReason");

			ProposedValue = proposedValue;
			ResolutionFailReason = resolutionFailReason;
		}

		public AsyncResolveEventArgs(string proposedValue, TData data)
		{
			QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(proposedValue, "proposedValue");
			QUAREVIAUtils.VerifyArgumentNotNull(data, "data");

			ProposedValue = proposedValue;
			IsResolutionSuccessful = true;
			ResolutionResult = data;
		}
	}
}
