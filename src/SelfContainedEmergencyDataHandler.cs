/*
 * Moves the self-contained emergency settings between the view-model data, file-ready FeatureData
 * tables and the device. Saving builds three tables: one for the six configuration values, and one
 * each for battery capacity and battery type, turning byte codes into text through the default
 * lookup tables. Loading reverses those lookups on a clone of the model and validates it. Reading
 * from the device goes through the script, and the received tables are copied into TempModel when
 * the values item arrives. Writing sends the six values as a byte payload, plus capacity and type
 * when the model's flags allow them.
 */
using System.Linq;
using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using System.Data;
using FeatureGenerics;
using NetworkLayout;
using Utility;
using FeatureSelfContainedEmergency;

/// <summary>
/// The self-contained emergency data handler
/// </summary>
class SelfContainedEmergencyDataHandler : FeatureDataHandlerBase, IFileDataHandler
{
	#region Public methods

	public SelfContainedEmergencyDataHandler(FeatureViewModel viewModel)
		: base(viewModel, FeatureSet.SelfContainedEmergency) { }

	#endregion

	#region Private properties

	private SelfContainedEmergencyViewModelData Model
	{
		get
		{
			return (SelfContainedEmergencyViewModelData)base.Model;
		}
	}

	/// <summary>
	/// TempModel is the copy that HandleFeatureDataReceived fills from device data, kept apart from
	/// Model.
	/// </summary>
	private SelfContainedEmergencyViewModelData TempModel
	{
		get
		{
			return (SelfContainedEmergencyViewModelData)base.TempModel;
		}
	}
	#endregion

	#region IDataHandler implementation

	public bool IsDataValidForSaving()
	{
		return Model.IsValid;
	}

	/// <summary>
	/// Formats the relevant parameters to FeatureData, for saving to file, for example.
	/// </summary>
	/// <returns>The formatted Feature Data.</returns>
	/// <param name="allowSaving">If "false" then an empty feature data object is returned.</param>
	public FeatureData GetFeatureData(bool allowSaving)
	{
		var data = new FeatureData(FeatureId, Model.FeatureIdExtension, Model.FeatureVersion);

		// An invalid model raises an error message and yields the same item-less FeatureData as a
		// refused save, so callers get an id and version but no values.
		if (!Model.IsValid)
		{
			var errorDesc = string.Format(FeatureGenericStrings.DataHandler_Error_FeatureDataIsInvalid, FeatureId);
			InvokeErrorMessage(errorDesc);
			return data;
		}

		if (allowSaving == false)
			return data;

		var values = new DataTable(FeatureSet.SelfContainedEmergency.Values);

		values.Columns.Add(FeatureSet.SelfContainedEmergency.EmOutputPowerPct, typeof(byte));
		values.Columns.Add(FeatureSet.SelfContainedEmergency.EmRegion, typeof(string));
		values.Columns.Add(FeatureSet.SelfContainedEmergency.EmDurationTestAcceptTime, typeof(byte));
		values.Columns.Add(FeatureSet.SelfContainedEmergency.EmSelfTestMode, typeof(string));
		values.Columns.Add(FeatureSet.SelfContainedEmergency.EmFunctionTestInterval, typeof(byte));
		values.Columns.Add(FeatureSet.SelfContainedEmergency.EmDurationTestInterval, typeof(byte));

		// Values follow the order of the six columns above; region and self-test mode are saved as
		// the text mapped from their byte codes rather than the codes themselves.
		values.Rows.Add(
			Model.EmOutputPowerPct.Value,
			SelfContainedEmergencyViewModelDefaults.RegionDefaults[Model.EmRegion.Value],
			Model.EmDurationTestAcceptTime.Value,
			SelfContainedEmergencyViewModelDefaults.SelfTestModeDefaults[Model.EmSelfTestMode.Value],
			Model.EmFunctionTestInterval.Value,
			Model.EmDurationTestInterval.Value);

		var itemValues = new FeatureItemData
		{
			ItemName = FeatureSet.SelfContainedEmergency.Values,
			FeatureData = values
		};

		data.ItemData.Add(itemValues.ItemName, itemValues);

		var batteryCapacity = new DataTable(FeatureSet.SelfContainedEmergency.EmBatteryCapacity);
		batteryCapacity.Columns.Add(FeatureSet.SelfContainedEmergency.EmBatteryCapacity, typeof(string));
		// Capacity is stored as the string GetBatteryCapacity returns; SetFeatureData maps it back
		// to a byte through GetWattHourValue.
		batteryCapacity.Rows.Add(Model.GetBatteryCapacity());

		var itemBatteryCapacity = new FeatureItemData
		{
			ItemName = FeatureSet.SelfContainedEmergency.EmBatteryCapacity,
			FeatureData = batteryCapacity
		};

		data.ItemData.Add(itemBatteryCapacity.ItemName, itemBatteryCapacity);

		var batteryType = new DataTable(FeatureSet.SelfContainedEmergency.EmBatteryType);
		batteryType.Columns.Add(FeatureSet.SelfContainedEmergency.EmBatteryType, typeof(string));
		// Battery type, like region, is saved as its mapped text.
		batteryType.Rows.Add(SelfContainedEmergencyViewModelDefaults.BatteryTypeDefaults[Model.EmBatteryType.Value]);

		var itemBatteryType = new FeatureItemData
		{
			ItemName = FeatureSet.SelfContainedEmergency.EmBatteryType,
			FeatureData = batteryType
		};

		data.ItemData.Add(itemBatteryType.ItemName, itemBatteryType);

		return data;
	}

