/*
 * Holds shared drive, health, workload and settings state as public static fields grouped into
 * classes, with no methods apart from one empty constructor. Most fields are arrays of 10 slots,
 * or 10 rows of fixed-width columns, created by static initializers before each class is first
 * used, so every caller in the process reads and writes the same arrays. Elements start at their
 * type default: null for strings, 0 for numbers, false for bools and '\0' for chars. A first index
 * outside 0 to 9 throws IndexOutOfRangeException, and nothing here synchronizes access.
 */
namespace PluginSample
{
    public class DriveInfoLog
    {
        // All Device drive information
        public static string[] ModelName = new string[10];
        public static string[] SerialNumber = new string[10];
        public static string[] FirmwareVersion = new string[10];
        public static string[] SupportFeature = new string[10];
        public static string[] DriveSpeed = new string[10];
        public static string[] SMARTVer = new string[10];
        /// <summary>
        /// TotDevCnt is a plain counter and is not linked to the array lengths; the arrays keep 10
        /// slots whatever its value, so a count above 10 has no matching slot.
        /// </summary>
        public static int TotDevCnt = 0;
        /// <summary>
        /// Both start at 0, which is already a valid index, so before anything is assigned they
        /// select the first slot and the first column.
        /// </summary>
        public static int CurrDev = 0, CurrPart = 0;

        /// <summary>
        /// This is a 10 by 10 block of 100 chars addressed as DriveLetter[i, j] with i and j from 0
        /// to 9, and unset entries read as '\0'.
        /// </summary>
        public static char[,] DriveLetter = new char[10, 10];
        public static int[] Phyno = new int[10];
        public static int[] DriveLetterCnt = new int[10];
        public static int[] PECycle = new int[10];
        public static int[] FlashType = new int[10];
        public static int[] Solution = new int[10];


        /// <summary>
        /// PartitionNumber, PartitionOffsetAddr, PartiFree and PartiTot all have the [10, 10] shape
        /// of DriveLetter, so any index pair that is valid for one is valid for all of them.
        /// </summary>
        public static int[,] PartitionNumber = new int[10, 10];
        public static int[,] PartitionOffsetAddr = new int[10, 10];
        /// <summary>
        /// These counts are ulong, so an unchecked PartiTot minus PartiFree wraps when free exceeds
        /// total instead of going negative: 5 - 7 gives 18446744073709551614.
        /// </summary>
        public static ulong[,] PartiFree = new ulong[10, 10];      // Free Capacity
        public static ulong[,] PartiTot = new ulong[10, 10];      // Tot Capacity

        // SMART
        public static ulong[] LifetimeLeft = new ulong[10];
        public static ulong[] TotalSectorWrite = new ulong[10];
        public static ulong[] AverageEraseCount = new ulong[10];
        public static ulong[] TotalLaterBadCount = new ulong[10];
        public static ulong[] BadBlockThreshold = new ulong[10];
        public static ulong[] FreeBlockThreshold = new ulong[10];
        public static ulong[] CurrentFreeBlock = new ulong[10];
        public static ulong[] SSDProtectMode = new ulong[10];
        public static ulong[] PowerOnHours = new ulong[10];
        public static ulong[] TotalCapacity = new ulong[10];
        public static int[] busType = new int[10];
        public static int[] scsiCmdSupportType = new int[10];
        public static int[] Temperature = new int[10];

        public static bool[] isPartStartOffset4KAlignment = new bool[10];
        /// <summary>
        /// Unlike the arrays around it, isTesting is a single flag shared by all slots, and so is
        /// isRefreshInTesting.
        /// </summary>
        public static bool isTesting = false;
        public static bool[] isCryptoScrambleSupport = new bool[10];
        public static bool[] isWriteProtctSupport = new bool[10];
        public static bool[] isOpalSupport = new bool[10];

        public static bool isRefreshInTesting = false;

        public static int[] UsedPercentage = new int[10];
    }

    public class SMARTLog   //SATA SMART background log information
    {
        /// <summary>
        /// Each row holds 30 columns. ID, Attribute and RawData share that shape, so column k in
        /// all three arrays belongs to one entry, and ItemCnt holds one count per row, where a
        /// count above 30 has no column to match it.
        /// </summary>
        public static int[,] ID = new int[10, 30];
        public static string[,] Attribute = new string[10, 30];
        public static ulong[,] RawData = new ulong[10, 30];
        public static int[] ItemCnt = new int[10];
    }

