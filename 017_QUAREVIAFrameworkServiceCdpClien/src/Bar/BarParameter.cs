/*
 * Names the bar columns; the declaration order sets both the query column list and the row
 * indexes.
 */
namespace QUAREVIA.Framework.Service.CdpClient.Bar
{
    enum BarParameter
    {
        Time,
        Open,
        Close,
        High,
        Low,
        Volume
    }
}
