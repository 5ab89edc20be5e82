/*
 * Checks and repairs the cross-field rules of an emergency-light settings model. These rules cover
 * the duration test accept time under the Australian region, the test intervals under fixed
 * self-test mode, and the battery capacity against the table for the chosen battery type.
 * ValidateViewModel only flags a violation by setting that field's status and message.
 * CorrectViewModel instead overwrites offending values with allowed ones and marks them Ok. Both
 * entry points throw ArgumentException for a null model or one that is not
 * SelfContainedEmergencyViewModelData, and both apply the rules in the order region, self-test
 * mode, then battery.
 */
using System;
using FeatureGenerics.ViewModel;
using NetworkLayout;
using Utility;

namespace FeatureSelfContainedEmergency
{
    internal static class SelfContainedEmergencyValidator
    {
        internal static void ValidateViewModel(FeatureViewModel viewModel)
        {
            if (viewModel == null)
                throw new ArgumentException(FeatureGenerics.FeatureGenericStrings.Validator_ViewModelIsNull);

            var concreteViewModel = viewModel as SelfContainedEmergencyViewModelData;

            // The as-cast accepts any subclass, such as SelfContainedEmergencyViewModel, and
            // yields null for any other model type.
            if (concreteViewModel == null)
                throw new ArgumentException(
                    string.Format(FeatureGenerics.FeatureGenericStrings.Validator_IncorrectModelProvided,
                        "SelfContainedEmergencyViewModelData"));

            // The rules run on a model that has passed the per-field checks; each failing rule
            // marks its own field with HasErrors and a message instead of throwing.
            if (concreteViewModel.IsValid)
                ValidateRules(concreteViewModel);
        }

        internal static void CorrectViewModel(FeatureViewModel viewModel)
        {
            if (viewModel == null)
                throw new ArgumentException(FeatureGenerics.FeatureGenericStrings.Validator_ViewModelIsNull);

            var concreteViewModel = viewModel as SelfContainedEmergencyViewModelData;

            if (concreteViewModel == null)
                throw new ArgumentException(
                    string.Format(FeatureGenerics.FeatureGenericStrings.Validator_IncorrectModelProvided,
                        "SelfContainedEmergencyViewModelData"));

            // Unlike validation, correction runs whether or not the model's IsValid is true.
            ApplyDefaults(concreteViewModel);
        }

        private static void ValidateRules(SelfContainedEmergencyViewModelData concreteViewModel)
        {
            // SelfTestMode Region Indirect check.
            if (concreteViewModel.EmRegion.Value == (byte)Region.Au)
            {
                // Any value other than the Australian default is flagged. For example, with the
                // region at Au and an accept time that differs from DurationTestAustraliaDefault,
                // only EmDurationTestAcceptTime gets HasErrors at this step.
                if (concreteViewModel.EmDurationTestAcceptTime.Value != concreteViewModel.DurationTestAustraliaDefault)
                {
                    concreteViewModel.EmDurationTestAcceptTime.StatusMessage =
                        Strings.Validator_DurationTestAcceptTimeAustralia;
                    concreteViewModel.EmDurationTestAcceptTime.Status = ParameterStatus.HasErrors;
                }

                // Both branches make the same call, so the self-test mode check runs for every
                // region.
                ValidateEmSelfTestMode(concreteViewModel);
            }
            else
                ValidateEmSelfTestMode(concreteViewModel);

            // Runs last and apart from the earlier rules. This method only sets errors and never
            // clears one, including any earlier error on EmBatteryCapacity.
            if (!IsValidForTable(concreteViewModel))
            {
                concreteViewModel.EmBatteryCapacity.StatusMessage =
                    Strings.Validator_BatteryCapacityInvalidForType;
                concreteViewModel.EmBatteryCapacity.Status = ParameterStatus.HasErrors;
            }
        }


        private static void ValidateEmSelfTestMode(SelfContainedEmergencyViewModelData concreteViewModel)
        {
            // SelfTestMode Fixed indirect check.
            if (concreteViewModel.EmSelfTestMode.Value == SelfContainedEmergencyViewModelData.SelfTestModeFixedMode)
            {
                // In fixed mode each interval must equal its own fixed-mode value. The two are
                // checked separately, so both can carry errors at once.
                if (concreteViewModel.EmFunctionTestInterval.Value !=
                    concreteViewModel.FunctionTestIntervalFixedMode)
                {
                    concreteViewModel.EmFunctionTestInterval.StatusMessage =
                        Strings.Validator_FunctionTestIntervalFixedMode;
                    concreteViewModel.EmFunctionTestInterval.Status = ParameterStatus.HasErrors;
                }

                if (concreteViewModel.EmDurationTestInterval.Value !=
                    concreteViewModel.DurationTestIntervalFixedMode)
                {
                    concreteViewModel.EmDurationTestInterval.StatusMessage =
                        Strings.Validator_DurationTestIntervalFixedMode;
                    concreteViewModel.EmDurationTestInterval.Status = ParameterStatus.HasErrors;
                }
            }
        }

