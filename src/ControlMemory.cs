using System;

/// <summary>
/// The memory banks of the emergency unit that the script reads and writes.
/// </summary>
internal enum Memory : UInt16
{
	Control = 1
}

/// <summary>
/// The layout of the control memory bank: the six values that SendValues writes in one block from
/// CONTROL_MEMORY_INITIAL_ADDR, in the column order of the Values table, followed by the battery
/// type and capacity.
/// </summary>
internal static class Addresses
{
	internal const int CONTROL_MEMORY_INITIAL_ADDR = 0;
	internal const int CONTROL_MEMORY_SIZE = 8;

	internal const int OUTPUT_POWER_PCT_ADDR = 0;
	internal const int REGION_ADDR = 1;
	internal const int DURATION_TEST_ACCEPT_TIME_ADDR = 2;
	internal const int SELF_TEST_MODE_ADDR = 3;
	internal const int FUNCTION_TEST_INTERVAL_ADDR = 4;
	internal const int DURATION_TEST_INTERVAL_ADDR = 5;
	internal const int START_BATTERY_TYPE_ADDR = 6;
	internal const int START_BATTERY_CAPACITY_ADDR = 7;
}
