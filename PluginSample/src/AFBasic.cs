/*
 * Declares value-type layouts that mirror data passed to and from native drive-monitoring code
 * through interop marshaling. They cover trim parameters, health, lifetime and workload figures,
 * SATA-style SMART attribute rows and NVMe SMART data. Field order, field types and each inline
 * array's SizeConst fix the unmanaged layout, so reordering or resizing any field changes what
 * every native reader or writer sees. BASIC_NVME_SMART_INFO and CALTENO_NVME_SMART_INFO each add
 * up to 512 bytes. NVME_SMART_INFO holds the values widened to 64-bit fields, with model and
 * version text kept as byte buffers.
 */
using System;
using System.Runtime.InteropServices;

public struct TRIM_PARAM
{
    public int PartitionNumber; // the partition number.
    //下列参数可以填默认值0
    public int PartitionOffsetAddr; // the start HALF_BYTEs position of the partition (1 HALF_BYTE = 1/2 Sector)
    public int PartitionType; // the partition type.
};

public struct HEALTH_STATUS
{
    public int status;
    public float percentage;
    public int WarningType;
}

public struct LIFETIME_STATUS
{
    public int lifetime;
    public int percentage;
    public int overlifetime;
}

public struct WORKLOAD_TEMP
{
    public double iniToday;
    public double curToday;
    public double iniTotal;
    public double curTotal;
    public int lastYear;
    public int lastMonth;
    public int lastDay;
    public int curYear;
    public int curMonth;
    public int curDay;
}

public struct WORKLOAD_STATUS
{
    /// <summary>
    /// Has no access modifier and so is private, yet it still occupies the leading bytes of the
    /// marshaled layout, ahead of Today.
    /// </summary>
    WORKLOAD_TEMP tempload;
    public double Today;
    public double Daily;
    public double Week;
    public double Total;
}

public struct SMART_LOG
{
    public int id;
    /// <summary>
    /// ByValArray embeds the 64 bytes inline in the struct, so before marshaling to native memory
    /// the managed array must hold exactly 64 elements or marshaling throws.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
    public byte[] attribute; //attribute name, last character must be 0x00

    public int value;
    public int worst;
    public int threshold;
    public UInt64 rawdata;
    public int status;
}

public struct NVME_SMART_INFO
{
    public UInt64 CriticalWarning;
    public UInt64 CompositeTemperture;
    public UInt64 AvailableSpare;
    public UInt64 AvailableSpareThreshold;
    public UInt64 PercentageUsed;
    public UInt64 DataUnitsRead;
    public UInt64 DataUnitsWritten;
    public UInt64 HostReadCommand;
    public UInt64 HostWriteCommand;
    public UInt64 ControllerBusyTime;
    public UInt64 PowerCycle;
    public UInt64 PowerOnHours;
    public UInt64 UnsafeShutdown;
    public UInt64 MediaAndDataIntegrityErr;
    public UInt64 NumberOfErrInfoLogEntries;
    public UInt64 WarningCompositeTemperatureTime;
    public UInt64 CriticalCompositeTemperatureTime;
    public UInt64 TemperatureSensor1;
    public UInt64 TemperatureSensor2;
    public UInt64 TemperatureSensor3;
    public UInt64 TemperatureSensor4;
    public UInt64 TemperatureSensor5;
    public UInt64 TemperatureSensor6;
    public UInt64 TemperatureSensor7;
    public UInt64 TemperatureSensor8;
    public UInt64 PECycle;
    public UInt64 ECCFailCnt;
    public UInt64 PHYErrCnt;
    public UInt64 CRCErrCnt;
    public UInt64 TotalEBBCnt;
    public UInt64 TotalLBBCnt;
    public UInt64 MaxEraseCnt;
    public UInt64 AvgEraseCnt;
    public UInt64 ProgramFailCnt;
    public UInt64 EraseFailCnt;
    public UInt64 FlashWriteSector;
    public UInt64 TotalSpareBlock;
    public UInt64 CurrentSpareBlock;
    public UInt64 ReadRetryCount;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 40)]
    public byte[] ControllerModel; 	
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 40)]
    public byte[] SMARTVer;             
    public int FlashType; 
    public int SSDProtectMode; 
};	

/// <summary>
/// Pack = 1 removes padding, so CompositeTemperture sits at byte offset 1 rather than 2. Trace: 6
/// header bytes plus 26 reserved put DataUnitsRead at offset 32, ten 16-byte counters end at 192,
/// the two UInt32 times end at 200, eight sensors end at 216, and 296 reserved bytes close the
/// block at 512.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct BASIC_NVME_SMART_INFO
{
    public byte CriticalWarning;
    public UInt16 CompositeTemperture;
    public byte AvailableSpare;
    public byte AvailableSpareThreshold;
    public byte PercentageUsed;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 26)]
    public byte[] Reserved0;
    /// <summary>
    /// Each 16-byte array holds one 128-bit little-endian counter from the NVMe health log, wider
    /// than any integer type used here, so it is kept as raw bytes.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
    public byte[] DataUnitsRead;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
    public byte[] DataUnitsWritten;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
    public byte[] HostReadCommand;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
    public byte[] HostWriteCommand;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
    public byte[] ControllerBusyTime;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
    public byte[] PowerCycle;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
    public byte[] PowerOnHours;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
    public byte[] UnsafeShutdown;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
    public byte[] MediaAndDataIntegrityErr;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
    public byte[] NumberOfErrInfoLogEntries;
    public UInt32 WarningCompositeTemperatureTime;
    public UInt32 CriticalCompositeTemperatureTime;
    public UInt16 TemperatureSensor1;
    public UInt16 TemperatureSensor2;
    public UInt16 TemperatureSensor3;
    public UInt16 TemperatureSensor4;
    public UInt16 TemperatureSensor5;
    public UInt16 TemperatureSensor6;
    public UInt16 TemperatureSensor7;
    public UInt16 TemperatureSensor8;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 296)]
    public byte[] Reserved1;
}

/// <summary>
/// Also packed to 512 bytes: the first four fields take 10 bytes and 246 reserved bytes bring that
/// to 256. SSDProtectMode, nine UInt32 counters and FlashWriteSector then end at 302, and 210
/// reserved bytes finish the block. Its fields have no access modifier, so they are private.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct CALTENO_NVME_SMART_INFO
{
    UInt16 ControllerModel;
    UInt16 SMARTVer;
    UInt32 PECycle;
    UInt16 FlashType;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 246)]
    byte[] Reserved0;
    UInt16 SSDProtectMode;
    UInt32 ECCFailCnt;
    UInt32 PHYErrCnt;
    UInt32 CRCErrCnt;
    UInt32 TotalEBBCnt;
    UInt32 TotalLBBCnt;
    UInt32 MaxEraseCnt;
    UInt32 AvgEraseCnt;
    UInt32 ProgramFailCnt;
    UInt32 EraseFailCnt;
    UInt64 FlashWriteSector;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 210)]
    byte[] Reserved1;
}
