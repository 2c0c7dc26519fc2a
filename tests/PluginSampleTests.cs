/*
 * Runs the sample's Program.Main on drive lists written to a temporary file and named through the
 * native environment. It captures the console output and then inspects the static tables of
 * Chkitem, DriveInfoLog, SMARTLog and the other log classes. The constructor resets the static
 * fields the tests depend on, and Dispose removes the directory. Each list line describes one
 * drive as pipe-separated key=value fields. The cases cover a full scan, backup stamping, rescans,
 * the choice of lifetime figure, the backup text and the reading of out-of-band MACs.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using PluginSample;
using Xunit;

namespace Backend.Tests
{
    /// <summary>
    /// Starts the sample on drive lists for the SSDWidgetFunc.dll stand-in. The tables are static,
    /// so these tests stay in one class and run one after another.
    /// </summary>
    public class PluginSampleTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so every test gets its own directory.
        /// </summary>
        private readonly string dir = Directory.CreateTempSubdirectory("drives").FullName;

        // The stand-in reads the list's name with getenv, which sees only the native environment.
        [DllImport("libc.so.6", EntryPoint = "setenv")]
        private static extern int SetNativeEnv(string name, string value, int overwrite);

        public PluginSampleTests()
        {
            // The private static flag OOBSN is reachable only through reflection, and it is reset
            // here together with the public tables.
            typeof(BasePlugin).GetField("OOBSN", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
            Array.Clear(Chkitem.Lite2);
            Array.Clear(Chkitem.isCoresnapshotsupport);
            Array.Clear(Chkitem.gMAC);
            Array.Clear(Chkitem.backuptime);
            Chkitem.gMAC_1 = "000000000000";
        }

        public void Dispose()
        {
            Directory.Delete(this.dir, true);
        }

        /// <summary>Writes the drive list, then starts the program as a user does; returns what it printed.</summary>
        private string Run(string[] drives, params string[] args)
        {
            // Every Run in a test writes the same file name, so a later Run replaces the earlier
            // list.
            string list = Path.Combine(this.dir, "drives.txt");
            File.WriteAllLines(list, drives);
            SetNativeEnv("SSD_DRIVE_LIST", list, 1);
            var output = new StringWriter();
            var console = Console.Out;
            // Console.Out is restored in finally, so a throwing Main does not leave the capture in
            // place for other tests.
            Console.SetOut(output);
            try
            {
                Program.Main(args);
            }
            finally
            {
                Console.SetOut(console);
            }
            // Removing carriage returns lets the expectations use "\n" on every platform.
            return output.ToString().Replace("\r", "");
        }

        [Fact]
        public void ScanFillsTheTablesOfEachDriveFound()
        {
            string output = Run(new[]
            {
                "phyno=1|ModelName=C300|SerialNumber=SN1|Firmware=F1|Feature=OOB,Coresnapshot|PECycle=3000|AverageEraseCount=600|LifetimeLeft=0|PowerOnHours=1000|CurrentFreeBlock=10|FreeBlockThreshold=20|TotalSectorWrite=777|Partitions=C:50:200,D:50:200|SMART=9:Power On Hours:1000,242:Total LBAs Read:5000|MAC=AB0011223344",
                "phyno=3|ModelName=N900|Feature=TRIM|PECycle=3000|LifetimeLeft=90|nvme.PercentageUsed=7|nvme.DataUnitsRead=2|nvme.ControllerModel=N9",
            });

            Assert.Contains("C300\nSN1\nF1\nOOB,Coresnapshot\n", output);
            // Tables are indexed by the order in which drives are found, not by phyno, so phyno 3
            // lands at index 1.
            Assert.Equal(2, Chkitem.findDev);
            Assert.Equal(new[] { "C300", "N900" }, DriveInfoLog.ModelName[..2]);
            Assert.Equal(3, DriveInfoLog.Phyno[1]);
            Assert.Equal(2, SMARTLog.ItemCnt[0]);
            Assert.Equal((242, "Total LBAs Read", 5000UL), (SMARTLog.ID[0, 1], SMARTLog.Attribute[0, 1], SMARTLog.RawData[0, 1]));
            Assert.True(Chkitem.isSSDReadWorkload[0]);
            Assert.Equal((7UL, "N9"), (NVME_SMART_LOG.PercentageUsed[1], NVME_SMART_LOG.ControllerModel[1]));
            Assert.Equal((80f, 1, 1), (HeathStatusLog.percentage[0], HeathStatusLog.status[0], HeathStatusLog.WarningType[0]));
            // For drive 0, 80 equals (3000 - 600) / 3000 × 100, since its LifetimeLeft of 0 is not
            // taken; drive 1's 90 is its own figure.
            Assert.Equal((80, 4000, 90), (LifetimeStatusLog.percentage[0], LifetimeStatusLog.lifetime[0], LifetimeStatusLog.percentage[1]));
            Assert.Equal(75, DriveInfoLog.UsedPercentage[0]);
            Assert.Equal('D', DriveInfoLog.DriveLetter[0, 1]);
            Assert.Equal((777.0, 2000.0), (CoreAnalyzerWorkload.gTotalSectorSum[0, 1], CoreAnalyzerWorkload.gTotalSectorSum[1, 0]));
            // A drive listing Coresnapshot reads "Never backup", and a drive without it reads "No
            // Support.".
            Assert.Equal(new[] { "Never backup", "No Support." }, Chkitem.backuptime[..2]);
            Assert.Equal("AB0011223344", Chkitem.gMAC[0]);
        }

        [Fact]
        public void BackupStampShowsOnTheRescanAndTheNextStart()
        {
            string[] drives = { "phyno=0|ModelName=C300|Feature=Coresnapshot" };
            // The lower bound allows one second because the stamp's format drops fractions of a
            // second.
            DateTime before = DateTime.Now;

            string output = Run(drives, "backup", "0");

            Assert.Contains("Backup of drive 0: done", output);
            var stamp = DateTime.ParseExact(Chkitem.backuptime[0], "yyyy/MM/dd HH:mm:ss", null);
            Assert.InRange(stamp, before.AddSeconds(-1), DateTime.Now);
            Assert.Contains("backuptime:" + Chkitem.backuptime[0], output);
            // A plain start after the backup still prints the same stamp.
            Assert.Contains("backuptime:" + Chkitem.backuptime[0], Run(drives));
        }

        [Fact]
        public void RescanAfterTheDrivesAreGoneCountsNone()
        {
            Run(new[] { "phyno=0|ModelName=C300", "phyno=1|ModelName=N900" });
            // The plugin is created while two drives exist; the list is then emptied before the
            // rescan.
            var plugin = new BasePlugin();
            File.WriteAllLines(Path.Combine(this.dir, "drives.txt"), new string[0]);

            plugin.refresh_info();

            Assert.Equal(0, Chkitem.findDev);
        }

        [Theory]
        [InlineData(111, 11, 80)] // the drive cannot tell: the native estimate
        [InlineData(0, 11, 80)]   // 0 while the erase count is under the PE cycle: the native estimate
        [InlineData(70, 11, 70)]  // otherwise the drive's own figure
        [InlineData(70, 17, 80)]  // bus type 0x11 (NVMe): always the native estimate
        public void LifetimeTakesTheDriveFigureOnlyWhenItIsReal(int lifetimeLeft, int busType, int expected)
        {
            // With PECycle 3000 and AverageEraseCount 600, the expected 80 is (3000 - 600) / 3000
            // × 100.
            Run(new[] { $"phyno=0|ModelName=C300|busType={busType}|PECycle=3000|AverageEraseCount=600|LifetimeLeft={lifetimeLeft}" });

            Assert.Equal(expected, LifetimeStatusLog.percentage[0]);
        }

        [Fact]
        public void BackupTimeTextFollowsSupportAndRecord()
        {
            // Drives 0 and 2 list Coresnapshot and drive 1 does not; drive 2 also lists Lite2.
            string[] drives = { "phyno=0|ModelName=A|Feature=Coresnapshot", "phyno=1|ModelName=B|Feature=TRIM", "phyno=2|ModelName=C|Feature=Coresnapshot,Lite2" };

            Run(drives);
            Assert.Equal(new[] { "Never backup", "No Support.", "Never backup" }, Chkitem.backuptime[..3]);
            Assert.True(Chkitem.Lite2[2]);

            Run(drives, "backup", "2");
            Assert.Equal(new[] { "Never backup", "No Support." }, Chkitem.backuptime[..2]);
            // Only the year prefix is checked, so the test does not depend on the exact second of
            // the stamp.
            Assert.StartsWith(DateTime.Now.ToString("yyyy/"), Chkitem.backuptime[2]);
        }

        [Fact]
        public void OutOfBandMacIsReadUntilOneStartsWith12()
        {
            // Drive 0 has no MAC field, and drive 3 comes after the MAC starting with "12".
            Run(new[] { "phyno=0|Feature=OOB", "phyno=1|Feature=OOB|MAC=AB0011223344", "phyno=2|Feature=OOB|MAC=120011223344", "phyno=3|Feature=OOB|MAC=CD0011223344" });

            Assert.Null(Chkitem.gMAC[0]); // half or more 0xFF: no MAC
            Assert.Equal("AB0011223344", Chkitem.gMAC[1]);
            Assert.Equal("120011223344", Chkitem.gMAC[2]);
            Assert.Null(Chkitem.gMAC[3]); // a MAC starting "12" ends the OOB reads
        }

        [Fact]
        public void EmptyDriveListMeansNoDevice()
        {
            Assert.Contains("No Calteno device", Run(new string[0]));
        }
    }
}
