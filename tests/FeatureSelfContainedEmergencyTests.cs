using System;
using System.Collections.Generic;
using System.Linq;
using CommLayer;
using DeviceLayerInterface;
using DeviceLayerInterface.Features;
using FeatureGenerics;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeatureGenerics.ViewModel;
using FeatureSelfContainedEmergency;
using Xunit;

public class FeatureSelfContainedEmergencyTests
{
    /// <summary>
    /// Tests that read or write set the script up through this id;
    /// GetScript_GivesNullForAnUnknownScriptId expects null for any other id.
    /// </summary>
    private const string ScriptId = "SelfContainedEmergencyScript";
    /// <summary>
    /// Same number as Memory.Control, the bank the script reads and writes.
    /// </summary>
    private const ushort ControlBank = 1;

    private readonly IFeaturePlugin plugin = new FeatureSelfContainedEmergency.FeatureSelfContainedEmergency();
    private readonly EmergencyUnit unit = new EmergencyUnit();

    [Fact]
    public void ReadConfiguration_FillsTheDeviceModelFromTheControlBank()
    {
        // Eight bytes fill addresses 0 to 7 of the control bank, one per constant in Addresses.
        var memory = new byte[] { 70, 2, 60, 2, 28, 24, 3, 2 };
        // EmergencyUnit.WriteMemoryBank throws on a locked bank, so the bank is unlocked for the
        // setup write and then locked again; ReadMemoryBank ignores the lock.
        unit.UnlockMemoryBank(null, ControlBank);
        unit.WriteMemoryBank(null, ControlBank, 0, memory);
        unit.LockMemoryBank(null, ControlBank);
        var handler = NewHandler(NewModel());

        handler.ReadConfiguration();

        // The read values are expected in TempModel, the handler's clone, not in the model passed
        // in.
        Assert.Equal(memory, Values((SelfContainedEmergencyViewModelData)handler.TempModel));
    }

    [Fact]
    public void WriteConfiguration_WritesEveryValueWhereItIsReadAndLocksTheBankAgain()
    {
        var model = NewModel();
        // Battery type configurable and manual selection both on, so bytes 6 and 7 (type 2,
        // capacity 4) are expected to reach the bank; compare the next test.
        plugin.InitializeViewModel(new SelfContainedEmergencyProperties { SelfContainedEmergencyBatteryTypeConfigurable = true }, model);
        model.EnableManualSelection = true;
        var values = new byte[] { 70, 2, 60, 2, 28, 24, 2, 4 };
        SetValues(model, values);
        var handler = NewHandler(model);

        handler.WriteConfiguration();
        handler.ReadConfiguration();

        Assert.Equal(values, Values((SelfContainedEmergencyViewModelData)handler.TempModel));
        // A one-byte write throws only if the bank is locked, which shows WriteConfiguration locks
        // it again after writing.
        Assert.Throws<InvalidOperationException>(() => unit.WriteMemoryBank(null, ControlBank, 0, new byte[1]));
    }

    [Fact]
    public void WriteConfiguration_SkipsCapacityWithoutManualSelectionAndTypeUnlessConfigurable()
    {
        var model = NewModel();
        // InitializeViewModel is never called here, so the configurable flag stays unset.
        model.EnableManualSelection = false;
        SetValues(model, new byte[] { 70, 2, 60, 2, 28, 24, 3, 3 });
        var handler = NewHandler(model);

        handler.WriteConfiguration();
        handler.ReadConfiguration();

        // Addresses 6 and 7 read back as 0, the value of a new bank, so neither the type 3 nor the
        // capacity 3 was written.
        Assert.Equal(new byte[] { 70, 2, 60, 2, 28, 24, 0, 0 }, Values((SelfContainedEmergencyViewModelData)handler.TempModel));
    }

    [Fact]
    public void InitializeViewModel_TakesOverOnlyTheBatteryPropertiesTheDeviceReports()
    {
        var model = NewModel();

        plugin.InitializeViewModel(new SelfContainedEmergencyProperties { SelfContainedEmergencyBatteryType = 3, SelfContainedEmergencyBatteryTypeConfigurable = true }, model);
        // Neither a properties object with both values null nor a foreign properties type may undo
        // what the first call set.
        plugin.InitializeViewModel(new SelfContainedEmergencyProperties(), model);
        plugin.InitializeViewModel(new OtherDeviceProperties(), model);

        Assert.Equal(3, model.EmBatteryType.Value);
        Assert.Equal(3, model.BatteryTypeProperty);
        Assert.True(model.BatteryTypeConfigurableProperty);
        // A null model is expected to give ArgumentException, a model of another type
        // InvalidCastException.
        Assert.Throws<ArgumentException>(() => plugin.InitializeViewModel(new SelfContainedEmergencyProperties(), null));
        Assert.Throws<InvalidCastException>(() => plugin.InitializeViewModel(new SelfContainedEmergencyProperties(), new OtherViewModel()));
    }

