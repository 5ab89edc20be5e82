// Stand-in for the host framework's Utility namespaces: the feature names the plug-in reads and
// the read/write status of a queued action.
using FeatureGenerics.Interfaces;

namespace Utility
{
    public static class FeatureSet
    {
        public static SelfContainedEmergencyFeature SelfContainedEmergency { get; } = new SelfContainedEmergencyFeature();
    }

    public class SelfContainedEmergencyFeature : IFeatures
    {
        public string FeatureId => "SelfContainedEmergency";
        public string ShortName => "Emergency";
        public string Values => "Values";
        public string EmOutputPowerPct => "EmOutputPowerPct";
        public string EmRegion => "EmRegion";
        public string EmDurationTestAcceptTime => "EmDurationTestAcceptTime";
        public string EmSelfTestMode => "EmSelfTestMode";
        public string EmFunctionTestInterval => "EmFunctionTestInterval";
        public string EmDurationTestInterval => "EmDurationTestInterval";
        public string EmBatteryCapacity => "EmBatteryCapacity";
        public string EmBatteryType => "EmBatteryType";
    }
}

namespace Utility.Types
{
    public enum ReadWriteStatus
    {
        Read,
        Write
    }
}
