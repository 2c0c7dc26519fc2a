/*
 * STAND-IN for the SSD vendor's native library SSDWidgetFunc.dll. The SSD is a device and is not
 * rebuilt: this file exports only the functions PluginSample calls, and answers them from a
 * drive list that a user writes, named by the environment variable SSD_DRIVE_LIST.
 *
 * The list holds a drive a line, as key=value pairs split by '|'; lines starting with '#' are
 * skipped. The keys are the field names of DRIVE_INFO (AFData.cs), plus "nvme." and a field name
 * of NVME_SMART_INFO (AFBasic.cs), and three lists:
 *   Partitions=C:free:total,D:free:total   SMART=id:name:raw,...   MAC=12 hex digits
 * A backup-time record is kept in a file beside the list, named <list>.backup<phyno>.
 */
#include <stddef.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

/* Laid out as the C# structs marshal: bool as a 4-byte int, fixed arrays as declared. */
typedef struct {
    int id;
    char attribute[64];
    int value, worst, threshold;
    uint64_t rawdata;
    int status;
} SMART_LOG;

#define NVME_COUNTERS 39
static const char *nvme_names[NVME_COUNTERS] = {
    "CriticalWarning", "CompositeTemperture", "AvailableSpare", "AvailableSpareThreshold",
    "PercentageUsed", "DataUnitsRead", "DataUnitsWritten", "HostReadCommand", "HostWriteCommand",
    "ControllerBusyTime", "PowerCycle", "PowerOnHours", "UnsafeShutdown",
    "MediaAndDataIntegrityErr", "NumberOfErrInfoLogEntries", "WarningCompositeTemperatureTime",
    "CriticalCompositeTemperatureTime", "TemperatureSensor1", "TemperatureSensor2",
    "TemperatureSensor3", "TemperatureSensor4", "TemperatureSensor5", "TemperatureSensor6",
    "TemperatureSensor7", "TemperatureSensor8", "PECycle", "ECCFailCnt", "PHYErrCnt", "CRCErrCnt",
    "TotalEBBCnt", "TotalLBBCnt", "MaxEraseCnt", "AvgEraseCnt", "ProgramFailCnt", "EraseFailCnt",
    "FlashWriteSector", "TotalSpareBlock", "CurrentSpareBlock", "ReadRetryCount"};
enum { NVME_DATA_UNITS_READ = 5, NVME_HOST_READ = 7, NVME_HOST_WRITE = 8, NVME_POWER_CYCLE = 10 };

typedef struct {
    uint64_t counter[NVME_COUNTERS]; /* in the order of nvme_names */
    char ControllerModel[40];
    char SMARTVer[40];
    int FlashType;
    int SSDProtectMode;
} NVME_SMART_INFO;

typedef struct {
    int isPartStartOffset4KAlignment, isCryptoScrambleSupport, isWriteProtctSupport;
    int phyno, PECycle, FlashType, Sol, DriveLetterCnt, busType, scsiCmdSupportType, Temperature;
    char ModelName[41], Firmware[9], SerialNumber[21], Security[20], Feature[256], SATASpeed[50];
    char smartVer[10], smartToolVer[20], DriveLetter[10];
    uint64_t LifetimeLeft, TotalSectorWrite, AverageEraseCount, TotalLaterBadCount;
    uint64_t BadBlockThreshold, FreeBlockThreshold, CurrentFreeBlock, SSDProtectMode;
    uint64_t PowerOnHours, Capacity, PartiFree[10], PartiTot[10];
    SMART_LOG smart[30];
    NVME_SMART_INFO nvme_smart;
} DRIVE_INFO;

typedef struct { int status; float percentage; int WarningType; } HEALTH_STATUS;
typedef struct { int lifetime, percentage, overlifetime; } LIFETIME_STATUS;

typedef struct {
    double gTotalCmdSumSum[2], gTotalSectorSum[2], gTotalSeqRandCmdSum[4];
    double gReadLensSum[8], gWriteLensSum[8], gAligment4kSum[4];
    double gStandbySum[168], gFlushcacheSum[168], gTRIMSum[168];
    double gTotalErasedBlkSum[168], gTotalAVEBlkSum[168], gTotalPWcycleSum[168];
    double gTotalIdleTimeSum[6], gJEDECSum[6], gTimeStepSum[168];
    unsigned char gThermalhistroy[168];
} CORE_ANALYZER_WORKLOAD2;

typedef struct { DRIVE_INFO info; char mac[13]; } DRIVE;