    [Fact]
    public void GetFeatureData_SavesAValidModelAndGivesEmptyDataOtherwise()
    {
        var model = NewModel();
        // Region 1 with acceptance time 90 and intervals 28 and 24 is the second valid row of the
        // Validate theory.
        SetValues(model, new byte[] { 70, 1, 90, 2, 28, 24, 3, 2 });
        model.Validate();
        var handler = plugin.GetDataHandler(model);
        var file = (IFileDataHandler)handler;
        string error = null;
        handler.ErrorMessage += message => error = message;

        var loaded = (SelfContainedEmergencyViewModelData)file.SetFeatureData(file.GetFeatureData(true), true, true);
        Assert.Equal(Values(model), Values(loaded));
        // Even a valid model gives no items when saving is not allowed, and no error is raised.
        Assert.Empty(file.GetFeatureData(false).ItemData);
        Assert.Null(error);

        // Region 1 with 60 minutes is the third Validate row, flagged, so saving now gives empty
        // data and raises an error.
        model.EmDurationTestAcceptTime.Value = 60;
        model.Validate();
        Assert.Empty(file.GetFeatureData(true).ItemData);
        Assert.NotNull(error);
    }

    [Fact]
    public void SetFeatureData_WithoutTheValuesItemReportsAnErrorAndGivesNull()
    {
        var handler = plugin.GetDataHandler(NewModel());
        string error = null;
        handler.ErrorMessage += message => error = message;

        // A FeatureData with no items lacks the Values item, so loading is expected to fail with
        // null and an error.
        Assert.Null(((IFileDataHandler)handler).SetFeatureData(new FeatureData(plugin.FeatureId, null, 1), true, true));
        Assert.NotNull(error);
    }

    /// <summary>
    /// The first two rows are valid; each later row breaks one rule. For example, with self-test
    /// mode 2, intervals 28 and 24 pass but a function interval of 7 or a duration interval of 52
    /// is flagged. Capacity 6 under type 2 and capacity 5 under type 3 are flagged too.
    /// </summary>
    [Theory]
    [InlineData(new byte[] { 70, 2, 60, 1, 7, 52, 1, 4 }, null)]
    [InlineData(new byte[] { 70, 1, 90, 2, 28, 24, 3, 2 }, null)]
    [InlineData(new byte[] { 70, 1, 60, 1, 7, 52, 1, 4 }, "EmDurationTestAcceptTime")]
    [InlineData(new byte[] { 70, 2, 60, 2, 7, 24, 1, 4 }, "EmFunctionTestInterval")]
    [InlineData(new byte[] { 70, 2, 60, 2, 28, 52, 1, 4 }, "EmDurationTestInterval")]
    [InlineData(new byte[] { 70, 2, 60, 1, 7, 52, 2, 6 }, "EmBatteryCapacity")]
    [InlineData(new byte[] { 70, 2, 60, 1, 7, 52, 3, 5 }, "EmBatteryCapacity")]
    public void Validate_FlagsOnlyTheFieldABrokenRuleConcerns(byte[] values, string flagged)
    {
        var model = NewModel();
        SetValues(model, values);

        model.Validate();

        // SingleOrDefault throws if two parameters are flagged, so a rule that marks more than one
        // field fails the test; none flagged gives null.
        Assert.Equal(flagged, model.Parameters.Where(p => p.Value.Status == ParameterStatus.HasErrors).Select(p => p.Key).SingleOrDefault());
        Assert.Equal(flagged == null, model.IsValid);
    }

    [Fact]
    public void CorrectModel_SetsWhatTheRulesRequireAndKeepsTheRest()
    {
        var model = NewModel();
        SetValues(model, new byte[] { 70, 1, 60, 2, 7, 52, 2, 6 });

        // Traced: acceptance time 60 becomes 90, intervals 7 and 52 become 28 and 24, and capacity
        // 6 becomes 4. Power, region, mode and type stay as they were.
        model.CorrectModelDelegate(model);
        Assert.Equal(new byte[] { 70, 1, 90, 2, 28, 24, 2, 4 }, Values(model));
        model.Validate();
        Assert.True(model.IsValid);

        // An already valid set must come back unchanged.
        SetValues(model, new byte[] { 70, 2, 60, 1, 7, 52, 3, 2 });
        model.CorrectModelDelegate(model);
        Assert.Equal(new byte[] { 70, 2, 60, 1, 7, 52, 3, 2 }, Values(model));
    }