    public class NVME_SMART_LOG //NVME SSD SMART background log information
    {
        //Critical Health Information part 2/3(Estimated Time, Error Information)
        public static ulong[] CriticalWarning = new ulong[10];
        public static ulong[] CompositeTemperture = new ulong[10];
        public static ulong[] AvailableSpare = new ulong[10];
        public static ulong[] AvailableSpareThreshold = new ulong[10];
        public static ulong[] PercentageUsed = new ulong[10];
        public static ulong[] DataUnitsRead = new ulong[10];
        public static ulong[] DataUnitsWritten = new ulong[10];
        public static ulong[] HostReadCommand = new ulong[10];
        public static ulong[] HostWriteCommand = new ulong[10];
        public static ulong[] ControllerBusyTime = new ulong[10];
        public static ulong[] PowerCycle = new ulong[10];
        public static ulong[] PowerOnHours = new ulong[10];
        public static ulong[] UnsafeShutdown = new ulong[10];
        public static ulong[] MediaAndDataIntegrityErr = new ulong[10];
        public static ulong[] NumberOfErrInfoLogEntries = new ulong[10];
        public static ulong[] WarningCompositeTemperatureTime = new ulong[10];
        public static ulong[] CriticalCompositeTemperatureTime = new ulong[10];
        public static ulong[] TemperatureSensor1 = new ulong[10];
        public static ulong[] TemperatureSensor2 = new ulong[10];
        public static ulong[] TemperatureSensor3 = new ulong[10];
        public static ulong[] TemperatureSensor4 = new ulong[10];
        public static ulong[] TemperatureSensor5 = new ulong[10];
        public static ulong[] TemperatureSensor6 = new ulong[10];
        public static ulong[] TemperatureSensor7 = new ulong[10];
        public static ulong[] TemperatureSensor8 = new ulong[10];
        //Device Model Information
        public static string[] ControllerModel = new string[10];
        //SMART attribute id 214
        public static string[] SMARTVer = new string[10];
        /// <summary>
        /// PECycle is ulong here but int in DriveInfoLog, and SSDProtectMode is int here but ulong
        /// there, so copying between them needs an explicit cast that wraps in unchecked code:
        /// 3000000000 cast to int becomes -1294967296.
        /// </summary>
        public static ulong[] PECycle = new ulong[10];
        public static int[] FlashType = new int[10];
        public static int[] SSDProtectMode = new int[10];
        //SMART attribute id 218
        public static ulong[] ECCFailCnt = new ulong[10];
        public static ulong[] PHYErrCnt = new ulong[10];
        public static ulong[] CRCErrCnt = new ulong[10];
        public static ulong[] TotalEBBCnt = new ulong[10];
        public static ulong[] TotalLBBCnt = new ulong[10];
        //SMART attribute ID 230
        public static ulong[] MaxEraseCnt = new ulong[10];
        public static ulong[] AvgEraseCnt = new ulong[10];
        public static ulong[] ProgramFailCnt = new ulong[10];
        public static ulong[] EraseFailCnt = new ulong[10];
        //SMART attribute ID 241
        public static ulong[] FlashWriteSector = new ulong[10];
        //SMART attribute ID 247
        public static ulong[] TotalSpareBlock = new ulong[10];
        public static ulong[] CurrentSpareBlock = new ulong[10];
        //SMART attribute ID 251
        public static ulong[] ReadRetryCount = new ulong[10];

        /// <summary>
        /// The constructor is empty and the fields are static, so creating an instance neither
        /// resets nor copies any of these arrays.
        /// </summary>
        public NVME_SMART_LOG()
        {
        }
    }

    public class HeathStatusLog     // Health status
    {
        public static int[] status = new int[10];
        /// <summary>
        /// percentage is float here but int in LifetimeStatusLog, so assigning this value to that
        /// array needs an explicit cast, which drops the fraction.
        /// </summary>
        public static float[] percentage = new float[10];
        public static int[] WarningType = new int[10];
        public static bool[] isShowMessageDialog = new bool[10];
    }

