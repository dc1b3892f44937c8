/*
 * Lists the Close, Opening, Open and Failed states of the CDP request manager.
 */
namespace QUAREVIA.Framework.Service.CdpClient.CdpManager
{
    enum CdpRequestManagerState
    {
        Close,
        Opening,
        Open,
        Failed
    }
}