#define FIELD(name, kind, size) { #name, offsetof(DRIVE_INFO, name), kind, size }
static const struct { const char *key; size_t offset; char kind; size_t size; } fields[] = {
    FIELD(isPartStartOffset4KAlignment, 'i', 0), FIELD(isCryptoScrambleSupport, 'i', 0),
    FIELD(isWriteProtctSupport, 'i', 0), FIELD(phyno, 'i', 0), FIELD(PECycle, 'i', 0),
    FIELD(FlashType, 'i', 0), FIELD(Sol, 'i', 0), FIELD(busType, 'i', 0),
    FIELD(scsiCmdSupportType, 'i', 0), FIELD(Temperature, 'i', 0),
    FIELD(ModelName, 's', 41), FIELD(Firmware, 's', 9), FIELD(SerialNumber, 's', 21),
    FIELD(Feature, 's', 256), FIELD(SATASpeed, 's', 50), FIELD(smartVer, 's', 10),
    FIELD(LifetimeLeft, 'u', 0), FIELD(TotalSectorWrite, 'u', 0), FIELD(AverageEraseCount, 'u', 0),
    FIELD(TotalLaterBadCount, 'u', 0), FIELD(BadBlockThreshold, 'u', 0),
    FIELD(FreeBlockThreshold, 'u', 0), FIELD(CurrentFreeBlock, 'u', 0),
    FIELD(SSDProtectMode, 'u', 0), FIELD(PowerOnHours, 'u', 0), FIELD(Capacity, 'u', 0),
    FIELD(nvme_smart.ControllerModel, 's', 40), FIELD(nvme_smart.SMARTVer, 's', 40),
    FIELD(nvme_smart.FlashType, 'i', 0), FIELD(nvme_smart.SSDProtectMode, 'i', 0),
};

static DRIVE_INFO current;
static HEALTH_STATUS health;
static LIFETIME_STATUS lifetime;
static CORE_ANALYZER_WORKLOAD2 workload;

static void set_field(DRIVE *d, const char *key, char *value)
{
    char *base = (char *)&d->info, *item, *save = NULL, nvme_key[64];
    int i, n = 0;
    if (strncmp(key, "nvme.", 5) == 0) {
        for (i = 0; i < NVME_COUNTERS; i++)
            if (strcmp(key + 5, nvme_names[i]) == 0)
                d->info.nvme_smart.counter[i] = strtoull(value, NULL, 0);
        snprintf(nvme_key, sizeof nvme_key, "nvme_smart.%s", key + 5);
        key = nvme_key;
    }
    for (i = 0; i < (int)(sizeof fields / sizeof fields[0]); i++) {
        if (strcmp(key, fields[i].key) != 0)
            continue;
        if (fields[i].kind == 'i')
            *(int *)(base + fields[i].offset) = (int)strtol(value, NULL, 0);
        else if (fields[i].kind == 'u')
            *(uint64_t *)(base + fields[i].offset) = strtoull(value, NULL, 0);
        else
            strncpy(base + fields[i].offset, value, fields[i].size - 1);
        return;
    }
    if (strcmp(key, "MAC") == 0) {
        strncpy(d->mac, value, 12);
    } else if (strcmp(key, "Partitions") == 0) {
        for (item = strtok_r(value, ",", &save); item && n < 10; item = strtok_r(NULL, ",", &save), n++) {
            d->info.DriveLetter[n] = item[0];
            sscanf(item + 1, ":%llu:%llu", (unsigned long long *)&d->info.PartiFree[n],
                   (unsigned long long *)&d->info.PartiTot[n]);
        }
        d->info.DriveLetterCnt = n;
    } else if (strcmp(key, "SMART") == 0) {
        for (item = strtok_r(value, ",", &save); item && n < 30; item = strtok_r(NULL, ",", &save), n++)
            sscanf(item, "%d:%63[^:]:%llu", &d->info.smart[n].id, d->info.smart[n].attribute,
                   (unsigned long long *)&d->info.smart[n].rawdata);
    }
}

/* Reads the drive at physical slot phyno from the list; 1 when it is there, else 0. */
static int load(int phyno, DRIVE *d)
{
    const char *path = getenv("SSD_DRIVE_LIST");
    char line[4096], *pair, *eq, *save;
    FILE *f = path ? fopen(path, "r") : NULL;
    int found = 0;
    if (!f)
        return 0;
    while (!found && fgets(line, sizeof line, f)) {
        line[strcspn(line, "\r\n")] = 0;
        if (line[0] == '#' || line[0] == 0)
            continue;
        memset(d, 0, sizeof *d);
        d->info.phyno = -1;
        save = NULL;
        for (pair = strtok_r(line, "|", &save); pair; pair = strtok_r(NULL, "|", &save))
            if ((eq = strchr(pair, '=')) != NULL) {
                *eq = 0;
                set_field(d, pair, eq + 1);
            }
        found = d->info.phyno == phyno;
    }
    fclose(f);
    return found;
}

static FILE *open_backup(int phyno, const char *mode)
{
    char path[4096];
    const char *list = getenv("SSD_DRIVE_LIST");
    if (!list)
        return NULL;
    snprintf(path, sizeof path, "%s.backup%d", list, phyno);
    return fopen(path, mode);
}

int GetDriveList(int phyno, int index)
{
    DRIVE d;
    (void)index;
    if (!load(phyno, &d))
        return 0;
    current = d.info;
    return 1;
}

int GetDriveInfo(DRIVE_INFO **ptr)
{
    *ptr = &current;
    return 0;
}

