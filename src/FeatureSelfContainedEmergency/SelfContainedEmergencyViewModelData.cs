/*
 * Holds the configuration of a self-contained emergency feature. The settings are byte parameters
 * keyed by the names in SelfContainedParameters, plus plain properties for the device's battery
 * type, whether that type is configurable, and manual selection. The public constructor first
 * builds the parameter dictionary, then hooks up the validator delegates, and then fills ranges
 * and starting values. The dictionary must exist before any parameter property is read. Clone and
 * Copy carry both the parameters and the plain properties, and EqualsViewModelFromDevice compares
 * a device-side model with this one. The capacity helpers turn the stored capacity byte into a
 * label, using the table for the current battery type.
 */
using System.Collections.Generic;
using DeviceLayerInterface;
using FeatureGenerics;
using FeatureGenerics.Validator;
using FeatureGenerics.ViewModel;

namespace FeatureSelfContainedEmergency
{
    public class SelfContainedEmergencyViewModelData : FeatureViewModel
    {
        private const byte DURATION_TEST_INTERVAL_DEFAULT = 52;
        private const byte DURATION_TEST_INTERVAL_FIXED_MODE = 24;

        private const byte FUNCTION_TEST_INTERVAL_DEFAULT = 7;
        private const byte FUNCTION_TEST_INTERVAL_FIXED_MODE = 28;

        private const byte DURATION_TEST_ACCEPTANCE_TIME_AUSTRALIA_DEFAULT = 90;

        /// <summary>
        /// Exposes the enum's LFP member as a byte so it can be compared directly with
        /// EmBatteryType.Value or BatteryTypeProperty.
        /// </summary>
        public const byte BatteryTypeLfp = (byte)BatteryType.Lfp;
        /// <summary>
        /// Matches key 2 in SelfTestModeDefaults.
        /// </summary>
        public const byte SelfTestModeFixedMode = 2;

        public SelfContainedEmergencyViewModelData(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null) : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            // Must run before InitializeParameterDefaults, because every Em... property indexes
            // into Parameters and would fail if the dictionary were not yet set.
            InitializeParameterDictionary();

            ValidateModelDelegate = SelfContainedEmergencyValidator.ValidateViewModel;
            CorrectModelDelegate = SelfContainedEmergencyValidator.CorrectViewModel;

            InitializeParameterDefaults();
        }

        // Constructor to clone a model.
        private SelfContainedEmergencyViewModelData(SelfContainedEmergencyViewModelData model) : base(model.FeatureId, model.ReadableName, model.FeatureVersion, model.FeatureIdExtension)
        {
            // Builds a new empty dictionary and does not call InitializeParameterDefaults, so the
            // clone's parameter values are left to base.Copy.
            InitializeParameterDictionary();

            ValidateModelDelegate = SelfContainedEmergencyValidator.ValidateViewModel;
            CorrectModelDelegate = SelfContainedEmergencyValidator.CorrectViewModel;

            base.Copy(model);
            // These three properties are declared on this class, outside Parameters, so they are
            // copied one by one after base.Copy.
            EnableManualSelection = model.EnableManualSelection;
            BatteryTypeProperty = model.BatteryTypeProperty;
            BatteryTypeConfigurableProperty = model.BatteryTypeConfigurableProperty;
        }

        /// <summary>
        /// When true, EqualsViewModelFromDevice also compares EmBatteryCapacity; its starting value
        /// is set in InitializeParameterDefaults.
        /// </summary>
        public bool EnableManualSelection { get; set; }

        /// <summary>
        /// Battery type as reported by the device; SelfContainedPropertiesBinder writes it together
        /// with EmBatteryType.Value, and it is kept separately from the editable parameter.
        /// </summary>
        public byte BatteryTypeProperty { get; set; }
        public bool BatteryTypeConfigurableProperty { get; set; }

        /// <summary>
        /// Read-only accessors over the private constants, so callers can read the fixed-mode
        /// intervals and the Australia acceptance default without reaching the constants.
        /// </summary>
        public byte DurationTestIntervalFixedMode => DURATION_TEST_INTERVAL_FIXED_MODE;
        public byte FunctionTestIntervalFixedMode => FUNCTION_TEST_INTERVAL_FIXED_MODE;
        public byte DurationTestAustraliaDefault => DURATION_TEST_ACCEPTANCE_TIME_AUSTRALIA_DEFAULT;

