/*
 * Defines marshaling layouts for raw 512-byte analyzer and backup-time log buffers and for two
 * shapes of accumulated workload statistics. Every array is embedded inline with a fixed
 * SizeConst, so each struct has a fixed unmanaged size. A managed instance passed to native code
 * therefore needs arrays of exactly those lengths.
 */
using System.Runtime.InteropServices;

public struct CORE_ANALYZER_INFO
{
   [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)]       
   public byte[] LogBuf;
}

public struct CORE_BACKUPTIME_INFO
{
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)]
    public byte[] LogBuf;
}

/// <summary>
/// With default packing, four padding bytes follow LogVersion, so the first double lands at offset
/// 8; the 28 doubles then bring the struct to 232 bytes.
/// </summary>
public struct CORE_ANALYZER_WORKLOAD
{
    public int LogVersion;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
    public double[] gTotalCmdSumSum;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
    public double[] gTotalSectorSum;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
    public double[] gTotalSeqRandCmdSum;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
    public double[] gReadLensSum;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
    public double[] gWriteLensSum;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
    public double[] gAligment4kSum;
}

/// <summary>
/// Repeats the first six arrays without LogVersion, so the doubles start at offset 0. It then
/// appends seven 168-element double series, two 6-element sums and a 168-byte thermal buffer.
/// </summary>
public struct CORE_ANALYZER_WORKLOAD2
{
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
    public double[] gTotalCmdSumSum;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
    public double[] gTotalSectorSum;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
    public double[] gTotalSeqRandCmdSum;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
    public double[] gReadLensSum;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
    public double[] gWriteLensSum;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
    public double[] gAligment4kSum;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 168)]
    public double[] gStandbySum;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 168)]
    public double[] gFlushcacheSum;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 168)]
    public double[] gTRIMSum;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 168)]
    public double[] gTotalErasedBlkSum;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 168)]
    public double[] gTotalAVEBlkSum;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 168)]
    public double[] gTotalPWcycleSum;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
    public double[] gTotalIdleTimeSum;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
    public double[] gJEDECSum;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 168)]
    public double[] gTimeStepSum;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 168)]
    public byte[] gThermalhistroy;
}