        private static void ApplyDefaults(SelfContainedEmergencyViewModelData concreteViewModel)
        {
            if (concreteViewModel.EmRegion.Value == (byte) Region.Au)
            {
                // If Region is Australia set the DurationAcceptTime to the Valid DurationAcceptTime the default.
                concreteViewModel.EmDurationTestAcceptTime.Value =
                    concreteViewModel.DurationTestAustraliaDefault;
                concreteViewModel.EmDurationTestAcceptTime.Status = ParameterStatus.Ok;

                ApplyDefaultToEmSelfTestMode(concreteViewModel);
            }
            else
                ApplyDefaultToEmSelfTestMode(concreteViewModel);

            if (!IsValidForTable(concreteViewModel))
            {
                // Falls back to the 15 Ah capacity whenever the current capacity is not a key in
                // the table for the selected type. This includes the case where the type matches
                // none of the three tables.
                concreteViewModel.EmBatteryCapacity.Value = (byte)TableBatteryCapacity.BatteryCapacityFor15Ah;
                concreteViewModel.EmBatteryCapacity.Status = ParameterStatus.Ok;
            }
        }

        private static void ApplyDefaultToEmSelfTestMode(SelfContainedEmergencyViewModelData concreteViewModel)
        {
            if(concreteViewModel.EmSelfTestMode.Value == SelfContainedEmergencyViewModelData.SelfTestModeFixedMode)
            {
                // if SelfTestMode is fixed set FunctionTestInterval to Valid FunctionTestInterval for fixed mode.
                concreteViewModel.EmFunctionTestInterval.Value =
                    concreteViewModel.FunctionTestIntervalFixedMode;
                concreteViewModel.EmFunctionTestInterval.Status = ParameterStatus.Ok;

                // if SelfTestMode is fixed set DurationTestInterval to Valid DurationTestInterval for fixed mode.
                if (concreteViewModel.EmDurationTestInterval.Value !=
                    concreteViewModel.DurationTestIntervalFixedMode)
                {
                    // The duration interval is written only when it differs, whereas the function
                    // interval above is assigned unconditionally. In both cases the status is set
                    // to Ok afterwards.
                    concreteViewModel.EmDurationTestInterval.Value =
                        concreteViewModel.DurationTestIntervalFixedMode;
                }

                concreteViewModel.EmDurationTestInterval.Status = ParameterStatus.Ok;
            }
        }


        /// <summary>
        /// Looks up the capacity in the dictionary for the selected type. For example, type Nmc
        /// with a capacity that is a key only in the Nimh table returns false. Any type other than
        /// Nimh, Nmc and the Lfp constant always returns false.
        /// </summary>
        private static bool IsValidForTable(SelfContainedEmergencyViewModelData concreteViewModel)
        {
            var selectedBatteryType = concreteViewModel.EmBatteryType.Value;

            if (selectedBatteryType == (byte)BatteryType.Nimh
                && SelfContainedEmergencyViewModelDefaults.BatteryCapacityForNimhDefaults.ContainsKey(
                    concreteViewModel.EmBatteryCapacity.Value))
                return true;

            if (selectedBatteryType == (byte)BatteryType.Nmc
                && SelfContainedEmergencyViewModelDefaults.BatteryCapacityForNmcDefaults.ContainsKey(
                    concreteViewModel.EmBatteryCapacity.Value))
                return true;

            // Lfp is compared against a constant on SelfContainedEmergencyViewModelData rather
            // than against the BatteryType enum used in the two checks above.
            if (concreteViewModel.EmBatteryType.Value == SelfContainedEmergencyViewModelData.BatteryTypeLfp
                && SelfContainedEmergencyViewModelDefaults.BatteryCapacityForLfpDefaults.ContainsKey(
                    concreteViewModel.EmBatteryCapacity.Value))
                return true;

            return false;
        }
    }
}
