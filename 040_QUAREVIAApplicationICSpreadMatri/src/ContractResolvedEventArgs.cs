/*
 * Event data carrying a contract string together with the resolution data found for it, both
 * validated in the constructor and exposed as readonly fields.
 */
using System;

using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Application.IC.SpreadMatrixWrapper
{
   internal sealed class ContractResolvedEventArgs<TData> : EventArgs where TData : class
   {
      #region Public Fields

      public readonly string Contract;
      public readonly TData ResolutionData;

      #endregion

      #region Constructor

      public ContractResolvedEventArgs(string contract, TData data)
      {
         // Validation runs before assignment, so a failing check leaves no partly built instance.
         QUAREVIAUtils.VerifyArgumentNotNull(data, "data");
         QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(contract, "contract");

         Contract = contract;
         ResolutionData = data;
      }

      #endregion
   }
}
