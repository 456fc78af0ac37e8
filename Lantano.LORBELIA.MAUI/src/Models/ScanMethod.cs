/*
 * Enumerates five scan methods, numbered from zero in declaration order.
 */
namespace Lantano.LORBELIA.MAUI.Models
{
    public enum ScanMethod
    {
        MultiScan, ProdOrder, ExtInt, Foil, BatchNo
    }
}
