/*
 * Finds drives through a native library and copies each drive's identity, SMART, NVMe, health,
 * lifetime, workload and backup-time data into shared static tables (DriveInfoLog, SMARTLog,
 * NVME_SMART_LOG, HeathStatusLog, LifetimeStatusLog, CoreAnalyzerWorkload, Chkitem), indexed by a
 * compact slot number. The constructor runs the scan through Initialize, and refresh_info runs it
 * again. For each drive found, GetDriveInfo runs first, then Page_Load (health, lifetime,
 * workload, backup time), then the optional OOB read, because each later step reads table entries
 * that the earlier steps fill. Native results come back as pointers and are marshalled into
 * single-element scratch arrays before being copied. SSDBacKup goes the other way and writes a
 * checksummed timestamp block to a drive.
 */
namespace PluginSample
{
    using PluginSDK;
    using Newtonsoft.Json;
    using System;
    using System.Runtime.InteropServices;
    using System.Text;

    internal class BasePlugin 
    {
        /// <summary>
        /// Holds the value from the most recent GetDriveList call; zero means nothing was found for
        /// that physical number.
        /// </summary>
        private int devCnt;
        /// <summary>
        /// These one-element scratch arrays hold one drive's marshalled native struct at a time;
        /// element 0 is overwritten for each drive, and the lasting copy lives in the static
        /// tables.
        /// </summary>
        private DRIVE_INFO[] driveInfo;
        private HEALTH_STATUS[] healthStatus;
        private LIFETIME_STATUS[] lifetimeStatus;
        private CORE_ANALYZER_INFO[] coreanalyzerInfo;
        private CORE_ANALYZER_WORKLOAD[] coreanalyzerWorkload;
        private CORE_ANALYZER_WORKLOAD2[] coreanalyzerWorkload2;
        private CORE_BACKUPTIME_INFO[] BACKUPTIME;
        /// <summary>
        /// Static, so it is shared by every instance: once one SSDGetOOB call succeeds, both scan
        /// loops stop calling SSDGetOOB for every later drive for as long as the process runs.
        /// </summary>
        private static bool OOBSN = false;
        

        /// <summary>
        /// Called with a physical drive number and the slot index that the following GetDriveInfo
        /// call will fill; a nonzero return means a drive was found.
        /// </summary>
        [DllImport("SSDWidgetFunc.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GetDriveList")]
        public static extern Int32 lpDLLGetDriveList(Int32 phyno, Int32 index);

        /// <summary>
        /// Returns, through the ref pointer, a DRIVE_INFO for the drive most recently selected by
        /// GetDriveList; this is one of the two imports declared Cdecl.
        /// </summary>
        [DllImport("SSDWidgetFunc.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GetDriveInfo")]
        public static extern Int32 lpDLLGetDriveInfo(ref IntPtr ptr);

        /// <summary>
        /// Takes the block counts, erase data and version already copied by GetDriveInfo and
        /// returns a HEALTH_STATUS through the ref pointer.
        /// </summary>
        [DllImport("SSDWidgetFunc.dll", EntryPoint = "GetHealthStatus")]
        public static extern Int32 lpDLLGetHealthStatus(ref IntPtr ptr, Int32 index, String smartVer, Int32 Sol, UInt64 currfree, UInt64 freethreshold, UInt64 laterbad, UInt64 badthreshold, UInt64 avgers, UInt64 protecmode, Int32 pecycle);

        /// <summary>
        /// Returns a LIFETIME_STATUS through the ref pointer, computed from the solution, serial,
        /// erase average, P/E cycle and power-on hours passed in.
        /// </summary>
        [DllImport("SSDWidgetFunc.dll", EntryPoint = "GetLifetimeStatus")]
        public static extern Int32 lpDLLGetLifetimeStatus(ref IntPtr ptr, Int32 sol, String sn, Int32 index, UInt64 avgers, Int32 pecycle, UInt64 pwrhrs);

        /// <summary>
        /// Returns true together with a pointer to a CORE_ANALYZER_WORKLOAD for the given physical
        /// drive.
        /// </summary>
        [DllImport("SSDWidgetFunc.dll", EntryPoint = "CoreAnalyzerCalculateWorkload")]
        public static extern bool lpDLLCoreAnalyzerCalculateWorkload(Int32 phyno, ref IntPtr ptr);

        /// <summary>
        /// The return value gates CoreAnalyzerReadSMARTLog2: the pointer is only marshalled when
        /// this returns true.
        /// </summary>
        [DllImport("SSDWidgetFunc.dll", EntryPoint = "CoreAnalyzerCalculateWorkload2")]
        public static extern bool lpDLLCoreAnalyzerCalculateWorkload2(Int32 phyno, ref IntPtr ptr);

        /// <summary>
        /// This import and the next come from a second native library and are keyed by physical
        /// drive number.
        /// </summary>
        [DllImport("DBSCloudSMART.dll", EntryPoint = "IsDeviceSupportOPAL")]
        public static extern bool lpDLLIsDeviceSupportOPAL(Int32 phyno);

        [DllImport("DBSCloudSMART.dll", EntryPoint = "GetDeviceUsedPercentage")]
        public static extern Int32 lpDLLGetDeviceUsedPercentage(Int32 phyno);