        #region Parameter properties
        /// <summary>
        /// Each property looks up and casts the dictionary entry on every read; a missing key or an
        /// entry that is not a Parameter&lt;byte&gt; throws at that point.
        /// </summary>
        public Parameter<byte> EmOutputPowerPct => (Parameter<byte>)Parameters[SelfContainedParameters.EmOutputPowerPct];
        public Parameter<byte> EmRegion => (Parameter<byte>)Parameters[SelfContainedParameters.EmRegion];
        public Parameter<byte> EmDurationTestAcceptTime => (Parameter<byte>)Parameters[SelfContainedParameters.EmDurationTestAcceptTime];
        public Parameter<byte> EmSelfTestMode => (Parameter<byte>)Parameters[SelfContainedParameters.EmSelfTestMode];
        public Parameter<byte> EmFunctionTestInterval => (Parameter<byte>)Parameters[SelfContainedParameters.EmFunctionTestInterval];
        public Parameter<byte> EmDurationTestInterval => (Parameter<byte>)Parameters[SelfContainedParameters.EmDurationTestInterval];
        public Parameter<byte> EmBatteryType => (Parameter<byte>)Parameters[SelfContainedParameters.EmBatteryType];
        public Parameter<byte> EmBatteryCapacity => (Parameter<byte>)Parameters[SelfContainedParameters.EmBatteryCapacity];
        #endregion

        #region Overriden methods

        /// <summary>
        /// Goes through the private copy constructor, so the clone gets its own new parameter
        /// dictionary instead of sharing this one.
        /// </summary>
        public override object Clone()
        {
            return new SelfContainedEmergencyViewModelData(this);
        }

