/*
 * Reads the device's battery and power status through the native GetSystemPowerStatusEx2 call in
 * coredll and exposes the battery current. GetPowerStatus2 fills one status object, and
 * getCurrentBatteryUsage reads a single field from it.
 */
using System.Runtime.InteropServices;

namespace ZENLALIA.SystemUtils
{
	public abstract class Current
	{
		//
		// For compatibility, omitted the LastError since WinForms
		// apps will have to handle shutdowns.
		//
		[DllImport("coredll.dll", EntryPoint = "GetSystemPowerStatusEx2")]
		private static extern uint GetSystemPowerStatusEx2(SYSTEM_POWER_STATUS_EX2 lpSystemPowerStatus, uint dwLen, bool fUpdate);

		/// <summary>
		/// Sequential layout keeps the fields in their declared order, so the native call can fill
		/// them by offset, and Marshal.SizeOf gives the length passed to it.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public class SYSTEM_POWER_STATUS_EX2
		{
			public byte ACLineStatus;
			public byte BatteryFlag;
			public byte BatteryLifePercent;
			public byte Reserved1;
			public uint BatteryLifeTime;
			public uint BatteryFullLifeTime;
			public byte Reserved2;
			public byte BackupBatteryFlag;
			public byte BackupBatteryLifePercent;
			public byte Reserved3;
			public uint BackupBatteryLifeTime;
			public uint BackupBatteryFullLifeTime;
			public uint BatteryVoltage;
			public int BatteryCurrent; //negative means discharge
			public uint BatteryAverageCurrent;
			public uint BatteryAverageInterval;
			public uint BatterymAHourConsumed;
			public uint BatteryTemperature;
			public uint BackupBatteryVoltage;
			public byte BatteryChemistry;
		};

		public static SYSTEM_POWER_STATUS_EX2 GetPowerStatus2()
		{
			SYSTEM_POWER_STATUS_EX2 stat = new SYSTEM_POWER_STATUS_EX2();
			// The struct is returned only when the call's result equals its marshaled size; any
			// other result gives null.
			if (GetSystemPowerStatusEx2(stat, (uint) Marshal.SizeOf(stat), true) == 
				Marshal.SizeOf(stat))
			{
				return stat;
			}
			return null;
		}

		public static int getCurrentBatteryUsage()
		{
			// If GetPowerStatus2 returns null, this dereference throws NullReferenceException.
			return GetPowerStatus2().BatteryCurrent; 
		}
	}
}
