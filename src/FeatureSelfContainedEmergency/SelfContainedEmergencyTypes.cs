namespace FeatureSelfContainedEmergency
{
    /// <summary>
    /// The region bytes, as keyed in SelfContainedEmergencyViewModelDefaults.RegionDefaults.
    /// </summary>
    internal enum Region : byte
    {
        Au = 1
    }

    /// <summary>
    /// The battery type bytes, as keyed in SelfContainedEmergencyViewModelDefaults.BatteryTypeDefaults.
    /// </summary>
    internal enum BatteryType : byte
    {
        Nimh = 1,
        Nmc = 2,
        Lfp = 3
    }

    /// <summary>
    /// Capacity keys that every battery type's capacity table holds.
    /// </summary>
    internal enum TableBatteryCapacity : byte
    {
        BatteryCapacityFor15Ah = 4
    }
}