        public override bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration)
        {
            // A null or differently typed model makes the comparison false straight away.
            var o = other as SelfContainedEmergencyViewModelData;

            if (o == null)
            {
                return false;
            }

            // Compare Base part
            var result = true;

            // Checks are folded with &= so every one runs and any single mismatch leaves the
            // result false.
            result &= Parameters.Count == other.Parameters.Count;

            if (compareEnable)
            {
                result &= HasEnabled == o.HasEnabled;
                result &= FeatureVersion == o.FeatureVersion;

                // The inner test can only add false, so the net effect equals comparing the two
                // flags directly.
                if (FeatureEnabled != o.FeatureEnabled)
                {
                    result &= FeatureEnabled == o.FeatureEnabled;
                }
            }

            if (compareConfiguration)
            {
                result &= BatteryTypeProperty == o.BatteryTypeProperty;
                result &= BatteryTypeConfigurableProperty == o.BatteryTypeConfigurableProperty;

                // Compares every parameter except EmBatteryCapacity. The same capacity byte has a
                // different meaning per battery type: key 4 is 500mAh for NiMH but 14000mAh for
                // LFP.
                result &= ParametersAreEqualExcept(new List<string>
                {
                    SelfContainedParameters.EmBatteryCapacity
                },
                o);

                // If manual mode is enabled, then we need to compare the battery capacity value.
                // Otherwise, the same value can be fed from another type of battery
                if (EnableManualSelection)
                {
                    // Only this instance's EnableManualSelection decides whether capacity is
                    // compared; the flag on the other model is not consulted.
                    result &= EmBatteryCapacity.Value == o.EmBatteryCapacity.Value;
                }
            }

            return result;
        }

        /// <summary>
        /// Casts without a type check, so passing another FeatureViewModel type throws
        /// InvalidCastException; the derived view model raises the change notification.
        /// </summary>
        public override void Copy(FeatureViewModel model) // From Device to UI
        {
            base.Copy(model);
            // base.Copy runs first, then the three properties declared on this class are taken
            // from the same model.
            var emergencyModel = (SelfContainedEmergencyViewModelData)model;

            EnableManualSelection = emergencyModel.EnableManualSelection;
            BatteryTypeProperty = emergencyModel.BatteryTypeProperty;
            BatteryTypeConfigurableProperty = emergencyModel.BatteryTypeConfigurableProperty;
        }

        /// <summary>
        /// Being sealed, no subclass can change what the constructors get from this call. The
        /// assignment replaces Parameters wholesale, so earlier Parameter objects are dropped.
        /// </summary>
        public sealed override void InitializeParameterDictionary()
        {
            var parameters = new Dictionary<string, Parameter>
            {
                [SelfContainedParameters.EmOutputPowerPct] = new Parameter<byte>(SelfContainedParameters.EmOutputPowerPct)
                                                             {
                    Unit = FeatureGenericStrings.ViewModel_Percentage
                },

                [SelfContainedParameters.EmRegion] = new Parameter<byte>(SelfContainedParameters.EmRegion),

                [SelfContainedParameters.EmDurationTestAcceptTime] = new Parameter<byte>(SelfContainedParameters.EmDurationTestAcceptTime)
                                                                     {
                    Unit = FeatureGenericStrings.ViewModel_Minutes
                },

                [SelfContainedParameters.EmSelfTestMode] = new Parameter<byte>(SelfContainedParameters.EmSelfTestMode),
                [SelfContainedParameters.EmFunctionTestInterval] = new Parameter<byte>(SelfContainedParameters.EmFunctionTestInterval),
                [SelfContainedParameters.EmDurationTestInterval] = new Parameter<byte>(SelfContainedParameters.EmDurationTestInterval),
                [SelfContainedParameters.EmBatteryCapacity] = new Parameter<byte>(SelfContainedParameters.EmBatteryCapacity),
                [SelfContainedParameters.EmBatteryType] = new Parameter<byte>(SelfContainedParameters.EmBatteryType)
            };

            Parameters = parameters;
        }

        public string GetBatteryCapacity()
        {
            var options = GetBatteryCapacityOptions();

            // Looks up the current capacity in the table for the current battery type and falls
            // back to key 1, which is "Off" in every table, so the lookup cannot throw. Example:
            // NMC with capacity 2 is missing from NMC's keys {1,3,4} and gives "Off"; NiMH with
            // capacity 5 gives "900mAh".
            return options.ContainsKey(EmBatteryCapacity.Value) ? options[EmBatteryCapacity.Value] : options[1];
        }

        public Dictionary<byte, string> GetBatteryCapacityOptions()
        {
            Dictionary<byte, string> batteryCapacity;

            // For BatteryType = 1, choose defaults for NiMH
            // For BatteryType = 2, choose defaults for NMC
            // For BatteryType = 3, choose defaults for LFP
            var batteryType = (BatteryType)EmBatteryType.Value;

            // Nimh shares its branch with default, so any value outside the enum, such as 0, also
            // gets the NiMH table.
            switch (batteryType)
            {
                case BatteryType.Nimh:
                default:
                    batteryCapacity = SelfContainedEmergencyViewModelDefaults.BatteryCapacityForNimhDefaults;
                    break;

                case BatteryType.Nmc:
                    batteryCapacity = SelfContainedEmergencyViewModelDefaults.BatteryCapacityForNmcDefaults;
                    break;

                case BatteryType.Lfp:
                    batteryCapacity = SelfContainedEmergencyViewModelDefaults.BatteryCapacityForLfpDefaults;
                    break;
            }

            // Each Defaults property builds a new dictionary on every read, so a caller may change
            // the returned table without affecting later lookups.
            return batteryCapacity;
        }
        #endregion

        private void InitializeParameterDefaults()
        {
            // Ranges and starting values come from ConstantTable lookups; this must run after
            // InitializeParameterDictionary, since every property here reads Parameters.
            EmOutputPowerPct.Min = (byte)ConstantTable.cs(15);
            EmOutputPowerPct.Max = (byte)ConstantTable.cs(16);
            EmOutputPowerPct.Value = (byte)ConstantTable.cs(16);

            EmRegion.Min = (byte)ConstantTable.cs(1);
            EmRegion.Max = (byte)ConstantTable.cs(2);
            EmRegion.Value = (byte)ConstantTable.cs(1);

            EmDurationTestAcceptTime.Min = (byte)ConstantTable.cs(1);
            EmDurationTestAcceptTime.Max = (byte)ConstantTable.cs(17);
            EmDurationTestAcceptTime.Value = (byte)ConstantTable.cs(18);

            EmSelfTestMode.Min = (byte)ConstantTable.cs(1);
            EmSelfTestMode.Max = (byte)ConstantTable.cs(2);
            EmSelfTestMode.Value = (byte)ConstantTable.cs(1);

            EmFunctionTestInterval.Min = (byte)ConstantTable.cs(1);
            EmFunctionTestInterval.Max = (byte)ConstantTable.cs(19);
            EmFunctionTestInterval.Value = (byte)ConstantTable.cs(11);

            EmDurationTestInterval.Min = (byte)ConstantTable.cs(1);
            EmDurationTestInterval.Max = (byte)ConstantTable.cs(20);
            EmDurationTestInterval.Value = (byte)ConstantTable.cs(21);

            EmBatteryType.Min = (byte)ConstantTable.cs(1);
            EmBatteryType.Max = (byte)ConstantTable.cs(3);
            EmBatteryType.Value = (byte)ConstantTable.cs(1);

            EmBatteryCapacity.Min = (byte)ConstantTable.cs(1);
            EmBatteryCapacity.Max = (byte)ConstantTable.cs(0);
            EmBatteryCapacity.Value = (byte)ConstantTable.cs(1);

            // Manual selection starts enabled whenever the looked-up value is non-zero.
            EnableManualSelection = ConstantTable.cs(2) != 0;
        }
    }
}