        /// <summary>
        /// The caller supplies a 6-byte buffer; with mode 2 byte 0 is read as a status value, and
        /// with mode 1 bytes 0 to 5 are read as seconds, minutes, hours, day, month and year minus
        /// 2000.
        /// </summary>
        [DllImport("SSDWidgetFunc.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "GetBackupTime")]
        public static extern Int32 lpDLLGetBackupTime(Int32 phyno, Int32 mode, [In, Out, MarshalAs(UnmanagedType.LPArray, SizeConst = 6)] Byte[] data);

        /// <summary>
        /// Receives an unmanaged 512-byte block built by SSDBacKup; zero is treated as success.
        /// </summary>
        [DllImport("SSDWidgetFunc.dll", EntryPoint = "SetBackupTime")]
        public static extern Int32 lpDLLSetBackupTime(Int32 phyno, Int32 mode, IntPtr pArray);

        /// <summary>
        /// Fills a 512-byte buffer; zero is treated as success, and SSDGetOOB then checks byte 0
        /// and reads bytes 15 to 26.
        /// </summary>
        [DllImport("SSDWidgetFunc.dll", EntryPoint = "GetOOBMACSN")]
        public static extern Int32 lpDLLGetOOBMACSN(Int32 phyno, [In, Out, MarshalAs(UnmanagedType.LPArray, SizeConst = 512)] Byte[] data);

        /// <summary>
        /// Win32 INI-file write and read functions, declared with Unicode marshalling.
        /// </summary>
        [DllImport("kernel32", CharSet = CharSet.Unicode)]
        private static extern bool WritePrivateProfileString(string section, string key, string val, string filePath);

        [DllImport("kernel32", CharSet = CharSet.Unicode)]
        private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);

        public void TEST()
        {
        }

        /// <summary>
        /// Allocates the scratch arrays before scanning, because Initialize writes into element 0
        /// of them. Initialize is virtual, so an override in a derived class runs here, before that
        /// derived class's constructor body.
        /// </summary>
        public BasePlugin()
        {
            this.driveInfo = new DRIVE_INFO[1];
            this.healthStatus = new HEALTH_STATUS[1];
            this.lifetimeStatus = new LIFETIME_STATUS[1];
            this.coreanalyzerInfo = new CORE_ANALYZER_INFO[1];
            this.coreanalyzerWorkload = new CORE_ANALYZER_WORKLOAD[1];
            this.coreanalyzerWorkload2 = new CORE_ANALYZER_WORKLOAD2[1];
            this.BACKUPTIME = new CORE_BACKUPTIME_INFO[1];
            this.Initialize();
        }

        /// <summary>
        /// Probes physical numbers 0 to 4 and packs the drives it finds into slots 0, 1, 2 … in
        /// probe order. For example, drives at physical 1 and 3 become slots 0 and 1.
        /// </summary>
        public virtual void Initialize()
        {
            if (Chkitem.consolemode)
            {
                Console.WriteLine("Calteno Plugin V {0}", "1.23.0112");
                Console.WriteLine("Get Local Device Info...");
            }

            // DevNo is the next free slot; it only advances when a drive is found, so empty
            // physical numbers leave no gaps in the tables.
            int DevNo = 0;
            for (int i = 0; i < 5; i++)
            {
                
                // The loop variable is the physical number, and DevNo tells the native side which
                // slot this probe is for.
                int DevCnt = this.GetDriveList(i, DevNo);


                System.GC.Collect();

                if (DevCnt != 0)
                {
                    // Must come before Page_Load, because health, lifetime, workload and
                    // backup-time lookups all read the DriveInfoLog and Chkitem entries filled
                    // here.
                    this.GetDriveInfo(DevNo);
                    System.GC.Collect();
                    if (Chkitem.consolemode)
                    {
                        Console.WriteLine("========Device Info {0}======== ", DevNo);
                        Console.WriteLine(DriveInfoLog.ModelName[DevNo]);
                        Console.WriteLine(DriveInfoLog.SerialNumber[DevNo]);
                        Console.WriteLine(DriveInfoLog.FirmwareVersion[DevNo]);
                        Console.WriteLine(DriveInfoLog.SupportFeature[DevNo]);
                        Console.WriteLine("=========================== \n");
                        Console.WriteLine("Get Local Device Health & Lifetime Info ...");
                    }
                    this.Page_Load(DevNo);

                    // isOOBsupport is set by GetDriveInfo from the feature string, so this check
                    // depends on the call above.
                    if (Chkitem.isOOBsupport[DevNo] && (!BasePlugin.OOBSN))
                    {

                        this.SSDGetOOB(DevNo);
                    }

                    DevNo++;
                    // findDev is updated after each drive, so it always equals the number of
                    // filled slots, even partway through the scan.
                    Chkitem.findDev = DevNo;
                }

            }

            if ((DevNo == 0) && Chkitem.consolemode)
            {
                Console.WriteLine("No Calteno device");
            }

        }

        /// <summary>
        /// Runs the same scan as Initialize, except that it resets the scratch drive buffer and the
        /// drive count and does not print the feature string. Values in the static tables at
        /// indexes beyond the new drive count are not cleared.
        /// </summary>
        public virtual void refresh_info()
        {
            if (Chkitem.consolemode)
            {
                Console.WriteLine("Refresh_info:Get Local Device Info...");
            }
            

            // Replaces only the scratch buffer and resets the slot count; the static tables are
            // overwritten slot by slot as drives are found again.
            this.driveInfo = new DRIVE_INFO[1];
            Chkitem.findDev = 0;
            int DevNo = 0;
            for (int i = 0; i < 5; i++)
            {
                // Same probe as in Initialize: physical numbers 0 to 4, with DevNo as the slot to
                // fill.
                int DevCnt = this.GetDriveList(i, DevNo);


                System.GC.Collect();

                if (DevCnt != 0)
                {
                    this.GetDriveInfo(DevNo);
                    System.GC.Collect();
                    if (Chkitem.consolemode)
                    {
                        Console.WriteLine("========Device Info {0}======== ", DevNo);
                        Console.WriteLine(DriveInfoLog.ModelName[DevNo]);
                        Console.WriteLine(DriveInfoLog.SerialNumber[DevNo]);
                        Console.WriteLine(DriveInfoLog.FirmwareVersion[DevNo]);
                        Console.WriteLine("=========================== \n");
                        Console.WriteLine("Get Local Device Health & Lifetime Info ...");
                    }
                    this.Page_Load(DevNo);

                    // OOBSN is not reset here, so after one successful OOB read in the process, a
                    // refresh never reads OOB again.
                    if (Chkitem.isOOBsupport[DevNo] && (!BasePlugin.OOBSN))
                    {
                        
                        this.SSDGetOOB(DevNo);

                    }
                    

                    DevNo++;
                    Chkitem.findDev = DevNo;

                }
                

            }

            if ((DevNo == 0) && Chkitem.consolemode)
            {
                Console.WriteLine("No Calteno device");
            }


        }

        /// <summary>
        /// Stores the native result in devCnt as well as returning it; the scan loops only test it
        /// for zero.
        /// </summary>
        public int GetDriveList(Int32 phyno, Int32 index)
        {
            
            this.devCnt = BasePlugin.lpDLLGetDriveList(phyno, index);
            System.GC.Collect();
            return this.devCnt;
        }


        /// <summary>
        /// Copies one drive's native DRIVE_INFO into slot i of the static tables. It must be called
        /// right after the GetDriveList call that selected that drive, because the native
        /// GetDriveInfo takes no drive argument.
        /// </summary>
        public void GetDriveInfo(int i)
        {
            UInt64 hd_Free = 0;
            UInt64 hd_Total = 0;
            float hu_used = 0;


            IntPtr ptr = default(IntPtr);

            BasePlugin.lpDLLGetDriveInfo(ref ptr);
            this.driveInfo[0].smart = new SMART_LOG[30];
            this.driveInfo[0].nvme_smart = default(NVME_SMART_INFO);
            // The whole struct, including its SMART array and NVMe block, is replaced by the
            // marshalled native data.
            this.driveInfo[0] = (DRIVE_INFO)Marshal.PtrToStructure(ptr, typeof(DRIVE_INFO));


            // Each fixed-size byte field is decoded in full as UTF-8, and every NUL character is
            // then removed, not only trailing padding.
            DriveInfoLog.ModelName[i] = System.Text.Encoding.UTF8.GetString(this.driveInfo[0].ModelName, 0, this.driveInfo[0].ModelName.Length);
            DriveInfoLog.ModelName[i] = DriveInfoLog.ModelName[i].Replace("\0", "");

            DriveInfoLog.FirmwareVersion[i] = System.Text.Encoding.UTF8.GetString(this.driveInfo[0].Firmware, 0, this.driveInfo[0].Firmware.Length);
            DriveInfoLog.FirmwareVersion[i] = DriveInfoLog.FirmwareVersion[i].Replace("\0", "");

            DriveInfoLog.SerialNumber[i] = System.Text.Encoding.UTF8.GetString(this.driveInfo[0].SerialNumber, 0, this.driveInfo[0].SerialNumber.Length);
            DriveInfoLog.SerialNumber[i] = DriveInfoLog.SerialNumber[i].Replace("\0", "");

            DriveInfoLog.SupportFeature[i] = System.Text.Encoding.UTF8.GetString(this.driveInfo[0].Feature, 0, this.driveInfo[0].Feature.Length);
            DriveInfoLog.SupportFeature[i] = DriveInfoLog.SupportFeature[i].Replace("\0", "");


            DriveInfoLog.SMARTVer[i] = System.Text.Encoding.UTF8.GetString(this.driveInfo[0].smartVer, 0, this.driveInfo[0].smartVer.Length);
            DriveInfoLog.SMARTVer[i] = DriveInfoLog.SMARTVer[i].Replace("\0", "");

            DriveInfoLog.DriveSpeed[i] = System.Text.Encoding.UTF8.GetString(this.driveInfo[0].SATASpeed, 0, this.driveInfo[0].SATASpeed.Length);
            DriveInfoLog.DriveSpeed[i] = DriveInfoLog.DriveSpeed[i].Replace("\0", "");

            // Keeps the physical number for this slot; the workload, OOB and backup calls address
            // the drive by this value, not by the slot.
            DriveInfoLog.Phyno[i] = this.driveInfo[0].phyno;
            // Feature flags are found by substring match and set both ways on every call.
            if (DriveInfoLog.SupportFeature[i].IndexOf("Coresnapshot") != -1)
            {
                Chkitem.isCoresnapshotsupport[i] = true;
            }
            else
            {
                Chkitem.isCoresnapshotsupport[i] = false;
            }
            if (DriveInfoLog.SupportFeature[i].IndexOf("Lite2") != -1)
            {
                Chkitem.Lite2[i] = true;
            }
            else
            {
                Chkitem.Lite2[i] = false;
            }
            if (DriveInfoLog.SupportFeature[i].IndexOf("OOB") != -1)
            {
                Chkitem.isOOBsupport[i] = true;
            }
            else
            {
                Chkitem.isOOBsupport[i] = false;
            }
            DriveInfoLog.LifetimeLeft[i] = this.driveInfo[0].LifetimeLeft;
            DriveInfoLog.AverageEraseCount[i] = this.driveInfo[0].AverageEraseCount;
            DriveInfoLog.TotalSectorWrite[i] = this.driveInfo[0].TotalSectorWrite;
            DriveInfoLog.TotalLaterBadCount[i] = this.driveInfo[0].TotalLaterBadCount;
            DriveInfoLog.BadBlockThreshold[i] = this.driveInfo[0].BadBlockThreshold;
            DriveInfoLog.FreeBlockThreshold[i] = this.driveInfo[0].FreeBlockThreshold;
            DriveInfoLog.CurrentFreeBlock[i] = this.driveInfo[0].CurrentFreeBlock;
            DriveInfoLog.SSDProtectMode[i] = this.driveInfo[0].SSDProtectMode;
            DriveInfoLog.PowerOnHours[i] = this.driveInfo[0].PowerOnHours;
            DriveInfoLog.Temperature[i] = this.driveInfo[0].Temperature;
            DriveInfoLog.PECycle[i] = this.driveInfo[0].PECycle;
            DriveInfoLog.FlashType[i] = this.driveInfo[0].FlashType;
            DriveInfoLog.Solution[i] = this.driveInfo[0].Sol;
            DriveInfoLog.TotalCapacity[i] = this.driveInfo[0].Capacity;
            DriveInfoLog.busType[i] = this.driveInfo[0].busType;
            DriveInfoLog.scsiCmdSupportType[i] = this.driveInfo[0].scsiCmdSupportType;
            DriveInfoLog.DriveLetterCnt[i] = this.driveInfo[0].DriveLetterCnt;

            // Copies only the first DriveLetterCnt partitions and sums their free and total sizes
            // for the usage figure below.
            for (int j = 0; j < this.driveInfo[0].DriveLetterCnt; j++)
            {
                DriveInfoLog.DriveLetter[i, j] = Convert.ToChar(this.driveInfo[0].DriveLetter[j]);
                DriveInfoLog.PartiFree[i, j] = this.driveInfo[0].PartiFree[j];
                DriveInfoLog.PartiTot[i, j] = this.driveInfo[0].PartiTot[j];
                hd_Free = hd_Free + DriveInfoLog.PartiFree[i, j];
                hd_Total = hd_Total + DriveInfoLog.PartiTot[i, j];
            }

            // A drive with no partitions (total 0) gives 0 instead of dividing by zero. Example:
            // total 500 and free 125 give (500 − 125) / 500 × 100 = 75.
            hu_used = hd_Total == 0 ? 0 : (float)(hd_Total - hd_Free) / hd_Total * 100;
            
            DriveInfoLog.isPartStartOffset4KAlignment[i] = this.driveInfo[0].isPartStartOffset4KAlignment;
            DriveInfoLog.isCryptoScrambleSupport[i] = this.driveInfo[0].isCryptoScrambleSupport;
            DriveInfoLog.isWriteProtctSupport[i] = this.driveInfo[0].isWriteProtctSupport;
            // Math.Round by default rounds halves to the even neighbour, so 62.5 becomes 62 and
            // 63.5 becomes 64.
            DriveInfoLog.UsedPercentage[i] = (int)Math.Round(hu_used);


            int item_cnt = 0;

            // Cleared first so that the count is 0 if the first SMART entry already has id 0.
            SMARTLog.ItemCnt[i] = 0;

            // Reads at most 30 SMART entries and stops at the first entry with id 0. Entries
            // beyond that point keep whatever values an earlier scan left in this slot.
            for (int j = 0; j < 30; j++)
            {
                if (this.driveInfo[0].smart[j].id == 0)
                {
                    break;
                }

                SMARTLog.ID[i, j] = this.driveInfo[0].smart[j].id;
                SMARTLog.Attribute[i, j] = System.Text.Encoding.UTF8.GetString(this.driveInfo[0].smart[j].attribute, 0, this.driveInfo[0].smart[j].attribute.Length);
                SMARTLog.Attribute[i, j] = SMARTLog.Attribute[i, j].Replace("\0", "");
                SMARTLog.RawData[i, j] = this.driveInfo[0].smart[j].rawdata;

                item_cnt++;

                // An entry with id 242 sets this flag; nothing in this method sets it back to
                // false.
                if (this.driveInfo[0].smart[j].id == 242)
                {
                    Chkitem.isSSDReadWorkload[i] = true;
                }

            }

            // ItemCnt is the number of valid entries; readers should use it, not the table width,
            // to bound their loops.
            SMARTLog.ItemCnt[i] = item_cnt;

            // The NVMe block is copied for every drive, whatever its bus type.
            NVME_SMART_LOG.CriticalWarning[i] = this.driveInfo[0].nvme_smart.CriticalWarning;
            NVME_SMART_LOG.CompositeTemperture[i] = this.driveInfo[0].nvme_smart.CompositeTemperture;
            NVME_SMART_LOG.AvailableSpare[i] = this.driveInfo[0].nvme_smart.AvailableSpare;
            NVME_SMART_LOG.AvailableSpareThreshold[i] = this.driveInfo[0].nvme_smart.AvailableSpareThreshold;
            NVME_SMART_LOG.PercentageUsed[i] = this.driveInfo[0].nvme_smart.PercentageUsed;
            NVME_SMART_LOG.DataUnitsRead[i] = this.driveInfo[0].nvme_smart.DataUnitsRead;
            NVME_SMART_LOG.DataUnitsWritten[i] = this.driveInfo[0].nvme_smart.DataUnitsWritten;
            NVME_SMART_LOG.HostReadCommand[i] = this.driveInfo[0].nvme_smart.HostReadCommand;
            NVME_SMART_LOG.HostWriteCommand[i] = this.driveInfo[0].nvme_smart.HostWriteCommand;
            NVME_SMART_LOG.ControllerBusyTime[i] = this.driveInfo[0].nvme_smart.ControllerBusyTime;
            NVME_SMART_LOG.PowerCycle[i] = this.driveInfo[0].nvme_smart.PowerCycle;
            NVME_SMART_LOG.PowerOnHours[i] = this.driveInfo[0].nvme_smart.PowerOnHours;
            NVME_SMART_LOG.UnsafeShutdown[i] = this.driveInfo[0].nvme_smart.UnsafeShutdown;
            NVME_SMART_LOG.MediaAndDataIntegrityErr[i] = this.driveInfo[0].nvme_smart.MediaAndDataIntegrityErr;
            NVME_SMART_LOG.NumberOfErrInfoLogEntries[i] = this.driveInfo[0].nvme_smart.NumberOfErrInfoLogEntries;
            NVME_SMART_LOG.WarningCompositeTemperatureTime[i] = this.driveInfo[0].nvme_smart.WarningCompositeTemperatureTime;
            NVME_SMART_LOG.CriticalCompositeTemperatureTime[i] = this.driveInfo[0].nvme_smart.CriticalCompositeTemperatureTime;
            NVME_SMART_LOG.TemperatureSensor1[i] = this.driveInfo[0].nvme_smart.TemperatureSensor1;
            NVME_SMART_LOG.TemperatureSensor2[i] = this.driveInfo[0].nvme_smart.TemperatureSensor2;
            NVME_SMART_LOG.TemperatureSensor3[i] = this.driveInfo[0].nvme_smart.TemperatureSensor3;
            NVME_SMART_LOG.TemperatureSensor4[i] = this.driveInfo[0].nvme_smart.TemperatureSensor4;
            NVME_SMART_LOG.TemperatureSensor5[i] = this.driveInfo[0].nvme_smart.TemperatureSensor5;
            NVME_SMART_LOG.TemperatureSensor6[i] = this.driveInfo[0].nvme_smart.TemperatureSensor6;
            NVME_SMART_LOG.TemperatureSensor7[i] = this.driveInfo[0].nvme_smart.TemperatureSensor7;
            NVME_SMART_LOG.TemperatureSensor8[i] = this.driveInfo[0].nvme_smart.TemperatureSensor8;
            NVME_SMART_LOG.ControllerModel[i] = System.Text.Encoding.UTF8.GetString(this.driveInfo[0].nvme_smart.ControllerModel, 0, this.driveInfo[0].nvme_smart.ControllerModel.Length);
            NVME_SMART_LOG.ControllerModel[i] = NVME_SMART_LOG.ControllerModel[i].Replace("\0", "");
            NVME_SMART_LOG.SMARTVer[i] = System.Text.Encoding.UTF8.GetString(this.driveInfo[0].nvme_smart.SMARTVer, 0, this.driveInfo[0].nvme_smart.SMARTVer.Length);
            NVME_SMART_LOG.SMARTVer[i] = NVME_SMART_LOG.SMARTVer[i].Replace("\0", "");
            NVME_SMART_LOG.PECycle[i] = this.driveInfo[0].nvme_smart.PECycle;
            NVME_SMART_LOG.FlashType[i] = this.driveInfo[0].nvme_smart.FlashType;
            NVME_SMART_LOG.SSDProtectMode[i] = this.driveInfo[0].nvme_smart.SSDProtectMode;
            NVME_SMART_LOG.ECCFailCnt[i] = this.driveInfo[0].nvme_smart.ECCFailCnt;
            NVME_SMART_LOG.PHYErrCnt[i] = this.driveInfo[0].nvme_smart.PHYErrCnt;
            NVME_SMART_LOG.CRCErrCnt[i] = this.driveInfo[0].nvme_smart.CRCErrCnt;
            NVME_SMART_LOG.TotalEBBCnt[i] = this.driveInfo[0].nvme_smart.TotalEBBCnt;
            NVME_SMART_LOG.TotalLBBCnt[i] = this.driveInfo[0].nvme_smart.TotalLBBCnt;
            NVME_SMART_LOG.MaxEraseCnt[i] = this.driveInfo[0].nvme_smart.MaxEraseCnt;
            NVME_SMART_LOG.AvgEraseCnt[i] = this.driveInfo[0].nvme_smart.AvgEraseCnt;
            NVME_SMART_LOG.ProgramFailCnt[i] = this.driveInfo[0].nvme_smart.ProgramFailCnt;
            NVME_SMART_LOG.EraseFailCnt[i] = this.driveInfo[0].nvme_smart.EraseFailCnt;
            NVME_SMART_LOG.FlashWriteSector[i] = this.driveInfo[0].nvme_smart.FlashWriteSector;

        }

        /// <summary>
        /// Runs the per-drive lookups in a fixed order, each one filling its own tables for slot
        /// dev. It expects GetDriveInfo to have filled the same slot first.
        /// </summary>
        public void Page_Load(int dev)
        {
            this.GetHealthStatus(dev);
            this.GetLifetimeStatus(dev);
            this.CoreAnalyzerReadSMARTLog2(dev);
            this.GetSSDBacKupTime(dev);
        }


        private void GetHealthStatus(int i)
        {

            IntPtr ptr = default(IntPtr);

            // Every argument after the slot index comes from the DriveInfoLog entries that
            // GetDriveInfo wrote for this slot.
            BasePlugin.lpDLLGetHealthStatus(ref ptr, i, DriveInfoLog.SMARTVer[i], DriveInfoLog.Solution[i], DriveInfoLog.CurrentFreeBlock[i], DriveInfoLog.FreeBlockThreshold[i], DriveInfoLog.TotalLaterBadCount[i], DriveInfoLog.BadBlockThreshold[i], DriveInfoLog.AverageEraseCount[i], DriveInfoLog.SSDProtectMode[i], DriveInfoLog.PECycle[i]);

            // The status struct is copied out, and only its percentage, status and warning type
            // are kept.
            healthStatus[0] = (HEALTH_STATUS)Marshal.PtrToStructure(ptr, typeof(HEALTH_STATUS));


            HeathStatusLog.percentage[i] = this.healthStatus[0].percentage;
            HeathStatusLog.status[i] = this.healthStatus[0].status;
            HeathStatusLog.WarningType[i] = this.healthStatus[0].WarningType;
        }

        /// <summary>
        /// Fills LifetimeStatusLog for slot i, choosing between the drive's own LifetimeLeft value
        /// and the value the native library computes.
        /// </summary>
        private void GetLifetimeStatus(int i)
        {
            IntPtr ptr = default(IntPtr);

            lifetimeStatus = new LIFETIME_STATUS[10];
            BasePlugin.lpDLLGetLifetimeStatus(ref ptr, DriveInfoLog.Solution[i], DriveInfoLog.SerialNumber[i], i, DriveInfoLog.AverageEraseCount[i], DriveInfoLog.PECycle[i], DriveInfoLog.PowerOnHours[i]);


            lifetimeStatus[0] = (LIFETIME_STATUS)Marshal.PtrToStructure(ptr, typeof(LIFETIME_STATUS));

            // The percentage is chosen as follows. With busType 0x11, or with LifetimeLeft equal
            // to 111, the native value is used. Otherwise the drive's own LifetimeLeft is used,
            // except when it is 0 while AverageEraseCount is still below PECycle.
            if (DriveInfoLog.busType[i] != 0x11)
            {
                if ((int)DriveInfoLog.LifetimeLeft[i] != 111)
                {
                    // Example: LifetimeLeft 0, average erase 1200 and PECycle 3000 give the native
                    // percentage. LifetimeLeft 0 with average erase 3000 and PECycle 3000 keeps 0.
                    if (((int)DriveInfoLog.LifetimeLeft[i] == 0) && ((int)DriveInfoLog.AverageEraseCount[i] < DriveInfoLog.PECycle[i]))
                    {
                        LifetimeStatusLog.percentage[i] = this.lifetimeStatus[0].percentage;

                    }
                    else
                    {
                        // Example: LifetimeLeft 87 on any bus type other than 0x11 stores 87.
                        LifetimeStatusLog.percentage[i] = (int)DriveInfoLog.LifetimeLeft[i];
                    }
                }
                else
                {
                    LifetimeStatusLog.percentage[i] = this.lifetimeStatus[0].percentage;
                }
            }
            else
            {
                LifetimeStatusLog.percentage[i] = this.lifetimeStatus[0].percentage;
            }

            // lifetime and overlifetime always come from the native result, whichever branch set
            // the percentage.
            LifetimeStatusLog.lifetime[i] = this.lifetimeStatus[0].lifetime;
            LifetimeStatusLog.overlifetime[i] = this.lifetimeStatus[0].overlifetime;
            

        }

        /// <summary>
        /// Copies the version number and the fixed-size summary arrays of a CORE_ANALYZER_WORKLOAD
        /// into slot i. It writes into the same CoreAnalyzerWorkload tables as
        /// CoreAnalyzerReadSMARTLog2.
        /// </summary>
        private void CoreAnalyzerReadSMARTLog(int i)
        {
            IntPtr ptr = default(IntPtr);

            BasePlugin.lpDLLCoreAnalyzerCalculateWorkload(DriveInfoLog.Phyno[i], ref ptr);

            this.coreanalyzerWorkload[0] = (CORE_ANALYZER_WORKLOAD)Marshal.PtrToStructure(ptr, typeof(CORE_ANALYZER_WORKLOAD));

            CoreAnalyzerWorkload.LogVersion[i] = this.coreanalyzerWorkload[0].LogVersion;

            CoreAnalyzerWorkload.gTotalCmdSumSum[i, 0] = this.coreanalyzerWorkload[0].gTotalCmdSumSum[0];
            CoreAnalyzerWorkload.gTotalCmdSumSum[i, 1] = this.coreanalyzerWorkload[0].gTotalCmdSumSum[1];

            CoreAnalyzerWorkload.gTotalSectorSum[i, 0] = this.coreanalyzerWorkload[0].gTotalSectorSum[0];
            CoreAnalyzerWorkload.gTotalSectorSum[i, 1] = this.coreanalyzerWorkload[0].gTotalSectorSum[1];

            CoreAnalyzerWorkload.gTotalSeqRandCmdSum[i, 0] = this.coreanalyzerWorkload[0].gTotalSeqRandCmdSum[0];
            CoreAnalyzerWorkload.gTotalSeqRandCmdSum[i, 1] = this.coreanalyzerWorkload[0].gTotalSeqRandCmdSum[1];
            CoreAnalyzerWorkload.gTotalSeqRandCmdSum[i, 2] = this.coreanalyzerWorkload[0].gTotalSeqRandCmdSum[2];
            CoreAnalyzerWorkload.gTotalSeqRandCmdSum[i, 3] = this.coreanalyzerWorkload[0].gTotalSeqRandCmdSum[3];

            CoreAnalyzerWorkload.gReadLensSum[i, 0] = this.coreanalyzerWorkload[0].gReadLensSum[0];
            CoreAnalyzerWorkload.gReadLensSum[i, 1] = this.coreanalyzerWorkload[0].gReadLensSum[1];
            CoreAnalyzerWorkload.gReadLensSum[i, 2] = this.coreanalyzerWorkload[0].gReadLensSum[2];
            CoreAnalyzerWorkload.gReadLensSum[i, 3] = this.coreanalyzerWorkload[0].gReadLensSum[3];
            CoreAnalyzerWorkload.gReadLensSum[i, 4] = this.coreanalyzerWorkload[0].gReadLensSum[4];
            CoreAnalyzerWorkload.gReadLensSum[i, 5] = this.coreanalyzerWorkload[0].gReadLensSum[5];
            CoreAnalyzerWorkload.gReadLensSum[i, 6] = this.coreanalyzerWorkload[0].gReadLensSum[6];
            CoreAnalyzerWorkload.gReadLensSum[i, 7] = this.coreanalyzerWorkload[0].gReadLensSum[7];

            CoreAnalyzerWorkload.gWriteLensSum[i, 0] = this.coreanalyzerWorkload[0].gWriteLensSum[0];
            CoreAnalyzerWorkload.gWriteLensSum[i, 1] = this.coreanalyzerWorkload[0].gWriteLensSum[1];
            CoreAnalyzerWorkload.gWriteLensSum[i, 2] = this.coreanalyzerWorkload[0].gWriteLensSum[2];
            CoreAnalyzerWorkload.gWriteLensSum[i, 3] = this.coreanalyzerWorkload[0].gWriteLensSum[3];
            CoreAnalyzerWorkload.gWriteLensSum[i, 4] = this.coreanalyzerWorkload[0].gWriteLensSum[4];
            CoreAnalyzerWorkload.gWriteLensSum[i, 5] = this.coreanalyzerWorkload[0].gWriteLensSum[5];
            CoreAnalyzerWorkload.gWriteLensSum[i, 6] = this.coreanalyzerWorkload[0].gWriteLensSum[6];
            CoreAnalyzerWorkload.gWriteLensSum[i, 7] = this.coreanalyzerWorkload[0].gWriteLensSum[7];

            CoreAnalyzerWorkload.gAligment4kSum[i, 0] = this.coreanalyzerWorkload[0].gAligment4kSum[0];
            CoreAnalyzerWorkload.gAligment4kSum[i, 1] = this.coreanalyzerWorkload[0].gAligment4kSum[1];
            CoreAnalyzerWorkload.gAligment4kSum[i, 2] = this.coreanalyzerWorkload[0].gAligment4kSum[2];
            CoreAnalyzerWorkload.gAligment4kSum[i, 3] = this.coreanalyzerWorkload[0].gAligment4kSum[3];

        }

        /// <summary>
        /// Copies the extended workload struct into slot i. This includes the 168-entry series
        /// tables, which are copied element by element.
        /// </summary>
        private void CoreAnalyzerReadSMARTLog2(int i)
        {
            int t;

            IntPtr ptr = default(IntPtr);



            // The native call is addressed by the physical number stored for this slot, not by the
            // slot index.
            if (BasePlugin.lpDLLCoreAnalyzerCalculateWorkload2(DriveInfoLog.Phyno[i], ref ptr))
            {

                this.coreanalyzerWorkload2[0] = (CORE_ANALYZER_WORKLOAD2)Marshal.PtrToStructure(ptr, typeof(CORE_ANALYZER_WORKLOAD2));

            }
            else
            {

                // When the native call returns false, every CoreAnalyzerWorkload table for this
                // slot keeps the values it had before.
                return;
            }


            // Unlike CoreAnalyzerReadSMARTLog, this method does not write LogVersion.
            CoreAnalyzerWorkload.gTotalCmdSumSum[i, 0] = this.coreanalyzerWorkload2[0].gTotalCmdSumSum[0];
            CoreAnalyzerWorkload.gTotalCmdSumSum[i, 1] = this.coreanalyzerWorkload2[0].gTotalCmdSumSum[1];

            CoreAnalyzerWorkload.gTotalSectorSum[i, 0] = this.coreanalyzerWorkload2[0].gTotalSectorSum[0];
            CoreAnalyzerWorkload.gTotalSectorSum[i, 1] = this.coreanalyzerWorkload2[0].gTotalSectorSum[1];

            CoreAnalyzerWorkload.gTotalSeqRandCmdSum[i, 0] = this.coreanalyzerWorkload2[0].gTotalSeqRandCmdSum[0];
            CoreAnalyzerWorkload.gTotalSeqRandCmdSum[i, 1] = this.coreanalyzerWorkload2[0].gTotalSeqRandCmdSum[1];
            CoreAnalyzerWorkload.gTotalSeqRandCmdSum[i, 2] = this.coreanalyzerWorkload2[0].gTotalSeqRandCmdSum[2];
            CoreAnalyzerWorkload.gTotalSeqRandCmdSum[i, 3] = this.coreanalyzerWorkload2[0].gTotalSeqRandCmdSum[3];

            CoreAnalyzerWorkload.gReadLensSum[i, 0] = this.coreanalyzerWorkload2[0].gReadLensSum[0];
            CoreAnalyzerWorkload.gReadLensSum[i, 1] = this.coreanalyzerWorkload2[0].gReadLensSum[1];
            CoreAnalyzerWorkload.gReadLensSum[i, 2] = this.coreanalyzerWorkload2[0].gReadLensSum[2];
            CoreAnalyzerWorkload.gReadLensSum[i, 3] = this.coreanalyzerWorkload2[0].gReadLensSum[3];
            CoreAnalyzerWorkload.gReadLensSum[i, 4] = this.coreanalyzerWorkload2[0].gReadLensSum[4];
            CoreAnalyzerWorkload.gReadLensSum[i, 5] = this.coreanalyzerWorkload2[0].gReadLensSum[5];
            CoreAnalyzerWorkload.gReadLensSum[i, 6] = this.coreanalyzerWorkload2[0].gReadLensSum[6];
            CoreAnalyzerWorkload.gReadLensSum[i, 7] = this.coreanalyzerWorkload2[0].gReadLensSum[7];

            CoreAnalyzerWorkload.gWriteLensSum[i, 0] = this.coreanalyzerWorkload2[0].gWriteLensSum[0];
            CoreAnalyzerWorkload.gWriteLensSum[i, 1] = this.coreanalyzerWorkload2[0].gWriteLensSum[1];
            CoreAnalyzerWorkload.gWriteLensSum[i, 2] = this.coreanalyzerWorkload2[0].gWriteLensSum[2];
            CoreAnalyzerWorkload.gWriteLensSum[i, 3] = this.coreanalyzerWorkload2[0].gWriteLensSum[3];
            CoreAnalyzerWorkload.gWriteLensSum[i, 4] = this.coreanalyzerWorkload2[0].gWriteLensSum[4];
            CoreAnalyzerWorkload.gWriteLensSum[i, 5] = this.coreanalyzerWorkload2[0].gWriteLensSum[5];
            CoreAnalyzerWorkload.gWriteLensSum[i, 6] = this.coreanalyzerWorkload2[0].gWriteLensSum[6];
            CoreAnalyzerWorkload.gWriteLensSum[i, 7] = this.coreanalyzerWorkload2[0].gWriteLensSum[7];

            CoreAnalyzerWorkload.gAligment4kSum[i, 0] = this.coreanalyzerWorkload2[0].gAligment4kSum[0];
            CoreAnalyzerWorkload.gAligment4kSum[i, 1] = this.coreanalyzerWorkload2[0].gAligment4kSum[1];
            CoreAnalyzerWorkload.gAligment4kSum[i, 2] = this.coreanalyzerWorkload2[0].gAligment4kSum[2];
            CoreAnalyzerWorkload.gAligment4kSum[i, 3] = this.coreanalyzerWorkload2[0].gAligment4kSum[3];

            // Each of these loops copies exactly 168 entries, so the native arrays and the second
            // dimension of each table must have at least that length.
            for (t = 0; t < 168; t++)
            {
                CoreAnalyzerWorkload.gStandbySum[i, t] = this.coreanalyzerWorkload2[0].gStandbySum[t];
            }

            for (t = 0; t < 168; t++)
            {
                CoreAnalyzerWorkload.gFlushcacheSum[i, t] = this.coreanalyzerWorkload2[0].gFlushcacheSum[t];
            }
            for (t = 0; t < 168; t++)
            {
                CoreAnalyzerWorkload.gTRIMSum[i, t] = this.coreanalyzerWorkload2[0].gTRIMSum[t];
            }
            for (t = 0; t < 168; t++)
            {
                CoreAnalyzerWorkload.gTotalErasedBlkSum[i, t] = this.coreanalyzerWorkload2[0].gTotalErasedBlkSum[t];
            }
            for (t = 0; t < 168; t++)
            {
                CoreAnalyzerWorkload.gTotalAVEBlkSum[i, t] = this.coreanalyzerWorkload2[0].gTotalAVEBlkSum[t];
            }
            for (t = 0; t < 168; t++)
            {
                CoreAnalyzerWorkload.gTotalPWcycleSum[i, t] = this.coreanalyzerWorkload2[0].gTotalPWcycleSum[t];
            }

            // Fixed counts are copied here: 6 idle-time entries and 6 JEDEC entries, against 168
            // for the series tables.
            CoreAnalyzerWorkload.gTotalIdleTimeSum[i, 0] = this.coreanalyzerWorkload2[0].gTotalIdleTimeSum[0];
            CoreAnalyzerWorkload.gTotalIdleTimeSum[i, 1] = this.coreanalyzerWorkload2[0].gTotalIdleTimeSum[1];
            CoreAnalyzerWorkload.gTotalIdleTimeSum[i, 2] = this.coreanalyzerWorkload2[0].gTotalIdleTimeSum[2];
            CoreAnalyzerWorkload.gTotalIdleTimeSum[i, 3] = this.coreanalyzerWorkload2[0].gTotalIdleTimeSum[3];
            CoreAnalyzerWorkload.gTotalIdleTimeSum[i, 4] = this.coreanalyzerWorkload2[0].gTotalIdleTimeSum[4];
            CoreAnalyzerWorkload.gTotalIdleTimeSum[i, 5] = this.coreanalyzerWorkload2[0].gTotalIdleTimeSum[5];

            for (t = 0; t < 168; t++)
            {
                CoreAnalyzerWorkload.gThermalhistroy[i, t] = this.coreanalyzerWorkload2[0].gThermalhistroy[t];
            }

            CoreAnalyzerWorkload.gJEDECSum[i, 0] = this.coreanalyzerWorkload2[0].gJEDECSum[0];
            CoreAnalyzerWorkload.gJEDECSum[i, 1] = this.coreanalyzerWorkload2[0].gJEDECSum[1];
            CoreAnalyzerWorkload.gJEDECSum[i, 2] = this.coreanalyzerWorkload2[0].gJEDECSum[2];
            CoreAnalyzerWorkload.gJEDECSum[i, 3] = this.coreanalyzerWorkload2[0].gJEDECSum[3];
            CoreAnalyzerWorkload.gJEDECSum[i, 4] = this.coreanalyzerWorkload2[0].gJEDECSum[4];
            CoreAnalyzerWorkload.gJEDECSum[i, 5] = this.coreanalyzerWorkload2[0].gJEDECSum[5];

            for (t = 0; t < 168; t++)
            {
                CoreAnalyzerWorkload.gTimeStepSum[i, t] = this.coreanalyzerWorkload2[0].gTimeStepSum[t];
            }



        }

        /// <summary>
        /// Writes a 512-byte block that holds the current local time and a checksum to drive slot i
        /// with the given mode. Returns 0 when the native call returns 0, and 1 for any other
        /// result.
        /// </summary>
        public int SSDBacKup(int i, int mode)
        {


            int sum = 0;
            int i2 = 0;


            // The time layout in bytes 0 to 5 (seconds up to year − 2000) matches the layout that
            // GetSSDBacKupTime decodes. Bytes 6 to 509 stay zero.
            byte[] byteArr = new byte[512];
            byteArr[5] = (byte)(DateTime.Now.Year - 2000);
            byteArr[4] = (byte)DateTime.Now.Month;
            byteArr[3] = (byte)DateTime.Now.Day;
            byteArr[2] = (byte)DateTime.Now.Hour;
            byteArr[1] = (byte)DateTime.Now.Minute;
            byteArr[0] = (byte)DateTime.Now.Second;
            byteArr[510] = 0xC4;
            // byteArr[511] is still 0 when it is added to the sum, so the sum covers bytes 0 to
            // 510 only.
            for (i2 = 0; i2 < 512; i2++)
            {

                sum = sum + byteArr[i2];

                if (i2 == 511)
                {
                    // Stores the two's complement of the sum, so all 512 bytes add up to 0 modulo
                    // 256. Example: a sum of 300 gives byte 212, because 300 + 212 = 512.
                    byteArr[511] = (byte)(~sum + 1);
                }
            }

            // The block is copied to unmanaged memory for the IntPtr parameter and freed straight
            // after the call returns.
            IntPtr p = Marshal.AllocHGlobal(Marshal.SizeOf(byteArr[0]) * byteArr.Length);
            Marshal.Copy(byteArr, 0, p, byteArr.Length);


            int re = BasePlugin.lpDLLSetBackupTime(DriveInfoLog.Phyno[i], mode, p);
            Marshal.FreeHGlobal(p);
            if (re == 0)
            {
                return 0;
            }
            else
            {
                return 1;
            }


        }

        /// <summary>
        /// Reads the OOB block for slot i and records the 12 characters at offset 15 as gMAC[i] and
        /// gMAC_1. Returns 0 and sets OOBSN only when gMAC_1 starts with "12"; every other path
        /// returns 1.
        /// </summary>
        public int SSDGetOOB(int i)
        {
            byte[] dataRead = new byte[512];
            String str2;
            int i2 = 0;
            if (BasePlugin.lpDLLGetOOBMACSN(DriveInfoLog.Phyno[i], dataRead) == 0)
            {
                // The MAC is only parsed when byte 0 is 0x22. When it is not, the comparison below
                // tests whatever gMAC_1 already holds.
                if (dataRead[0] == 0x22)
                {
                    int Index = 0;
                    // Counts bytes equal to 0xff among bytes 15 to 26; six or more stop the method
                    // before gMAC is written.
                    for (int j = 0; j < 12; j++)
                    {
                        if (dataRead[15 + j] == 0xff)
                        {

                            i2++;
                        }
                    }
                    if (i2 >= 6)
                    {
                        return 1;
                    }

                    // The whole buffer is decoded and cut at character offset 15. This lines up
                    // with byte offset 15 only while the first 15 bytes each decode to a single
                    // character.
                    str2 = System.Text.Encoding.UTF8.GetString(dataRead);
                    Index = 15;
                    Chkitem.gMAC[i] = str2.Substring(Index, 12);
                    Chkitem.gMAC_1 = str2.Substring(Index, 12);
                }


                // Compares the first two characters of gMAC_1 with "12" using ordinal-free
                // String.Compare; a mismatch returns 1 and leaves OOBSN unchanged.
                if (String.Compare(Chkitem.gMAC_1, 0, "12", 0, 2) != 0)
                {
                    return 1;
                }
                else
                {
                    BasePlugin.OOBSN = true;
                    return 0;
                }

            }
            return 1;
        }

        /// <summary>
        /// Sets Chkitem.backuptime[i] to a status text or a formatted time. Drives without the
        /// Coresnapshot feature get "No Support." straight away.
        /// </summary>
        public void GetSSDBacKupTime(int i)
        {
            int item = 0;
            byte[] data = new byte[6];

            if (Chkitem.isCoresnapshotsupport[i])
            {


                // Mode 2 returns a status value in byte 0. Its meaning depends on whether the
                // drive has the Lite2 feature.
                if (BasePlugin.lpDLLGetBackupTime(DriveInfoLog.Phyno[i], 2, data) == 0)
                {
                    item = data[0];

                    // Without Lite2, status 2 gives "Has been Recovered." and status 0 gives
                    // "Never backup". Any other status leaves the text as it already was.
                    if (!Chkitem.Lite2[i])
                    {
                        if (item == 2)
                        {
                            Chkitem.backuptime[i] = "Has been Recovered.";
                        }
                        if (item == 0)
                        {
                            Chkitem.backuptime[i] = "Never backup";

                        }
                    }
                    else
                    {
                        // With Lite2, status 3 shows the preparing message and every other status
                        // shows "Never backup".
                        if (item == 3)
                        {
                            Chkitem.backuptime[i] = "Preparing for the next backup, please wait for a moment";

                        }
                        else
                        {
                            Chkitem.backuptime[i] = "Never backup";
                        }
                    }
                }
                else
                {
                    // item stays 0 on this path, so the mode 1 read below still runs and may
                    // overwrite this text.
                    Chkitem.backuptime[i] = "No Support.";

                }
                // Status 2 skips the time read, so the "Has been Recovered." text stays. Every
                // other status goes on to read the last backup time.
                if (item != 2)
                {
                    if (BasePlugin.lpDLLGetBackupTime(DriveInfoLog.Phyno[i], 1, data) == 0)
                    {

                        // A zero year byte counts as no backup. Any other value is decoded in the
                        // same byte order that SSDBacKup writes.
                        if (data[5] != 0)
                        {
                            int Year = data[5] + 2000;
                            int Month = data[4];
                            int Day = data[3];
                            int Hour = data[2];
                            int Min = data[1];
                            int Sec = data[0];
                            if (Year == 0)
                            {
                                Chkitem.backuptime[i] = "Never backup";

                            }
                            else
                            {
                                // Each part is padded to two digits with "d2". For example, month
                                // 3, minute 7 and second 0 print as 03, 07 and 00, and the year
                                // always has four digits.
                                Chkitem.backuptime[i] = Year.ToString("d2") + "/" + Month.ToString("d2") + "/" + Day.ToString("d2") + " " + Hour.ToString("d2") + ":" + Min.ToString("d2") + ":" + Sec.ToString("d2");

                            }
                            if (Chkitem.consolemode)
                            {
                                Console.WriteLine("backuptime:" + Year.ToString("d2") + "/" + Month.ToString("d2") + "/" + Day.ToString("d2") + " " + Hour.ToString("d2") + ":" + Min.ToString("d2") + ":" + Sec.ToString("d2"));

                            }

                        }
                        else
                        {
                            // This overwrites any text set from the mode 2 status, including "Has
                            // been Recovered." cannot reach here, but "No Support." and the
                            // preparing message can be replaced.
                            Chkitem.backuptime[i] = "Never backup";

                            return;

                        }
                    }
                    else
                    {
                        // A failed mode 1 read also overwrites the mode 2 text with "Never
                        // backup".
                        Chkitem.backuptime[i] = "Never backup";

                        return;


                    }
                }
            }
            else
            {
                Chkitem.backuptime[i] = "No Support.";
            }
        }






    }
}
