/*
 * Stand-in for the GPS intermediate driver (gpsapi.dll: GPSOpenDevice, GPSCloseDevice,
 * GPSGetPosition, GPSGetDeviceState), which 004_javax's LocationProviderImpl reads. There is no
 * receiver here: the setting WINCE_GPS, "latitude,longitude[,altitude]" (degrees; metres above
 * sea level), is the position it reports; while it is unset or unreadable there is no fix. The
 * driver and its device are on. As the driver does, an open device has its state-change event set
 * when it is opened and its new-location event set with each reading, once a second.
 */
#define _GNU_SOURCE
#include "wince.h"

#include <locale.h>
#include <pthread.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

#define ERROR_SUCCESS 0
#define ERROR_INVALID_PARAMETER 87
#define EVENT_SET 3
#define GPS_VALID_UTC_TIME 0x1
#define GPS_VALID_LATITUDE 0x2
#define GPS_VALID_LONGITUDE 0x4
#define GPS_VALID_ALTITUDE_WRT_SEA_LEVEL 0x40
#define GPS_FIX_QUALITY_GPS 1
#define GPS_FIX_2D 1
#define GPS_FIX_3D 2
#define GPS_FIX_SELECTION_AUTO 1
#define SERVICE_STATE_ON 1
#define GPS_MAX_SATELLITES 12

typedef struct {
	uint16_t wYear, wMonth, wDayOfWeek, wDay, wHour, wMinute, wSecond, wMilliseconds;
} SYSTEMTIME_T;

typedef struct {
	DWORD dwVersion, dwSize, dwValidFields, dwFlags;
	SYSTEMTIME_T stUTCTime;
	double dblLatitude, dblLongitude;
	float flSpeed, flHeading;
	double dblMagneticVariation;
	float flAltitudeWRTSeaLevel, flAltitudeWRTEllipsoid;
	int32_t FixQuality, FixType, SelectionType;
	float flPositionDilutionOfPrecision, flHorizontalDilutionOfPrecision, flVerticalDilutionOfPrecision;
	DWORD dwSatelliteCount, rgdwSatellitesUsedPRNs[GPS_MAX_SATELLITES], dwSatellitesInView;
	DWORD rgdwSatellitesInViewPRNs[GPS_MAX_SATELLITES], rgdwSatellitesInViewElevation[GPS_MAX_SATELLITES];
	DWORD rgdwSatellitesInViewAzimuth[GPS_MAX_SATELLITES], rgdwSatellitesInViewSignalToNoiseRatio[GPS_MAX_SATELLITES];
} GPS_POSITION_T;

typedef struct {
	DWORD dwVersion, dwSize, dwServiceState, dwDeviceState;
	DWORD ftLastDataReceived[2];
	WCHAR szGPSDriverPrefix[16], szGPSMultiplexPrefix[16], szGPSFriendlyName[64];
} GPS_DEVICE_T;

/* javax_sys.c: sets, resets or pulses an event of its own. */
BOOL EventModify(void *hEvent, int flag);

struct gps_device {
	void *new_location, *state_change;
	int open;
	pthread_t receiver;
	pthread_mutex_t lock;
	pthread_cond_t cond;
};

static void *receive(void *arg)
{
	struct gps_device *d = arg;
	if (d->state_change != NULL)
		EventModify(d->state_change, EVENT_SET);
	pthread_mutex_lock(&d->lock);
	while (d->open) {
		struct timespec next;
		clock_gettime(CLOCK_REALTIME, &next);
		next.tv_sec++;
		pthread_cond_timedwait(&d->cond, &d->lock, &next);
		if (d->open && d->new_location != NULL)
			EventModify(d->new_location, EVENT_SET);
	}
	pthread_mutex_unlock(&d->lock);
	return NULL;
}

