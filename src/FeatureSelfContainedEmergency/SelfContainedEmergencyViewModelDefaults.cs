/*
 * Supplies the string keys under which the view model stores its parameters. It also supplies the
 * byte-to-label tables used to display region, self-test mode, battery type and battery capacity.
 */
using System;
using System.Collections.Generic;

namespace FeatureSelfContainedEmergency
{
    /// <summary>
    /// Each key is the same text as its property name, and the view model uses these strings as its
    /// Parameters dictionary keys.
    /// </summary>
    public static class SelfContainedParameters
    {
        public static String EmOutputPowerPct => "EmOutputPowerPct";
        public static String EmRegion => "EmRegion";
        public static String EmDurationTestAcceptTime => "EmDurationTestAcceptTime";
        public static String EmSelfTestMode => "EmSelfTestMode";
        public static String EmFunctionTestInterval => "EmFunctionTestInterval";
        public static String EmDurationTestInterval => "EmDurationTestInterval";
        public static String EmBatteryCapacity => "EmBatteryCapacity";
        public static String EmBatteryType => "EmBatteryType";
    }

    public static class SelfContainedEmergencyViewModelDefaults
    {
        /// <summary>
        /// Like every table here, this is an expression-bodied property, so a fresh dictionary is
        /// returned on each read.
        /// </summary>
        public static Dictionary<byte, string> RegionDefaults => new Dictionary<byte, string>
        {
            [1] = "Australia",
            [2] = "Europe"
        };

        public static Dictionary<byte, string> SelfTestModeDefaults => new Dictionary<byte, string>
        {
            [1] = "EmergencyToTestMode",
            [2] = "EmergencyToStandbyMode"
        };

        public static Dictionary<byte, string> BatteryTypeDefaults => new Dictionary<byte, string>
        {
            [1] = "NiMH",
            [2] = "NMC",
            [3] = "LFP"
        };

        /// <summary>
        /// The three capacity tables reuse keys with different meanings per battery type. Key 1 is
        /// "Off" in all of them, and GetBatteryCapacity relies on it as its fallback.
        /// </summary>
        public static Dictionary<byte, string> BatteryCapacityForNimhDefaults => new Dictionary<byte, string>
        {
            [1] = "Off",
            [4] = "500mAh",
            [5] = "900mAh",
            [6] = "1800mAh"
        };

        public static Dictionary<byte, string> BatteryCapacityForNmcDefaults => new Dictionary<byte, string>
        {
            [1] = "Off",
            [3] = "1800mAh",
            [4] = "4000mAh"
        };

        public static Dictionary<byte, string> BatteryCapacityForLfpDefaults => new Dictionary<byte, string>
        {
            [1] = "Off",
            [2] = "2400mAh",
            [3] = "8000mAh",
            [4] = "14000mAh"
        };
    }
}