    public class LifetimeStatusLog     // lifetime status
    {
        public static int[] lifetime = new int[10];
        public static int[] percentage = new int[10];
        public static int[] overlifetime = new int[10];
    }

    public class WorkloadStatusLog     // Total Write and Erase block
    {
        /// <summary>
        /// Each of these four arrays holds one double per slot, and each starts at 0.0.
        /// </summary>
        public static double[] Today = new double[10];
        public static double[] Daily = new double[10];
        public static double[] Week = new double[10];
        public static double[] Total = new double[10];
    }

    public class CoreAnalyzerWorkload  //Core Analyzer Feature
    {
        public static int[] LogVersion = new int[10];
        /// <summary>
        /// The row width differs between these arrays (2, 4, 6, 8 or 168 columns), so code that
        /// loops over a row should use GetLength(1) and not a shared constant.
        /// </summary>
        public static double[,] gTotalCmdSumSum = new double[10, 2];
        public static double[,] gTotalSectorSum = new double[10, 2];
        public static double[,] gTotalSeqRandCmdSum = new double[10, 4];

        public static double[,] gReadLensSum = new double[10, 8];
        public static double[,] gWriteLensSum = new double[10, 8];
        public static double[,] gAligment4kSum = new double[10, 4];
        /// <summary>
        /// A 168-column array holds 10 × 168 = 1680 doubles, which is 13440 bytes, and each of the
        /// arrays at this width is allocated in full when the class is initialized.
        /// </summary>
        public static double[,] gStandbySum = new double[10, 168];
        public static double[,] gFlushcacheSum = new double[10, 168];
        public static double[,] gTRIMSum = new double[10, 168];

        public static double[,] gTotalErasedBlkSum = new double[10, 168];
        public static double[,] gTotalAVEBlkSum = new double[10, 168];
        public static double[,] gTotalPWcycleSum = new double[10, 168];
        public static double[,] gTotalIdleTimeSum = new double[10, 6];
        public static double[,] gThermalhistroy = new double[10, 168];

        public static double[,] gJEDECSum = new double[10, 6];

        public static double[,] gTimeStepSum = new double[10, 168];
    }

    public class SettingLog  // SSD Widget Setting Log
    {
        /// <summary>
        /// The doubled backslash is a C# escape, so the runtime string contains a single backslash.
        /// </summary>
        public static string LogPath = "C:\\SSDWidget.log";
        public static string ToolName = "SSDWidget2.0 v2.0.0.1209";
        /// <summary>
        /// These string settings stay null until they are assigned. Port and CheckStatusTime start
        /// at 0 and the flags below start false, so reading them before assignment gives those
        /// defaults.
        /// </summary>
        public static string IP;
        public static string UserName;
        public static string Password;
        public static string Platform;
        public static string Group;
        public static int Port;
        public static int CheckStatusTime;
        public static bool isStartup;
        public static bool isMinimize;
        public static bool isConnect;
        public static bool isCheckStatus;
        public static bool isAutoSave;
        public static bool isFirstStartup;
        public static bool isTimerRunning;
    }

    public class Chkitem
    {
        public static bool[] isSSDReadWorkload = new bool[10];
        /// <summary>
        /// AlertValue, Alertstatus and Alertreporttime share the [10, 10] shape, so one index pair
        /// addresses the matching value, flag and time in all three.
        /// </summary>
        public static int[,] AlertValue = new int[10, 10];
        public static bool[,] Alertstatus = new bool[10, 10];
        public static int[,] Alertreporttime = new int[10, 10];
        public static string[] backuptime = new string[10];

        //Manage feature page
        public static bool[] SpaceAlertflag = new bool[10];
        public static bool[] Lite2 = new bool[10]; // High endurance solution type
        public static bool[] isCoresnapshotsupport = new bool[10];
        public static string[] gMAC = new string[10];
        public static bool[] isOOBsupport = new bool[10];
        /// <summary>
        /// consolemode is a single process-wide flag, unlike the per-slot arrays around it.
        /// </summary>
        public static bool consolemode = false;
        public static string gMAC_1 = "000000000000";

        /// <summary>
        /// Shared across the plugin like the other static fields; each scan, Initialize or
        /// refresh_info, counts it up from 0.
        /// </summary>
        public static int findDev = 0;
    }
}
