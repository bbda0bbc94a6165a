/*
 * Stand-in for coredll.dll's GetSystemPowerStatusEx2 (Windows CE battery status). The fields come
 * from WINCE_* settings; a field that is not set reads as the device's "unknown" value.
 * The call fills min(dwLen, sizeof) bytes and returns how many it filled; WINCE_POWER_STATUS_BYTES
 * sets that count instead (0 makes the call fail), so a try can make it fill fewer.
 */
#include "wince.h"

#include <string.h>

typedef struct {
	uint8_t ACLineStatus;
	uint8_t BatteryFlag;
	uint8_t BatteryLifePercent;
	uint8_t Reserved1;
	DWORD BatteryLifeTime;
	DWORD BatteryFullLifeTime;
	uint8_t Reserved2;
	uint8_t BackupBatteryFlag;
	uint8_t BackupBatteryLifePercent;
	uint8_t Reserved3;
	DWORD BackupBatteryLifeTime;
	DWORD BackupBatteryFullLifeTime;
	DWORD BatteryVoltage;
	int32_t BatteryCurrent;
	int32_t BatteryAverageCurrent;
	DWORD BatteryAverageInterval;
	DWORD BatterymAHourConsumed;
	DWORD BatteryTemperature;
	DWORD BackupBatteryVoltage;
	uint8_t BatteryChemistry;
} SYSTEM_POWER_STATUS_EX2;

WINCE_EXPORT DWORD GetSystemPowerStatusEx2(SYSTEM_POWER_STATUS_EX2 *status, DWORD dwLen, BOOL fUpdate)
{
	(void) fUpdate;
	SYSTEM_POWER_STATUS_EX2 s;
	memset(&s, 0, sizeof s);
	s.ACLineStatus = (uint8_t) wince_env_int("WINCE_AC_LINE_STATUS", 255);
	s.BatteryFlag = (uint8_t) wince_env_int("WINCE_BATTERY_FLAG", 255);
	s.BatteryLifePercent = (uint8_t) wince_env_int("WINCE_BATTERY_LIFE_PERCENT", 255);
	s.BatteryLifeTime = (DWORD) wince_env_int("WINCE_BATTERY_LIFE_TIME", 0xFFFFFFFFL);
	s.BatteryFullLifeTime = (DWORD) wince_env_int("WINCE_BATTERY_FULL_LIFE_TIME", 0xFFFFFFFFL);
	s.BackupBatteryFlag = (uint8_t) wince_env_int("WINCE_BACKUP_BATTERY_FLAG", 255);
	s.BackupBatteryLifePercent = (uint8_t) wince_env_int("WINCE_BACKUP_BATTERY_LIFE_PERCENT", 255);
	s.BackupBatteryLifeTime = (DWORD) wince_env_int("WINCE_BACKUP_BATTERY_LIFE_TIME", 0xFFFFFFFFL);
	s.BackupBatteryFullLifeTime = (DWORD) wince_env_int("WINCE_BACKUP_BATTERY_FULL_LIFE_TIME", 0xFFFFFFFFL);
	s.BatteryVoltage = (DWORD) wince_env_int("WINCE_BATTERY_VOLTAGE", 0);
	s.BatteryCurrent = (int32_t) wince_env_int("WINCE_BATTERY_CURRENT", 0);
	s.BatteryAverageCurrent = (int32_t) wince_env_int("WINCE_BATTERY_AVERAGE_CURRENT", 0);
	s.BatteryAverageInterval = (DWORD) wince_env_int("WINCE_BATTERY_AVERAGE_INTERVAL", 0);
	s.BatterymAHourConsumed = (DWORD) wince_env_int("WINCE_BATTERY_MAH_CONSUMED", 0);
	s.BatteryTemperature = (DWORD) wince_env_int("WINCE_BATTERY_TEMPERATURE", 0);
	s.BackupBatteryVoltage = (DWORD) wince_env_int("WINCE_BACKUP_BATTERY_VOLTAGE", 0);
	s.BatteryChemistry = (uint8_t) wince_env_int("WINCE_BATTERY_CHEMISTRY", 255);

	long n = dwLen < sizeof s ? (long) dwLen : (long) sizeof s;
	n = wince_env_int("WINCE_POWER_STATUS_BYTES", n);
	if (n < 0)
		n = 0;
	if (n > (long) dwLen)
		n = dwLen;
	if (n > (long) sizeof s)
		n = sizeof s;
	if (status != NULL)
		memcpy(status, &s, (size_t) n);
	return (DWORD) n;
}
