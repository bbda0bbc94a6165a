/*
 * Stand-in for the device-side Interop.dll's GetCellID: the id of the cell tower the phone is
 * booked into and its location area code. There is no cell radio here: the settings WINCE_CELLID
 * and WINCE_LAC give the two; while WINCE_CELLID is unset the call fails (returns FALSE and sets
 * both to 0), as on a device without a radio, and System.getProperty("CellID") answers null.
 */
#include "wince.h"

WINCE_EXPORT BOOL GetCellID(int32_t *cellId, int32_t *lacId)
{
	BOOL booked = wince_env("WINCE_CELLID", NULL) != NULL;
	if (cellId != NULL)
		*cellId = booked ? (int32_t) wince_env_int("WINCE_CELLID", 0) : 0;
	if (lacId != NULL)
		*lacId = booked ? (int32_t) wince_env_int("WINCE_LAC", 0) : 0;
	return booked;
}