/* Percent of the rated P/E cycles still left, from the average erase count. */
static int wear_left(uint64_t avgers, int pecycle)
{
    if (pecycle <= 0)
        return 100;
    return avgers >= (uint64_t)pecycle ? 0 : (int)(100 - avgers * 100 / (uint64_t)pecycle);
}

/* WarningType bits: 1 free blocks at threshold, 2 later bad blocks at threshold, 4 protect mode,
 * 8 under 10% wear left. status: 0 good, 1 warning, 2 bad (protect mode or worn out). */
int GetHealthStatus(HEALTH_STATUS **ptr, int index, const char *smartVer, int sol, uint64_t currfree,
                    uint64_t freethreshold, uint64_t laterbad, uint64_t badthreshold, uint64_t avgers,
                    uint64_t protecmode, int pecycle)
{
    int left = wear_left(avgers, pecycle);
    (void)index, (void)smartVer, (void)sol;
    health.percentage = (float)left;
    health.WarningType = (freethreshold && currfree <= freethreshold ? 1 : 0)
                       | (badthreshold && laterbad >= badthreshold ? 2 : 0)
                       | (protecmode ? 4 : 0) | (left < 10 ? 8 : 0);
    health.status = (protecmode || left == 0) ? 2 : health.WarningType ? 1 : 0;
    *ptr = &health;
    return 0;
}

/* lifetime: hours left at the rate of wear so far; overlifetime: 1 once the P/E cycles are used. */
int GetLifetimeStatus(LIFETIME_STATUS **ptr, int sol, const char *sn, int index, uint64_t avgers,
                      int pecycle, uint64_t pwrhrs)
{
    (void)sol, (void)sn, (void)index;
    lifetime.percentage = wear_left(avgers, pecycle);
    lifetime.overlifetime = pecycle > 0 && avgers >= (uint64_t)pecycle;
    lifetime.lifetime = (avgers == 0 || lifetime.overlifetime) ? 0
                      : (int)(pwrhrs * ((uint64_t)pecycle - avgers) / avgers);
    *ptr = &lifetime;
    return 0;
}

/* The last of each 168-hour history holds the drive's present reading. */
int CoreAnalyzerCalculateWorkload2(int phyno, CORE_ANALYZER_WORKLOAD2 **ptr)
{
    DRIVE d;
    const uint64_t *nvme = d.info.nvme_smart.counter;
    if (!load(phyno, &d))
        return 0;
    memset(&workload, 0, sizeof workload);
    workload.gTotalCmdSumSum[0] = (double)nvme[NVME_HOST_READ];
    workload.gTotalCmdSumSum[1] = (double)nvme[NVME_HOST_WRITE];
    workload.gTotalSectorSum[0] = (double)nvme[NVME_DATA_UNITS_READ] * 1000;
    workload.gTotalSectorSum[1] = (double)d.info.TotalSectorWrite;
    workload.gTotalAVEBlkSum[167] = (double)d.info.AverageEraseCount;
    workload.gTotalPWcycleSum[167] = (double)nvme[NVME_POWER_CYCLE];
    workload.gThermalhistroy[167] = (unsigned char)d.info.Temperature;
    *ptr = &workload;
    return 1;
}

/* mode 1: the 6 stamp bytes of the kept record; mode 2: data[0] = 0 never backed up, 1 backed up. */
int GetBackupTime(int phyno, int mode, unsigned char *data)
{
    DRIVE d;
    unsigned char record[512] = {0};
    FILE *f;
    int kept = 0;
    if (!load(phyno, &d))
        return 1;
    if ((f = open_backup(phyno, "rb")) != NULL) {
        kept = fread(record, 1, sizeof record, f) == sizeof record;
        fclose(f);
    }
    if (mode == 1)
        memcpy(data, record, 6);
    else if (mode == 2)
        data[0] = (unsigned char)kept;
    else
        return 1;
    return 0;
}

/* Keeps a 512-byte record whose byte 510 is 0xC4 and whose bytes add up to 0 mod 256. */
int SetBackupTime(int phyno, int mode, const unsigned char *record)
{
    DRIVE d;
    FILE *f;
    unsigned char sum = 0;
    int i, ok;
    (void)mode;
    for (i = 0; i < 512; i++)
        sum += record[i];
    if (!load(phyno, &d) || record[510] != 0xC4 || sum != 0 || (f = open_backup(phyno, "wb")) == NULL)
        return 1;
    ok = fwrite(record, 1, 512, f) == 512;
    return fclose(f) == 0 && ok ? 0 : 1;
}

/* A 512-byte record: 0x22 first, the MAC text at offset 15, 0xFF where the drive has none. */
int GetOOBMACSN(int phyno, unsigned char *data)
{
    DRIVE d;
    if (!load(phyno, &d))
        return 1;
    memset(data, 0, 512);
    data[0] = 0x22;
    memset(data + 15, 0xFF, 12);
    memcpy(data + 15, d.mac, strlen(d.mac));
    return 0;
}