	/// <summary>
	/// Reads the relevant parameters from FeatureData, for loading from file, for example.
	/// </summary>
	/// <param name="data">The parameters data which should be loaded to the ViewModel.</param>
	public FeatureViewModel SetFeatureData(FeatureData data, bool allowLoadingEnabled, bool allowLoadingConfiguration)
	{
		// Without the values item nothing is loaded: an error message is raised and null returned,
		// leaving Model as it was.
		if (!data.ItemData.ContainsKey(FeatureSet.SelfContainedEmergency.Values))
		{
			string errorDesc = string.Format(FeatureGenericStrings.DataHandler_Error_WhileLoadingFeatureValues, FeatureId);
			InvokeErrorMessage(errorDesc);
			return null;
		}
		// Changes go to a clone, so Model itself stays untouched and the caller receives the
		// filled copy.
		var ret = (SelfContainedEmergencyViewModelData)Model.Clone();

		// When configuration loading is not allowed, the clone keeps the current settings and is
		// only validated before being returned.
		if (allowLoadingConfiguration)
		{
			var setupValues = data.ItemData[FeatureSet.SelfContainedEmergency.Values];
			ret.EmOutputPowerPct.Value = (byte)setupValues.FeatureData.Rows[0][FeatureSet.SelfContainedEmergency.EmOutputPowerPct];
			var regionValue = setupValues.FeatureData.Rows[0][FeatureSet.SelfContainedEmergency.EmRegion].ToString();
			// Reverse lookup from saved text to byte code; text with no match gives the default
			// KeyValuePair, so the key falls back to its type's default.
			ret.EmRegion.Value = SelfContainedEmergencyViewModelDefaults.RegionDefaults.FirstOrDefault(region => region.Value == regionValue).Key;
			ret.EmDurationTestAcceptTime.Value = (byte)setupValues.FeatureData.Rows[0][FeatureSet.SelfContainedEmergency.EmDurationTestAcceptTime];
			var selfTestModeValue = setupValues.FeatureData.Rows[0][FeatureSet.SelfContainedEmergency.EmSelfTestMode].ToString();
			ret.EmSelfTestMode.Value = SelfContainedEmergencyViewModelDefaults.SelfTestModeDefaults.FirstOrDefault(selfTestMode => selfTestMode.Value == selfTestModeValue).Key;
			ret.EmFunctionTestInterval.Value = (byte)setupValues.FeatureData.Rows[0][FeatureSet.SelfContainedEmergency.EmFunctionTestInterval];
			ret.EmDurationTestInterval.Value = (byte)setupValues.FeatureData.Rows[0][FeatureSet.SelfContainedEmergency.EmDurationTestInterval];

			// Load battery type
			var batteryTypeValues = data.ItemData[FeatureSet.SelfContainedEmergency.EmBatteryType];
			var batteryTypeValue = batteryTypeValues.FeatureData.Rows[0][FeatureSet.SelfContainedEmergency.EmBatteryType].ToString();
			ret.EmBatteryType.Value = SelfContainedEmergencyViewModelDefaults.BatteryTypeDefaults.FirstOrDefault(type => type.Value == batteryTypeValue).Key;

			// Load battery capacity
			var batteryCapacityValues = data.ItemData[FeatureSet.SelfContainedEmergency.EmBatteryCapacity];
			// ret is passed rather than Model so the capacity options are taken from the clone
			// being loaded, after its battery type has been set above.
			ret.EmBatteryCapacity.Value = GetWattHourValue(ret, batteryCapacityValues.FeatureData.Rows[0][FeatureSet.SelfContainedEmergency.EmBatteryCapacity].ToString());
		}
		// Validation runs whether or not anything was loaded.
		ret.Validate();
		return ret;
	}
	#endregion

	#region Communication management

