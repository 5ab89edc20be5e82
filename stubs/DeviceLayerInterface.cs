// Stand-in for the host framework's device layer: the properties a device reports, and the
// device-properties class that carries the self-contained emergency ones.
using DeviceLayerInterface.FeatureProperties;

namespace DeviceLayerInterface
{
    public interface IDeviceProperties
    {
    }

    public class PrivilegesData
    {
    }
}

namespace DeviceLayerInterface.FeatureProperties
{
    public interface IPropertiesSelfContainedEmergency
    {
        byte? SelfContainedEmergencyBatteryType { get; }
        bool? SelfContainedEmergencyBatteryTypeConfigurable { get; }
    }
}

namespace DeviceLayerInterface.Features
{
    public class SelfContainedEmergencyProperties : IDeviceProperties, IPropertiesSelfContainedEmergency
    {
        public byte? SelfContainedEmergencyBatteryType { get; set; }
        public bool? SelfContainedEmergencyBatteryTypeConfigurable { get; set; }
    }
}
