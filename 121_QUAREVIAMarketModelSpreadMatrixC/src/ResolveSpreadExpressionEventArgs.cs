/*
 * Event arguments carrying either a resolved spread matrix model or the exception from a failed
 * resolution; the exception constructor rejects null.
 */
using System;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;

namespace QUAREVIA.Market.Model.SpreadMatrixContract
{
    public class ResolveSpreadExpressionEventArgs : MatrixEventArgs
    {
        public ResolveSpreadExpressionEventArgs(Exception exception) : base(exception)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(exception, nameof(exception));
        }

        public ResolveSpreadExpressionEventArgs(ISpreadMatrixModel model)
        {
            _model = model;
        }

        private readonly ISpreadMatrixModel _model;

        public ISpreadMatrixModel Model
        {
            get
            {
                // The base class check runs on every read, before the stored model is returned.
                base.CheckValid();

                return _model;
            }
        }
    }
}
