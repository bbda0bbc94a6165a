/*
 * Stand-in for the device-side Interop.dll's record-store calls, the native side of 004_javax's
 * CEDBInterop (which javax.microedition.rms.RecordStore goes through): forwarded to
 * WinCE.Native.RecordStores in DeviceStubs, which keeps one file per store. Every call names its
 * store (UTF-8 char*, no CharSet); the results are CEDBInterop's codes (0 done, 1 no such record,
 * 2 store error, 4 no such store, 5 store not open). getNumRecords and getAllRecordStores are
 * not called and not here.
 */
#include "wince.h"

#define RMS_TYPE "WinCE.Native.RecordStores"
#define STORE_ERROR 2

/* A call that cannot reach the managed side, or that throws there, is a store error. */
static int rms_call(const char *method, int nargs, void **args)
{
	int32_t r = STORE_ERROR;
	wince_managed_call(RMS_TYPE, method, nargs, args, &r, sizeof r);
	return r;
}

WINCE_EXPORT int openRecordStore(const char *recordStoreName, int createIfNecessary)
{
	intptr_t name = (intptr_t) recordStoreName;
	int32_t create = createIfNecessary;
	void *args[] = { &name, &create };
	return rms_call("Open", 2, args);
}

WINCE_EXPORT int closeRecordStore(const char *recordStoreName)
{
	intptr_t name = (intptr_t) recordStoreName;
	void *args[] = { &name };
	return rms_call("Close", 1, args);
}

WINCE_EXPORT int addRecord(const char *recordStoreName, const uint8_t *data, int offset, int numBytes,
	int32_t *nNewID)
{
	intptr_t name = (intptr_t) recordStoreName, bytes = data == NULL ? 0 : (intptr_t) (data + offset);
	intptr_t id = (intptr_t) nNewID;
	int32_t count = numBytes;
	void *args[] = { &name, &bytes, &count, &id };
	return rms_call("Add", 4, args);
}

WINCE_EXPORT int deleteRecord(const char *recordStoreName, int recordId)
{
	intptr_t name = (intptr_t) recordStoreName;
	int32_t id = recordId;
	void *args[] = { &name, &id };
	return rms_call("Delete", 2, args);
}

WINCE_EXPORT void deleteRecordStore(const char *recordStoreName)
{
	intptr_t name = (intptr_t) recordStoreName;
	void *args[] = { &name };
	wince_managed_call(RMS_TYPE, "DeleteStore", 1, args, NULL, 0);
}

WINCE_EXPORT int getRecordSize(const char *recordStoreName, int recordId, int32_t *nSize)
{
	intptr_t name = (intptr_t) recordStoreName, size = (intptr_t) nSize;
	int32_t id = recordId;
	void *args[] = { &name, &id, &size };
	return rms_call("Size", 3, args);
}

WINCE_EXPORT int getRecord(const char *recordStoreName, int recordId, uint8_t *buf, int dwCount)
{
	intptr_t name = (intptr_t) recordStoreName, bytes = (intptr_t) buf;
	int32_t id = recordId, count = dwCount;
	void *args[] = { &name, &id, &bytes, &count };
	return rms_call("Get", 4, args);
}

WINCE_EXPORT int setRecord(const char *recordStoreName, int nID, const uint8_t *data, int offset, int numBytes)
{
	intptr_t name = (intptr_t) recordStoreName, bytes = data == NULL ? 0 : (intptr_t) (data + offset);
	int32_t id = nID, count = numBytes;
	void *args[] = { &name, &id, &bytes, &count };
	return rms_call("Set", 4, args);
}