WINCE_EXPORT void *GPSOpenDevice(void *hNewLocationData, void *hDeviceStateChange, const void *szDeviceName, DWORD dwFlags)
{
	(void) szDeviceName;
	(void) dwFlags;
	struct gps_device *d = calloc(1, sizeof *d);
	if (d == NULL)
		return NULL;
	d->new_location = hNewLocationData;
	d->state_change = hDeviceStateChange;
	d->open = 1;
	pthread_mutex_init(&d->lock, NULL);
	pthread_cond_init(&d->cond, NULL);
	if (pthread_create(&d->receiver, NULL, receive, d) != 0) {
		free(d);
		return NULL;
	}
	return d;
}

WINCE_EXPORT DWORD GPSCloseDevice(void *hGPSDevice)
{
	struct gps_device *d = hGPSDevice;
	if (d == NULL)
		return ERROR_INVALID_PARAMETER;
	pthread_mutex_lock(&d->lock);
	d->open = 0;
	pthread_cond_signal(&d->cond);
	pthread_mutex_unlock(&d->lock);
	pthread_join(d->receiver, NULL);
	pthread_mutex_destroy(&d->lock);
	pthread_cond_destroy(&d->cond);
	free(d);
	return ERROR_SUCCESS;
}

/* The reading now: the UTC time always, the position of WINCE_GPS when it holds one. */
WINCE_EXPORT DWORD GPSGetPosition(void *hGPSDevice, GPS_POSITION_T *pGPSPosition, DWORD dwMaximumAge, DWORD dwFlags)
{
	(void) dwMaximumAge;
	(void) dwFlags;
	if (hGPSDevice == NULL || pGPSPosition == NULL || pGPSPosition->dwSize != sizeof *pGPSPosition)
		return ERROR_INVALID_PARAMETER;
	GPS_POSITION_T *p = pGPSPosition;
	DWORD version = p->dwVersion;
	memset(p, 0, sizeof *p);
	p->dwVersion = version;
	p->dwSize = sizeof *p;

	struct timespec now;
	struct tm utc;
	clock_gettime(CLOCK_REALTIME, &now);
	gmtime_r(&now.tv_sec, &utc);
	p->stUTCTime = (SYSTEMTIME_T) { utc.tm_year + 1900, utc.tm_mon + 1, utc.tm_wday, utc.tm_mday,
		utc.tm_hour, utc.tm_min, utc.tm_sec, now.tv_nsec / 1000000 };
	p->dwValidFields = GPS_VALID_UTC_TIME;

	/* Read with '.' as the decimal point, whatever the process's locale. */
	locale_t c = newlocale(LC_NUMERIC_MASK, "C", (locale_t) 0), old = uselocale(c);
	double lat, lon;
	float alt;
	int n = sscanf(wince_env("WINCE_GPS", ""), "%lf , %lf , %f", &lat, &lon, &alt);
	uselocale(old);
	freelocale(c);
	if (n >= 2) {
		p->dblLatitude = lat;
		p->dblLongitude = lon;
		p->dwValidFields |= GPS_VALID_LATITUDE | GPS_VALID_LONGITUDE;
		p->FixQuality = GPS_FIX_QUALITY_GPS;
		p->FixType = GPS_FIX_2D;
		p->SelectionType = GPS_FIX_SELECTION_AUTO;
	}
	if (n == 3) {
		p->flAltitudeWRTSeaLevel = alt;
		p->dwValidFields |= GPS_VALID_ALTITUDE_WRT_SEA_LEVEL;
		p->FixType = GPS_FIX_3D;
	}
	return ERROR_SUCCESS;
}

WINCE_EXPORT DWORD GPSGetDeviceState(GPS_DEVICE_T *pGPSDevice)
{
	if (pGPSDevice == NULL || pGPSDevice->dwSize != sizeof *pGPSDevice)
		return ERROR_INVALID_PARAMETER;
	DWORD version = pGPSDevice->dwVersion;
	memset(pGPSDevice, 0, sizeof *pGPSDevice);
	pGPSDevice->dwVersion = version;
	pGPSDevice->dwSize = sizeof *pGPSDevice;
	pGPSDevice->dwServiceState = SERVICE_STATE_ON;
	pGPSDevice->dwDeviceState = SERVICE_STATE_ON;
	return ERROR_SUCCESS;
}
