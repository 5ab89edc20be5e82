// Does the host's part: loads the self-contained emergency plug-in, writes a configuration to the
// emergency unit stand-in, reads it back, then saves it to file data and loads it again.
using System;
using CommLayer;
using DeviceLayerInterface.Features;
using FeatureGenerics;
using FeatureGenerics.Interfaces;
using FeatureSelfContainedEmergency;

// The plug-in is used only through IFeaturePlugin, the same way the host loads it.
IFeaturePlugin plugin = new FeatureSelfContainedEmergency.FeatureSelfContainedEmergency();
// Feature version 1; the cast gives access to the emergency parameters.
var model = (SelfContainedEmergencyViewModel)plugin.GetViewModel(1);
// Battery type 2, marked configurable, as a device would report them.
plugin.InitializeViewModel(new SelfContainedEmergencyProperties
{
    SelfContainedEmergencyBatteryType = 2,
    SelfContainedEmergencyBatteryTypeConfigurable = true
}, model);

var handler = plugin.GetDataHandler(model);
// Any error the handler raises is printed to the console.
handler.ErrorMessage += Console.WriteLine;
// The Script setter subscribes the handler to the script's FeatureDataReceived, so a read through
// the script reaches the handler. Each bank of the new unit starts zeroed and locked.
handler.Script = plugin.GetScript("SelfContainedEmergencyScript", new EmergencyUnit());

model.EmOutputPowerPct.Value = 80;
model.EmRegion.Value = 2;
model.EmDurationTestAcceptTime.Value = 60;
model.EmBatteryCapacity.Value = 4;
handler.WriteConfiguration();
// Read results land in TempModel, the handler's clone of the model.
handler.ReadConfiguration();
Print("Read from the unit", (SelfContainedEmergencyViewModelData)handler.TempModel);

// The tests show GetFeatureData gives empty data for a model Validate has flagged, so validation
// runs before saving.
model.Validate();
var file = (IFileDataHandler)handler;
// A round trip: save with saving allowed, then load with both enabled state and configuration
// allowed.
Print("Loaded from file data", (SelfContainedEmergencyViewModelData)file.SetFeatureData(file.GetFeatureData(true), true, true));

static void Print(string title, SelfContainedEmergencyViewModelData m)
{
    // GetBatteryCapacity gives a label such as "4000mAh" for type 2 and capacity 4.
    Console.WriteLine($"{title}: output power {m.EmOutputPowerPct.Value}%, region {m.EmRegion.Value}, " +
        $"acceptance time {m.EmDurationTestAcceptTime.Value} min, self-test mode {m.EmSelfTestMode.Value}, " +
        $"function test interval {m.EmFunctionTestInterval.Value}, duration test interval {m.EmDurationTestInterval.Value}, " +
        $"battery type {m.EmBatteryType.Value}, battery capacity {m.EmBatteryCapacity.Value} ({m.GetBatteryCapacity()})");
}
