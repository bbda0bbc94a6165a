/*
 * Stand-in for the device-side Interop.dll's GetCellID: the id of the cell tower the phone is
 * booked into and its location area code. There is no cell radio here, so the call fails
 * (returns FALSE and sets both to 0), as on a device without one; System.getProperty("CellID")
 * then answers null.
 */
#include "wince.h"

WINCE_EXPORT BOOL GetCellID(int32_t *cellId, int32_t *lacId)
{
	if (cellId != NULL)
		*cellId = 0;
	if (lacId != NULL)
		*lacId = 0;
	return FALSE;
}
