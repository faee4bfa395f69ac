/*
 * Stand-in for the four kernel32.dll functions that the library calls through DllImport, for
 * running under Mono where there is no Windows. Built into libkernel32.so, which
 * Velneto.RISr2.Lib.dll.config maps kernel32.dll to.
 *
 * QueryPerformanceCounter and QueryPerformanceFrequency read the monotonic clock in nanoseconds.
 * GetTimeZoneInformation fills TIME_ZONE_INFORMATION from the C library's local zone, or gives the
 * one that SetTimeZoneInformation last stored in this process. SetTimeZoneInformation only stores
 * it: changing the machine's zone is Windows' own work.
 */
#include <stdint.h>
#include <string.h>
#include <time.h>

typedef struct {
    int16_t year, month, dayOfWeek, day, hour, minute, second, milliseconds;
} SYSTEMTIME;

typedef struct {
    int32_t bias;
    uint16_t standardName[32];
    SYSTEMTIME standardDate;
    int32_t standardBias;
    uint16_t daylightName[32];
    SYSTEMTIME daylightDate;
    int32_t daylightBias;
} TIME_ZONE_INFORMATION;

static TIME_ZONE_INFORMATION stored;
static int isStored = 0;

int QueryPerformanceCounter(int64_t *count)
{
    struct timespec ts;
    clock_gettime(CLOCK_MONOTONIC, &ts);
    *count = (int64_t)ts.tv_sec * 1000000000 + ts.tv_nsec;
    return 1;
}

int QueryPerformanceFrequency(int64_t *frequency)
{
    *frequency = 1000000000;
    return 1;
}

static void widen(uint16_t *to, const char *from)
{
    int i;
    for (i = 0; i < 31 && from[i] != '\0'; i++)
        to[i] = (unsigned char)from[i];
    to[i] = 0;
}

int GetTimeZoneInformation(TIME_ZONE_INFORMATION *tzi)
{
    time_t now = time(NULL);
    struct tm local;

    if (isStored) {
        *tzi = stored;
        return 0; /* TIME_ZONE_ID_UNKNOWN */
    }
    tzset();
    memset(tzi, 0, sizeof *tzi);
    tzi->bias = (int32_t)(timezone / 60);
    widen(tzi->standardName, tzname[0]);
    if (!daylight)
        return 0; /* TIME_ZONE_ID_UNKNOWN */
    widen(tzi->daylightName, tzname[1]);
    tzi->daylightBias = -60;
    localtime_r(&now, &local);
    return local.tm_isdst > 0 ? 2 : 1; /* TIME_ZONE_ID_DAYLIGHT : TIME_ZONE_ID_STANDARD */
}

int SetTimeZoneInformation(const TIME_ZONE_INFORMATION *tzi)
{
    stored = *tzi;
    isStored = 1;
    return 1;
}
