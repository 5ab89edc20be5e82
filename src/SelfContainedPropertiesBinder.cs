/*
 * Carries battery information from device properties into a self-contained emergency view model.
 * The public entry checks the model's type, and the private overload copies the battery type and
 * its configurable flag only when the device reports them.
 */
using DeviceLayerInterface;
using FeatureGenerics;
using FeatureGenerics.Validator;
using System;
using DeviceLayerInterface.Features;
using DeviceLayerInterface.FeatureProperties;
using FeatureSelfContainedEmergency;


static class SelfContainedPropertiesBinder
{
    internal static void ApplyModel(IDeviceProperties properties, FeatureGenerics.ViewModel.FeatureViewModel model) 
    {
        // A null model raises ArgumentException, and any other view model type raises
        // InvalidCastException naming its FeatureId.
        if(model == null) { throw new ArgumentException(FeatureGenericStrings.Validator_ViewModelIsNull); }
        if(!(model is SelfContainedEmergencyViewModelData)) { throw new InvalidCastException(String.Format(FeatureGenericStrings.Validator_ViewModelTypeIncorrect, model.FeatureId)); }

        // The as cast gives null when the device properties do not implement
        // IPropertiesSelfContainedEmergency, and the overload then returns without changing the
        // model.
        ApplyModel(properties as IPropertiesSelfContainedEmergency, (SelfContainedEmergencyViewModelData)model);
    }

    private static void ApplyModel(IPropertiesSelfContainedEmergency properties, SelfContainedEmergencyViewModelData model)
    {
        // With no battery type reported, both BatteryTypeProperty and EmBatteryType keep their
        // earlier values.
        if(properties == null) { return; }

        // Process Properties
        if(properties.SelfContainedEmergencyBatteryType != null)
        {
            // Sets the battery type defined by the device
            model.BatteryTypeProperty = (byte)properties.SelfContainedEmergencyBatteryType;

            // Sets the battery type from the device to the UI.
            model.EmBatteryType.Value = model.BatteryTypeProperty;
        }

        // A null flag leaves the model's previous BatteryTypeConfigurableProperty in place.
        if(properties.SelfContainedEmergencyBatteryTypeConfigurable != null)
        {
            model.BatteryTypeConfigurableProperty = (bool)properties.SelfContainedEmergencyBatteryTypeConfigurable;
        }
    }
}
