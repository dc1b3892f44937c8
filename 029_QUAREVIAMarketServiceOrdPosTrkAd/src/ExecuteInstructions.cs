using System;

namespace QUAREVIA.Market.Service.OrdPosTrkAdapterContract
{
    /// <summary>
    /// Flags on a ulong. Empty, which is zero, is distinct from None, which is bit one, so a
    /// bitwise test for None does not match Empty.
    /// </summary>
    [Flags]
    public enum ExecuteInstructions : ulong
    {
        Empty = 0x0_0000_0000,
        None = 0x0_0000_0001,
        Aon = 0x0_0000_0002,
        Iceberg = 0x0_0000_0004,
        Qts = 0x0_0000_0008,
        Trail = 0x0_0000_0010,

        /// <summary>Same as Trail (128 OrdPosTrkUtil).</summary>
        TrailingOrder = Trail,

        /// <summary>Same as Iceberg: the native-iceberg fill policy (032 OrderPlacementManager).</summary>
        NativeIceberg = Iceberg,

        /// <summary>Same as Trail (032 OrderPlacementManager).</summary>
        NativeTrailing = Trail,

        /// <summary>Same as Trail (032 OrderPropertiesManager).</summary>
        TrailAction = Trail,

        /// <summary>Same as Qts, the quantity-triggered stop (032 OrderPropertiesManager).</summary>
        QuantityTriggered = Qts,
    }
}
