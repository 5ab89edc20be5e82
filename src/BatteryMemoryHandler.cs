/*
 * Reads and writes the control memory bank of a network node for the self-contained emergency
 * feature. A status request reads the whole control region and passes HandleMessage as the
 * callback. HandleMessage picks single bytes at fixed addresses and adds them as rows to three
 * feature tables. Each write method wraps its write in an unlock before and a lock after on the
 * same bank.
 */
using System;
using System.Collections.Generic;
using Utility;
using CommLayer;
using CommLayerInterface;
using FeatureGenerics;
using NetworkLayout;
using FeatureSelfContainedEmergency;

internal class BatteryMemoryHandler : SelfContainedEmergencyScript
{
	public BatteryMemoryHandler(ICommunicationManager commManager) : base(commManager)
	{
	}

	/// <summary>
	/// The control bank is the only bank listed, and it is the one every read and write below uses.
	/// </summary>
	public override List<UInt16> UsedMemoryBanks()
	{
		return new List<UInt16>() {
            (UInt16)Memory.Control
        };
	}
	protected override void RequestStatusUpdate(NetworkNode node)
	{
		// HandleMessage is passed as the callback that receives the read data.
		ReadMemoryBank((UInt16)Memory.Control,
					   Addresses.CONTROL_MEMORY_INITIAL_ADDR,
					   Addresses.CONTROL_MEMORY_SIZE,
                       HandleMessage,
					   node);
	}
    protected override void SendValues(byte[] values, NetworkNode node)
	{
		// The write sits between an unlock and a lock of the same bank, and both single-byte
		// setters below repeat this order.
		UnlockMemoryBank((UInt16)Memory.Control, node);
		WriteMemoryBank((UInt16)Memory.Control,
						Addresses.CONTROL_MEMORY_INITIAL_ADDR,
						values,
						node);
		LockMemoryBank((UInt16)Memory.Control, node);
	}
    protected override void SendBatteryCapacity(byte value, NetworkNode node)
	{
		UnlockMemoryBank((UInt16)Memory.Control, node);
        // This byte is written at the same address that HandleMessage reads battery capacity from.
        WriteMemoryBank((UInt16)Memory.Control,
                        Addresses.START_BATTERY_CAPACITY_ADDR,
                        new byte[1]{ value },
                        node);
		LockMemoryBank((UInt16)Memory.Control, node);
	}
    protected override void SendBatteryType(byte value, NetworkNode node)
	{
		UnlockMemoryBank((UInt16)Memory.Control, node);
        WriteMemoryBank((UInt16)Memory.Control,
                        Addresses.START_BATTERY_TYPE_ADDR,
                        new byte[1]{ value },
                        node);
		LockMemoryBank((UInt16)Memory.Control, node);
	}
    protected override void HandleMessage(CommunicationMessage message)
	{
		// Each field is one byte, read by using its address directly as the index into Data.
		byte outputPowerPct = message.Data[Addresses.OUTPUT_POWER_PCT_ADDR];
		byte startBatteryType = message.Data[Addresses.START_BATTERY_TYPE_ADDR];
		byte region = message.Data[Addresses.REGION_ADDR];
		byte startBatteryCapacity = message.Data[Addresses.START_BATTERY_CAPACITY_ADDR];
		byte durationTestAcceptTime = message.Data[Addresses.DURATION_TEST_ACCEPT_TIME_ADDR];
        byte selfTestMode = message.Data[Addresses.SELF_TEST_MODE_ADDR];
        byte functionTestInterval = message.Data [Addresses.FUNCTION_TEST_INTERVAL_ADDR];
		byte durationTestInterval = message.Data[Addresses.DURATION_TEST_INTERVAL_ADDR];

		// The row's arguments must follow the column order of the Values table. Battery capacity
		// and type are left out here and go to their own tables below.
		FeatureData[FeatureSet.SelfContainedEmergency.Values].Rows.Add(
            outputPowerPct, region,
            durationTestAcceptTime, selfTestMode, functionTestInterval,durationTestInterval );
        FeatureData[FeatureSet.SelfContainedEmergency.EmBatteryCapacity].Rows.Add(startBatteryCapacity);
		FeatureData[FeatureSet.SelfContainedEmergency.EmBatteryType].Rows.Add(startBatteryType);
	}
}