    [Fact]
    public void EqualsViewModelFromDevice_CountsTheCapacityOnlyUnderManualSelection()
    {
        var model = NewModel();
        var device = (SelfContainedEmergencyViewModelData)model.Clone();
        // Only the capacity differs between the two models.
        device.EmBatteryCapacity.Value = 5;

        model.EnableManualSelection = true;
        Assert.False(model.EqualsViewModelFromDevice(device, true, true));
        model.EnableManualSelection = false;
        Assert.True(model.EqualsViewModelFromDevice(device, true, true));
        // A region difference counts even without manual selection.
        device.EmRegion.Value = 2;
        Assert.False(model.EqualsViewModelFromDevice(device, true, true));
        Assert.False(model.EqualsViewModelFromDevice(new OtherViewModel(), true, true));
    }

    [Fact]
    public void Copy_TakesTheDeviceModelIntoTheUiModel()
    {
        var model = NewModel();
        var device = (SelfContainedEmergencyViewModelData)model.Clone();
        SetValues(device, new byte[] { 70, 2, 60, 2, 28, 24, 3, 2 });
        device.EnableManualSelection = false;
        device.BatteryTypeConfigurableProperty = true;
        var changes = 0;
        // Counts every ViewModelChanged the UI model raises.
        model.ViewModelChanged += (changed, byUser) => changes++;

        model.Copy(device);
        Assert.Equal(Values(device), Values(model));
        Assert.False(model.EnableManualSelection);
        Assert.True(model.BatteryTypeConfigurableProperty);
        // One notice for the whole Copy, although each Value setter in the base raises one per
        // parameter.
        Assert.Equal(1, changes);

        model.EmRegion.Value = 1;
        // A single parameter change still notifies after Copy.
        Assert.Equal(2, changes);
        Assert.Throws<ArgumentException>(() => model.Copy(new OtherViewModel()));
    }

    /// <summary>
    /// The same capacity byte 4 gives a different label for each battery type; type 0 still labels
    /// capacity 5; capacity 6 gives "Off".
    /// </summary>
    [Theory]
    [InlineData(1, 4, "500mAh")]
    [InlineData(2, 4, "4000mAh")]
    [InlineData(3, 4, "14000mAh")]
    [InlineData(0, 5, "900mAh")]
    [InlineData(2, 6, "Off")]
    public void GetBatteryCapacity_LabelsTheCapacityForTheBatteryType(byte batteryType, byte capacity, string label)
    {
        var model = NewModel();
        model.EmBatteryType.Value = batteryType;
        model.EmBatteryCapacity.Value = capacity;

        Assert.Equal(label, model.GetBatteryCapacity());
    }

    [Fact]
    public void GetScript_GivesNullForAnUnknownScriptId()
    {
        Assert.Null(plugin.GetScript("Unknown", unit));
    }

    private SelfContainedEmergencyViewModel NewModel()
    {
        return (SelfContainedEmergencyViewModel)plugin.GetViewModel(1);
    }

    /// <summary>
    /// The Script setter subscribes the handler to the script's FeatureDataReceived, so reads reach
    /// the handler only once this is set.
    /// </summary>
    private FeatureDataHandlerBase NewHandler(FeatureViewModel model)
    {
        var handler = plugin.GetDataHandler(model);
        handler.Script = plugin.GetScript(ScriptId, unit);
        return handler;
    }

    // The eight values in control-memory order: the six setup values, then battery type and capacity.
    private static Parameter<byte>[] Parameters(SelfContainedEmergencyViewModelData model)
    {
        return new[] { model.EmOutputPowerPct, model.EmRegion, model.EmDurationTestAcceptTime, model.EmSelfTestMode,
            model.EmFunctionTestInterval, model.EmDurationTestInterval, model.EmBatteryType, model.EmBatteryCapacity };
    }

    private static byte[] Values(SelfContainedEmergencyViewModelData model)
    {
        return Parameters(model).Select(parameter => parameter.Value).ToArray();
    }

    private static void SetValues(SelfContainedEmergencyViewModelData model, byte[] values)
    {
        var parameters = Parameters(model);
        // Loops over the given array, so a shorter array sets only the leading parameters and a
        // longer one throws IndexOutOfRangeException.
        for (var i = 0; i < values.Length; i++)
            parameters[i].Value = values[i];
    }

    private class OtherDeviceProperties : IDeviceProperties
    {
    }

    /// <summary>
    /// Its Parameters stays null and Clone returns the same instance; it serves only to hit the
    /// plug-in's type checks.
    /// </summary>
    private class OtherViewModel : FeatureViewModel
    {
        public OtherViewModel() : base("Other", "Other", 1, null)
        {
        }

        public override object Clone() => this;
        public override bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration) => false;
        public override void InitializeParameterDictionary()
        {
        }
    }
}