	public override void ReadConfiguration()
	{
		// With a script of any other type nothing is read.
		var emergencyScript = Script as SelfContainedEmergencyScript;
		if (emergencyScript != null)
		{
			// Reading clears the cached tables; values arrive later through
			// HandleFeatureDataReceived.
			ExecuteReadWriteFunction(() => { emergencyScript.ReadValues(ReadNode); }, FeatureSet.SelfContainedEmergency.Values);
		}
	}

	public override void WriteConfiguration()
	{
		var emergencyScript = Script as SelfContainedEmergencyScript;
		if (emergencyScript != null)
		{
			// The six values are always written, while capacity and battery type follow only when
			// their model flags are set. Each write is wrapped together with its own item name.
			ExecuteReadWriteFunction(() => { emergencyScript.WriteValues(EmergencyValuesDataToBytes(), WriteNode); }, FeatureSet.SelfContainedEmergency.Values);
			if (Model.EnableManualSelection)
			{
				ExecuteReadWriteFunction(() => { emergencyScript.WriteBatteryCapacity(Model.EmBatteryCapacity.Value, WriteNode); }, FeatureSet.SelfContainedEmergency.EmBatteryCapacity);
			}
			if (Model.BatteryTypeConfigurableProperty)
			{
				ExecuteReadWriteFunction(() => { emergencyScript.WriteBatteryType(Model.EmBatteryType.Value, WriteNode); }, FeatureSet.SelfContainedEmergency.EmBatteryType);
			}
		}
	}

	public override void HandleFeatureDataReceived(string featureName)
	{
		// Only the values notification triggers the copy, and it also pulls the battery capacity
		// and battery type tables from the script, so those must already be cached by then. Here
		// the device delivers region and self-test mode as raw byte codes, unlike the text kept in
		// files.
		if (featureName == FeatureSet.SelfContainedEmergency.Values)
		{
			DataTable emergencyDataTable = Script.GetData(FeatureSet.SelfContainedEmergency.Values);
			TempModel.EmOutputPowerPct.Value = (byte)emergencyDataTable.Rows[0][FeatureSet.SelfContainedEmergency.EmOutputPowerPct];
			TempModel.EmRegion.Value = (byte)emergencyDataTable.Rows[0][FeatureSet.SelfContainedEmergency.EmRegion];
			TempModel.EmDurationTestAcceptTime.Value = (byte)emergencyDataTable.Rows[0][FeatureSet.SelfContainedEmergency.EmDurationTestAcceptTime];
			TempModel.EmSelfTestMode.Value = (byte)emergencyDataTable.Rows[0][FeatureSet.SelfContainedEmergency.EmSelfTestMode];
			TempModel.EmFunctionTestInterval.Value = (byte)emergencyDataTable.Rows[0][FeatureSet.SelfContainedEmergency.EmFunctionTestInterval];
			TempModel.EmDurationTestInterval.Value = (byte)emergencyDataTable.Rows[0][FeatureSet.SelfContainedEmergency.EmDurationTestInterval];
			emergencyDataTable = Script.GetData(FeatureSet.SelfContainedEmergency.EmBatteryCapacity);
			TempModel.EmBatteryCapacity.Value = (byte)emergencyDataTable.Rows[0][FeatureSet.SelfContainedEmergency.EmBatteryCapacity];
			emergencyDataTable = Script.GetData(FeatureSet.SelfContainedEmergency.EmBatteryType);
			TempModel.EmBatteryType.Value = (byte)emergencyDataTable.Rows[0][FeatureSet.SelfContainedEmergency.EmBatteryType];
		}
	}

	/// <summary>
	/// Gets the watt hour value based on the selected capacity string.
	/// </summary>
	/// <returns>The watt hour battery capacity value.</returns>
	/// <param name="model">Model.</param>
	/// <param name="capacityValue">Capacity value string.</param>
	private static byte GetWattHourValue(SelfContainedEmergencyViewModelData model, string capacityValue)
	{
		// Finds the option whose text equals capacityValue; with no match FirstOrDefault yields
		// the default pair, so the result is 0.
		return model.GetBatteryCapacityOptions().FirstOrDefault(x => x.Value == capacityValue).Key;
	}

	private byte[] EmergencyValuesDataToBytes()
	{
		// Byte order follows the values table columns: index 0 output power percent, 1 region, 2
		// duration test accept time, 3 self-test mode, 4 function test interval, 5 duration test
		// interval. For example, an output power of 50 puts 50 in byte 0.
		byte[] payload = new byte[6];

		payload[0] = Model.EmOutputPowerPct.Value;
		payload[1] = Model.EmRegion.Value;
		payload[2] = Model.EmDurationTestAcceptTime.Value;
		payload[3] = Model.EmSelfTestMode.Value;
		payload[4] = Model.EmFunctionTestInterval.Value;
		payload[5] = Model.EmDurationTestInterval.Value;

		return payload;
	}

	#endregion
}
