/*
 * Declares a duplex WCF contract: the client makes one-way calls to set a log folder and to
 * subscribe to or unsubscribe from cell or range changes, and the service pushes formats, values,
 * errors and book-close notices back through the callback contract.
 */
using System;
using System.ServiceModel;

namespace Excel2IC
{
    [ServiceContract(Namespace = "https://www.quarevia.com/excel2ic", Name = "Excel2IC", CallbackContract = typeof(IBookServiceCallback))]
    public interface IBookService
    {
        /// <summary>
        /// Being one-way, the caller gets no return value or service fault, so any result must come
        /// back through the callback.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void SetLogFolder(string path);

        /// <summary>
        /// The client-chosen subscriptionId reappears in the per-subscription callbacks, letting
        /// the client route each update.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void SubscribeCellChange(int subscriptionId, string sheetName, string coord);

        [OperationContract(IsOneWay = true)]
        void SubscribeRangeChange(int subscriptionId, string sheetName, string range, bool separateDT);

        [OperationContract(IsOneWay = true)]
        void Unsubscribe(int subscriptionId);
    }

    [ServiceContract(Namespace = "https://www.quarevia.com/excel2ic", Name = "Excel2ICCallback")]
    public interface IBookServiceCallback
    {
        [OperationContract(IsOneWay = true)]
        void OnValueFormatChanged(int subscriptionId, ValueFormat[] formats);

        [OperationContract(IsOneWay = true)]
        void OnCellValueChanged(int subscriptionId, string newValue);

        [OperationContract(IsOneWay = true)]
        void OnRangeValuesChanged(int subscriptionId, int startRowIndex, DateTime[] times, double[][] newValues);

        [OperationContract(IsOneWay = true)]
        void OnError(int subscriptionId, string error);

        /// <summary>
        /// Carries no subscription id, so it applies to the whole connection rather than one
        /// subscription.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void OnBookClose();
    }
}
