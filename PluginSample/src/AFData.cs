using System.Runtime.InteropServices;

public struct TEST
{
    public int testcode;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
    public byte[] testchar;
}

/// <summary>
/// Marshalled by layout: the order, width and fixed array length of every field must match the
/// native definition.
/// </summary>
public struct DRIVE_INFO
{
    /// <summary>
    /// By default each bool marshals as a 4-byte Win32 BOOL, not as a single byte.
    /// </summary>
    public bool isPartStartOffset4KAlignment; 
    public bool isCryptoScrambleSupport;
    public bool isWriteProtctSupport;
    public int phyno; //physical no
    public int PECycle; //NAND spec of P/E Cycle
    public int FlashType; //0:MLC  1:SLC  2:TLC  3:3D-MLC 4:3D-TLC 5:3D-QLC 255:Unknow
    public int Sol; // Start of the BA number of one sector. If (Sol!=0) which means this SSD is HD, assign the frist BA number of partition where (Sol!=0) 
    public int DriveLetterCnt; // if not a 0x00  ,means of counting the number of the array DriveLetter
    public int busType; //refer to as PS3EMMC_BUSTYPE_DEFINE.md
    public int scsiCmdSupportType; //1:EMMC_SCSI_NOT_SUPPORT 2:EMMC_SCSI_COMPLETE_SUPPORT 3:EMMC_SCSI_PARTIAL_SUPPORT 4:EMMC_SCSI_COMPLETE_R_ONLY_SUPPORT
    public int Temperature;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 41)]
    public byte[] ModelName; //return company name & product name, *end with 0x00
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 9)]
    public byte[] Firmware; //eight digit,string
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 21)]
    public byte[] SerialNumber; //string of serial number
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
    public byte[] Security;  // 1:enable 0:not support(1byte)
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
    public byte[] Feature; // refer to as Note 3.  each bit is flag for support,ex. TRIM etc
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 50)]
    public byte[] SATASpeed; //" 1.5Gb/s , 3Gb/s , 6Gb/s , unknown " eg., 01 02 03 * NUL
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
    public byte[] smartVer; //1.SMART version
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
    public byte[] smartToolVer; //1.the version of SmartLib. Windows only.2.firmware support version, like 14 or 16.
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
    public byte[] DriveLetter; // drive letters, eg., C D
    public ulong LifetimeLeft;
    public ulong TotalSectorWrite;
    public ulong AverageEraseCount;//NAND wear leveling
    public ulong TotalLaterBadCount;//Total pysical block,last item of Pysical_Block array
    public ulong BadBlockThreshold;
    public ulong FreeBlockThreshold;
    public ulong CurrentFreeBlock; //SMART.FW_CFG.F_BAD_BLK_AMNT /=0 implies it must be 1
    public ulong SSDProtectMode;//0: It's not in protection mode 1: It's now entering protection mode (Read Only) 2: Panic (disable write).
    public ulong PowerOnHours;
    public ulong Capacity;//total capacity (unit:bytes)
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
    public ulong[] PartiFree; //free space of each partitions
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
    public ulong[] PartiTot; //total space of each partitions
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 30)]
    public SMART_LOG[] smart;
    public NVME_SMART_INFO nvme_smart;
};
